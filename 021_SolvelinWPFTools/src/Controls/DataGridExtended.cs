/*
 * Extends DataGrid with a list property that pushes a selection into the grid and an event that
 * reports each selection change together with the grid's whole current selection. Assigning
 * SelectedItemsExtended clears the grid's selection and adds that list's items. The internal
 * SelectionChanged handler is detached around that rebuild, so the programmatic changes raise no
 * SelectionChangedExtended.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace Solvelin.WPFTools.Controls
{
    public class DataGridExtended : DataGrid
    {
        public static readonly DependencyProperty SelectedItemsExtendedProperty = DependencyProperty.Register("SelectedItemsExtended", typeof(IList), typeof(DataGridExtended)
            , new PropertyMetadata(
                null,
                new PropertyChangedCallback(SelectedItemsExtended_Callback)
                ));

        public IList SelectedItemsExtended
        {
            get { return (IList)GetValue(SelectedItemsExtendedProperty); }
            set { SetValue(SelectedItemsExtendedProperty, value); }
        }
        /// <summary>
        /// Runs only when the property gets a different list instance; adding to or removing from
        /// the list already assigned changes nothing in the grid.
        /// </summary>
        private static void SelectedItemsExtended_Callback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            DataGridExtended s = (DataGridExtended)d;
            s.ResetHandlers();
            s.SelectedItems.Clear();
            if (e.NewValue != null)
            {
                foreach (Object item in e.NewValue as IList)
                {
                    s.SelectedItems.Add(item);    

                }
            }
            s.SetHandlers();
        }
        
        public event EventHandler<SelectionChangedExtendedEventArgs> SelectionChangedExtended;
        public DataGridExtended()
        {
            // The handler is attached once here. ResetHandlers and SetHandlers must stay paired,
            // or it would be attached twice and report every change twice.
            SetHandlers();
        }
        private void DataGridExtended_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (SelectionChangedExtended != null)
            {
                SelectionChangedExtended(this, new SelectionChangedExtendedEventArgs(e.AddedItems, e.RemovedItems, SelectedItems));
            }
        }
        private void SetHandlers()
        {
            SelectionChanged += DataGridExtended_SelectionChanged;
        }
        private void ResetHandlers()
        {
            SelectionChanged -= DataGridExtended_SelectionChanged;
        }
    }
}
