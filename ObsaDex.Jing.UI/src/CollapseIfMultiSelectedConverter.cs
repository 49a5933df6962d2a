/*
 * Turns a selection count into a Visibility for a binding. A value whose text parses as an integer
 * above 1 collapses the target, while 0 or 1 leaves it visible.
 */
using System;
using System.Windows.Data;
using System.Windows;

namespace ObsaDex.Jing.UI
{
    public class CollapseIfMultiSelectedConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (targetType != typeof(Visibility))
            {
                throw new InvalidOperationException("The target must be a Visibility");
            }

            // Going through ToString lets both a boxed int and a numeric string work. Non-numeric
            // text makes int.Parse throw FormatException.
            int intVal = int.Parse(value.ToString());

            // Collapse if more than one is selected
            return (intVal > 1
                ? Visibility.Collapsed
                : Visibility.Visible);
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
