/*
 * Message box in the look of the other dialogs: a StyledDialog built in code with the message, an
 * OK button and, when an exception is given, a Details expander with its message and the message
 * of its inner exception.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace ObsaDex.Jing.UI
{
	public static class StyledMessageBox
	{
		public static void Show(string message, string title)
		{
			Show(message, title, null);
		}

		public static void Show(string message, string title, Exception ex)
		{
			StackPanel panel = new StackPanel { Margin = new Thickness(12), MaxWidth = 400 };
			panel.Children.Add(new TextBlock { Text = message, TextWrapping = TextWrapping.Wrap });
			if (ex != null)
			{
				string details = ex.Message;
				if (ex.InnerException != null)
				{
					details += Environment.NewLine + ex.InnerException.Message;
				}
				panel.Children.Add(new Expander
				{
					Header = App.GetResourceString("GetErrorDetails"),
					Margin = new Thickness(0, 8, 0, 0),
					Content = new TextBox { Text = details, IsReadOnly = true, TextWrapping = TextWrapping.Wrap }
				});
			}

			StyledDialog dialog = new StyledDialog { Title = title, WindowStartupLocation = WindowStartupLocation.CenterScreen, Content = panel };
			Button okButton = new Button
			{
				Content = App.GetResourceString("ButtonOk"),
				IsDefault = true,
				Width = 75,
				Margin = new Thickness(0, 12, 0, 0),
				HorizontalAlignment = HorizontalAlignment.Right
			};
			okButton.Click += delegate { dialog.Close(); };
			panel.Children.Add(okButton);
			dialog.ShowDialog();
		}
	}
}
