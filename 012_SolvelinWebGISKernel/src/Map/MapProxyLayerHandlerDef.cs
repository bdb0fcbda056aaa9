/*
 * Holds delegates tied to layer actions (OnPreSelect through OnPreRefresh) and to sublayer
 * selection and query preparation, plus an optional custom handler object. Nothing here invokes
 * them. The setters are internal, so only this assembly assigns the delegates, while any code can
 * read them. Delegates that are never assigned stay null, so a caller must check before invoking.
 * Only CustomHandler raises a property change.
 */
using System;
using Solvelin.WebGIS.Kernel.Map.LayerProxy;
using Solvelin.WebGIS.Kernel.Map.Query;
using Solvelin.WPFTools;

namespace Solvelin.WebGIS.Kernel.Map
{
    public class MapProxyLayerHandlerDef : ViewModelBase
    {
        private Solvelin.WebGIS.Kernel.Interfaces.ICustomLayerHandlerDef _CustomHandler;
               
        public Action<MapLayerProxy> OnPreSelect { get; internal set; }
        public Action<MapLayerProxy> OnPreZoom { get; internal set; }
        public Action<MapLayerProxy> OnPreDelete { get; internal set; }
        public Action<MapLayerProxy> OnPreGeoref { get; internal set; }
        public Action<MapLayerProxy> OnPreRefresh { get; internal set; }
        public Action<StructuredLayerProxy, SubLayerEventArgs> OnSubLayerPreSelect { get; internal set; }
        public Action<ServiceLayerProxy, SubLayerEventArgs> OnSubLayerQueryPrepare { get; internal set; }


        public Solvelin.WebGIS.Kernel.Interfaces.ICustomLayerHandlerDef CustomHandler
        {
            get
            {
                return _CustomHandler;
            }
            set
            {
                _CustomHandler = value;
                NotifyPropertyChanged("CustomHandler");
            }
        }
             
    }
}
