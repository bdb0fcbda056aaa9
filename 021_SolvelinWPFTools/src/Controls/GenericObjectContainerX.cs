/*
 * View-model that holds a collection of objects plus the currently selected subset, and reports
 * selection changes through its own SelectionChanged event. The selection changes either by
 * assigning SelectedObjects or by executing ObjectsSelectionChangedCommand with a
 * SelectionChangedExtendedEventArgs, the same argument type DataGridExtended raises. Both paths
 * refresh SelectedObjectsCount and raise SelectionChanged. The Get methods pick which objects an
 * operation should act on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using Solvelin.WPFTools.Commands;
namespace Solvelin.WPFTools.Controls
{
    [Obsolete("User GenericObjectContainer instead.")]
    public class GenericObjectContainerX<T> : ViewModelBase
    {
        public event EventHandler<SelectionChangedExtendedEventArgs> SelectionChanged;

        public Int32 ObjectsCount
        {
            get
            {
                return Objects == null ? 0 : Objects.Count;
            }
        }
        public Int32 SelectedObjectsCount
        {
            get
            {
                return SelectedObjects == null ? 0 : SelectedObjects.Count;
            }
        }
        private ObservableCollection<T> _Objects;
        /// <summary>
        /// Replacing the collection raises notifications for it and for its count; adding or
        /// removing items in the same collection does not refresh ObjectsCount.
        /// </summary>
        public ObservableCollection<T> Objects
        {
            get
            {
                return _Objects;
            }
            set
            {
                _Objects = value;
                NotifyPropertyChanged("Objects");
                NotifyPropertyChanged("ObjectsCount");
            }
        }
        private ObservableCollection<T> _SelectedObjects;
        public ObservableCollection<T> SelectedObjects
        {
            get { return _SelectedObjects; }
            // An assigned selection is reported as entirely added with nothing removed, because
            // the previous selection isn't kept for comparison.
            set
            {
                _SelectedObjects = value;
                NotifyPropertyChanged("SelectedObjects");
                NotifySelectionChanged(value, null, value);
            }
        }

        public RelayCommand<SelectionChangedExtendedEventArgs> ObjectsSelectionChangedCommand { get; set; }
        private void ObjectsSelectionChanged(SelectionChangedExtendedEventArgs Param)
        {
            // Writes the field directly, so no SelectedObjects notification is raised. Cast throws
            // if a selected item is not a T.
            _SelectedObjects = new ObservableCollection<T>(Param.SelectedItems.Cast<T>());
            NotifySelectionChanged(Param.AddedItems, Param.RemovedItems, Param.SelectedItems);
        }
        private Boolean ObjectsSelectionChangedCanExecute(object Param)
        {
            return true;
        }
        public GenericObjectContainerX()
        {
            ObjectsSelectionChangedCommand = new RelayCommand<SelectionChangedExtendedEventArgs>(ObjectsSelectionChanged, ObjectsSelectionChangedCanExecute);
        }
        private void NotifySelectionChanged(System.Collections.IList cAddedItems, System.Collections.IList cRemovedItems, System.Collections.IList cSelectedItems)
        {
            NotifyPropertyChanged("SelectedObjectsCount");
            if (SelectionChanged != null)
            {
                // Null lists are replaced by empty arrays, so handlers never receive null.
                SelectionChanged(this, new SelectionChangedExtendedEventArgs(cAddedItems == null ? new T[0] : cAddedItems
                    , cRemovedItems == null ? new T[0] : cRemovedItems, cSelectedItems == null ? new T[0] : cSelectedItems));
            }
        }

        /// <summary>
        /// Get Selected object if any object is selected or else give Objects.
        /// </summary>
        public IList<T> GetTargetObjects()
        {
            if (SelectedObjects != null && SelectedObjects.Count != 0)
            {
                return SelectedObjects;
            }
            // Falls back to all objects when the selection is null or empty; the result can still
            // be null if Objects was never set.
            return Objects;
        }
        /// <summary>
        /// Return an empty list if nothing is selected.
        /// </summary>
        public IList<T> GetSelectedObjects()
        {
            if (SelectedObjects != null && SelectedObjects.Count != 0)
            {
                return SelectedObjects;
            }
            return new ObservableCollection<T>();
        }
        /// <summary>
        /// Return null if nothing is selected.
        /// </summary>
        public T GetSingleObject()
        {
            // For a value type T, an empty selection yields default(T) rather than null.
            return GetSelectedObjects().FirstOrDefault();
        }
    }
}
