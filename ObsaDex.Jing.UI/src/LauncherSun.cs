/*
 * The launcher's draggable Thumb, extended with an IsUploadingFile flag that XAML can bind to or
 * trigger on.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace ObsaDex.Jing.UI
{
	/// <summary>
	/// Derived from Thumb so that tells us when to display the sun rays.
	/// </summary>
	public class LauncherSun : Thumb
	{
		public LauncherSun()
		{
		}

		#region IsUploadingFile Dependency Property
		/// <summary>
		/// Defaults to false; because it is a dependency property, it supports binding, styling and
		/// change notification.
		/// </summary>
		public static readonly DependencyProperty IsUploadingFileProperty =
			 DependencyProperty.Register("IsUploadingFile", typeof(bool), typeof(LauncherSun),
				  new FrameworkPropertyMetadata(false));

		public bool IsUploadingFile
		{
			get { return (bool) GetValue(IsUploadingFileProperty); }
			set { SetValue(IsUploadingFileProperty, value); }
		} 
		#endregion
	}

}
