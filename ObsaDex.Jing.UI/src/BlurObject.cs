/*
 * A blur region for captures: a canvas holding a blurred copy of the whole capture, clipped to the
 * canvas's own bounds. OnRender shifts the image by minus the canvas's position, so the visible
 * part lines up with the capture beneath it and appears blurred in place. Translate moves the
 * canvas and invalidates it so that this realignment runs again.
 */
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Media.Imaging;
using System.Windows.Controls;
using System.Windows.Ink;

namespace ObsaDex.Jing.UI
{
	public class BlurObject : Canvas, IDrawObject
	{
		private Image _image;
		private ResizingAdorner _resizeAdorner;
		public BlurObject(BitmapSource backgroundSource)
		{
			_image = new Image();
			_image.Source = backgroundSource;
			_image.Effect = new BlurEffect();

			Children.Add(_image);
			ClipToBounds = true;
		}

		#region IDrawObject Members

		public void OnSelected()
		{
			if (_resizeAdorner == null)
			{
				_resizeAdorner = new ResizingAdorner(this);
				// The adorner is created once, on first selection, in the adorner layer found from
				// the parent; later selections only show it again.
				AdornerLayer layer = AdornerLayer.GetAdornerLayer((Visual)VisualTreeHelper.GetParent(this));
				layer.Add(_resizeAdorner);
			}

			_resizeAdorner.Visibility = Visibility.Visible;
		}

		public void OnDeselected()
		{
			if (_resizeAdorner != null)
			{
				_resizeAdorner.Visibility = Visibility.Hidden;
			}
		}

		public void Translate(Point offset)
		{
			// Canvas.GetLeft and GetTop return NaN when unset, so the object needs a position
			// before it is moved or rendered.
			Canvas.SetLeft(this, Canvas.GetLeft(this) + offset.X);
			Canvas.SetTop(this, Canvas.GetTop(this) + offset.Y);

			this.InvalidateVisual();
		}

		public void HideObject()
		{
			OnDeselected();
			Visibility = Visibility.Hidden;
		}

		public void ShowObject()
		{
			Visibility = Visibility.Visible;
		}

		public void OperationStarted() { }

		public bool OperationEnded()
		{
			return true;
		}

		public void ChangeColor(Color color) { }

		public Color PaintColor
		{
			get { return Colors.Transparent; }
		}
		#endregion

		protected override void OnRender(DrawingContext dc)
		{
			Canvas.SetLeft(_image, -Canvas.GetLeft(this));
			Canvas.SetTop(_image, -Canvas.GetTop(this));

			base.OnRender(dc);
		}
	}
}
