/*
 * One-way WPF converter that scales a width with ScaleUI.UpScaleX and returns the truncated
 * integer as a string, for example 150.7 becomes "150".
 */
using System;
using System.Windows.Data;

namespace ObsaDex.Jing.UI
{
    class WidthDPIScaleConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType,
                              object parameter, System.Globalization.CultureInfo culture)
        {
            // A null value yields the double 0 rather than a string; any non-null value must be a
            // boxed double, or the cast throws.
            if (value == null)
            {
                return 0d;
            }
            return ((int)(ScaleUI.UpScaleX((double)value))).ToString();
        }

        /// <summary>
        /// Throws on every call, so this converter only suits one-way bindings.
        /// </summary>
        public object ConvertBack(object value, Type targetType,
                                  object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
