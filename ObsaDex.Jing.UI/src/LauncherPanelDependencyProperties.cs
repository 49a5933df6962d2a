/*
 * Registers the panel's dependency properties and the attached properties it stores on each child.
 * Only NodePosition drives arrangement, while the others hold precomputed positions that callers
 * read and copy into NodePosition, for example by animating it. Each read-only property keeps its
 * key private, so only this class can write it.
 */
using System.Windows;
using System.Windows.Controls;
using ObsaDex.Jing.Engine;

namespace ObsaDex.Jing.UI
{
	public partial class LauncherPanel : Panel
	{
		#region Fields
		/// <summary>
		/// Setting the root runs RootNode_Changed, which adds the node to Children if it is not
		/// already there.
		/// </summary>
		public static readonly DependencyProperty RootNodeProperty = DependencyProperty.Register(
			"RootNode", typeof(UIElement), typeof(LauncherPanel),
			new FrameworkPropertyMetadata((UIElement)null,
				FrameworkPropertyMetadataOptions.AffectsParentArrange,
				RootNode_Changed));

		/// <summary>
		/// DockSite_Changed raises DockSiteChanged only when the value really differs, which picks
		/// a new calculator and recomputes every position.
		/// </summary>
		public static readonly DependencyProperty DockAtProperty = DependencyProperty.Register(
			"DockAt", typeof(DockSite), typeof(LauncherPanel),
			new FrameworkPropertyMetadata(DockSite.Top,
				(FrameworkPropertyMetadataOptions.AffectsArrange |
				FrameworkPropertyMetadataOptions.AffectsRender),
				DockSite_Changed));

		private static readonly DependencyPropertyKey NodeCenterPropertyKey = DependencyProperty.RegisterAttachedReadOnly(
			"NodeCenter", typeof(Point), typeof(LauncherPanel),
			new FrameworkPropertyMetadata(new Point(),
				FrameworkPropertyMetadataOptions.AffectsRender));
		public static readonly DependencyProperty NodeCenterProperty = NodeCenterPropertyKey.DependencyProperty;

		/// <summary>
		/// Attached to each child; AffectsParentArrange makes the panel rearrange whenever it
		/// changes, so animating this property moves the child, and its callback keeps NodeCenter
		/// in step.
		/// </summary>
		public static readonly DependencyProperty NodePositionProperty = DependencyProperty.RegisterAttached(
			"NodePosition", typeof(Point), typeof(LauncherPanel),
			new FrameworkPropertyMetadata(new Point(),
				(FrameworkPropertyMetadataOptions.AffectsParentArrange |
				FrameworkPropertyMetadataOptions.AffectsRender),
				  NodePosition_Changed));

		/// <summary>
		/// These read-only slots are written only by LoadNodePositions and keep their default (0,
		/// 0) until the panel has loaded.
		/// </summary>
		private static readonly DependencyPropertyKey NodeNormalPositionPropertyKey = DependencyProperty.RegisterAttachedReadOnly(
			"NodeNormalPosition", typeof(Point), typeof(LauncherPanel),
			new FrameworkPropertyMetadata(new Point()));
		public static readonly DependencyProperty NodeNormalPositionProperty = NodeNormalPositionPropertyKey.DependencyProperty;

		private static readonly DependencyPropertyKey NodeExpandPositionPropertyKey = DependencyProperty.RegisterAttachedReadOnly(
			"NodeExpandPosition", typeof(Point), typeof(LauncherPanel),
			new FrameworkPropertyMetadata(new Point()));
		public static readonly DependencyProperty NodeExpandPositionProperty = NodeExpandPositionPropertyKey.DependencyProperty;

		private static readonly DependencyPropertyKey NodeContractPositionPropertyKey = DependencyProperty.RegisterAttachedReadOnly(
			"NodeContractPosition", typeof(Point), typeof(LauncherPanel),
			new FrameworkPropertyMetadata(new Point()));
		public static readonly DependencyProperty NodeContractPositionProperty = NodeContractPositionPropertyKey.DependencyProperty;

		private static readonly DependencyPropertyKey NodeInactivePositionPropertyKey = DependencyProperty.RegisterAttachedReadOnly(
			"NodeInactivePosition", typeof(Point), typeof(LauncherPanel),
			new FrameworkPropertyMetadata(new Point()));
		public static readonly DependencyProperty NodeInactivePositionProperty = NodeInactivePositionPropertyKey.DependencyProperty;

		private static readonly DependencyPropertyKey NodeDragPositionPropertyKey = DependencyProperty.RegisterAttachedReadOnly(
			"NodeDragPosition", typeof(Point), typeof(LauncherPanel),
			new FrameworkPropertyMetadata(new Point()));
		public static readonly DependencyProperty NodeDragPositionProperty = NodeDragPositionPropertyKey.DependencyProperty;

		/// <summary>
		/// Holds a copy of the root's corner for readers of the panel itself rather than of the
		/// root node.
		/// </summary>
		private static readonly DependencyPropertyKey RootNodePositionPropertyKey = DependencyProperty.RegisterReadOnly(
			"RootNodePosition", typeof(Point), typeof(LauncherPanel),
			new FrameworkPropertyMetadata(new Point()));
		public static readonly DependencyProperty RootNodePositionProperty = RootNodePositionPropertyKey.DependencyProperty;

		#endregion
	}
}
