/*
 * Turns an upload link into a label: a null or empty link gives "(Not uploaded)", and any other
 * link gives an empty string. Only string targets are accepted, and a value that is not a string
 * throws on the cast.
 */
using System;
using System.Windows.Data;
using System.Globalization;

namespace ObsaDex.Jing.UI
{
	class IsSharedConverter : IValueConverter
	{
		#region IValueConverter Members

		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			if (targetType != typeof(string))
			{
				throw new InvalidOperationException("targetType must be a string!");
			}

			string uploadLink = (string) value;
			return String.IsNullOrEmpty(uploadLink) ? "(Not uploaded)" : String.Empty;
		}
		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotSupportedException();
		}
		#endregion
	}
}
