using System;
using System.ComponentModel;

namespace Solvelin.Sl.ComponentModel
{
    /// <summary>
    /// A collection shown one page at a time: the page state, and moves that ask for another page.
    /// </summary>
    public interface IPagedCollectionView
    {
        bool CanChangePage { get; }
        bool IsPageChanging { get; }
        int ItemCount { get; }
        int TotalItemCount { get; }
        int PageIndex { get; }
        int PageSize { get; set; }

        bool MoveToFirstPage();
        bool MoveToLastPage();
        bool MoveToNextPage();
        bool MoveToPage(int pageIndex);
        bool MoveToPreviousPage();

        event EventHandler<EventArgs> PageChanged;
        event EventHandler<PageChangingEventArgs> PageChanging;
    }

    /// <summary>
    /// The page a collection is about to move to; a handler may cancel the move.
    /// </summary>
    public class PageChangingEventArgs : CancelEventArgs
    {
        public int NewPageIndex { get; private set; }

        public PageChangingEventArgs(int newPageIndex)
        {
            NewPageIndex = newPageIndex;
        }
    }
}
