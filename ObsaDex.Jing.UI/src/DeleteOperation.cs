/*
 * Deletes a draw object by hiding it, so Undo can show the same object again.
 */
namespace ObsaDex.Jing.UI
{
	public class DeleteOperation : BaseOperation
	{
		public DeleteOperation(PaintCanvas targetCanvas, IDrawObject targetObject)
			: base(targetCanvas)
		{
			_targetObject = targetObject;
		}

		public override void Start()
		{
			_targetObject.HideObject();
		}

		public override bool End()
		{
			return true;
		}

		public override void Undo()
		{
			_targetObject.ShowObject();
			_targetCanvas.SelectDrawObject(_targetObject);
		}

		public override void Redo()
		{
			_targetObject.HideObject();
		}
	}
}
