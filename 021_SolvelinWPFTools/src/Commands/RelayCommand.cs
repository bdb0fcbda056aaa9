/*
 * Wraps a parameterless callback as a WPF command that is always executable.
 */
using System;
using System.Windows.Input;

namespace Solvelin.WPFTools.Commands
{
    /// <summary>
    /// The command parameter is ignored, and the callback is not checked for null, so a null
    /// callback throws NullReferenceException on Execute.
    /// </summary>
    public class RelayCommand : ICommand
    {
        private readonly Action _Execute;

        public RelayCommand(Action cExecute)
        {
            _Execute = cExecute;
        }

        /// <summary>
        /// Handlers go straight to CommandManager.RequerySuggested, so WPF re-asks CanExecute on
        /// its own triggers; that event keeps only weak references, so a subscriber must keep its
        /// handler alive.
        /// </summary>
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
            _Execute();
        }
    }
}
