/*
 * A share button: the icon brush of its target above the button's name. The preview window builds
 * one per target button; the edit dialog uses one, without a target, to preview the icon.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using ObsaDex.Jing.Engine;

namespace ObsaDex.Jing.UI
{
	public partial class TargetButtonUI : Button
	{
		private TargetButtonImpl _impl;

		public TargetButtonUI()
		{
			InitializeComponent();
		}

		public TargetButtonUI(TargetButtonImpl impl)
			: this()
		{
			_impl = impl;
			_nameText.Text = impl.ButtonName;
			_nameText.Visibility = String.IsNullOrEmpty(impl.ButtonName) ? Visibility.Collapsed : Visibility.Visible;
			SetIcon(impl.IconKey);
		}

		public TargetButtonImpl Impl
		{
			get { return _impl; }
		}

		/// <summary>
		/// An unknown or empty key leaves the icon blank.
		/// </summary>
		public void SetIcon(string iconKey)
		{
			_icon.Fill = String.IsNullOrEmpty(iconKey) ? null : Application.Current.TryFindResource(iconKey) as Brush;
		}
	}
}
