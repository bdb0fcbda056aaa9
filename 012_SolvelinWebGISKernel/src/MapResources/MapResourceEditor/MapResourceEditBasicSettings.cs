/*
 * Holds the basic, type-independent settings of the resource being edited, with change
 * notification on every public property for binding. One instance is attached both to the editor
 * and to its current template, so the values edited in the form are the ones Commit reads.
 * OriginalName is internal and raises no notification; it keeps the name from the start of an edit
 * so the commit can report a rename.
 */
using System;
using Solvelin.WPFTools;

namespace Solvelin.WebGIS.Kernel.MapResources.MapResourceEditor
{
    public class MapResourceEditBasicSettings : ViewModelBase
    {
        #region Properties
        #region (*) Name

        private String _Name;
        public String Name
        {
            get { return _Name; }
            set
            {
                _Name = value;
                NotifyPropertyChanged("Name");
            }
        }
        #endregion


        #region (*) OriginalName

        private String _OriginalName;
        internal String OriginalName
        {
            get { return _OriginalName; }
            set
            {
                _OriginalName = value;
            }
        }
        #endregion


        #region (*) Visibility

        private Boolean _Visibility;
        public Boolean Visibility
        {
            get { return _Visibility; }
            set
            {
                _Visibility = value;
                NotifyPropertyChanged("Visibility");
            }
        }
        #endregion


        #region (*) Opacity

        /// <summary>
        /// Starts at 1.0 for a new resource; EditResource overwrites it with the resource's own
        /// value.
        /// </summary>
        private Double _Opacity = 1.0;
        public Double Opacity
        {
            get { return _Opacity; }
            set
            {
                _Opacity = value;
                NotifyPropertyChanged("Opacity");
            }
        }
        #endregion


        #region (*) Url

        private String _Url;
        public String Url
        {
            get { return _Url; }
            set
            {
                _Url = value;
                NotifyPropertyChanged("Url");
            }
        }
        #endregion


        #region (*) Copyright

        private String _Copyright;
        public String Copyright
        {
            get { return _Copyright; }
            set
            {
                _Copyright = value;
                NotifyPropertyChanged("Copyright");
            }
        }
        #endregion


        #region (*) Metadata

        private String _Metadata;
        public String Metadata
        {
            get { return _Metadata; }
            set
            {
                _Metadata = value;
                NotifyPropertyChanged("Metadata");
            }
        }
        #endregion


        #region (*) IsMaster

        /// <summary>
        /// A commit rejects true when another resource with the same source identifier is already
        /// master, and clears it when the edit is saved as a copy of the master.
        /// </summary>
        private Boolean _IsMaster;
        public Boolean IsMaster
        {
            get { return _IsMaster; }
            set
            {
                _IsMaster = value;
                NotifyPropertyChanged("IsMaster");
            }
        }
        #endregion
        #endregion
    }
}
