/*
 * Wraps a callback taking the untyped command parameter, with its can-execute test, as a WPF command.
 */
using System;

namespace Solvelin.WPFTools.Commands
{
    public class GeneralCommand : RelayCommand<object>
    {
        public GeneralCommand(Action<object> cExecute, Func<object, bool> cCanExecute)
            : base(cExecute, cCanExecute)
        {
        }
    }
}
