/*
 * ICommand that wraps an execute action and an optional can-execute predicate. As shown, both
 * fields stay null, CanExecute always returns true, Execute does nothing and CanExecuteChanged
 * drops every subscription.
 */
using System;
using System.Windows.Input;

namespace ObsaDex.Jing.Engine
{
	public class RelayCommand : ICommand
	{
		#region Fields

		readonly Action<object> _execute;
		readonly Predicate<object> _canExecute;

		#endregion // Fields

		#region Constructors

		public RelayCommand( Action<object> execute )
		{
		}

		public RelayCommand( Action<object> execute, Predicate<object> canExecute )
		{
		}
		#endregion // Constructors

		#region ICommand Members

		public bool CanExecute( object parameter )
		{
			return true;
		}

		public event EventHandler CanExecuteChanged
		{
			add {}
			remove {}
		}

		public void Execute( object parameter )
		{
		}

		#endregion // ICommand Members
	}
}
