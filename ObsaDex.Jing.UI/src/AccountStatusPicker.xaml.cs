/*
 * Lets a tester pick which purchase-record query to use. Each radio button carries its query
 * object in Tag, checking one copies that object into _recordQuery, and the caller reads
 * RecordQuery after the dialog closes.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.IO;
using ObsaDex.Jing.Engine;

namespace ObsaDex.Jing.UI
{
	public partial class AccountStatusPicker : StyledDialog
	{
		#region CTORS

		public AccountStatusPicker()
		{
			InitializeComponent();

			_realStatus.Tag    = new PurchaseRecordQuery(JingDefines.AccountStatusCheckUri);
			_freeStatus.Tag    = new NullRecordQuery();
			_expiredStatus.Tag = new ExpiredRecordQuery();
			_refundedStatus.Tag = new RefundedRecordQuery();
			_proStatus.Tag     = new ProRecordQuery();
		}

		#endregion CTORS

		#region PUBLIC PROPERTIES

		public IPurchaseRecordQuery RecordQuery
		{
			get { return _recordQuery; }
		}

		#endregion PUBLIC PROPERTIES

		#region EVENT HANDLING

		private void OnRadioButtonChecked(object sender, RoutedEventArgs e)
		{
			// Determine which radio button was checked
			RadioButton rbtn = e.OriginalSource as RadioButton;

			// Set the record query to the new value
			IPurchaseRecordQuery radioQuery = rbtn.Tag as IPurchaseRecordQuery;
			if (radioQuery != null)
            {
                _recordQuery = radioQuery;
			}
		}

		private void OnOkClick(object sender, RoutedEventArgs e)
		{

            // If "Default" is checked, then we want to delete the file, as that is the *current* way that it is deleted.
			if(RecordQuery.GetType().Name.Equals("NullRecordQuery"))
			{
				// Choosing NullRecordQuery deletes the .AcctStatus file in the settings directory;
				// File.Delete does not throw when that file is already absent.
				string jingAlternatePricingFile = string.Format(@"{0}\.AcctStatus", JingDefines.SettingsDirectory);
				File.Delete(jingAlternatePricingFile);
			}

			DialogResult = true;
		}

		#endregion EVENT HANDLING

		#region FIELDS

		/// <summary>
		/// Until a radio button is checked, the query stays this ProRecordQuery.
		/// </summary>
		IPurchaseRecordQuery _recordQuery = new ProRecordQuery();

		#endregion FIELDS
	}
}
