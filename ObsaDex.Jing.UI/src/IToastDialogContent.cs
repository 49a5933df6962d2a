/*
 * Toast content that can end a modal toast: ToastBase turns OKEvent into DialogResult true and
 * CancelEvent into false.
 */
using System;

namespace ObsaDex.Jing.UI
{
	public interface IToastDialogContent
	{
		event EventHandler OKEvent;
		event EventHandler CancelEvent;
	}
}
