/*
 * Base of toast bodies with buttons. It is a Grid, so the bodies can be passed to Toaster as a
 * Panel; derived classes raise the two events through OnFireOKEvent and OnFireCancelEvent.
 */
using System;
using System.Windows.Controls;

namespace ObsaDex.Jing.UI
{
	public abstract class ToastDialogContentBase : Grid, IToastDialogContent
	{
		public event EventHandler OKEvent;
		public event EventHandler CancelEvent;

		protected void OnFireOKEvent()
		{
			if (OKEvent != null)
			{
				OKEvent(this, EventArgs.Empty);
			}
		}

		protected void OnFireCancelEvent()
		{
			if (CancelEvent != null)
			{
				CancelEvent(this, EventArgs.Empty);
			}
		}
	}
}
