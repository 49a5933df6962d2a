/*
 * Holds where the launcher toolbar docks: a screen index, an edge, a 0-to-1 position along that
 * edge, a size and a visibility flag. The position is stored relative to the screen's working
 * area, so the same fraction maps onto monitors of any size. CenterOfSun turns these values into
 * the point on the docked edge, and the Location getter turns that point into the toolbar's
 * top-left corner. The Location setter runs the other way, turning a dropped top-left corner back
 * into a screen index and a fraction. ReadXml and WriteXml persist everything except Size as
 * attributes of one element.
 */
using System;
using System.Xml;
using System.Xml.XPath;
using System.Windows;
using System.Windows.Forms;

namespace ObsaDex.Jing.UI
{
    // This encapsulates the rule that says that the vertical toolbar goes along one edge, centered around some place. 

    public class LauncherSettings
    {
        #region Constructors

        /// <summary>
        /// Constructs a default LauncherSettings object
        /// </summary>
        public LauncherSettings()
        {
            // Size feeds the Location getter and setter, so a changed Size moves the computed
            // top-left corner.
            Size = new Size(150.0, 150.0);

            var primaryScreenCenter = new Point((int)(System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Left + System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Width / 2.0), System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Top);
            var primaryScreen = System.Windows.Forms.Screen.PrimaryScreen;
            // For a working area that starts at 0 and is 1920 wide, X is 960 and the fraction is
            // 960 / 1920 = 0.5.
            RelativeCenter = (primaryScreenCenter.X - primaryScreen.WorkingArea.Left) / primaryScreen.WorkingArea.Width;
            
            DockAt = DockSite.Top;

            // Screen is stored as an index into AllScreens, so the constructor looks up the
            // primary screen's position. If nothing matches, Screen keeps its default of 0.
            for(int screenIndex = 0; screenIndex < System.Windows.Forms.Screen.AllScreens.Length; ++screenIndex)
            {
                if (System.Windows.Forms.Screen.AllScreens[screenIndex] == System.Windows.Forms.Screen.PrimaryScreen)
                {
                    Screen = screenIndex;
                    break;
                }
            }
        }
        #endregion
        #region XML read/write
        public virtual void ReadXml(XPathNavigator rootNavigator)
        {
            // The "//" path matches the first LauncherSettings element anywhere in the document.
            // If there is none, every value keeps what the constructor set.
            XPathNavigator launcherSettingsNavigator = rootNavigator.SelectSingleNode("//LauncherSettings");
            if (launcherSettingsNavigator != null)
            {
                int screenIndex;
                // Each attribute falls back to its own default when it is absent or unparsable, so
                // one bad attribute does not reset the others.
                if (!Int32.TryParse(launcherSettingsNavigator.GetAttribute("Screen", string.Empty), out screenIndex))
                {
                    screenIndex = 0;
                }
                Screen = screenIndex;

                double center;
                if(!double.TryParse(launcherSettingsNavigator.GetAttribute("RelativeCenter", string.Empty), out center))
                {
                    center = 0.5;
                }
                // The setter clamps out-of-range values, so a stored 1.3 becomes 1.
                RelativeCenter = center;

                try
                {
                    // A missing DockAt attribute gives an empty string, which Enum.Parse rejects
                    // with an ArgumentException. That lands in the catch below, which docks at
                    // Top.
                    DockAt = (DockSite)Enum.Parse(typeof(DockSite), launcherSettingsNavigator.GetAttribute("DockAt", string.Empty));
                }
                catch(ArgumentException)
                {
                    DockAt = ObsaDex.Jing.UI.DockSite.Top;
                }

                bool showLauncher;
                if(!Boolean.TryParse(launcherSettingsNavigator.GetAttribute("ShowLauncher", string.Empty), out showLauncher))
                {
                    showLauncher = true;
                }
                ShowLauncher = showLauncher;
            }
        }

        private bool _showLauncher = true;
        public bool ShowLauncher
        {
            get { return _showLauncher; }
            set { _showLauncher = value; }
        }
        
        public void WriteXml(XmlWriter writer)
        {
            writer.WriteStartElement("LauncherSettings");
            
            // The attribute names match those read in ReadXml. Size is not written, so a reload
            // always keeps the constructor's 150 x 150.
            writer.WriteAttributeString("ShowLauncher", this.ShowLauncher.ToString());
            writer.WriteAttributeString("Screen", this.Screen.ToString());
            writer.WriteAttributeString("RelativeCenter", this.RelativeCenter.ToString());
            writer.WriteAttributeString("DockAt", this.DockAt.ToString());            
            
            writer.WriteEndElement();
        }
        #endregion




        Size _size;
        public Size Size
        {
            get { return _size; }
            set { _size = value; }
        }

        double _center;
        public double RelativeCenter
        {
            get { return _center; }
            set
            {
                _center = value;
                // Clamps the value to the range 0 to 1, so -0.2 becomes 0 and the toolbar center
                // never leaves the edge.
                if (_center < 0)
                {
                    _center = 0;
                }
                else if (_center > 1)
                {
                    _center = 1;
                }
            }
        }

