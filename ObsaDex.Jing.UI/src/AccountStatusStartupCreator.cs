/*
 * Builds the toast shown at startup when a Pro account has gone back to Free (expired or
 * refunded): a header and a message with an OK button that ends the modal toast.
 */
using System.Windows.Controls;
using ObsaDex.Jing.Engine;

namespace ObsaDex.Jing.UI
{
	public class AccountStatusStartupCreator
	{
		private readonly AccountStatus _status;

		public AccountStatusStartupCreator(AccountStatus status)
		{
			_status = status;
		}

		public string CreateHeader()
		{
			return App.GetResourceString("BackToFreeHeader");
		}

		public Panel CreateContent()
		{
			SimpleWarningToastContent content = new SimpleWarningToastContent();
			content.MessageText = StatusMessage(_status);
			content.FirstButtonText = App.GetResourceString("ButtonOk");
			return content;
		}

		internal static string StatusMessage(AccountStatus status)
		{
			switch (status)
			{
				case AccountStatus.Expired:
					return App.GetResourceString("AccountExpiredMessage");
				case AccountStatus.Kicked:
					return App.GetResourceString("AccountKickedMessage");
				default:
					return App.GetResourceString("AccountFreeMessage");
			}
		}
	}
}
