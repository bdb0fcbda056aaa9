/*
 * Keeps a collection of objects behind a WPF collection view and tracks which of them are selected
 * and which one is current. GenericObjectContainer supplies the source collection and builds the
 * view over it, and the base class holds the view, filter, selected set and current object.
 * SelectionChangedEventArgs arrive through the relay command at ManageSelection, which updates the
 * selected set, makes its first entry current and re-raises the event. Adds and removes go to the
 * source collection and update the view's current item or clear the current object.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Controls;
using Solvelin.WPFTools.Commands;

namespace Solvelin.WPFTools.Collections
{
    #region ValuesContainer_base
    public abstract class ValuesContainerBase<T> : ViewModelBase where T : class
    {
        //Selected items
        private ObservableCollection<T> _SxT = new ObservableCollection<T>();
        public ObservableCollection<T> SxT
        {
            get { return _SxT; }
            private set
            {
                // Equals keeps PropertyChanged from firing when the same instance is assigned
                // again; the other setters here follow the same pattern.
                if (!Equals(value, _SxT))
                {
                    _SxT = value;
                    NotifyPropertyChanged(() => SxT);
                }
            }
        }

        //Wrapper data
        private ICollectionView _LxT;
        public ICollectionView LxT
        {
            get { return _LxT; }
            set
            {
                if (!Equals(value, _LxT))
                {
                    _LxT = value;
                    NotifyPropertyChanged(() => LxT);
                    // After a new view is assigned, its current position is cleared, so no item
                    // starts out current.
                    LxT.MoveCurrentTo(null);
                }
            }
        }
        /// <summary>
        /// Enumerates the view, not the source, so only items that pass the current filter appear,
        /// each cast to T.
        /// </summary>
        public IEnumerable<T> LxTItems { get { return LxT.Cast<T>(); } }

        //CurrentObject
        private T _CxT;
        public T CxT
        {
            get { return _CxT; }
            set
            {
                if (!Equals(value, _CxT))
                {
                    _CxT = value;
                    NotifyPropertyChanged(() => CxT);
                }
            }
        }

        //Filtering
        public Predicate<object> Filter
        {
            get { return LxT.Filter; }
            set
            {
                LxT.Filter = value;
                // Refresh makes the view test every item against the new predicate.
                Refresh(); //NO CHANGES INDICATION...
            }
        }

        //Selection
        public RelayCommand<SelectionChangedEventArgs> ValuesContainerBaseSelectionChangedCommand { get; set; }
        private void ValuesContainerBaseSelectionChanged(SelectionChangedEventArgs cParam)
        {
            ManageSelection(cParam);
        }
        private bool ValuesContainerBaseSelectionChangedCanExecute(object cParam) { return true; }


        public event System.EventHandler<System.Windows.Controls.SelectionChangedEventArgs> SelectionChanged;

        public ValuesContainerBase()
        {
            // The command forwards each SelectionChangedEventArgs to ManageSelection, and its
            // can-execute check returns true for any parameter.
            ValuesContainerBaseSelectionChangedCommand = new RelayCommand<System.Windows.Controls.SelectionChangedEventArgs>(ValuesContainerBaseSelectionChanged, ValuesContainerBaseSelectionChangedCanExecute);
        }

        public bool Select(T cValue)
        {
            // The == on a class-constrained T compares references, and only items visible through
            // the filter are searched; a filtered-out or absent value clears CxT and returns
            // false.
            var selectedValue = LxTItems.FirstOrDefault(x => x == cValue);
            if (selectedValue == null)
            {
                CxT = null;
                return false;
            }

            CxT = cValue;
            return true;
        }

        private void ManageSelection(SelectionChangedEventArgs cParam)
        {
            // The foreach casts each added and removed item to T, so the control's items must be
            // T. Duplicates are skipped on add, so SxT holds each item once. Example: SxT [a],
            // added [b], removed [a] leaves SxT [b] and CxT b.
            foreach (T val in cParam.AddedItems)
            {
                if (!SxT.Contains(val))
                {
                    SxT.Add(val);
                }
            }
            foreach (T val in cParam.RemovedItems)
            {
                if (SxT.Contains(val))
                {
                    SxT.Remove(val);
                }
            }
            // CxT follows the first selected item and becomes null when nothing is selected.
            CxT = SxT.FirstOrDefault();
            if (SelectionChanged != null)
            {
                SelectionChanged(this, cParam);
            }
        }

        protected bool TryAddValue(ICollection<T> cCollection, T cValue)
        {
            // Contains blocks duplicates; a value already present leaves everything unchanged and
            // returns false, otherwise the view's current item moves to the new value.
            if (!cCollection.Contains(cValue))
            {
                cCollection.Add(cValue);
                LxT.MoveCurrentTo(cValue);
                return true;
            }
            return false;
        }

        protected bool TryRemoveValue(ICollection<T> cCollection, T cValue)
        {
            if (cCollection.Contains(cValue))
            {
                cCollection.Remove(cValue);
                // Clearing CxT keeps the current object from pointing at an item removed from the
                // collection.
                if (CxT == cValue)
                {
                    CxT = null;
                }
                return true;
            }
            return false;
        }
        public void Refresh()
        {
            LxT.Refresh();
        }
    }
    #endregion
    #region ObjectContainer class
    public class GenericObjectContainer<T> : ValuesContainerBase<T> where T : class
    {
        private Collection<T> _ISrc;
        public Collection<T> ISrc
        {
            get { return _ISrc; }
            private set
            {
                if (!Equals(value, _ISrc))
                {
                    _ISrc = value;
                    NotifyPropertyChanged(() => ISrc);
                }
            }
        }

        public GenericObjectContainer(Collection<T> cValues)
            : this(cValues, null)
        {
        }
        public GenericObjectContainer(Collection<T> cValues, Predicate<object> cFilter)
        {
            // A null collection is replaced by an empty one, so the view always has a source.
            ISrc = cValues == null ? new Collection<T>() : cValues;
            // ISrc is set first because the view is built over it; Filter comes last because its
            // setter writes to LxT and refreshes it, and a null filter shows every item.
            LxT = CollectionViewFactory.CreateCollectionView(ISrc);
            Filter = cFilter;
        }
        
        public bool TryAddValue(T cValue)
        {
            return TryAddValue(ISrc, cValue);
        }
        public bool TryRemoveValue(T cValue)
        {
            return TryRemoveValue(ISrc, cValue);
        }
    }
    #endregion
}
