using System;
using System.Collections;

namespace Solvelin.WPFTools.Controls
{
    /// <summary>
    /// Selection change with the items added, removed and the whole selection after the change.
    /// </summary>
    public class SelectionChangedExtendedEventArgs : EventArgs
    {
        public SelectionChangedExtendedEventArgs(IList cAddedItems, IList cRemovedItems, IList cSelectedItems)
        {
            AddedItems = cAddedItems;
            RemovedItems = cRemovedItems;
            SelectedItems = cSelectedItems;
        }

        public IList AddedItems { get; private set; }
        public IList RemovedItems { get; private set; }
        public IList SelectedItems { get; private set; }
    }
}
