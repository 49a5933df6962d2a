/*
 * One-way WPF converter that scales a height with ScaleUI.UpScaleY and returns the truncated
 * integer as a string, for example 99.9 becomes "99".
 */
using System;
using System.Windows.Data;

namespace ObsaDex.Jing.UI
{
    class HeightDPIScaleConverter : IValueConverter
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
            return ((int)(ScaleUI.UpScaleY((double)value))).ToString();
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
