/*
 * Code-behind of the coordinate builder: it registers its toolbar with a ToolbarManager and
 * forwards text-box and mode-picker events to the commands of the GBuilderM in its DataContext.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Solvelin.Toolbar;

namespace Solvelin.WebGIS.Kernel.GBuilder.UC
{
    /// <summary>
    /// Souřadnicový builder: text v zvoleném formátu, převody do mapy a z mapy; DataContext je GBuilderM.
    /// </summary>
    public partial class GBuilderUC : UserControl
    {
        public ToolbarManager ToolbarManager { get; private set; }

        public GBuilderUC()
        {
            InitializeComponent();
            ToolbarManager = new ToolbarManager();
            ToolbarManager.AddToolbar(XToolbar);
            // The toolbar is passed as its own view, so ToolBoxEventCommand is looked up on the
            // toolbar's DataContext.
            General.ToolbarCommandHelper.HookEventCommand(XToolbar, XToolbar);
        }

        private GBuilderM Builder
        {
            // Null whenever DataContext is not a GBuilderM, and then each handler below does
            // nothing.
            get { return DataContext as GBuilderM; }
        }

        private void UserModePicker_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (Builder != null)
                Builder.UserModeSelectionChangedCommand.Execute(e);
        }

        private void GeomDescBox_KeyUp(object sender, KeyEventArgs e)
        {
            if (Builder != null)
                Builder.GeomDescKeyCommand.Execute(e);
        }

        private void GeomDescBox_SelectionChanged(object sender, RoutedEventArgs e)
        {
            // Sends the selected text, which may be empty, instead of the event args.
            if (Builder != null)
                Builder.GeomDescSelelectionChangedCommand.Execute(GeomDescBox.SelectedText);
        }
    }
}
