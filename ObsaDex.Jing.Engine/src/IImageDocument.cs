/*
 * Exposes a captured image document as one WPF BitmapSource.
 */
using System.Windows.Media.Imaging;

namespace ObsaDex.Jing.Engine {
	public interface IImageDocument {
		BitmapSource Image { get; }
	}
}
