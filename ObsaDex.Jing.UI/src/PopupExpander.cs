/*
 * Expander that shows its content in a popup taken from its template, kept in step with the
 * template's toggle button. Checking the toggle sets IsExpanded, and OnExpanded then opens the
 * popup. Because StaysOpen is false, clicking outside closes the popup, which sets IsExpanded back
 * to false and runs OnCollapsed.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace ObsaDex.Jing.UI
{
	/// <summary>
	/// Expander whose content is shown in a popup.
	/// </summary>
	[TemplatePart(Name = "PART_ToggleButton", Type = typeof(ToggleButton))]
	[TemplatePart(Name = "PART_Popup", Type = typeof(Popup))]
	public class PopupExpander : Expander
	{
		static PopupExpander()
		{
			DefaultStyleKeyProperty.OverrideMetadata(
				typeof(PopupExpander), new FrameworkPropertyMetadata(typeof(PopupExpander)));
		}

		public override void OnApplyTemplate()
		{
			base.OnApplyTemplate();

			_toggleButton = GetTemplateChild("PART_ToggleButton") as ToggleButton;
			if (_toggleButton != null)
			{
				_toggleButton.Checked += OnToggleButtonChecked;
			}

			_popup = GetTemplateChild("PART_Popup") as Popup;
			if (_popup != null)
			{
				_popup.StaysOpen = false;
				_popup.Closed += OnPopupClosed;
			}
		}

		protected override void OnExpanded()
		{
			base.OnExpanded();

			if ((_popup != null) && (_popup.IsOpen == false))
			{
				_popup.IsOpen = true;
			}
			if ((_toggleButton != null) && (_toggleButton.IsChecked != true))
			{
				_toggleButton.IsChecked = true;
			}
		}

		protected override void OnCollapsed()
		{
			base.OnCollapsed();

			// Suppose the popup was already closed by an outside click while the mouse is over the
			// toggle. The toggle is then left checked, so that same click unchecks it instead of
			// checking it again and reopening the popup.
			bool keepToggleChecked = true;
			if ((_popup != null) && (_popup.IsOpen == true))
			{
				_popup.IsOpen = false;
				keepToggleChecked = false;
			}

			if (_toggleButton != null)
			{
				if (keepToggleChecked)
				{
					if (!_toggleButton.IsMouseOver)
					{
						_toggleButton.IsChecked = false;
					}
				}
				else
				{
					_toggleButton.IsChecked = false;
				}
			}
		}

		private void OnToggleButtonChecked(object sender, RoutedEventArgs e)
		{
			IsExpanded = true;
		}

		private void OnPopupClosed(object sender, EventArgs e)
		{
			IsExpanded = false;
		}

		private ToggleButton _toggleButton;
		private Popup _popup;
	}
}
