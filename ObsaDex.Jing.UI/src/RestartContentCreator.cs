/*
 * Builds the toast shown before the program restarts because the account status changed while it
 * ran: going Pro turns the Pro features on, any other status turns them off.
 */
using System.Windows.Controls;
using ObsaDex.Jing.Engine;

namespace ObsaDex.Jing.UI
{
	public class RestartContentCreator
	{
		private readonly AccountStatus _status;

		public RestartContentCreator(AccountStatus status)
		{
			_status = status;
		}

		public string CreateHeader()
		{
			return App.GetResourceString("RestartHeader");
		}

		public Panel CreateContent()
		{
			SimpleWarningToastContent content = new SimpleWarningToastContent();
			if (_status == AccountStatus.Pro)
			{
				content.MessageText = App.GetResourceString("RestartAsProMessage");
			}
			else
			{
				content.MessageText = AccountStatusStartupCreator.StatusMessage(_status) + " " + App.GetResourceString("RestartAsFreeMessage");
			}
			content.FirstButtonText = App.GetResourceString("ButtonOk");
			return content;
		}
	}
}
