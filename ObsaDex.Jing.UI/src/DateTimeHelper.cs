/*
 * Sorts a DateTime into relative buckets (today, yesterday, this week, one to three weeks back,
 * last month) measured against the local DateTime.Today. Every check compares calendar dates only,
 * so time of day never matters. The week checks all start from GetBeginOfWeek's Sunday and step
 * back whole seven-day blocks, so the week ranges never overlap one another.
 */
using System;

namespace ObsaDex.Jing.UI
{
	internal static class DateTimeHelper
	{
		private const int _daysPerWeek = 7;

		/// Match the given DateTime to the current day.

		public static bool IsToday(DateTime dt)
		{
			// Both sides are midnight values, so the difference is whole days; a future date gives
			// a negative span and matches neither today nor yesterday.
			TimeSpan difference = DateTime.Today.Subtract(dt.Date);
			return difference == TimeSpan.FromDays(0);
		}

		/// Match the given DateTime to yesterday.

		public static bool IsYesterday(DateTime dt)
		{
			TimeSpan difference = DateTime.Today.Subtract(dt.Date);
			return difference == TimeSpan.FromDays(1);
		}

		/// Match the given date to this week (including the current day).

		public static bool IsThisWeek(DateTime dt)
		{
			// The range also takes in later days of the current week, up to Saturday.
			DateTime beginOfThisWeek = GetBeginOfWeek(DateTime.Today);
			DateTime endOfThisWeek = GetEndOfWeek(DateTime.Today);

			return (dt.Date >= beginOfThisWeek && dt.Date <= endOfThisWeek);
		}

		/// Match the given date to last week.

		public static bool IsLastWeek(DateTime dt)
		{
			DateTime beginOfThisWeek = GetBeginOfWeek(DateTime.Today);
			// Last week runs from 7 days to 1 day before this week's Sunday.
			DateTime beginOfLastWeek = beginOfThisWeek.Subtract(TimeSpan.FromDays(_daysPerWeek));
			DateTime endOfLastWeek = beginOfThisWeek.Subtract(TimeSpan.FromDays(1));

			return (dt.Date >= beginOfLastWeek && dt.Date <= endOfLastWeek);
		}

		/// Match the given date to the full week two weeks ago.

		public static bool IsTwoWeeksAgo(DateTime dt)
		{
			DateTime beginOfThisWeek = GetBeginOfWeek(DateTime.Today);
			// Starts 14 days before this week's Sunday and ends 6 days later, the day before last
			// week begins.
			DateTime beginOfLastWeek = beginOfThisWeek.Subtract(TimeSpan.FromDays(2 * _daysPerWeek));
			DateTime endOfWeekBefore = beginOfLastWeek.AddDays(_daysPerWeek - 1);

			return (dt.Date >= beginOfLastWeek && dt.Date <= endOfWeekBefore);
		}

		/// Match the given date to the full week three weeks ago.

		public static bool IsThreeWeeksAgo(DateTime dt)
		{
			DateTime beginOfThisWeek = GetBeginOfWeek(DateTime.Today);
			DateTime beginOfLastWeek = beginOfThisWeek.Subtract(TimeSpan.FromDays(3 * _daysPerWeek));
			DateTime endOfWeekBefore = beginOfLastWeek.AddDays(_daysPerWeek - 1);

			return (dt.Date >= beginOfLastWeek && dt.Date <= endOfWeekBefore);
		}

		/// Match the given date to last month

		public static bool IsLastMonth(DateTime dt)
		{
			DateTime firstOfThisMonth = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);
			DateTime lastDayOfLastMonth = firstOfThisMonth.Subtract(TimeSpan.FromDays(1));

			// Taking the month and year from the last day of last month makes January roll back to
			// December of the previous year.
			return (dt.Month == lastDayOfLastMonth.Month && dt.Year == lastDayOfLastMonth.Year);
		}

		/// Returns the first day of the week that the specified
		/// date is in.

		public static DateTime GetBeginOfWeek(DateTime dt)
		{
			int dayOfWeek = (int)dt.DayOfWeek;
			// DayOfWeek counts Sunday as 0, so subtracting it lands on Sunday: a Wednesday (3)
			// steps back 3 days, and a Sunday stays put.
			DateTime weekStart = dt.Date.Subtract(TimeSpan.FromDays(dayOfWeek));
			// this will consider Sunday as the first day of week.
			return weekStart;
		}

		/// Returns the 7th day of the week that the specified
		/// date is in.

		public static DateTime GetEndOfWeek(DateTime date)
		{
			return GetBeginOfWeek(date).AddDays(_daysPerWeek - 1);
		}
	}
}
