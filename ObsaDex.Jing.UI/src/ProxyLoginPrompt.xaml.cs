/*
 * Code-behind for a borderless credentials dialog. The caller sets ProxyServer, shows the dialog,
 * and reads UserName and Password when DialogResult is true; the OK, Cancel and X buttons only set
 * DialogResult.
 */
using System.Windows;
using System.Windows.Input;

namespace ObsaDex.Jing.UI
{
	/// <summary>
	/// Interaction logic for ProxyLoginPrompt.xaml
	/// </summary>

	public partial class ProxyLoginPrompt
	{
		public string UserName
		{
			get { return _userNameText.Text; }
		}

		public string Password
		{
			get { return _passwordText.Password; }
		}

		public string ProxyServer
		{
			// Fills the {0} in the warning text. After the first call the placeholder is gone, so
			// later values leave the text unchanged.
			set { _warningTextBlock.Text = string.Format(_warningTextBlock.Text, value); }
		}

		public ProxyLoginPrompt()
		{
			InitializeComponent();
		}

		private void OnCancelButtonClick(object sender, RoutedEventArgs e)
		{
			this.DialogResult = false;
		}

		private void OnOkButtonClick(object sender, RoutedEventArgs e)
		{
			this.DialogResult = true;
		}

		private void StartDrag(object sender, MouseEventArgs e)
		{
			if (e.LeftButton == MouseButtonState.Pressed)
			{
				e.Handled = true;
				this.DragMove();
			}
		}

		private void OnWindowLoaded(object sender, RoutedEventArgs e)
		{
		}
	}
}
