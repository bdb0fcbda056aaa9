/*
 * Base class for service proxies backed by a single SubLayer. Both the source URL and the
 * identifier are the service Url, and queries and query-prepare events go through that SubLayer.
 */
using Solvelin.WebGIS.Kernel.Interfaces;
using Solvelin.WebGIS.Kernel.Map.Query;
using ESRI.ArcGIS.Client;
using System;

namespace Solvelin.WebGIS.Kernel.Map.LayerProxy
{
    public abstract class SimpleQueryableLayerProxy : ServiceLayerProxy, ISecuredLayerProxy, IQueryableLayerProxy
    {
        public abstract string Token { get; set; }

        public override string SourceUrl
        {
            get { return Url; }
        }

        public override string SourceIdentifier
        {
            get { return Url; }
        }

        public SubLayer SubLayer { get; protected set; }
        
        public SimpleQueryableLayerProxy(Layer cLayer)
            : base(cLayer)
        {

        }

        #region IQueryableLayerProxyMembers
        /// <summary>
        /// Nothing runs without a SubLayer. A spatial query runs only when SubLayer.MaxScale is at
        /// most the map scale: MaxScale 5000 passes at 10000 but not at 2000. Other queries always
        /// run.
        /// </summary>
        public void Query(QueryParams cParams)
        {
            if (this.SubLayer != null)
            {
                if (cParams is SpatialQueryParams)
                {
                    if (SubLayer.MaxScale <= ((SpatialQueryParams)cParams).MapScale)
                        this.ExecuteQuery(cParams);
                }
                else
                {
                    this.ExecuteQuery(cParams);
                }
            }
        }
        #endregion IQueryableLayerProxyMembers

        /// <summary>
        /// Forwards the event with this proxy as sender and the sublayer in the arguments, and only
        /// when a handler is registered.
        /// </summary>
        protected void SubLayer_OnQueryPrepare(SubLayer sender, EventArgs e)
        {
            //fire MapLayerQueryPrepare not at service, but at sublayer level (and a little bit workarounded via SublayerEventArgs and Sender-Information)
            if (MapLayerHandlerDef.OnSubLayerQueryPrepare != null)
                MapLayerHandlerDef.OnSubLayerQueryPrepare(this, new SubLayerEventArgs() { TargetSubLayer = sender });
        }
    }
}
