/*
 * Forwards the view's events to the view models it is bound to. Paging buttons drive the
 * IPagedCollectionView of their data context, and key and selection events run the commands of the
 * area or parcel manager. Zoom buttons inside list items climb to the enclosing list to reach that
 * manager. Each handler casts its sender's DataContext, so the bindings must supply the cast
 * types.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Solvelin.Ruian.VM;
using Solvelin.Sl.ComponentModel;
using Solvelin.WPFTools.Controls;

namespace Solvelin.Ruian.UC
{
    /// <summary>
    /// The search of cadastral areas and of parcels in the chosen area, with paging and zoom to
    /// the found item.
    /// </summary>
    public partial class RuianManagerUC : UserControl
    {
        public RuianManagerUC()
        {
            InitializeComponent();
        }

        private static IPagedCollectionView Pages(object sender)
        {
            // The button's DataContext must implement IPagedCollectionView; the handlers drop the
            // bool result of each move.
            return (IPagedCollectionView)((FrameworkElement)sender).DataContext;
        }

        private void First_Click(object sender, RoutedEventArgs e) { Pages(sender).MoveToFirstPage(); }
        private void Previous_Click(object sender, RoutedEventArgs e) { Pages(sender).MoveToPreviousPage(); }
        private void Next_Click(object sender, RoutedEventArgs e) { Pages(sender).MoveToNextPage(); }
        private void Last_Click(object sender, RoutedEventArgs e) { Pages(sender).MoveToLastPage(); }

        private void Katastr_KeyUp(object sender, KeyEventArgs e)
        {
            ((RuianKatastrManagerVM)((FrameworkElement)sender).DataContext).KatastrKeyEventCommand.Execute(e);
        }

        private void Parcela_KeyUp(object sender, KeyEventArgs e)
        {
            ((RuianParcelaManagerVM)((FrameworkElement)sender).DataContext).ParcelaKeyEventCommand.Execute(e);
        }

        private void Katastr_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var list = (ListBox)sender;
            ((RuianKatastrManagerVM)list.DataContext).KatastrSelectionChangedCommand.Execute(
                new SelectionChangedExtendedEventArgs(e.AddedItems, e.RemovedItems, list.SelectedItems));
        }

        private void KatastrZoomTo_Click(object sender, RoutedEventArgs e)
        {
            // Inside an item template the DataContext is the row itself, so the manager comes from
            // the enclosing ListBox.
            var item = ((FrameworkElement)sender).DataContext;
            var list = FindParentList((DependencyObject)sender);
            ((RuianKatastrManagerVM)list.DataContext).NotifyZoomTo(item);
        }

        private void ParcelaZoomTo_Click(object sender, RoutedEventArgs e)
        {
            var item = ((FrameworkElement)sender).DataContext;
            var list = FindParentList((DependencyObject)sender);
            ((RuianParcelaManagerVM)list.DataContext).NotifyZoomTo(item);
        }

        private static ListBox FindParentList(DependencyObject cChild)
        {
            // Walks up the visual tree and returns the child itself if it is a ListBox, the first
            // ListBox above it, or null.
            while (cChild != null && !(cChild is ListBox))
                cChild = System.Windows.Media.VisualTreeHelper.GetParent(cChild);
            return (ListBox)cChild;
        }
    }
}
