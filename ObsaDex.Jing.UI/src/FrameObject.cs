/*
 * A frame drawn on a capture: a rectangle outline in one colour. Only the outline takes the mouse.
 * Like the arrow, it loses its shadow during an edit and gets it back afterwards.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Effects;

namespace ObsaDex.Jing.UI
{
	public class FrameObject : Border, IDrawObject
	{
		private ResizingAdorner _resizeAdorner;

		public FrameObject()
		{
			BorderThickness = new Thickness(3);
		}

		#region IDrawObject Members

		public void OnSelected()
		{
			if (_resizeAdorner == null)
			{
				_resizeAdorner = new ResizingAdorner(this);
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
			Canvas.SetLeft(this, Canvas.GetLeft(this) + offset.X);
			Canvas.SetTop(this, Canvas.GetTop(this) + offset.Y);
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

		public void OperationStarted()
		{
			Effect = null;
		}

		/// <summary>
		/// True only when the frame is more than 3 wide or high.
		/// </summary>
		public virtual bool OperationEnded()
		{
			bool res = false;
			if (Width > 3 || Height > 3)
			{
				DropShadowEffect shadow = new DropShadowEffect();
				shadow.ShadowDepth = 3;
				Effect = shadow;
				res = true;
			}
			return res;
		}

		public virtual void ChangeColor(Color color)
		{
			BorderBrush = new SolidColorBrush(color);
		}

		public virtual Color PaintColor
		{
			get { return (BorderBrush as SolidColorBrush).Color; }
		}
		#endregion
	}
}
