/*
 * Shows a warning toast. Its extra button is offered only when an exception was given, and it
 * opens a second toast with the exception's message and its inner exception's message.
 */
using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using ObsaDex.Jing.UI.Metrics;

namespace ObsaDex.Jing.UI
{
	public class WarningWithDetails
	{
		private readonly string _errorMessage;
		private readonly Exception _exception;

		public WarningWithDetails(string errorMessage, Exception exception)
		{
			_errorMessage = errorMessage;
			_exception = exception;
		}

		public void ShowDialog()
		{
			 ShowDialog(null);
		}

		public void ShowDialog(Window owner)
		{
			var content = new SimpleWarningToastContent()
			              	{
			              		MessageText = _errorMessage,

			              	};

			// Without an exception, only the OK button is shown.
			if (_exception != null)
			{
				content.FirstButtonText = App.GetResourceString("GetErrorDetails");
			}
			content.SecondButtonText = App.GetResourceString("ButtonOk");

			// GetValueOrDefault treats a null result as false, so the details toast opens only on
			// a true result.
			if (Toaster.ShowDialog(owner, App.GetResourceString("WarningHeader"), content).GetValueOrDefault())
			{
				if (_exception != null)
				{
					content = new SimpleWarningToastContent();

					var builder = new StringBuilder();
					builder.AppendLine(_exception.Message);

					// Only one level of inner exception is included.
					if (_exception.InnerException != null)
					{
						builder.AppendLine(_exception.InnerException.Message);
					}

					content.MessageText = builder.ToString();

					Toaster.ShowDialog(owner, App.GetResourceString("WarningHeader"), content);
				}
			}
		}

	}
}
