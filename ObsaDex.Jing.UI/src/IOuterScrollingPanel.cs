/*
 * A scrolling panel that hosts nested scrolling panels (GroupingPanel hosts VirtualWrapPanels).
 */
using System.Windows;
using System.Windows.Controls;

namespace ObsaDex.Jing.UI
{
	public interface IOuterScrollingPanel
	{
		double VerticalOffset { get; }
		ScrollViewer ScrollOwner { get; }
		Size EstimatedViewport { get; }
		void AddNestedPanel(INestedScrollingPanel nestedPanel);
	}

	/// <summary>
	/// Implemented by panels placed inside an IOuterScrollingPanel: their offsets are set from
	/// outside, and they receive their outer panel through the write-only OuterPanel.
	/// </summary>
	public interface INestedScrollingPanel
	{
		bool CanHorizontallyScroll { get; set; }
		bool CanVerticallyScroll { get; set; }
		IOuterScrollingPanel OuterPanel { set; }
		ScrollViewer ScrollOwner { get; set; }
		void SetHorizontalOffset(double offset);
		void SetVerticalOffset(double offset);
	}
}
