/*
 * Computes where the docked splash panel sits and how far it slides, from a dock point, a size and
 * a DockSite. SplashLeftConverter and SplashTopConverter give the panel's absolute left and top
 * edges from values ordered [point, size, site, dock extent]. The two translate converters give
 * the X and Y offsets of the slide-in TranslateTransform from values ordered [dock point, splash
 * extent, site], always measured relative to the dock point. Each converter reads its inputs by
 * position and casts them directly, so a binding must supply those exact types in that order. Each
 * rejects any target type but the one it produces, and yields 0 for a DockSite none of its cases
 * name.
 */
using System;
using System.Linq;
using ObsaDex.Jing.Engine;
using System.Windows;
using System.Windows.Data;

namespace ObsaDex.Jing.UI
{
    /// <summary>
    /// Left edge by dock corner, e.g. X=800 and DockWidth=200: TopLeft or BottomLeft give 700,
    /// TopRight gives 800, BottomRight gives 600.
    /// </summary>
    public class SplashLeftConverter : IMultiValueConverter
    {
        #region IMultiValueConverter Members

        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Only a plain double target is accepted, so the binding must feed a double property.
            if (targetType != typeof(double))
            {
                throw new InvalidOperationException("Target Type must be double!");
            }

            // For a "Left Center", position is defines as upper-Left of the Rectangle's bounding box.
            // Thus, we want: Position=X - Width/2
            Point RectangleStartPoint = (Point)values[0];
            Size RectangleSize = (Size)values[1];
            DockSite DockSite = (DockSite)values[2];
            double DockWidth = (double)values[3];

            // Stays 0 for any DockSite value not listed in the switch.
            double ResultLeftPosition = 0;
            switch (DockSite)
            {
                case DockSite.TopLeft:
                case DockSite.BottomLeft:
                    ResultLeftPosition = RectangleStartPoint.X - 0.5 * DockWidth;
                    break;
                case DockSite.TopRight:
                    ResultLeftPosition = RectangleStartPoint.X;
                    break;
                case DockSite.BottomRight:
                    ResultLeftPosition = RectangleStartPoint.X - DockWidth;
                    break;
            }

            return ResultLeftPosition;
        }

        /// <summary>
        /// Only source-to-target conversion is supported; calling this throws.
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException("The method or operation is not implemented.");
        }

        #endregion
    }

    /// <summary>
    /// Top edge by dock corner, e.g. Y=500, panel height 100, dock height 300: TopLeft gives 500,
    /// BottomLeft gives 200, the right corners give 350.
    /// </summary>
    public class SplashTopConverter : IMultiValueConverter
    {
        #region IMultiValueConverter Members

        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (targetType != typeof(double))
            {
                throw new InvalidOperationException("Target Type must be double!");
            }

            // For a "Left Center", position is defines as upper-Left of the Rectangle's bounding box.
            // Thus, we want: Position=Y - Height/2
            Point RectangleStartPoint = (Point)values[0];
            Size RectangleSize = (Size)values[1];
            DockSite DockSite = (DockSite)values[2];
            double DockHeight = (double)values[3];
            // Room left in the dock once the panel's own height is taken out.
            double AmountOfSpaceInDock = DockHeight - RectangleSize.Height;
            double ResultTopPosition = 0;
            switch (DockSite)
            {
                case DockSite.TopLeft:
                    ResultTopPosition = RectangleStartPoint.Y;
                    break;
                case DockSite.BottomLeft:
                    ResultTopPosition = RectangleStartPoint.Y - DockHeight;
                    break;
                case DockSite.TopRight:
                case DockSite.BottomRight:
                    // Height plus the spare room is the whole dock height, so this centres on the
                    // dock: 500 - 0.5 * (100 + 200) = 350.
                    ResultTopPosition = RectangleStartPoint.Y - (0.5 * (RectangleSize.Height + AmountOfSpaceInDock));
                    break;
            }

            return ResultTopPosition;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException("The method or operation is not implemented.");
        }

        #endregion
    }
    /// <summary>
    /// This returns the "Tranlate" property of the splash animation for sliding the splash in from the left screen edge.
    /// The TranslateTransform has a Y and X property. Because we are sliding from the left, only the X property is changed.
    /// </summary> 
    public class SplashTranslateXConverter : IMultiValueConverter
    {

        #region IMultiValueConverter Members

        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Unlike the edge converters, this needs a nullable double target.
            if (targetType != typeof(double?))
            {
                throw new InvalidOperationException("Target Type must be a Point!");
            }

            Point DockPosition = (Point)values[0];
            double SplashWidth = (double)values[1];
            DockSite DockSite = (DockSite)values[2];

            // Holds an absolute X that is turned into an offset on return; it stays 0 for an
            // unlisted DockSite.
            double ResultLeftPosition = 0;
            switch (DockSite)
            {
                case DockSite.TopLeft:
                    ResultLeftPosition = DockPosition.X; // top center
                    break;
                case DockSite.BottomLeft:
                    ResultLeftPosition = DockPosition.X; // bottom center
                    break;
                case DockSite.TopRight:
                    ResultLeftPosition = DockPosition.X - 0.5 * SplashWidth; // center-left
                    break;
                case DockSite.BottomRight:
                    ResultLeftPosition = DockPosition.X + 0.5 * SplashWidth; // center-right
                    break;
            }

            // we want to return the difference in left edge so we subtract the position of the left edge of the dock from the position
            return ResultLeftPosition - DockPosition.X;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException("The method or operation is not implemented.");
        }

        #endregion
    }

    /// <summary>
    /// This returns the "Tranlate" property of the splash animation along the vertical axis.
    /// The TranslateTransform has a Y and X property. Only the Y property is changed here.
    /// </summary> 
    public class SplashTranslateYConverter : IMultiValueConverter
    {
        #region IMultiValueConverter Members

        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A nullable double target is required here as well.
            if (targetType != typeof(double?))
            {
                throw new InvalidOperationException("Target Type must be a Point!");
            }

            Point DockPosition = (Point)values[0];
            double SplashHeight = (double)values[1];
            DockSite DockSite = (DockSite)values[2];

            double ResultTopPosition = 0;
            switch (DockSite)
            {
                case DockSite.TopLeft:
                    ResultTopPosition = DockPosition.Y - 0.5 * SplashHeight;
                    break;
                case DockSite.BottomLeft:
                    ResultTopPosition = DockPosition.Y + 0.5 * SplashHeight;
                    break;
                case DockSite.TopRight:
                    ResultTopPosition = DockPosition.Y; // top center
                    break;
                case DockSite.BottomRight:
                    ResultTopPosition = DockPosition.Y; // bottom center
                    break;
            }

            // we want to return the difference in top edge so we subtract the position of the top edge of the dock from the position
            return ResultTopPosition - DockPosition.Y;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException("The method or operation is not implemented.");
        }

        #endregion
    }
}
