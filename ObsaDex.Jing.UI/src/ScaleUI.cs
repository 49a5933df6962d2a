/*
 * Converts between WPF device-independent units and physical pixels using the screen's logical
 * DPI, which is read once when the class is first used. Up-scaling multiplies by a per-axis factor
 * and down-scaling divides by it. The Translate variants convert position as well as size, while
 * UpScaleRect, DownScaleRect and DownScaleRectangle change only width and height. The ref
 * overloads change the caller's value in place, and the others return a new value.
 */
using System;
using System.Windows;
using System.Windows.Media;

using ObsaDex.Win32Interop;

namespace ObsaDex.Jing.UI
{
    /// <summary>
    /// Converts values between device independent units and screen pixels
    /// according to the DPI of the screen.
    /// </summary>
    internal static class ScaleUI
    {
        /// <summary>
        /// Per-axis factor of logical DPI over 96, the DPI at which one WPF unit equals one pixel.
        /// For example, 96 DPI gives 1.0 and 120 DPI gives 1.25.
        /// </summary>
        static Point _scaleUI;

        static ScaleUI()
        {
            // A zero window handle gets the device context of the whole screen, and it is released
            // right after both DPI values are read.
            IntPtr hdc = User32.GetDC(IntPtr.Zero);
            _scaleUI.X = GDI32.GetDeviceCaps(hdc, GDI32.DeviceCap.LOGPIXELSX) / 96.0;
            _scaleUI.Y = GDI32.GetDeviceCaps(hdc, GDI32.DeviceCap.LOGPIXELSY) / 96.0;
            User32.ReleaseDC(IntPtr.Zero, hdc);
        }

        /// <summary>
        /// At 120 DPI, UpScaleX(100) returns 125 and DownScaleX(125) returns 100.
        /// </summary>
        public static double UpScaleX(double x)
        {
            return x * _scaleUI.X;
        }

        public static double UpScaleY(double y)
        {
            return y * _scaleUI.Y;
        }

        public static double DownScaleX(double x)
        {
            return x / _scaleUI.X;
        }

        public static double DownScaleY(double y)
        {
            return y / _scaleUI.Y;
        }

        public static Point UpScalePoint(Point point)
        {
            return new Point(point.X * _scaleUI.X, point.Y * _scaleUI.Y);
        }

        public static Size UpScaleSize(Size size)
        {
            return new Size(size.Width * _scaleUI.X, size.Height * _scaleUI.Y);
        }

        public static void DownScalePoint(ref Point point)
        {
            point.X = point.X / _scaleUI.X;
            point.Y = point.Y / _scaleUI.Y;
        }

        public static void TranslateUpScaleRect(ref Rect rect)
        {
            rect.X = rect.X * _scaleUI.X;
            rect.Y = rect.Y * _scaleUI.Y;
            rect.Width = rect.Width * _scaleUI.X;
            rect.Height = rect.Height * _scaleUI.Y;
        }

        public static Rect TranslateDownScaleRect(Rect rect)
        {
            return new Rect(rect.X / _scaleUI.X, rect.Y / _scaleUI.Y, rect.Width / _scaleUI.X, rect.Height / _scaleUI.Y);
        }

        /// <summary>
        /// Only width and height change; X and Y stay as they were, unlike in TranslateUpScaleRect.
        /// </summary>
        public static void UpScaleRect(ref Rect rect)
        {
            rect.Width = rect.Width * _scaleUI.X;
            rect.Height = rect.Height * _scaleUI.Y;
        }

        public static Rect DownScaleRect(Rect rect)
        {
            // Left and Top are copied unchanged, so only the size is converted to
            // device-independent units.
            return new Rect(rect.Left, rect.Top, rect.Width / _scaleUI.X, rect.Height / _scaleUI.Y);
        }

        /// <summary>
        /// Each value is rounded to the nearest integer after division. At a factor of 1.25, an X
        /// of 101 becomes 80.8 and then 81.
        /// </summary>
        public static System.Drawing.Rectangle TranslateDownScaleRectangle(System.Drawing.Rectangle rect)
        {
            return new System.Drawing.Rectangle(
                (int)Math.Round(rect.X / _scaleUI.X),
                (int)Math.Round(rect.Y / _scaleUI.Y),
                (int)Math.Round(rect.Width / _scaleUI.X),
                (int)Math.Round(rect.Height / _scaleUI.Y));
        }

        public static void DownScaleRectangle(ref System.Drawing.Rectangle rect)
        {
            rect.Width = (int)Math.Round(rect.Width / _scaleUI.X);
            rect.Height = (int)Math.Round(rect.Height / _scaleUI.Y);
        }

        /// <summary>
        /// Each read builds a new ScaleTransform from the current factors.
        /// </summary>
        public static Transform UpScaleTransform
        {
            get { return new ScaleTransform(_scaleUI.X, _scaleUI.Y); }
        }

        public static Transform DownScaleTransform
        {
            get { return new ScaleTransform(1.0 / _scaleUI.X, 1.0 / _scaleUI.Y); }
        }
    }
}
