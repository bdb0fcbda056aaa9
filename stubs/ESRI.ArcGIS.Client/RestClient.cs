// Part of the stand-in for the ArcGIS Runtime SDK for WPF: the small ArcGIS REST client behind its
// layers and tasks. Replies come back on the caller's synchronisation context (WebClient's rule).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Text;
using ESRI.ArcGIS.Client.Geometry;
using Newtonsoft.Json.Linq;

namespace ESRI.ArcGIS.Client
{
    internal static class RestClient
    {
        /// <summary>GET (or POST, with form fields) a REST resource as JSON; an "error" reply fails.</summary>
        internal static void Request(string url, IDictionary<string, string> form, Action<JObject> ok, Action<Exception> fail)
        {
            var client = new WebClient() { Encoding = Encoding.UTF8 };
            Action<Exception, string> done = (error, text) =>
            {
                client.Dispose();
                JObject json = null;
                if (error == null)
                {
                    try
                    {
                        json = JObject.Parse(text);
                        if (json["error"] != null)
                            error = new Exception((string)json["error"]["message"] ?? json["error"].ToString());
                    }
                    catch (Exception ex)
                    {
                        error = ex;
                    }
                }
                if (error != null)
                    fail(error);
                else
                    ok(json);
            };
            if (form == null)
            {
                client.DownloadStringCompleted += (s, e) => done(e.Error, e.Error == null && !e.Cancelled ? e.Result : null);
                client.DownloadStringAsync(new Uri(url));
            }
            else
            {
                client.Headers[HttpRequestHeader.ContentType] = "application/x-www-form-urlencoded";
                client.UploadStringCompleted += (s, e) => done(e.Error, e.Error == null && !e.Cancelled ? e.Result : null);
                client.UploadStringAsync(new Uri(url), "POST", Encode(form));
            }
        }

        internal static string Encode(IDictionary<string, string> form)
        {
            return string.Join("&", form.Where(x => x.Value != null).Select(x => x.Key + "=" + Uri.EscapeDataString(x.Value)));
        }

        internal static string WithQuery(string url, IDictionary<string, string> query)
        {
            return url + (url.Contains("?") ? "&" : "?") + Encode(query);
        }

        internal static string Prefix(string proxyUrl, string url)
        {
            return string.IsNullOrEmpty(proxyUrl) ? url : proxyUrl + "?" + url;
        }

        internal static string Num(double value)
        {
            return value.ToString("R", CultureInfo.InvariantCulture);
        }

        internal static SpatialReference ToSpatialReference(JToken json)
        {
            return json == null || json["wkid"] == null ? null : new SpatialReference((int)json["wkid"]);
        }

        internal static Geometry.Geometry ToGeometry(JToken json, SpatialReference sr)
        {
            if (json == null || json.Type != JTokenType.Object)
                return null;
            Geometry.Geometry g = null;
            if (json["x"] != null && json["x"].Type != JTokenType.Null)
                g = new MapPoint((double)json["x"], (double)json["y"]);
            else if (json["points"] != null)
                g = new MultiPoint(ToPoints(json["points"]));
            else if (json["paths"] != null)
                g = new Polyline() { Paths = new System.Collections.ObjectModel.ObservableCollection<PointCollection>(json["paths"].Select(ToPoints)) };
            else if (json["rings"] != null)
                g = new Polygon() { Rings = new System.Collections.ObjectModel.ObservableCollection<PointCollection>(json["rings"].Select(ToPoints)) };
            else if (json["xmin"] != null && json["xmin"].Type != JTokenType.Null)
                g = new Envelope((double)json["xmin"], (double)json["ymin"], (double)json["xmax"], (double)json["ymax"]);
            if (g != null)
                g.SpatialReference = ToSpatialReference(json["spatialReference"]) ?? sr;
            return g;
        }

        private static PointCollection ToPoints(JToken json)
        {
            return new PointCollection(json.Select(p => new MapPoint((double)p[0], (double)p[1])));
        }

        internal static JObject FromGeometry(Geometry.Geometry g)
        {
            Func<PointCollection, JArray> pts = pc => new JArray(pc.Select(p => new JArray(p.X, p.Y)));
            JObject json;
            if (g is MapPoint)
                json = new JObject(new JProperty("x", ((MapPoint)g).X), new JProperty("y", ((MapPoint)g).Y));
            else if (g is MultiPoint)
                json = new JObject(new JProperty("points", pts(((MultiPoint)g).Points)));
            else if (g is Polyline)
                json = new JObject(new JProperty("paths", new JArray(((Polyline)g).Paths.Select(pts))));
            else if (g is Polygon)
                json = new JObject(new JProperty("rings", new JArray(((Polygon)g).Rings.Select(pts))));
            else
            {
                var e = (Envelope)g;
                json = new JObject(new JProperty("xmin", e.XMin), new JProperty("ymin", e.YMin), new JProperty("xmax", e.XMax), new JProperty("ymax", e.YMax));
            }
            if (g.SpatialReference != null)
                json["spatialReference"] = new JObject(new JProperty("wkid", g.SpatialReference.WKID));
            return json;
        }

        internal static string GeometryType(Geometry.Geometry g)
        {
            if (g is MapPoint) return "esriGeometryPoint";
            if (g is MultiPoint) return "esriGeometryMultipoint";
            if (g is Polyline) return "esriGeometryPolyline";
            if (g is Polygon) return "esriGeometryPolygon";
            return "esriGeometryEnvelope";
        }

        internal static object ToValue(JToken value)
        {
            return value == null || value.Type == JTokenType.Null ? null : ((JValue)value).Value;
        }
    }
}
