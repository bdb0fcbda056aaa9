/*
 * Subclasses of QueryParams pick the query kind: ExecuteQuery checks the runtime type to choose
 * which ArcGIS Server or ArcIMS requests it builds.
 */
using ESRI.ArcGIS.Client.Geometry;
using ESRI.ArcGIS.Client.Tasks;
using System;
using System.Collections.Generic;

namespace Solvelin.WebGIS.Kernel.Map.Query
{
    /// <summary>
    /// Parameters for Query
    public abstract class QueryParams
    {
        public bool ReturnGeometry { get; set; }
        /// <summary>
        /// Called once per layer when all its sublayer tasks finish, and called with null when no
        /// sublayer is selected.
        /// </summary>
        public Action<LayerQueryOutput> QueryCompleted { get; set; }
    }

    /// <summary>
    /// Params for AttributeQuery
    /// </summary>
    public class AttributeQueryParams : QueryParams
    {
        public string WhereClause { get; set; }
    }

    /// <summary>
    /// Params for objectID query
    /// </summary>
    public class OIDQueryParams : QueryParams
    {
        public string FieldName { get; set; }
        /// <summary>
        /// Feature IDs are joined into a filter, so FieldName OBJECTID with IDs 3 and 7 gives the
        /// where clause "OBJECTID in (3,7)".
        /// </summary>
        public FeedbackGraphic[] Features { get; set; }
    }

    /// <summary>
    /// Params for Spatial query
    /// </summary>
    public class SpatialQueryParams : QueryParams
    {
        /// <summary>
        /// Each geometry becomes its own query on each sublayer, and one task per sublayer collects
        /// them.
        /// </summary>
        public List<Geometry> GeometryList { get; set; }
        public SpatialRelationship Relationship { get; set; }
        public double MapScale { get; set; }
        public SpatialQueryParams(double cMapScale)
        {
            MapScale = cMapScale;
        }
    }
}
