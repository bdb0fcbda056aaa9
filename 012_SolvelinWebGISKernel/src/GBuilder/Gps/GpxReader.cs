/*
 * Streams a GPX document one top-level object at a time. Read walks the XmlReader to the next
 * element directly under the root and skips anything that is not wpt, rte or trk. It loads a
 * matched element whole into an XElement, and the static helpers pick out its attributes and
 * children by local name. The reader's settings drop whitespace, comments and the DTD. Callers
 * loop on Read until it returns false, then Dispose, which releases the XmlReader.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

namespace Solvelin.WebGIS.Kernel.GBuilder.Gps
{
    /// <summary>
    /// Reads a GPX 1.1 document object by object: after each successful Read exactly one of
    /// WayPoint, Route and Track holds the object read, the others are null.
    /// </summary>
    public sealed class GpxReader : IDisposable
    {
        private readonly XmlReader _Reader;

        public GpxReader(Stream Stream)
        {
            _Reader = XmlReader.Create(Stream, new XmlReaderSettings() { IgnoreWhitespace = true, IgnoreComments = true, DtdProcessing = DtdProcessing.Ignore });
        }

        public GpxWayPoint WayPoint { get; private set; }
        public GpxRoute Route { get; private set; }
        public GpxTrack Track { get; private set; }

        /// <summary> Reads the next waypoint, route or track; false at the end of the document. </summary>
        public bool Read()
        {
            WayPoint = null;
            Route = null;
            Track = null;
            while (!_Reader.EOF)
            {
                // Only elements at depth 1 are objects, because the root sits at depth 0 and point
                // fields lie deeper. For <gpx><metadata/><wpt lat="50" lon="14"/></gpx>, the first
                // call skips metadata and returns the waypoint. The next call finds only the
                // root's end tag and returns false.
                if (_Reader.NodeType != XmlNodeType.Element || _Reader.Depth != 1)
                {
                    _Reader.Read();
                    continue;
                }
                switch (_Reader.LocalName)
                {
                    case "wpt":
                        // XNode.ReadFrom consumes the whole element and leaves the reader after
                        // it, so the next Read resumes at the following sibling.
                        WayPoint = ReadWayPoint<GpxWayPoint>((XElement)XNode.ReadFrom(_Reader));
                        return true;
                    case "rte":
                        Route = ReadRoute((XElement)XNode.ReadFrom(_Reader));
                        return true;
                    case "trk":
                        Track = ReadTrack((XElement)XNode.ReadFrom(_Reader));
                        return true;
                    default:
                        // Skip moves past the element and its subtree, so the children of unknown
                        // objects are never examined.
                        _Reader.Skip();
                        break;
                }
            }
            return false;
        }

        private static string Child(XElement Element, string Name)
        {
            // Matches by local name only, in any namespace; the first such child wins, and a
            // missing child gives null rather than an empty string.
            var child = Element.Elements().FirstOrDefault(x => x.Name.LocalName == Name);
            return child == null ? null : child.Value;
        }

        private static T ReadPoint<T>(XElement Element) where T : GpxPoint, new()
        {
            // A point that lacks lat or lon, or has a non-numeric value, makes double.Parse throw;
            // InvariantCulture keeps the decimal point independent of the machine's culture.
            return new T()
            {
                Latitude = double.Parse((string)Element.Attribute("lat"), CultureInfo.InvariantCulture),
                Longitude = double.Parse((string)Element.Attribute("lon"), CultureInfo.InvariantCulture)
            };
        }

        private static T ReadWayPoint<T>(XElement Element) where T : GpxWayPoint, new()
        {
            T point = ReadPoint<T>(Element);
            point.Name = Child(Element, "name");
            point.Comment = Child(Element, "cmt");
            point.Description = Child(Element, "desc");
            point.Source = Child(Element, "src");
            point.Symbol = Child(Element, "sym");
            point.Type = Child(Element, "type");
            return point;
        }

        private static GpxRoute ReadRoute(XElement Element)
        {
            var route = new GpxRoute() { Name = Child(Element, "name"), Description = Child(Element, "desc") };
            foreach (var rtept in Element.Elements().Where(x => x.Name.LocalName == "rtept"))
            {
                route.RoutePoints.Add(ReadWayPoint<GpxRoutePoint>(rtept));
            }
            return route;
        }

        private static GpxTrack ReadTrack(XElement Element)
        {
            var track = new GpxTrack() { Name = Child(Element, "name"), Description = Child(Element, "desc") };
            foreach (var trkseg in Element.Elements().Where(x => x.Name.LocalName == "trkseg"))
            {
                var segment = new GpxTrackSegment();
                foreach (var trkpt in trkseg.Elements().Where(x => x.Name.LocalName == "trkpt"))
                {
                    // Track points get only latitude and longitude, matching what the writer puts
                    // out for trkpt.
                    segment.TrackPoints.Add(ReadPoint<GpxTrackPoint>(trkpt));
                }
                track.Segments.Add(segment);
            }
            return track;
        }

        public void Dispose()
        {
            _Reader.Dispose();
        }
    }
}
