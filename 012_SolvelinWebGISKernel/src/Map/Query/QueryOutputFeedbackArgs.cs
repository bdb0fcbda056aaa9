/*
 * Carries query results between layers and tools. QueryOutputFeedbackArgs names the layer,
 * sublayer and field that a batch of FeedbackGraphic features belongs to, with a callback that
 * receives a MapQueryOutput. FeedbackGraphic is a graphic tagged with an ID whose attribute keys
 * can be renamed at construction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Solvelin.WebGIS.Kernel.Map.LayerProxy;
using ESRI.ArcGIS.Client;
using ESRI.ArcGIS.Client.Geometry;

namespace Solvelin.WebGIS.Kernel.Map.Query
{
    public class QueryOutputFeedbackArgs : EventArgs
    {
        /// <summary>
        /// LayerQueryOutput.FeedBack overwrites this with its own layer before raising its event.
        /// </summary>
        public IQueryableLayerProxy Layer { get; set; }
        public SubLayer SubLayer { get; set; }
        public string FieldName { get; set; }
        public FeedbackGraphic[] Features { get; set; }
        public Action<MapQueryOutput> CompletedCallback { get; set; }

    }

    /// <summary>
    /// Passing the data from
    /// 1) User to variable groups
    /// 2) Variable groups to tools using CompletedCallback procedure
    /// 3) Tools to variable group using CompletedCallback procedure
    /// 4) Variable group to User using OnFeedback event
    /// </summary>
    public class FeedbackGraphic : Graphic
    {
        public int ID { get; private set; }

        public FeedbackGraphic(Geometry Geometry, int ID)
            : this(Geometry, ID, null, null)
        { }

        /// <summary>
        /// Each attribute key is replaced by its AttributeMap entry when one exists and is kept
        /// otherwise; e.g. {"A": 5} with the map {"A": "Name"} is stored as Name = 5. A null
        /// Attributes adds nothing.
        /// </summary>
        public FeedbackGraphic(Geometry Geometry, int ID, IDictionary<string, object> Attributes, IDictionary<string, string> AttributeMap)
            : base()
        {
            this.Geometry = Geometry;
            this.ID = ID;

            if (Attributes != null)
            {
                foreach (var cAttribute in Attributes)
                {
                    string cKey = cAttribute.Key;
                    if (AttributeMap != null && AttributeMap.ContainsKey(cKey)) { cKey = AttributeMap[cKey]; }

                    ((IDictionary<string, object>)base.Attributes).Add(cKey, cAttribute.Value);
                }
            }

           

        }
    }
}
