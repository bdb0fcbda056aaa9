/*
 * Forwards a list box's selection change to the command of the picker bound as that list box's
 * DataContext.
 */
using System.Windows;
using System.Windows.Controls;
using Solvelin.WebGIS.Kernel.MapResources;

namespace Solvelin.WebGIS.App.MapResources
{
    public partial class MapResourcePickerUC : UserControl
    {
        public MapResourcePickerUC()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The sender's DataContext must be a MapResourcePickerBase or the cast throws; the whole
        /// event args go to the command.
        /// </summary>
        private void ListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ((MapResourcePickerBase)((FrameworkElement)sender).DataContext).MapResourcePickerBaseSelectionChangedCommand.Execute(e);
        }
    }
}
