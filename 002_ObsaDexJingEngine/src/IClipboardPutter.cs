/*
 * Puts the result of a share (text or an image) on the clipboard.
 */
using System.Windows.Media.Imaging;

namespace ObsaDex.Jing.Engine {
	public interface IClipboardPutter {
		void SetText(string text);
		void SetImage(BitmapSource image);
	}
}
