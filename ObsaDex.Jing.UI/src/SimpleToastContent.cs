/*
 * Toast body that shows one line of text and nothing else.
 */
using System.Windows;
using System.Windows.Controls;

namespace ObsaDex.Jing.UI
{
	public class SimpleToastContent : Grid
	{
		public SimpleToastContent(string message)
		{
			Children.Add(new TextBlock { Text = message, TextWrapping = TextWrapping.Wrap, Margin = new Thickness(8) });
		}
	}
}
