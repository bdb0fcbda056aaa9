/*
 * Wraps a parameterless callback as a WPF command that is always executable; Execute ignores its
 * argument and runs the callback.
 */
using System;
using System.Windows.Input;

namespace Solvelin.WPFTools.Commands
{
    // Klasa sluzi za rad s Callback delegatima (tzv. delegat poziva metodu)

    public class GenericCommand : ICommand
    {
        private Action _Callback;

        public GenericCommand(Action cCommandCallback)
        {
            _Callback = cCommandCallback;
        }

        public bool CanExecute(object parameter)
        {
            return true;
        }
        
        /// <summary>
        /// Never raised, because CanExecute always returns true.
        /// </summary>
        public event EventHandler CanExecuteChanged;

        public void Execute(object cParameter)
        {
            _Callback.Invoke();
        }
    }
}
