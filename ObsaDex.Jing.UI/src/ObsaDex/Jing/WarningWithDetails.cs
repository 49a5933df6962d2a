/*
 * Shows a warning toast with an OK button and, when an exception was given, an extra button for
 * error details. If Toaster.ShowDialog returns true and an exception exists, a second warning
 * shows the exception's messages.
 */
using System;

namespace ObsaDex.Jing
{
	/// <summary>
	/// NOTE: 'WarningWithDetails' doesn't show the exception like WarningWithHyperLink does.
	/// Show the exception details in an additional dialog.
	/// </summary>
	public class WarningWithDetails
	{
		public WarningWithDetails(string errorMessage,
			Exception exception)
		{
			_errorMessage = errorMessage;
			_exception = exception;
		}

		public void ShowDialog()
		{
			ObsaDex.Jing.UI.SimpleWarningToastContent content = new ObsaDex.Jing.UI.SimpleWarningToastContent();
			content.MessageText = _errorMessage;
			if (_exception != null)
			{
				content.FirstButtonText = ObsaDex.Jing.UI.App.GetResourceString("GetErrorDetails");
			}
			content.SecondButtonText = ObsaDex.Jing.UI.App.GetResourceString("ButtonOk");

			// A null result counts as false. The details dialog lists the exception message and,
			// one level down only, the inner exception message, each on its own line.
			if (ObsaDex.Jing.UI.Toaster.ShowDialog(ObsaDex.Jing.UI.App.GetResourceString("WarningHeader"), content).GetValueOrDefault(false) && _exception != null)
			{
				content = new ObsaDex.Jing.UI.SimpleWarningToastContent();
				System.Text.StringBuilder errorDetails = new System.Text.StringBuilder();
				errorDetails.AppendLine(_exception.Message);
				if (_exception.InnerException != null)
				{
					errorDetails.AppendLine(_exception.InnerException.Message);
				}
				content.MessageText = errorDetails.ToString();
				ObsaDex.Jing.UI.Toaster.ShowDialog(ObsaDex.Jing.UI.App.GetResourceString("WarningHeader"), content);
			}
		}

		private string _errorMessage;
		private Exception _exception;
	}
}
