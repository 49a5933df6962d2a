/*
 * Grabs the whole virtual screen in device pixels. The area is the one SelectionWindow covers
 * (SystemParameters up-scaled by ScaleUI), and the bitmap is made at 96 DPI so that one pixel is
 * one unit before the callers' ScaleUI.DownScaleTransform.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace ObsaDex.Jing.UI
{
	public static class ScreenCapturing
	{
		public static BitmapSource CaptureDesktop()
		{
			int left = (int)Math.Round(ScaleUI.UpScaleX(SystemParameters.VirtualScreenLeft));
			int top = (int)Math.Round(ScaleUI.UpScaleY(SystemParameters.VirtualScreenTop));
			int width = (int)Math.Round(ScaleUI.UpScaleX(SystemParameters.VirtualScreenWidth));
			int height = (int)Math.Round(ScaleUI.UpScaleY(SystemParameters.VirtualScreenHeight));

			using (Bitmap bitmap = new Bitmap(width, height, System.Drawing.Imaging.PixelFormat.Format32bppRgb))
			{
				using (Graphics graphics = Graphics.FromImage(bitmap))
				{
					graphics.CopyFromScreen(left, top, 0, 0, new System.Drawing.Size(width, height), CopyPixelOperation.SourceCopy);
				}

				BitmapData data = bitmap.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadOnly, bitmap.PixelFormat);
				try
				{
					BitmapSource desktop = BitmapSource.Create(width, height, 96, 96, PixelFormats.Bgr32, null,
						data.Scan0, data.Stride * height, data.Stride);
					desktop.Freeze();
					return desktop;
				}
				finally
				{
					bitmap.UnlockBits(data);
				}
			}
		}
	}
}
