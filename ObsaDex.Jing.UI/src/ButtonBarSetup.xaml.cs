/*
 * Window that lists the target buttons (icon and name) and lets the user add, edit, delete and
 * reorder them. The list shows the shared collection itself; every change goes through a
 * ButtonBarSetupImpl, which calls back here to open the edit and delete dialogs and to enable New.
 */
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using ObsaDex.Jing.Engine;

namespace ObsaDex.Jing.UI
{
	public partial class ButtonBarSetup : StyledDialog, IButtonBarSetupUI
	{
		private IButtonBarSetupImpl _impl;

		public ButtonBarSetup(ObservableCollection<TargetButtonImpl> targetButtonList)
		{
			InitializeComponent();
			_buttonList.ItemsSource = targetButtonList;
			// Built after InitializeComponent, because the impl may set CanAddButton at once.
			_impl = new ButtonBarSetupImpl(this, targetButtonList);
		}

		#region IButtonBarSetupUI Members

		public IEditTargetButtonDlg CreateEditTargetButtonDlg(TargetButtonImpl targetButton)
		{
			EditTargetButtonDlg dialog = (targetButton == null)
				? new EditTargetButtonDlg(AccountStatusChecker.IsPro())
				: new EditTargetButtonDlg(targetButton, AccountStatusChecker.IsPro());
			dialog.Owner = this;
			return dialog;
		}

		public IDeleteButtonConfirmation CreateDeleteButtonConfirmation()
		{
			return new DeleteButtonConfirmation { Owner = this };
		}

		public bool CanAddButton
		{
			set { _newButton.IsEnabled = value; }
		}

		#endregion

		private void OnNewClick(object sender, RoutedEventArgs e)
		{
			_impl.New();
		}

		private void OnEditClick(object sender, RoutedEventArgs e)
		{
			TargetButtonImpl selected = _buttonList.SelectedItem as TargetButtonImpl;
			if (selected != null)
			{
				_impl.Edit(selected);
			}
		}

		private void OnDeleteClick(object sender, RoutedEventArgs e)
		{
			TargetButtonImpl selected = _buttonList.SelectedItem as TargetButtonImpl;
			if (selected != null)
			{
				_impl.Delete(selected);
			}
		}

		private void OnMoveUpClick(object sender, RoutedEventArgs e)
		{
			MoveSelected(-1);
		}

		private void OnMoveDownClick(object sender, RoutedEventArgs e)
		{
			MoveSelected(1);
		}

		private void MoveSelected(int offset)
		{
			int from = _buttonList.SelectedIndex;
			int to = from + offset;
			if (from < 0 || to < 0 || to >= _buttonList.Items.Count)
			{
				return;
			}
			_impl.MoveButton(from, to);
			_buttonList.SelectedIndex = to;
		}

		private void OnCloseClick(object sender, RoutedEventArgs e)
		{
			Close();
		}
	}

	/// <summary>
	/// Turns a target button's icon key into the Brush resource of that key (null when unknown).
	/// </summary>
	public class IconKeyToBrushConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			string key = value as string;
			return String.IsNullOrEmpty(key) ? null : Application.Current.TryFindResource(key);
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}
}
