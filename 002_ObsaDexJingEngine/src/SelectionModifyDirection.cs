/*
 * Which way a drag changes the selection: none, moving it, or resizing from an edge or corner.
 */
namespace ObsaDex.Jing.Engine {
	public enum SelectionModifyDirection {
		None,
		PanArea,
		ResizeNW,
		ResizeN,
		ResizeNE,
		ResizeE,
		ResizeSE,
		ResizeS,
		ResizeSW,
		ResizeW
	}
}