        public Point CenterOfSun
        {
            get
            {
                Screen screen;
                // A stored index that no longer exists on the desktop, such as one for an
                // unplugged monitor, falls back to the primary screen.
                try
                {
                    screen = ScreenHelper.DesktopScreenFromIndex(Screen);
                }
                catch (OutOfDesktopBoundsException)
                {
                    screen = System.Windows.Forms.Screen.PrimaryScreen;
                }

                Point center = new Point();
                // Puts the point on the docked edge of the working area, at the fraction along it.
                // For Top with Left 0, width 1920 and RelativeCenter 0.25, the point is (480,
                // Top).
                switch (DockAt)
                {
                    case DockSite.Left:
                        center.X = screen.WorkingArea.Left;
                        center.Y = screen.WorkingArea.Top + RelativeCenter * screen.WorkingArea.Height;
                        break;
                    case DockSite.Right:
                        center.X = screen.WorkingArea.Right;
                        center.Y = screen.WorkingArea.Top + RelativeCenter * screen.WorkingArea.Height;
                        break;
                    case DockSite.Top:
                        center.X = screen.WorkingArea.Left + RelativeCenter * screen.WorkingArea.Width;
                        center.Y = screen.WorkingArea.Top;
                        break;
                    case DockSite.Bottom:
                        center.X = screen.WorkingArea.Left + RelativeCenter * screen.WorkingArea.Width;
                        center.Y = screen.WorkingArea.Bottom;
                        break;
                }
                // The working area is in device pixels, so the point is scaled down into the same
                // units as Size before Location uses it.
                ScaleUI.DownScalePoint(ref center);
                return center;
            }
        }

        int _screenIndex;
        public int Screen
        {
            get { return _screenIndex; }
            set { _screenIndex = value; }
        }

        public DockPosition Location 
        {
            get
            {
                var centerAsPoint = CenterOfSun;
                DockPosition result = new DockPosition();
                Point topLeft = new Point();

                // Offsets the edge point by Size so the toolbar sits inside the screen with the
                // middle of its docked side on that point. For Top, center (480, 0) and width 150,
                // the top-left is (405, 0). For Right, the full width is subtracted so the
                // toolbar's right side touches the edge.
                switch (DockAt)
                {
                    case DockSite.Left:
                        topLeft.X = centerAsPoint.X;
                        topLeft.Y = centerAsPoint.Y - .5 * Size.Height;
                        break;
                    case DockSite.Right:
                        topLeft.X = centerAsPoint.X - Size.Width;
                        topLeft.Y = centerAsPoint.Y - .5 * Size.Height;
                        break;
                    case DockSite.Top:
                        topLeft.X = centerAsPoint.X - .5 * Size.Width;
                        topLeft.Y = centerAsPoint.Y;
                        break;
                    case DockSite.Bottom:
                        topLeft.X = centerAsPoint.X - .5 * Size.Width;
                        topLeft.Y = centerAsPoint.Y - Size.Height;
                        break;
                }

                result.TopLeft = topLeft;
                result.Edge = DockAt;

                return result;
            }

            set
            {
                // The screen that contains the toolbar's rectangle decides which monitor the
                // toolbar is stored against.
                var locationBounds = new Rect(value.TopLeft, Size);
                var locationScreen = (ScreenHelper.ScreenContaining(locationBounds));
                Screen = ScreenHelper.GetScreenIndexFromScreen(locationScreen);

                Point locationTopLeft = value.TopLeft;
                Point desiredCenter = new Point(0, 0);

                // The working area is scaled down so it matches the scaled coordinates of
                // value.TopLeft and Size.
                var scaledWorkingArea = ScaleUI.TranslateDownScaleRectangle(locationScreen.WorkingArea);
                var wa = new Rect(scaledWorkingArea.Left, scaledWorkingArea.Top, scaledWorkingArea.Width, scaledWorkingArea.Height);

                // DockAt must be assigned before the switch below, because the switch reads the
                // new edge.
                DockAt = value.Edge;
                // Only the coordinate along the edge is kept; the other coordinate is dropped
                // because the getter snaps the toolbar to the edge. For Top, a TopLeft.X of 405,
                // width 150 and a working area from 0 to 1920 give a center of 480 and a fraction
                // of 0.25.
                switch (DockAt)
                {
                    case DockSite.Top:
                    case DockSite.Bottom:
                        desiredCenter.X = locationTopLeft.X + .5 * Size.Width;
                        RelativeCenter = (desiredCenter.X - wa.Left) / wa.Width;
                        break;
                    case DockSite.Left:
                    case DockSite.Right:
                        desiredCenter.Y = locationTopLeft.Y + .5 * Size.Height;
                        RelativeCenter = (desiredCenter.Y - wa.Top) / wa.Height;
                        break;
                }
            }
        }

        DockSite _dockAt;
        /// <summary>
        /// DockAt is private; the edge is read and written from outside only through Location.
        /// </summary>
        private DockSite DockAt
        {
            get { return _dockAt; }
            set { _dockAt = value; }
        }
    }
}
