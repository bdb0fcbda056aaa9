/*
 * Code behind the query output panel. Each button or check box passes its choice of presentation
 * mode, feedback mode or query geometry visibility to the QueryPresenterM in the data context.
 * Export hands the shown output to the application handler. When the data context is not a
 * QueryPresenterM, every handler does nothing.
 */
using System.Windows;
using System.Windows.Controls;
using Solvelin.WebGIS.Kernel.Map.Query;
using Solvelin.WebGIS.Kernel.Query.QueryPresenter;

namespace Solvelin.WebGIS.Kernel.Query.UC
{
    /// <summary>
    /// Výstupy dotazů: způsob prezentace, zpětná vazba na prvky, export do shapefilu;
    /// DataContext je QueryPresenterM.
    /// </summary>
    public partial class QueryPresenterUC : UserControl
    {
        public QueryPresenterUC()
        {
            InitializeComponent();
        }

        private QueryPresenterM Presenter
        {
            get { return DataContext as QueryPresenterM; }
        }

        private void Form_Click(object sender, RoutedEventArgs e) { Presenter?.SetPresentationMode(QueryPresenterM.PresentationMode.Form); }
        private void Grid_Click(object sender, RoutedEventArgs e) { Presenter?.SetPresentationMode(QueryPresenterM.PresentationMode.Grid); }
        private void SingleGrid_Click(object sender, RoutedEventArgs e) { Presenter?.SetPresentationMode(QueryPresenterM.PresentationMode.SingleGrid); }
        private void Flash_Checked(object sender, RoutedEventArgs e) { Presenter?.SetFeedbackMode(FeedbackMode.Flash); }
        private void Zoom_Checked(object sender, RoutedEventArgs e) { Presenter?.SetFeedbackMode(FeedbackMode.Zoom); }
        private void Pan_Checked(object sender, RoutedEventArgs e) { Presenter?.SetFeedbackMode(FeedbackMode.Pan); }

        private void ShowGeometry_Changed(object sender, RoutedEventArgs e)
        {
            // An indeterminate check box counts as unchecked and hides the query geometry.
            Presenter?.SetQueryOutputGraphicVisibility(ShowGeometry.IsChecked == true ? FeedbackMode.ShowQueryGeometry : FeedbackMode.HideQueryGeometry);
        }

        /// <summary>
        /// The presented output is the data context of the output view.
        /// </summary>
        private void Export_Click(object sender, RoutedEventArgs e)
        {
            // The shown output is the data context of the presenter's output view; nothing is
            // exported if there is no view, it holds no MapQueryOutput, or no application handler
            // is set.
            var view = Presenter == null ? null : Presenter.OutputPresenter;
            var output = view == null ? null : view.DataContext as MapQueryOutput;
            if (output != null && General.StaticMembers.GISKernelAppHandler != null)
            {
                General.StaticMembers.GISKernelAppHandler.ExportQueryOutputToShapefile(output, Presenter.UseAliasesAndDomains);
            }
        }
    }
}
