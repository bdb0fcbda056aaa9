/*
 * Keeps values in an observable collection with a view built over it, so bound lists follow each
 * insert, add or remove, and passes an optional filter predicate on. Every constructor ends in the
 * ObservableCollection overload, which sets the source before creating the view from it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;

namespace Solvelin.WPFTools.Collections
{
	/// <summary>
	/// Contains an observable list of some type of values which can used for ranges.
	/// </summary>
	public class ObservableValuesContainer<T> : ValuesContainerBase<T> where T : class
	{
		private ObservableCollection<T> _ISrc;
		public ObservableCollection<T> ISrc
		{
			get { return _ISrc; }
			private set
			{
				// Only a different instance raises the change notification, so assigning the same
				// collection again does nothing.
				if (!object.Equals(value, _ISrc))
				{
					_ISrc = value;
					NotifyPropertyChanged(() => ISrc);
				}
			}
		}

		#region Constructors

		public ObservableValuesContainer(IEnumerable<T> cValues) : this(cValues, null) { }
		public ObservableValuesContainer(IEnumerable<T> cValues, Predicate<object> cFilter)
			: this(new ObservableCollection<T>(cValues), cFilter) { }

		public ObservableValuesContainer(ObservableCollection<T> cValues) : this(cValues, null) { }
		public ObservableValuesContainer(ObservableCollection<T> cValues, Predicate<object> cFilter)
		{
			// A null source becomes an empty collection, so later calls never meet a null ISrc.
			ISrc = (cValues == null) ? new ObservableCollection<T>() : cValues;

			LxT = CollectionViewFactory.CreateCollectionView(ISrc);
			Filter = cFilter;
		}

		#endregion

		#region Methods

		/// <summary>
		/// Inserts specified value at the given position if there is not already a value existing 
		/// having the same data.
		/// </summary>
		public bool TryInsertValue(int cIndex, T cValue)
		{
			// Contains compares by equality, so an equal value already present makes this return
			// false and leaves the list and current item unchanged.
			if (!ISrc.Contains(cValue))
			{
				ISrc.Insert(cIndex, cValue);
				LxT.MoveCurrentTo(cValue);
				return true;
			}
			return false;
		}

		/// <summary>
		/// Adds specified value to the end of the list if there is not already a value existing 
		/// having the same data.
		/// </summary>
		public bool TryAddValue(T cValue) { return TryAddValue(ISrc, cValue); }

		/// <summary>
		/// Removes specified value from the list if there is a value existing having the same data.
		/// </summary>
		public bool TryRemoveValue(T cValue) { return TryRemoveValue(ISrc, cValue); }

		#endregion
	}
}
