using System;
using System.Windows;
using System.Windows.Input;

namespace Solvelin.WebGIS.Kernel.General
{
    /// <summary>
    /// Joins the toolbars of a view to its view model: a click on an item runs the view model's
    /// ToolBoxEventCommand first (it resets the tool in use), then the item's own command runs,
    /// as the item's button raises Click before it executes its command.
    /// </summary>
    public static class ToolbarCommandHelper
    {
        public static void HookEventCommand(FrameworkElement cView, params Solvelin.Toolbar.Toolbar[] cToolbars)
        {
            foreach (var toolbar in cToolbars)
            {
                toolbar.OnToolbarItemClick += (s, e) =>
                {
                    object vm = cView.DataContext;
                    var command = vm == null ? null : vm.GetType().GetProperty("ToolBoxEventCommand")?.GetValue(vm) as ICommand;
                    if (command != null && command.CanExecute(null))
                        command.Execute(null);
                };
            }
        }
    }
}
