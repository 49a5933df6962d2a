/*
 * An operation that creates a draw object. When its End returns false the canvas calls
 * DeleteObject, so a click without a drag leaves nothing behind.
 */
namespace ObsaDex.Jing.UI
{
	public interface IDrawOperation : IOperation
	{
		void DeleteObject();
	}
}
