/*
 * Wraps a callback taking the untyped command parameter, with its can-execute test, as a WPF command.
 */
using System;
using System.Windows.Input;
using Solvelin.WPFTools.Commands.Helpers;

namespace Solvelin.WPFTools.Commands
{
    public class GeneralCommand : ICommand, IExecuteWithObject
    {
        private readonly Action<object> _Execute;
        private readonly Func<object, bool> _CanExecute;

        public GeneralCommand(Action<object> cExecute, Func<object, bool> cCanExecute)
        {
            _Execute = cExecute;
            _CanExecute = cCanExecute;
        }

        public object Target
        {
            get { return _Execute == null ? null : _Execute.Target; }
        }

        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public bool CanExecute(object parameter)
        {
            return _CanExecute == null || _CanExecute(parameter);
        }

        public void Execute(object parameter)
        {
            ExecuteWithObject(parameter);
        }

        public void ExecuteWithObject(object parameter)
        {
            if (_Execute != null)
                _Execute(parameter);
        }

        public void MarkForDeletion()
        {
        }
    }
}
