/*
 * A two-click authorization dialog. The first click starts authorization and switches the button
 * and status text to their in-progress resources; the second click finishes it and closes the
 * dialog with DialogResult true. _authorized records which step comes next. Network and
 * authentication failures are shown in a message box.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ObsaDex.Jing.Engine;

namespace ObsaDex.Jing.UI
{
	/// <summary>
	/// Interaction logic for PhotobucketAuthDialog.xaml
	/// </summary>
	public partial class PhotobucketAuthDialog : System.Windows.Window
	{
		/// <summary>
		/// True between a successful first step and the following click.
		/// </summary>
		bool _authorized;

		/// <summary>
		/// Status text shown before the first step, restored when the dialog returns to it.
		/// </summary>
		string _startStatusText;

		public PhotobucketAuthDialog()
		{
			InitializeComponent();
		}


		private void StartDrag(object sender, MouseEventArgs e)
		{
			DragMove();
		}

		private void OnAuthorizeBtnClick(object sender, RoutedEventArgs e)
		{
			if (!_authorized)
			{
				try
				{
					BeginAuthorization();
					_authorizeButton.Content = (string)TryFindResource("AuthorizeButtonInProgressText");
					_startStatusText = _statusText.Text;
					_statusText.Text = (string)TryFindResource("StatusInProgressText");
					// Set last, so an exception from BeginAuthorization keeps the dialog on the
					// first step.
					_authorized = true;
				}
				catch (NetworkException)
				{
					MessageBox.Show((string)TryFindResource("ConnectionError"), (string)TryFindResource("AuthenticationFailed"));
				}
				catch (AuthenticationException)
				{
					MessageBox.Show((string)TryFindResource("AuthenticationError"), (string)TryFindResource("AuthenticationFailed"));
				}
			}
			else
			{
				try
				{
					FinishAuthorization();
					// Closes with true only when FinishAuthorization returns normally; the dialog
					// must be shown with ShowDialog for DialogResult to be set.
					DialogResult = true;
				}
				catch (NetworkException)
				{
					MessageBox.Show((string)TryFindResource("ConnectionError"), (string)TryFindResource("AuthenticationFailed"));
				}
				catch (AuthenticationException)
				{
					MessageBox.Show((string)TryFindResource("AuthenticationError"), (string)TryFindResource("AuthenticationFailed"));
				}
				finally
				{
					// Runs on success and failure alike, so every second click returns the dialog
					// to its first step.
					_authorizeButton.Content = (string)TryFindResource("AuthorizeButtonStartText");
					_statusText.Text = _startStatusText;
					_authorized = false;
				}
			}
		}

		private void OnCancelBtnClick(object sender, RoutedEventArgs e)
		{
			this.DialogResult = false;
		}

		private void BeginAuthorization()
		{
		
		}

		private void FinishAuthorization() {
			
		
		}
	}
}
