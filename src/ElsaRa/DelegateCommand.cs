/*
 * Wraps an action as a WPF ICommand for binding. Execute casts the parameter to T and passes it
 * on, and change notifications come from CommandManager's requery event.
 */
using System;
using System.Windows.Input;

namespace ElsaRa
{
    /// <summary>
    /// Runs an action with the command parameter. It can always execute.
    /// </summary>
    public class DelegateCommand<T> : ICommand
    {
        private readonly Action<T> execute;

        public DelegateCommand(Action<T> execute)
        {
            this.execute = execute;
        }

        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            // A parameter of another type throws InvalidCastException here. A null parameter
            // throws when T is a value type.
            execute((T)parameter);
        }
    }
}
