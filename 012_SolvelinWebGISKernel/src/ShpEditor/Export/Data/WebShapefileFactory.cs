/*
 * Converts an editable shapefile model into a WebShapeFile transfer object. The XShapeFile
 * overload first rebuilds each graphic as a plain ESRI Graphic whose attributes are keyed by
 * column name instead of integer key, then hands off to the list overload. That overload derives
 * short unique field names once through CheckColumns and uses the same mapping for the field
 * descriptors and for every feature attribute, so headers and values line up. Polygons are copied
 * ring by ring, with hole positions recorded separately.
 */
#region

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using Solvelin.WebGIS.Kernel.GService.GeometrySupport;
using Solvelin.WebGIS.Kernel.ShpEditor.Export.Data;
using ProjNet.CoordinateSystems;
using ProjNet.CoordinateSystems.Transformations;
using ESRI.ArcGIS.Client.Geometry;
using Polygon = ESRI.ArcGIS.Client.Geometry.Polygon;
using PointCollection = ESRI.ArcGIS.Client.Geometry.PointCollection;

#endregion

namespace Solvelin.WebGIS.Kernel.ShpEditor.Export.Data
{

    public class WebShapefileFactory
    {

        public WebShapeFile CreateWebSHP(XShapeFile cSHP)
        {
            XColumnCollection tColumns = cSHP.ColumnCollection;
            ObservableCollection<XGraphic> tGraphics = cSHP.XGraphics.Graphics;
            List<ESRI.ArcGIS.Client.Graphic> tESRIGraphs = new List<ESRI.ArcGIS.Client.Graphic>(tGraphics.Count);
            ESRI.ArcGIS.Client.Graphic tESRIGraph;
            foreach (XGraphic tGraph in tGraphics)
            {
                tESRIGraph = new ESRI.ArcGIS.Client.Graphic();
                // The geometry reference is shared with the source graphic, not cloned.
                tESRIGraph.Geometry = tGraph.Geometry;
                foreach (KeyValuePair<int, XAttribute> pair in tGraph.Attributes)
                {
                    // The integer key is resolved to its column so the Graphic carries column
                    // names, which the other overload resolves back to columns by name through
                    // FindColumn.
                    tESRIGraph.Attributes.Add(new KeyValuePair<string, object>(tColumns.FindColumn(pair.Key).Name, pair.Value.Value));
                }
                tESRIGraphs.Add(tESRIGraph);
            }
            return CreateWebSHP(cSHP.FileName, cSHP.ColumnCollection, tESRIGraphs);
        }

        public WebShapeFile CreateWebSHP(string cFileName, XColumnCollection cXColumnCollection, IList<ESRI.ArcGIS.Client.Graphic> cGraphics)
        {
            WebShapeFile tSHP = new WebShapeFile();
            tSHP.Name = Path.GetFileNameWithoutExtension(cFileName);
            tSHP.Fields = new ObservableCollection<WebDbaseFieldDescriptor>();
            // hlavicka
            Dictionary<string, string> tColumnNames = CheckColumns(cXColumnCollection);
            // Fields follow column collection order, and each name is the shortened unique name
            // from CheckColumns, looked up by original column name.
            foreach (DataColumn tColumn in cXColumnCollection.Columns)
            {
                tSHP.Fields.Add(new WebDbaseFieldDescriptor()
                {
                    DecimalCount = tColumn.DecimalPlaces,
                    Name = tColumnNames[tColumn.Name],
                    Length = tColumn.MaxLength,
                    DbaseType = DataAdapter.ParseDataType(tColumn.DataType)
                });
            }

            //telo
            tSHP.Features = new ObservableCollection<WebFeature>();
            WebFeature tFeature;
            foreach (ESRI.ArcGIS.Client.Graphic tGraph in cGraphics)
            {
                tFeature = new WebFeature();
                // Polygons get a fresh copy plus their hole ring indexes; any other geometry is
                // passed through by reference.
                if (tGraph.Geometry is Polygon)
                {
                    Polygon tPoly;
                    IList<int> tHoles;
                    CreatePolygon((Polygon)tGraph.Geometry, out tPoly, out tHoles);
                    tFeature.Geometry = tPoly;
                    tFeature.Holes = tHoles.ToArray();
                }
                else
                { tFeature.Geometry = tGraph.Geometry; }
                tFeature.Attributes = new ObservableCollection<WebAttribute>();
                foreach(KeyValuePair<string, object> pair in tGraph.Attributes)
                {
                    string uvalue;
                    object vv = pair.Value;
                    // Null attribute values become empty strings and all others their ToString
                    // text, with the column's type and decimal places carried alongside.
                    if (vv == null)
                        uvalue = "";
                    else
                        uvalue = vv.ToString();
                    DataColumn tColumn = cXColumnCollection.FindColumn(pair.Key);
                    tFeature.Attributes.Add(new WebAttribute()
                    {
                        Name = tColumnNames[tColumn.Name],
                        Value = uvalue,
                        Type = tColumn.DataType,                        
                        Precision = tColumn.DecimalPlaces
                    });
                }
                tSHP.Features.Add(tFeature);
            }
            return tSHP;
        }     

