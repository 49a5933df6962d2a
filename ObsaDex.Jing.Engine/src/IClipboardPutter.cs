/*
 * Puts the result of a share (text, an image or a file) on the clipboard.
 */
using System.Windows.Media.Imaging;

namespace ObsaDex.Jing.Engine {
	public interface IClipboardPutter {
		void SetText(string text);
		void SetImage(BitmapSource image);
		void SetFile(string path);
	}
}
