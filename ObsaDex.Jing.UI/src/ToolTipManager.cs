/*
 * Shows one shared tooltip after the standard initial delay for whatever content the pointer is
 * over, restarting the delay when the content changes and shifting the open tooltip as the pointer
 * moves.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace ObsaDex.Jing.UI
{
	internal static class ToolTipManager
   {
		private static ToolTip _toolTip = new ToolTip();
		private static DispatcherTimer _timer = new DispatcherTimer();
		private static Point _lastPos = new Point();
		private static Object _content = null;

		static ToolTipManager()
		{
			// GetInitialShowDelay is in milliseconds and TimeSpan counts 100 ns ticks, so 400 ms
			// becomes 4,000,000 ticks.
			_timer.Interval = new TimeSpan(
				ToolTipService.GetInitialShowDelay(_toolTip) * 10000);
			_timer.Tick += new EventHandler(OnTimerTick);
		}

		public static void Move(Object content)
		{
			if (_content != content)
			{
				_timer.Stop();

				if (_toolTip.IsOpen)
				{
					Hide();
				}
				_content = content;
				_timer.Start();
			}
			else
			{
				// Same content: the open tooltip is offset by the pointer's travel since
				// ShowToolTip recorded _lastPos.
				Vector moveDelta = Mouse.GetPosition(null) - _lastPos;
				_toolTip.VerticalOffset = moveDelta.Y;
				_toolTip.HorizontalOffset = moveDelta.X;
			}
		}

		public static void Hide()
		{
			_timer.Stop();
			_toolTip.IsOpen = false;
			_content = null;
		}

		private static void ShowToolTip()
		{
			if (_content != null)
			{
				_toolTip.VerticalOffset = 0;
				_toolTip.HorizontalOffset = 0;
				_toolTip.Content = _content;
				_toolTip.IsOpen = (_content != null);
				_lastPos = Mouse.GetPosition(null);
			}
		}

		private static void OnTimerTick(object sender, EventArgs e)
		{
			_timer.Stop();
			ShowToolTip();
		}
	}
}
