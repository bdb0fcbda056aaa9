/*
 * Turns stored geometry text or bytes into ArcGIS client geometries. The ST form goes straight to
 * STGeometryParser. WKT strings and WKB byte arrays are first read into a NetTopologySuite
 * geometry and then converted by NTS.GeometryConverter.ToAGSGeometry.
 */
using System.Windows.Resources;
using System.Windows.Markup;
using System.Windows;
using ESRI.ArcGIS.Client.Geometry;
using Solvelin.WebGIS.Kernel.GService.STGeometry;
using Solvelin.WebGIS.Kernel.GService.NTS;
using Newtonsoft.Json;
using NetTopologySuite.IO;


namespace Solvelin.WebGIS.Kernel.GService.GeometrySupport
{
    public static class GeometryParser
    {
        public static Geometry ParseSTGeometry(string cGeometry)
        {
            Geometry G = STGeometryParser.CreateGeometry(cGeometry);
          
            return G;
        }

        public static Geometry ParseWKTGeometry(string cGeometry)
        {
            // Parse errors from the reader are not caught here and reach the caller.
            NetTopologySuite.Geometries.Geometry GS = new NetTopologySuite.IO.WKTReader().Read(cGeometry);
            Geometry G = NTS.GeometryConverter.ToAGSGeometry(GS);
            return G;
        }

        public static Geometry ParseWKBGeometry(byte[] cGeometry)
        {
            NetTopologySuite.Geometries.Geometry GS = new WKBReader().Read(cGeometry);
            Geometry G = NTS.GeometryConverter.ToAGSGeometry(GS);
            return G;
        }
    }
}
