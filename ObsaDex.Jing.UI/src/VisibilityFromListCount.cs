/*
 * Maps a true/false value to visibility: true or null collapses the target and false shows it. The
 * value's text form is parsed, so any other text throws a FormatException.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace ObsaDex.Jing.UI
{
	public class VisibilityFromListCount : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			if (value == null)
			{
				return Visibility.Collapsed;
			}

			bool isClear = bool.Parse(value.ToString());

			return isClear ? Visibility.Collapsed : Visibility.Visible;
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}
}
