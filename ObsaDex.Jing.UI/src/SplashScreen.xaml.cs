/*
 * Shows an animated splash window bound to the launcher window and closes it when its storyboard
 * completes, about one and a half seconds after loading.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Effects;
using System.Windows.Media.Animation;
using ObsaDex.Jing.UI;

namespace ObsaDex.Jing.UI
{
	/// <summary>
	/// Interaction logic for SplashScreen.xaml
	/// </summary>
	public partial class SplashScreen : Window
	{
		public SplashScreen( )
		{
			this.InitializeComponent();
			this.DataContext = Program.Instance.LauncherWindow;
		}

		private void TimelineCompleted( object sender, EventArgs e )
		{
			this.Close();
		}
	}
}
