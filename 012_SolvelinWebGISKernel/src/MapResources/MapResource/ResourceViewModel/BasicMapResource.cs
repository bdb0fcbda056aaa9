using System;
using System.Linq;
using Solvelin.WPFTools;
using Solvelin.WebGIS.ServiceLayer;
using Solvelin.WebGIS.Kernel.General;
using Solvelin.WebGIS.Kernel.Interfaces;
using ESRI.ArcGIS.Client;
using Solvelin.WebGIS.Kernel.Project.Definitions;

namespace Solvelin.WebGIS.Kernel.MapResources.MapResource.ResourceViewModel
{
    /// <summary>
    /// Basic implementation of the IMapResource interface.
    /// </summary>
    public abstract class BasicMapResource : ViewModelBase
    {
        #region Public Members
        /// <summary>
        /// Service name.
        /// </summary>
        private string _Name;

        /// <summary>
        /// Service provider url.
        /// </summary>
        private string _Url;

        /// <summary>
        /// Http calls go over proxy?
        /// </summary>
        private bool _UseProxyUrl;

        /// <summary>
        /// Metadata object.
        /// </summary>
        private MetadataUnit _Metadata;

        /// <summary>
        /// Copyright object.
        /// </summary>
        private CopyrightUnit _Copyright = new CopyrightUnit();

        /// <summary>
        /// Maximum resolution value.
        /// </summary>
        private double _MaximumResolution = Double.PositiveInfinity;

        /// <summary>
        /// Minimum resolution value.
        /// </summary>
        private double _MinimumResolution;

        /// <summary>
        /// Opacity value.
        /// </summary>
        private double _Opacity = 1.0;

        /// <summary>
        /// Is visible?
        /// </summary>
        private bool _Visibility = true;

        /// <summary>
        /// Is master in its own class?
        /// </summary>
        private bool _IsMaster;
        #endregion

        #region Properties
        /// <summary>
        /// Resource provider source; must be implemented.
        /// </summary>
        public abstract string SourceUrl { get; }

        /// <summary>
        /// Resource provider name and url combo; must be implemented.
        /// </summary>
        public abstract string SourceIdentifier { get; }

        /// <summary>
        /// Gets or sets a name for the service.
        /// </summary>
        public string Name
        {
            get
            {
                return _Name;
            }
            set
            {
                _Name = value;
                NotifyPropertyChanged("Name");
            }
        }

        /// <summary>
        /// Service provider url.
        /// </summary>
        public string Url
        {
            get
            {
                return _Url;
            }
            set
            {
                _Url = value;
                NotifyPropertyChanged("Url");
            }
        }

        /// <summary>
        /// Http calls go over proxy?
        /// </summary>
        public bool UseProxyUrl
        {
            get
            {
                return _UseProxyUrl;
            }
            set
            {
                _UseProxyUrl = value;
                NotifyPropertyChanged("UseProxyUrl");
            }
        }

        /// <summary>
        /// Gets and sets a metadata object.
        /// </summary>
        public MetadataUnit Metadata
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
        /// Gets and sets a copyright object.
        /// </summary>
        public CopyrightUnit Copyright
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

        /// <summary>
        /// Maximum resolution value.
        /// </summary>
        public double MaximumResolution
        {
            get
            {
                return _MaximumResolution;
            }
            set
            {
                _MaximumResolution = value;
                NotifyPropertyChanged("MaximumResolution");
            }
        }

        /// <summary>
        /// Minimum resolution value.
        /// </summary>
        public double MinimumResolution
        {
            get
            {
                return _MinimumResolution;
            }
            set
            {
                _MinimumResolution = value;
                NotifyPropertyChanged("MinimumResolution");
            }
        }

        /// <summary>
        /// Opacity value.
        /// </summary>
        public double Opacity
        {
            get
            {
                return _Opacity;
            }
            set
            {
                _Opacity = value;
                NotifyPropertyChanged("Opacity");
            }
        }

        /// <summary>
        /// Is visible?
        /// </summary>
        public bool Visibility
        {
            get
            {
                return _Visibility;
            }
            set
            {
                _Visibility = value;
                NotifyPropertyChanged("Visibility");
            }
        }

        /// <summary>
        /// Spatial Reference.
        /// </summary>
        public int SpatialReferenceWKID { get; set; }

        /// <summary>
        /// Is master in its own class?
        /// </summary>
        public bool IsMaster
        {
            get
            {
                return _IsMaster;
            }
            set
            {
                _IsMaster = value;
                NotifyPropertyChanged("IsMaster");
            }
        }

        /// <summary>
        /// Exclude from project service list?
        /// </summary>
        public bool ExcludeFromProject { get; set; }
        #endregion

        #region Constructor
        /// <summary>
        /// Constructor.
        /// </summary>
        protected BasicMapResource()
        { }//eof constructor
        #endregion

        #region Public Methods
        /// <summary>
        /// Abstract method to create the respective layer; must be implemented.
        /// </summary>
        public abstract Layer CreateLayer();

        /// <summary>
        /// Clones the specific part of an instance.
        /// </summary>
        /// <returns>Returns an instance with specific members cloned by an object's peculiarities.</returns>
        protected abstract BasicMapResource CloneGeneric();

        /// <summary>
        /// Clones an IMapResource resource instance.
        /// </summary>
        /// <returns>Returned the cloned instance.</returns>
        public virtual BasicMapResource Clone()
        {
            BasicMapResource target = this.CloneGeneric(); //we start with the specific part first.

            #region Members
            target.Name = this.Name;
            target.Url = this.Url;
            target.UseProxyUrl = this.UseProxyUrl;
            target.MaximumResolution = this.MaximumResolution;
            target.MinimumResolution = this.MinimumResolution;
            target.Opacity = this.Opacity;
            target.Visibility = this.Visibility;
            target.SpatialReferenceWKID = this.SpatialReferenceWKID;
            target.ExcludeFromProject = this.ExcludeFromProject;
            #endregion

            #region Non-Value Members
            MapResourceHelper helper = new MapResourceHelper();
            target.Metadata = helper.CloneMetadata(this.Metadata);
            target.Copyright = helper.CloneCopyright(this.Copyright);
            #endregion

            return target;

        }//eof method

        /// <summary>
        /// Sets the defaults for ArcGIS layers.
        /// </summary>
        /// <param name="Layer"></param>
        protected void SetDefaults(Layer Layer)
        {
            Layer.MaximumResolution = this.MaximumResolution;
            Layer.MinimumResolution = this.MinimumResolution;
            Layer.Opacity = this.Opacity;
            Layer.Visible = this.Visibility;
        }//eof method
        #endregion

    }//eoc
}//eons
