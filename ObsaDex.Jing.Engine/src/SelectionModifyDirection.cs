/*
 * Which way a drag changes the selection: none, moving it, or resizing from an edge or corner.
 */
namespace ObsaDex.Jing.Engine {
	public enum SelectionModifyDirection {
		None,
		Move,
		NW,
		N,
		NE,
		E,
		SE,
		S,
		SW,
		W
	}
}
