/*
 * Bindable description of one sublayer. Each setter raises change notification except for the
 * auto-properties InternalID, OrigName and HasSublayers. OrigName records the first non-null name
 * assigned, so later renames through Name keep it.
 */
using Solvelin.WPFTools;

namespace Solvelin.WebGIS.Kernel.MapResources
{
    public class MapResourceSubLayer : ViewModelBase
    {
        string _Name;
        string _Alias;
        bool _IsFiltered;
        bool _IsVisible;
        bool _IsValid;
        string _Copyright;
        string _Metadata;

        public string InternalID { get; set; }

        /// <summary>
        /// Set only inside the Name setter, so it cannot be assigned from outside.
        /// </summary>
        public string OrigName { get; private set; }
        
        public string Name
        {
            get
            {
                return _Name;
            }
            set
            {
                _Name = value;
                // Captures the first non-null value only. Setting "Roads" and then "Streets"
                // leaves OrigName as "Roads". While only null has been assigned, OrigName stays
                // null and the next non-null name is captured.
                if (OrigName == null)
                    OrigName = value;
                NotifyPropertyChanged("Name");
            }
        }

        public string Alias
        {
            get
            {
                return _Alias;
            }
            set
            {
                _Alias = value;
                NotifyPropertyChanged("Alias");
            }
        }

        public bool IsFiltered
        {
            get
            {
                return _IsFiltered;
            }
            set
            {
                _IsFiltered = value;
                NotifyPropertyChanged("IsFiltered");
            }
        }

        public bool IsVisible
        {
            get
            {
                return _IsVisible;
            }
            set
            {
                _IsVisible = value;
                NotifyPropertyChanged("IsVisible");
            }
        }
               

        public bool IsValid
        {
            get
            {
                return _IsValid;
            }
            set
            {
                _IsValid = value;
                NotifyPropertyChanged("IsValid");
            }
        }

        public string Copyright
        {
            get
            {
                return _Copyright;
            }
            set
            {
                _Copyright = value;
                NotifyPropertyChanged("Copyright");
            }
        }

        public string Metadata
        {
            get
            {
                return _Metadata;
            }
            set
            {
                _Metadata = value;
                NotifyPropertyChanged("Metadata");
            }
        }


        /// <summary>
        /// Plain auto-property with no change notification, so a binding is not told when it
        /// changes later.
        /// </summary>
        public bool HasSublayers { get; set; }



    }
}
