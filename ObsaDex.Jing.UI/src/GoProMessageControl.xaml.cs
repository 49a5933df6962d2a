/*
 * Upgrade offer message with three buttons and a link. Each click is turned into one of the public
 * events, raised with this control as sender and empty event arguments, and only when something is
 * subscribed.
 */
using System;
using System.Windows.Controls;
using System.Windows;

namespace ObsaDex.Jing.UI
{
	/// <summary>
	/// Interaction logic for GoProMessageControl.xaml
	/// </summary>
	public partial class GoProMessageControl : UserControl
	{
		#region Public Events

		public event EventHandler<EventArgs> OnUserDeclinedToGoPro;
		public event EventHandler<EventArgs> OnUserWantsToGoPro;
		public event EventHandler<EventArgs> OnUserAlreadyWentPro;
		public event EventHandler<EventArgs> TellMeMore;

		#endregion

		#region Constructor

		/// <summary>
		/// Used to create a message control to show that a Jing user has limited functionality
		/// </summary>
		public GoProMessageControl()
		{
			InitializeComponent();
		}

		#endregion

		#region Private Methods

		private void OnNoThanksClicked(object sender, RoutedEventArgs e)
		{
			// Marking the click handled stops it from bubbling to parent elements; the other two
			// button handlers do the same.
			e.Handled = true;
			if (OnUserDeclinedToGoPro != null)
			{
				EventArgs args = new EventArgs();
				OnUserDeclinedToGoPro(this, args);
			}
		}

		private void OnGoProClicked(object sender, RoutedEventArgs e)
		{
			e.Handled = true;
			if (OnUserWantsToGoPro != null)
			{
				EventArgs args = new EventArgs();
				OnUserWantsToGoPro(this, args);
			}
		}

		private void OnIAlreadyWentProClicked(object sender, RoutedEventArgs e)
		{
			e.Handled = true;
			if (OnUserAlreadyWentPro != null)
			{
				EventArgs args = new EventArgs();
				OnUserAlreadyWentPro(this, args);
			}
		}

		private void OnTellMeMoreClick(object sender, RoutedEventArgs e)
		{
			// Opens the link from the TellMeMoreURL resource before raising TellMeMore; this click
			// is not marked handled.
			UtilityMethods.LaunchUri(App.GetResourceString("TellMeMoreURL"));

			if (TellMeMore != null)
			{
				EventArgs args = new EventArgs();
				TellMeMore(this, args);
			}
		}

		#endregion
	}
}