        /// <summary>
        /// Copies every ring of G into a new PointCollection in the same order and collects the
        /// positions of rings that are PolygonHole instances; because tIndex counts every ring,
        /// each recorded index matches the ring's position in Output.Rings, so rings [outer, hole,
        /// outer, hole] give Holes [1, 3].
        /// </summary>
        void CreatePolygon(Polygon G, out Polygon Output, out IList<int> Holes )        
        {
            Output = new Polygon();
            Holes = new List<int>();
            int tIndex = 0;
            foreach(PointCollection tRing in G.Rings)
            {
                if (tRing is PolygonHole)
                {
                    Holes.Add(tIndex);
                }                
                tIndex++;
                Output.Rings.Add(new PointCollection(tRing));
            }
        }

        /// <summary>
        /// Maps each original column name to a name of at most 10 characters that is unique among
        /// the mapped names. On a collision a counter is appended to the previous candidate,
        /// shortening it to fit: ROAD_SEGMENT_A, ROAD_SEGMENT_B, ROAD_SEGMENT_C map to ROAD_SEGME,
        /// ROAD_SEGM1 and ROAD_SEGM2.
        /// </summary>
        Dictionary<string, string> CheckColumns(XColumnCollection cXColumnCollection)
        {
            Dictionary<string, string> tXColumns = new Dictionary<string, string>();
            string tColName;
            foreach (DataColumn tCol in cXColumnCollection.Columns)
            {
                tColName = CheckLength(tCol.Name, string.Empty);
                if (tXColumns.ContainsKey(tColName))
                {
                    int tCounter = 1;
                    string tColX = tColName;
                    while (tXColumns.ContainsKey(tColX))
                    {
                        tColX = CheckLength(tColX, tCounter.ToString());
                        tCounter++;
                    }
                    tXColumns.Add(tColX, tCol.Name);
                }
                else
                {
                    tXColumns.Add(tColName, tCol.Name);
                }
            }
            // The working dictionary is keyed by short name to detect collisions; inverting it
            // lets callers look up by original name, which needs original names to be distinct
            // because Dictionary.Add throws on a repeated key.
            Dictionary<string, string> tClientKeys = new Dictionary<string, string>();
            foreach (KeyValuePair<string, string> pair in tXColumns)
            {
                tClientKeys.Add(pair.Value, pair.Key);
            }
            return tClientKeys;
        }

        /// <summary>
        /// Drops trailing characters from cName until it plus cId fits in 10 characters, then
        /// appends cId; with an empty cId this is plain truncation, so POPULATION2020 becomes
        /// POPULATION.
        /// </summary>
        string CheckLength(string cName, string cId)
        {
            string tShortName = cName;
            while(tShortName.Length + cId.Length > 10)
            {
                tShortName = tShortName.Substring(0, tShortName.Length - 1);
            }            return string.Format("{0}{1}", tShortName, cId);
        }
    }
}
