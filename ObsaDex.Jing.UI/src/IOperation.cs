/*
 * One undoable step of the annotation editor. PaintCanvas calls Start, then Update while the mouse
 * drags, then End; an operation whose End returns true goes on the undo stack.
 */
using System.Windows;

namespace ObsaDex.Jing.UI
{
	public interface IOperation
	{
		IDrawObject TargetDrawObject { get; }
		void Start();
		bool End();
		void Update(Point endPoint);
		void Undo();
		void Redo();
	}
}
