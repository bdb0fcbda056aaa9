/*
 * Wraps a callback taking a T, with an optional can-execute test, as a WPF command.
 */
using System;
using System.Windows.Input;
using Solvelin.WPFTools.Commands.Helpers;

namespace Solvelin.WPFTools.Commands
{
    public class RelayCommand<T> : ICommand, IExecuteWithObject
    {
        private readonly Action<T> _Execute;
        /// <summary>
        /// A null test makes the command executable for every parameter.
        /// </summary>
        private readonly Func<T, bool> _CanExecute;

        public RelayCommand(Action<T> cExecute) : this(cExecute, null)
        {
        }

        public RelayCommand(Action<T> cExecute, Func<T, bool> cCanExecute)
        {
            _Execute = cExecute;
            _CanExecute = cCanExecute;
        }

        public object Target
        {
            // This is the object the execute delegate is bound to, which is null for a static
            // method as well as when no delegate was given.
            get { return _Execute == null ? null : _Execute.Target; }
        }

        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public bool CanExecute(object parameter)
        {
            // A parameter that is not a T, including null, reaches the test as default(T); for
            // RelayCommand<int>, a string parameter is tested as 0.
            return _CanExecute == null || _CanExecute(parameter is T ? (T)parameter : default(T));
        }

        public void Execute(object parameter)
        {
            // Execute goes through ExecuteWithObject, so both entry points share one cast and one
            // null check.
            ExecuteWithObject(parameter);
        }

        public void ExecuteWithObject(object parameter)
        {
            if (_Execute != null)
                _Execute(parameter is T ? (T)parameter : default(T));
        }

        public void MarkForDeletion()
        {
        }
    }
}
