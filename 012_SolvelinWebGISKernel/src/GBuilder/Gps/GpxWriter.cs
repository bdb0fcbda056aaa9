/*
 * Produces a GPX 1.1 document on a stream. The constructor writes the XML declaration and opens
 * the gpx root, each Write call appends one complete object, and Dispose closes the root and
 * flushes. Every element goes into the GPX namespace, and coordinates use round-trip formatting so
 * GpxReader parses back the same doubles. A writer must be disposed after its last write, or the
 * document stays unterminated.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;

namespace Solvelin.WebGIS.Kernel.GBuilder.Gps
{
    /// <summary>
    /// Writes a GPX 1.1 document: waypoints, routes and tracks in the order written; Dispose ends
    /// the document (the stream stays open).
    /// </summary>
    public sealed class GpxWriter : IDisposable
    {
        private const string GpxNamespace = "http://www.topografix.com/GPX/1/1";

        private readonly XmlWriter _Writer;

        public GpxWriter(Stream Stream)
        {
            // UTF-8 without a byte-order mark; indenting only adds whitespace, which GpxReader
            // ignores.
            _Writer = XmlWriter.Create(Stream, new XmlWriterSettings() { Encoding = new UTF8Encoding(false), Indent = true });
            _Writer.WriteStartDocument();
            _Writer.WriteStartElement("gpx", GpxNamespace);
            _Writer.WriteAttributeString("version", "1.1");
            _Writer.WriteAttributeString("creator", "MapoMat");
        }

        public void WriteWayPoint(GpxWayPoint WayPoint)
        {
            WriteWayPoint("wpt", WayPoint);
        }

        public void WriteRoute(GpxRoute Route)
        {
            _Writer.WriteStartElement("rte", GpxNamespace);
            WriteText("name", Route.Name);
            WriteText("desc", Route.Description);
            foreach (GpxRoutePoint point in Route.RoutePoints)
            {
                WriteWayPoint("rtept", point);
            }
            _Writer.WriteEndElement();
        }

        public void WriteTrack(GpxTrack Track)
        {
            _Writer.WriteStartElement("trk", GpxNamespace);
            WriteText("name", Track.Name);
            WriteText("desc", Track.Description);
            foreach (GpxTrackSegment segment in Track.Segments)
            {
                _Writer.WriteStartElement("trkseg", GpxNamespace);
                foreach (GpxTrackPoint point in segment.TrackPoints)
                {
                    // A track point carries only lat and lon, so its element is closed at once.
                    StartPoint("trkpt", point);
                    _Writer.WriteEndElement();
                }
                _Writer.WriteEndElement();
            }
            _Writer.WriteEndElement();
        }

        private void StartPoint(string Element, GpxPoint Point)
        {
            _Writer.WriteStartElement(Element, GpxNamespace);
            _Writer.WriteAttributeString("lat", Point.Latitude.ToString("R", CultureInfo.InvariantCulture));
            _Writer.WriteAttributeString("lon", Point.Longitude.ToString("R", CultureInfo.InvariantCulture));
        }

        private void WriteWayPoint(string Element, GpxWayPoint Point)
        {
            StartPoint(Element, Point);
            // Child elements follow the order GPX 1.1 requires for a waypoint: name, cmt, desc,
            // src, sym, type.
            WriteText("name", Point.Name);
            WriteText("cmt", Point.Comment);
            WriteText("desc", Point.Description);
            WriteText("src", Point.Source);
            WriteText("sym", Point.Symbol);
            WriteText("type", Point.Type);
            _Writer.WriteEndElement();
        }

        private void WriteText(string Element, string Value)
        {
            // Null values are left out entirely; an empty string still writes an empty element,
            // which reads back as an empty string.
            if (Value != null)
            {
                _Writer.WriteElementString(Element, GpxNamespace, Value);
            }
        }

        public void Dispose()
        {
            // Closes the gpx root opened in the constructor before the document is ended.
            _Writer.WriteEndElement();
            _Writer.WriteEndDocument();
            _Writer.Flush();
            _Writer.Dispose();
        }
    }
}
