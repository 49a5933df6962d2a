/*
 * A button with a side toggle that drops down a context menu. The main part re-raises its click as
 * the bubbling MainButtonClick routed event. Checking the toggle opens DropDown under the main
 * button, and unchecking closes it. When the menu closes on its own, OnDropDownClosed unchecks the
 * toggle so the two stay in step.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Markup;
using System.Windows.Media.Animation;
using System.Windows.Media.TextFormatting;
using System.Windows.Threading;

namespace ObsaDex.Jing.UI
{
	/// <summary>
	/// Interaction logic for SplitButton.xaml
	/// </summary>
	[ContentProperty("SplitButtonContent")]
	public partial class SplitButton : UserControl
    {
		public static readonly DependencyProperty DropDownProperty =
			 DependencyProperty.Register("DropDown", typeof(ContextMenu), typeof(SplitButton), new UIPropertyMetadata(null));

		public static readonly RoutedEvent MainButtonClickEvent =
			EventManager.RegisterRoutedEvent("MainButtonClick",
											RoutingStrategy.Bubble,
											typeof(RoutedEventHandler),
											typeof(SplitButton));

		public ContextMenu DropDown
		{
			get { return (ContextMenu)GetValue(DropDownProperty); }
			set { SetValue(DropDownProperty, value); }
		}
		/// <summary>
		/// Because ContentProperty names this property, content written inside the element in XAML
		/// goes straight into the main button.
		/// </summary>
		public object SplitButtonContent
		{
			get { return _mainButton.Content; }
			set { _mainButton.Content = value; }
		}

		public event RoutedEventHandler MainButtonClick
		{
			add { AddHandler(MainButtonClickEvent, value); }
			remove { RemoveHandler(MainButtonClickEvent, value); }
		}

		public SplitButton()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Only a menu assigned before the control loads gets the Closed handler that resets the
		/// toggle.
		/// </summary>
		private void OnLoaded(object sender, RoutedEventArgs e)
		{
			if (null != DropDown)
			{
				DropDown.Closed += new RoutedEventHandler(OnDropDownClosed);
			}
		}

		private void OnDropDownClosed(object sender, RoutedEventArgs e)
		{
			// Unchecking raises Unchecked, which then sets IsOpen to false on a menu that is
			// already closed.
			_menuToggle.IsChecked = false;
		}

		private void OnMenuToggleChecked(object sender, RoutedEventArgs e)
		{
			if (null != DropDown)
			{
				DropDown.PlacementTarget = _mainButton;
				DropDown.Placement = PlacementMode.Bottom;
				DropDown.IsOpen = true;
			}
		}

		private void OnMenuToggleUnchecked(object sender, RoutedEventArgs e)
		{
			if (null != DropDown)
			{
				DropDown.IsOpen = false;
			}
		}

		private void OnMainButtonClick(object sender, RoutedEventArgs e)
		{
			// The event is raised with the SplitButton as its source, so listeners see this
			// control rather than the inner button.
			RaiseEvent(new RoutedEventArgs(MainButtonClickEvent, this));
		}
    }
}
