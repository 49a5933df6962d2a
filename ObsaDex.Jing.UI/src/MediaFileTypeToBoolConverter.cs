/*
 * Returns a Visibility, not a bool. The result is Visible when the bound value is a VideoDocument
 * or a subclass, and Hidden for null or any other object. Hidden keeps the element's layout space.
 */
using System;
using System.Windows.Data;
using System.Windows;
using ObsaDex.Jing.Engine;

namespace ObsaDex.Jing.UI
{
    public class MediaFileTypeToBoolConverter : IValueConverter
    {

        #region IValueConverter Members

        /// <summary>
        /// targetType is not checked, unlike the other converters.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null)
            {
                return Visibility.Hidden;
            }
            if (value is VideoDocument)
            {
                return Visibility.Visible;
            }
            return Visibility.Hidden;
        }

        /// <summary>
        /// Bindings using this converter must be one-way.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
