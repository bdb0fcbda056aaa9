/*
 * Runs a spatial query on a shapefile layer by wrapping it in a single ShpQueryUnit. Because a
 * shapefile brings no sub-layer definition, a SubLayer is built from the shapefile's own columns
 * and handed to that unit, whose result comes back through the base class's
 * SubLayerQueryUnit_OnCompleted.
 */
using Solvelin.WebGIS.Kernel.Map.LayerProxy;
using Solvelin.WebGIS.Kernel.ShpEditor.Export.Data;
using ESRI.ArcGIS.Client.Geometry;
using System;

namespace Solvelin.WebGIS.Kernel.Map.Query
{
    public class ShpLayerQueryUnit : LayerQueryUnit
    {
        private ShapefileLayerProxy _Layer;

        public ShpLayerQueryUnit(ShapefileLayerProxy Layer, Action<LayerQueryOutput> QueryCompleted)
            : base(Layer, QueryCompleted)
        {
            _Layer = Layer;
        }

        internal void ExecuteSpatialQuery(SpatialQueryParams cParams)
        {
            // The proxy's Layer must be a SolvelinShapefileLayer, otherwise the cast throws before
            // any search starts.
            ShpQueryUnit lQueryUnit = new ShpQueryUnit((SolvelinShapefileLayer)_Layer.Layer, CreateDummySubLayer(), SubLayerQueryUnit_OnCompleted) { QueryParams = cParams };
            lQueryUnit.Execute();
        }

        private SubLayer CreateDummySubLayer()
        {
            SubLayer lSubLayer = new SubLayer(0, "0", _Layer.LayerName, 0, 0, null);
            lSubLayer.FieldCollection = new SubLayerFieldCollection();
            // An OID field with empty names comes first, ahead of one field per shapefile column.
            lSubLayer.FieldCollection.Fields.Add(new SubLayerField("", "" , "", ESRI.ArcGIS.Client.Field.FieldType.OID, 0));
            foreach (DataColumn lC in ((SolvelinShapefileLayer)_Layer.Layer).ShpContent.ColumnCollection.Columns)
            {
                lSubLayer.FieldCollection.Fields.Add(new SubLayerField(lC.Name, lC.Name, lC.Name, ParseFieldType(lC.DataType), lC.MaxLength));
            }
            return lSubLayer;
        }

        private ESRI.ArcGIS.Client.Field.FieldType ParseFieldType(DataAdapter.DataValueType cType)
        {
            // Number maps to Double, String and Date keep their kind, and Unsupported or any other
            // value becomes Unknown.
            switch (cType)
            {
                case DataAdapter.DataValueType.Number:
                    return ESRI.ArcGIS.Client.Field.FieldType.Double;
                case DataAdapter.DataValueType.String:
                    return ESRI.ArcGIS.Client.Field.FieldType.String;
                case DataAdapter.DataValueType.Date:
                    return ESRI.ArcGIS.Client.Field.FieldType.Date;
                case DataAdapter.DataValueType.Unsupported:
                default:
                    return ESRI.ArcGIS.Client.Field.FieldType.Unknown;
            }
        }

        protected override int TaskListCount
        {
            get
            {
                // Only one ShpQueryUnit is started per spatial query, so one completed task
                // finishes this layer.
                return 1;
            }
        }
    }
}
