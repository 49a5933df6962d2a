/*
 * Drives a webcam: check availability, start into a window handle at a size, resize, grab a frame,
 * stop.
 */
using System.Windows.Media.Imaging;

namespace ObsaDex.Jing.Engine {
	public interface IWebCam {
		bool IsWebCamAvailable();
		void Start(int hwnd, int height, int width);
		void Stop();
		void SetHeightAndWidth(int height, int width);
		BitmapSource GrabWebCamImage();
	}
}
