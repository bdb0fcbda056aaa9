/*
 * Holds one query result feature for export: its ID, source graphic, attribute values, and a map
 * from attribute keys to original field names that the shapefile export searches by field name.
 */
using ESRI.ArcGIS.Client;
using System;
using System.Collections.Generic;

namespace Solvelin.WebGIS.Kernel.Query.QueryPresenter
{
    public class OutputFeature
    {
        private Dictionary<String, Object> _Attributes = new Dictionary<string, Object>();

        public int ID { get; internal set; }

        public Graphic OriginalGraphic { get; internal set; }

        public IDictionary<string, string> OriginalAttributeNames { get; protected set; }

        public Dictionary<string, object> Attributes { get { return _Attributes; } internal set { _Attributes = value; } }
    }
}
