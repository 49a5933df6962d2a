/*
 * Makes a text bubble in the text tool's font, text colour and outline colour. A click leaves a
 * bubble that sizes itself to its text; a drag gives it the dragged size.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace ObsaDex.Jing.UI
{
	public class TextOperation : BaseDrawOperation
	{
		public TextOperation(PaintCanvas targetCanvas, Point startPoint)
			: base(targetCanvas, startPoint)
		{
		}

		public override void Start()
		{
			TextBubble bubble = new TextBubble();
			bubble.TextControl.FontFamily = ToolSettings.TextSettings.FontFamily;
			bubble.TextControl.FontSize = ToolSettings.TextSettings.FontSize;
			bubble.TextControl.Foreground = new SolidColorBrush(ToolSettings.TextSettings.FontColor);
			bubble.ChangeColor(ToolSettings.TextSettings.OutlineColor);
			// Zero size until a drag; TextBubble.OperationEnded turns a small bubble to auto size.
			bubble.Width = 0;
			bubble.Height = 0;
			Canvas.SetLeft(bubble, _startPoint.X);
			Canvas.SetTop(bubble, _startPoint.Y);

			_targetObject = bubble;
			_targetCanvas.Children.Add(bubble);

			base.Start();
		}

		public override void Update(Point endPoint)
		{
			RefreshBounds(endPoint);
		}

		public override void DeleteObject()
		{
			_targetCanvas.Children.Remove(_targetObject as UIElement);
		}
	}
}
