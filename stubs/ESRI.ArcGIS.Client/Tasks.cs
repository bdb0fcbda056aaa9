// Stand-in for ESRI.ArcGIS.Client.Tasks (ArcGIS Runtime SDK for WPF, not served by any registry):
// the ArcGIS REST query and geometry service requests, their JSON replies parsed into graphics.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ESRI.ArcGIS.Client.Geometry;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ESRI.ArcGIS.Client.Tasks
{
    public enum SpatialRelationship
    {
        esriSpatialRelIntersects, esriSpatialRelContains, esriSpatialRelCrosses, esriSpatialRelEnvelopeIntersects,
        esriSpatialRelOverlaps, esriSpatialRelTouches, esriSpatialRelWithin
    }

    public enum CurveExtension
    {
        DefaultCurveExtension = 0, RelocateEnds = 1, KeepEndAttributes = 2, NoEndAttributes = 4, NoExtendAtFrom = 8, NoExtendAtTo = 16
    }

    public class OutFields : List<string>
    {
    }

    public class Query
    {
        public Query()
        {
            OutFields = new OutFields();
        }

        public Geometry.Geometry Geometry { get; set; }
        public OutFields OutFields { get; set; }
        public bool ReturnGeometry { get; set; }
        public SpatialRelationship SpatialRelationship { get; set; }
        public string Where { get; set; }
    }

    public class FeatureSet : IEnumerable<Graphic>
    {
        public FeatureSet(IList<Graphic> features)
        {
            Features = features;
        }

        public IList<Graphic> Features { get; private set; }

        public IEnumerator<Graphic> GetEnumerator()
        {
            return Features.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// The reply's spatial reference is only copied onto each geometry that lacks its own;
        /// unlike the real FeatureSet, this one keeps no SpatialReference, GeometryType or field
        /// information of its own.
        /// </summary>
        internal static FeatureSet Parse(JObject json)
        {
            var sr = RestClient.ToSpatialReference(json["spatialReference"]);
            var features = (json["features"] ?? new JArray()).Select(f =>
            {
                var g = new Graphic() { Geometry = RestClient.ToGeometry(f["geometry"], sr) };
                foreach (var a in (JObject)f["attributes"] ?? new JObject())
                    g.Attributes[a.Key] = RestClient.ToValue(a.Value);
                return g;
            }).ToList();
            return new FeatureSet(features);
        }
    }

    public class TaskEventArgs : EventArgs
    {
    }

    public class GraphicsEventArgs : TaskEventArgs
    {
        public GraphicsEventArgs(IList<Graphic> results)
        {
            Results = results;
        }

        public IList<Graphic> Results { get; private set; }
    }

    public class QueryEventArgs : TaskEventArgs
    {
        public QueryEventArgs(FeatureSet featureSet)
        {
            FeatureSet = featureSet;
        }

        public FeatureSet FeatureSet { get; private set; }
    }

    public class TaskFailedEventArgs : EventArgs
    {
        public TaskFailedEventArgs(Exception error)
        {
            Error = error;
        }

        public Exception Error { get; private set; }
    }

    /// <summary>Queries a layer of a map or feature service ({url}/query).</summary>
    public class QueryTask
    {
        public QueryTask(string url)
        {
            Url = url;
        }

        public string Url { get; private set; }
        public string Token { get; set; }

        public event EventHandler<QueryEventArgs> ExecuteCompleted;
        public event EventHandler<TaskFailedEventArgs> Failed;

        public void ExecuteAsync(Query query)
        {
            var form = new Dictionary<string, string>()
            {
                { "where", query.Where },
                { "outFields", query.OutFields == null || query.OutFields.Count == 0 ? null : string.Join(",", query.OutFields) },
                { "returnGeometry", query.ReturnGeometry ? "true" : "false" },
                { "f", "json" }
            };
            if (query.Geometry != null)
            {
                form["geometry"] = RestClient.FromGeometry(query.Geometry).ToString(Formatting.None);
                form["geometryType"] = RestClient.GeometryType(query.Geometry);
                form["spatialRel"] = query.SpatialRelationship.ToString();
                if (query.Geometry.SpatialReference != null)
                    form["inSR"] = query.Geometry.SpatialReference.WKID.ToString();
            }
            if (!string.IsNullOrEmpty(Token))
                form["token"] = Token;
            RestClient.Request(Url.TrimEnd('/') + "/query", form,
                json => ExecuteCompleted?.Invoke(this, new QueryEventArgs(FeatureSet.Parse(json))),
                ex => Failed?.Invoke(this, new TaskFailedEventArgs(ex)));
        }
    }

    /// <summary>The geometry service operations MapoMat calls; every reply comes as GraphicsEventArgs.</summary>
    public class GeometryService
    {
        public GeometryService(string url)
        {
            Url = url;
        }

        public string Url { get; private set; }

        /// <summary>
        /// These three events are typed with the base TaskEventArgs, though each is raised with a
        /// GraphicsEventArgs that handlers must cast to; the real service passes CutEventArgs for a
        /// cut and GraphicsEventArgs for intersect and simplify.
        /// </summary>
        public event EventHandler<TaskEventArgs> CutCompleted;
        public event EventHandler<TaskEventArgs> IntersectCompleted;
        public event EventHandler<TaskEventArgs> SimplifyCompleted;
        public event EventHandler<GraphicsEventArgs> TrimExtendCompleted;
        public event EventHandler<TaskFailedEventArgs> Failed;

        private static JObject Geometries(IEnumerable<Geometry.Geometry> geometries)
        {
            var list = geometries.ToList();
            return new JObject(
                new JProperty("geometryType", list.Count == 0 ? "esriGeometryPolygon" : RestClient.GeometryType(list[0])),
                new JProperty("geometries", new JArray(list.Select(g => { var j = RestClient.FromGeometry(g); j.Remove("spatialReference"); return j; }))));
        }

        private static string Sr(IEnumerable<Geometry.Geometry> geometries)
        {
            var sr = geometries.Select(x => x.SpatialReference).FirstOrDefault(x => x != null);
            return sr == null ? null : sr.WKID.ToString();
        }

        private void Send(string operation, Dictionary<string, string> form, SpatialReference sr, Action<GraphicsEventArgs> done)
        {
            form["f"] = "json";
            RestClient.Request(Url.TrimEnd('/') + "/" + operation, form, json =>
            {
                var results = (json["geometries"] ?? new JArray()).Select(g => new Graphic() { Geometry = RestClient.ToGeometry(g, sr) }).ToList();
                done(new GraphicsEventArgs(results));
            }, ex => Failed?.Invoke(this, new TaskFailedEventArgs(ex)));
        }

        private static SpatialReference SrOf(IEnumerable<Geometry.Geometry> geometries)
        {
            return geometries.Select(x => x.SpatialReference).FirstOrDefault(x => x != null);
        }

        public void CutAsync(IList<Graphic> target, Polyline cutter)
        {
            var geoms = target.Select(x => x.Geometry).ToList();
            var cut = RestClient.FromGeometry(cutter);
            cut.Remove("spatialReference");
            // Only the reply's geometries reach CutCompleted; the cutIndexes the REST cut
            // operation returns, which the real CutEventArgs carries beside the pieces, are
            // dropped here.
            Send("cut", new Dictionary<string, string>() { { "target", Geometries(geoms).ToString(Formatting.None) }, { "cutter", cut.ToString(Formatting.None) }, { "sr", Sr(geoms) } },
                SrOf(geoms), e => CutCompleted?.Invoke(this, e));
        }

        public void IntersectAsync(IList<Graphic> target, Geometry.Geometry geometry)
        {
            var geoms = target.Select(x => x.Geometry).ToList();
            var with = new JObject(new JProperty("geometryType", RestClient.GeometryType(geometry)), new JProperty("geometry", RestClient.FromGeometry(geometry)));
            Send("intersect", new Dictionary<string, string>() { { "geometries", Geometries(geoms).ToString(Formatting.None) }, { "geometry", with.ToString(Formatting.None) }, { "sr", Sr(geoms) } },
                SrOf(geoms), e => IntersectCompleted?.Invoke(this, e));
        }

        public void SimplifyAsync(IList<Graphic> target)
        {
            var geoms = target.Select(x => x.Geometry).ToList();
            Send("simplify", new Dictionary<string, string>() { { "geometries", Geometries(geoms).ToString(Formatting.None) }, { "sr", Sr(geoms) } },
                SrOf(geoms), e => SimplifyCompleted?.Invoke(this, e));
        }

        public void TrimExtendAsync(IList<Polyline> polylines, Polyline trimExtendTo, CurveExtension extendHow)
        {
            var geoms = polylines.Cast<Geometry.Geometry>().ToList();
            var to = RestClient.FromGeometry(trimExtendTo);
            to.Remove("spatialReference");
            Send("trimExtend", new Dictionary<string, string>() { { "polylines", new JArray(((JArray)Geometries(geoms)["geometries"])).ToString(Formatting.None) }, { "trimExtendTo", to.ToString(Formatting.None) }, { "extendHow", ((int)extendHow).ToString() }, { "sr", Sr(geoms) } },
                SrOf(geoms), e => TrimExtendCompleted?.Invoke(this, e));
        }
    }
}

namespace ESRI.ArcGIS.Client.Toolkit
{
    /// <summary>Only its unit enum is used.</summary>
    public class ScaleLine
    {
        public enum ScaleLineUnit
        {
            Undefined, DecimalDegrees, Inches, Feet, Yards, Miles, NauticalMiles, Millimeters, Centimeters, Decimeters, Meters, Kilometers
        }
    }
}
