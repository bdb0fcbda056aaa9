/*
 * Searches a loaded shapefile in memory and reports through the QueryUnitBase callback. Execute
 * runs synchronously: when QueryParams is a SpatialQueryParams, every shapefile graphic that
 * intersects any of its geometries becomes a new Graphic whose attribute keys are column names
 * looked up by column ID. Since the query count is one, the CheckCompletion call in finally fires
 * the callback before Execute returns.
 */
using Solvelin.WebGIS.Kernel.GService.GeometrySupport;
using Solvelin.WebGIS.Kernel.Map.LayerProxy;
using Solvelin.WebGIS.Kernel.ShpEditor.Export.Data;
using ESRI.ArcGIS.Client;
using ESRI.ArcGIS.Client.Geometry;
using System;
using System.Collections.Generic;
using System.Text;

namespace Solvelin.WebGIS.Kernel.Map.Query
{
    internal class ShpQueryUnit : QueryUnitBase
    {
        /// <summary>
        /// Parametry vyhledavani
        /// </summary>
        public QueryParams QueryParams { get; set; }

        /// <summary>
        /// Shapefile layer, na kterém proběhne vyhledávání.
        /// </summary>
        private SolvelinShapefileLayer _Layer;

        public ShpQueryUnit(SolvelinShapefileLayer cLayer, SubLayer cDummySubLayer, Action<QueryUnitBase> cCompletedCallback)
            :base(cDummySubLayer, null, cCompletedCallback)
        {
            _Layer = cLayer;
        }

        internal override void Execute()
        {
            try
            {
                if (QueryParams != null)
                {
                    // Built before the type check, so a duplicate column ID throws even for
                    // non-spatial parameters and ends up in ErrMessage.
                    Dictionary<int, string> lColumns = CreateFieldList();

                    if (QueryParams is SpatialQueryParams)
                    {
                        SpatialQueryParams lSpatialParams = (SpatialQueryParams)QueryParams;
                        foreach (var lGraphic in _Layer.ShpContent.XGraphics.Graphics)
                        {
                            foreach (var lGeom in lSpatialParams.GeometryList)
                            {
                                if (lGraphic.Geometry.Intersects(lGeom))
                                {
                                    Features.Add(CreateGraphic(lGraphic, lColumns));
                                    // The break stops testing further search geometries, so a
                                    // graphic that meets several of them is added only once.
                                    break;
                                }
                            }
                        }
                        
                    }
                }
            }
            catch (Exception ex)
            {
                // Features found before the exception stay in Features; only the message, with any
                // inner message, is recorded.
                StringBuilder lMsg = new StringBuilder(ex.Message);
                if (ex.InnerException != null)
                {
                    lMsg.AppendFormat(" {0}", ex.InnerException.Message);
                }
                ErrMessage = lMsg.ToString();
            }
            finally
            {
                // Null or non-spatial parameters add nothing but still complete here.
                CheckCompletion();
            }
        }

        private Graphic CreateGraphic(XGraphic cXGraphic, Dictionary<int, string> cColumns)
        {
            Graphic lGraphic = new Graphic() { Geometry = cXGraphic.Geometry };
            foreach (var lAtt in cXGraphic.Attributes)
            {
                // An attribute key with no matching column ID throws, which Execute turns into
                // ErrMessage.
                lGraphic.Attributes.Add(cColumns[lAtt.Key], lAtt.Value.Value);
            }
            return lGraphic;
        }

        private Dictionary<int, string> CreateFieldList()
        {
            Dictionary<int, string> lColumns = new Dictionary<int, string>();
            foreach (var lC in _Layer.ShpContent.ColumnCollection.Columns)
            {
                lColumns.Add(lC.ID, lC.Name);
            }
            return lColumns;
        }

        protected override int QueryListCount
        {
            get { return 1; }
        }
    }
}
