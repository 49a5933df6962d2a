/*
 * ICommand that wraps an execute action and an optional can-execute predicate; WPF asks CanExecute
 * again whenever the CommandManager suggests a requery.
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

		public RelayCommand( Action<object> execute ) : this( execute, null )
		{
		}

		public RelayCommand( Action<object> execute, Predicate<object> canExecute )
		{
			_execute = execute;
			_canExecute = canExecute;
		}
		#endregion // Constructors

		#region ICommand Members

		public bool CanExecute( object parameter )
		{
			return _canExecute == null || _canExecute( parameter );
		}

		public event EventHandler CanExecuteChanged
		{
			add { CommandManager.RequerySuggested += value; }
			remove { CommandManager.RequerySuggested -= value; }
		}

		public void Execute( object parameter )
		{
			_execute( parameter );
		}

		#endregion // ICommand Members
	}
}
