/*
 * One row in a picker list. It pairs a MapResourceProxy with optional service info and an error
 * text. Its "ToMap" command forwards the proxy to ToMapCallback, which the pickers set to their
 * base ToMap so the row's resource is added to the map.
 */
using System;
using ESRI.ArcGIS.Client;
using ESRI.ArcGIS.Client.Tasks;
using Solvelin.WPFTools;
using System.Windows.Input;
using Solvelin.WPFTools.Commands;
using Solvelin.WebGIS.Kernel.MapResources.MapResource.ResourceViewModel;
using Solvelin.ArcGISRestExplorer.RestDef.ServiceInfos;

namespace Solvelin.WebGIS.Kernel.MapResources
{
    public class MapResourcePickerResDef : ViewModelBase 
    {
        /// <summary>
        /// Set by the pickers when they build rows. With no callback set, the "ToMap" command does
        /// nothing.
        /// </summary>
        internal Action<MapResourceProxy> ToMapCallback;
        
        #region "Public accessors"

        private MapResourceProxy _MapResourceProxy;
        public MapResourceProxy MapResourceProxy  
        { 
            get 
            {
                return _MapResourceProxy;
            }
            set
            {
                _MapResourceProxy = value;
                NotifyPropertyChanged("MapResourceProxy");
            }
        }

        
        /// <summary>
        /// Filled by the AGS picker and read by its Filter. IMS rows leave it null.
        /// </summary>
        private IMapServiceInfo _ServiceInfo;
        public IMapServiceInfo ServiceInfo  
        { 
            get 
            {
                return _ServiceInfo;
            }
            set
            {
                _ServiceInfo = value;
                NotifyPropertyChanged("ServiceInfo");
            }
        }

        /// <summary>
        /// Empty for a valid AGS service info and a fixed message for an invalid one. IMS rows
        /// leave it null.
        /// </summary>
        private string _ErrMessage;
        public string ErrMessage
        {
            get
            {
                return _ErrMessage;
            }
            set
            {
                _ErrMessage = value;
                NotifyPropertyChanged("ErrMessage");
            }
        }


        [field: NonSerialized]
        public ICommand MapResourcePickerResDefDefaultCommand { get; set; }

        /// <summary>
        /// Only the "ToMap" parameter has an effect; any other text is ignored.
        /// </summary>
        private void MapResourcePickerResDefDefault(object Param)
        {
            switch (Param.ToString())
            {
                case "ToMap":
                    ToMap();
                    break;
            }
        }

        private bool MapResourcePickerResDefDefaultCanExecute(object Param)
        {
            return true;
        }

        #endregion "Public accessors"
        //------------------------------------------------------------
        //------------------------------------------------------------
        #region "Constructors"
        public MapResourcePickerResDef()
        {
            MapResourcePickerResDefDefaultCommand = new GeneralCommand(MapResourcePickerResDefDefault, MapResourcePickerResDefDefaultCanExecute);
        }
        #endregion "Constructors"
        //------------------------------------------------------------
        //------------------------------------------------------------
        #region "Public methods"
        #endregion "Public methods"
        //------------------------------------------------------------
        //------------------------------------------------------------
        #region "Protected methods"
        #endregion "Protected methods"


        private void ToMap()
        {
            if (ToMapCallback != null) ToMapCallback.Invoke(this.MapResourceProxy);
        }
    }
}
