using System;
using System.Windows;
using System.Windows.Input;

namespace Solvelin.WebGIS.Kernel.General
{
    /// <summary>
    /// Joins the toolbars of a view to its view model: after a tool's own command has run, the
    /// view model's ToolBoxEventCommand runs too (a second press of the same tool switches it off).
    /// </summary>
    internal static class ToolbarCommandHelper
    {
        internal static void HookEventCommand(FrameworkElement cView, params Solvelin.Toolbar.Toolbar[] cToolbars)
        {
            foreach (var toolbar in cToolbars)
            {
                toolbar.OnToolbarItemClick += (s, e) => cView.Dispatcher.BeginInvoke(new Action(() =>
                {
                    object vm = cView.DataContext;
                    var command = vm == null ? null : vm.GetType().GetProperty("ToolBoxEventCommand")?.GetValue(vm) as ICommand;
                    if (command != null && command.CanExecute(null))
                        command.Execute(null);
                }));
            }
        }
    }
}
