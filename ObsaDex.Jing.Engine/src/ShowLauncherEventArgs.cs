/*
 * Event data with the new ShowLauncher flag.
 */
using System;

namespace ObsaDex.Jing.Engine
{
    public class ShowLauncherEventArgs : EventArgs
    {
        bool _showLauncher;

        public ShowLauncherEventArgs(bool showLauncher)
        {
            _showLauncher = showLauncher;
        }

        public bool ShowLauncher { get { return _showLauncher; } }
    }
}
