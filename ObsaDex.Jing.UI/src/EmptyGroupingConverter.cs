/*
 * Groups history items by their creation date into relative buckets (today, yesterday, this week,
 * ...); older items are grouped by month.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace ObsaDex.Jing.UI
{
	public class EmptyGroupingConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			DateTime date = (DateTime)value;
			if (DateTimeHelper.IsToday(date)) return "Today";
			if (DateTimeHelper.IsYesterday(date)) return "Yesterday";
			if (DateTimeHelper.IsThisWeek(date)) return "This Week";
			if (DateTimeHelper.IsLastWeek(date)) return "Last Week";
			if (DateTimeHelper.IsTwoWeeksAgo(date)) return "Two Weeks Ago";
			if (DateTimeHelper.IsThreeWeeksAgo(date)) return "Three Weeks Ago";
			if (DateTimeHelper.IsLastMonth(date)) return "Last Month";
			return date.ToString("MMMM yyyy", culture);
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}
}
