/*
 * An object drawn on the PaintCanvas: it can be selected, moved, hidden, shown and recoloured.
 * OperationStarted and OperationEnded bracket every edit; OperationEnded says whether the object
 * is worth keeping.
 */
using System.Windows;
using System.Windows.Media;

namespace ObsaDex.Jing.UI
{
	public interface IDrawObject
	{
		void OnSelected();
		void OnDeselected();
		void Translate(Point offset);
		void HideObject();
		void ShowObject();
		void OperationStarted();
		bool OperationEnded();
		void ChangeColor(Color color);
		Color PaintColor { get; }
	}
}
