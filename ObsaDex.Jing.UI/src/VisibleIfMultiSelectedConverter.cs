/*
 * Does the reverse of CollapseIfMultiSelectedConverter: a count above 1 makes the target Visible,
 * while 0 or 1 collapses it. Using the two together swaps which controls show for single and
 * multiple selection.
 */
using System;
using System.Windows.Data;
using System.Windows;

namespace ObsaDex.Jing.UI
{
    public class VisibleIfMultiSelectedConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (targetType != typeof(Visibility))
            {
                throw new InvalidOperationException("The target must be a Visibility");
            }

            // Accepts an int or a numeric string. Other text makes int.Parse throw
            // FormatException.
            int intVal = int.Parse(value.ToString());

            // Visible if more than one is selected
            return (intVal > 1
                ? Visibility.Visible
                : Visibility.Collapsed);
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
