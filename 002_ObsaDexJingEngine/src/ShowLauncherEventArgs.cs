/*
 * Event data with a ShowLauncher flag. The constructor drops its argument, and the getter always
 * returns true.
 */
using System;

namespace ObsaDex.Jing.Engine
{
    public class ShowLauncherEventArgs : EventArgs
    {
        bool _showLauncher;

        public ShowLauncherEventArgs(bool showLauncher)
        {}

        public bool ShowLauncher { get { return true; } }
    }
}
