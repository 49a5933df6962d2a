/*
 * Turns a share destination into display text for a string binding. HostedServer, SaveReminder and
 * Clipboard each look up a resource string by key. Any other value falls back to the enum member's
 * name from ToString.
 */
using System;
using ObsaDex.Jing.Engine;
using System.Windows.Data;

namespace ObsaDex.Jing.UI
{
    class ShareLocationConverter: IValueConverter
    {

        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Only string targets are accepted; any other target type throws.
            if (targetType != typeof(String))
            {
                throw new InvalidOperationException("targetType must be a string!");
            }
            // The name from ToString is the default, and the checks below replace it for the three
            // known destinations.
            ShareTargetType val = (ShareTargetType)value;
            string destinationText = val.ToString();
            if(val==ShareTargetType.HostedServer){
                destinationText = App.GetResourceString("ScreencastLocationText");
            }else if(val==ShareTargetType.SaveReminder){
                destinationText = App.GetResourceString("SavedLocationText");
            }else if(val==ShareTargetType.Clipboard){
                destinationText = App.GetResourceString("CopiedLocationText");
            }
            return destinationText;
        }

        /// <summary>
        /// Bindings using this converter must be one-way.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new Exception("The method or operation is not implemented.");
        }
        #endregion
    }
}
