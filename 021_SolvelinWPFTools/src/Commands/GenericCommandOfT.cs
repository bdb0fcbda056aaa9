/*
 * Wraps a callback taking a T as an always-executable WPF command, whose object-typed Execute
 * forwards only arguments of type T.
 */
using System;
using System.Windows.Input;

namespace Solvelin.WPFTools.Commands
{
    // Klasa sluzi za rad s Callback delegatima (tzv. delegat poziva metodu)

    public class GenericCommand<T> : ICommand
    {
        private Action<T> _Callback;

        public GenericCommand(Action<T> cCommandCallback)
        {
            _Callback = cCommandCallback;
        }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public event EventHandler CanExecuteChanged;

        /// <summary>
        /// Lets code that already holds a T run the callback without casting.
        /// </summary>
        public void Execute(T parameter)
        {
            _Callback.Invoke(parameter);
        }

        public void Execute(object parameter)
        {
            // A null argument, or one of another type, fails this test and is silently ignored.
            if (parameter is T)
            {
                Execute((T)parameter);
            }
        }
    }
}
