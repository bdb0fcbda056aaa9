// Stand-in for ESRI.ArcGIS.Client.Geometry (ArcGIS Runtime SDK for WPF, not served by any registry):
// plain geometry data with the simple computations MapoMat relies on. No WPF base class.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace ESRI.ArcGIS.Client
{
    public class WellKnownObject
    {
        public int WKID { get; set; }
    }
}

namespace ESRI.ArcGIS.Client.Geometry
{
    public class SpatialReference : WellKnownObject
    {
        public SpatialReference() { }

        public SpatialReference(int wkid)
        {
            WKID = wkid;
        }
    }

    public abstract class Geometry
    {
        public SpatialReference SpatialReference { get; set; }

        /// <summary>The bounding box of the geometry; null where it holds no point.</summary>
        public virtual Envelope Extent
        {
            get { return Envelope.FromPoints(AllPoints()); }
        }

        internal abstract IEnumerable<MapPoint> AllPoints();

        protected abstract Geometry CloneCore();

        public Geometry Clone()
        {
            return CloneCore();
        }

        public static Geometry Clone(Geometry geometry)
        {
            return geometry == null ? null : geometry.CloneCore();
        }

        /// <summary>Projected coordinates (S-JTSK) need no normalisation: the geometry comes back as it is.</summary>
        public static Geometry NormalizeCentralMeridian(Geometry geometry)
        {
            // ArcGIS's own method shifts and splits geometries that cross the 180° meridian so
            // that they fall inside the world range; in this stub no geometry is changed, whatever
            // its spatial reference.
            return geometry;
        }

        internal static ObservableCollection<PointCollection> CloneParts(IEnumerable<PointCollection> parts)
        {
            return new ObservableCollection<PointCollection>(parts.Select(p => new PointCollection(p.Select(x => x.Clone()))));
        }
    }

    public class MapPoint : Geometry
    {
        public MapPoint() { }

        public MapPoint(double x, double y)
        {
            X = x;
            Y = y;
        }

        public double X { get; set; }
        public double Y { get; set; }

        internal override IEnumerable<MapPoint> AllPoints()
        {
            yield return this;
        }

        protected override Geometry CloneCore()
        {
            return Clone();
        }

        public new MapPoint Clone()
        {
            return new MapPoint(X, Y) { SpatialReference = SpatialReference };
        }

        public override string ToString()
        {
            return string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0} {1}", X, Y);
        }
    }

    public class Envelope : Geometry
    {
        public Envelope() { }

        public Envelope(double x1, double y1, double x2, double y2)
        {
            XMin = Math.Min(x1, x2);
            XMax = Math.Max(x1, x2);
            YMin = Math.Min(y1, y2);
            YMax = Math.Max(y1, y2);
        }

        public Envelope(MapPoint p1, MapPoint p2) : this(p1.X, p1.Y, p2.X, p2.Y)
        {
            SpatialReference = p1.SpatialReference;
        }

        public double XMin { get; set; }
        public double YMin { get; set; }
        public double XMax { get; set; }
        public double YMax { get; set; }

        public double Width { get { return XMax - XMin; } }
        public double Height { get { return YMax - YMin; } }

        public override Envelope Extent
        {
            get { return Clone(); }
        }

        internal override IEnumerable<MapPoint> AllPoints()
        {
            yield return new MapPoint(XMin, YMin);
            yield return new MapPoint(XMax, YMax);
        }

        protected override Geometry CloneCore()
        {
            return Clone();
        }

        public new Envelope Clone()
        {
            return new Envelope(XMin, YMin, XMax, YMax) { SpatialReference = SpatialReference };
        }

        public MapPoint GetCenter()
        {
            return new MapPoint((XMin + XMax) / 2, (YMin + YMax) / 2) { SpatialReference = SpatialReference };
        }

        /// <summary>The envelope scaled by the factor about its centre.</summary>
        public Envelope Expand(double factor)
        {
            var c = GetCenter();
            double hw = Width * factor / 2, hh = Height * factor / 2;
            return new Envelope(c.X - hw, c.Y - hh, c.X + hw, c.Y + hh) { SpatialReference = SpatialReference };
        }

        public bool Intersects(Envelope other)
        {
            return other != null && other.XMin <= XMax && other.XMax >= XMin && other.YMin <= YMax && other.YMax >= YMin;
        }

        public Envelope Union(Envelope other)
        {
            if (other == null)
                return Clone();
            return new Envelope(Math.Min(XMin, other.XMin), Math.Min(YMin, other.YMin), Math.Max(XMax, other.XMax), Math.Max(YMax, other.YMax)) { SpatialReference = SpatialReference ?? other.SpatialReference };
        }

        internal static Envelope FromPoints(IEnumerable<MapPoint> points)
        {
            Envelope env = null;
            foreach (var p in points)
            {
                if (env == null)
                    env = new Envelope(p.X, p.Y, p.X, p.Y);
                else
                {
                    env.XMin = Math.Min(env.XMin, p.X);
                    env.YMin = Math.Min(env.YMin, p.Y);
                    env.XMax = Math.Max(env.XMax, p.X);
                    env.YMax = Math.Max(env.YMax, p.Y);
                }
            }
            return env;
        }
    }

    public class PointCollection : ObservableCollection<MapPoint>
    {
        public PointCollection() { }

        public PointCollection(IEnumerable<MapPoint> points) : base(points) { }
    }

    public class MultiPoint : Geometry
    {
        public MultiPoint()
        {
            Points = new PointCollection();
        }

        public MultiPoint(PointCollection points)
        {
            Points = points ?? new PointCollection();
        }

        public PointCollection Points { get; set; }

        internal override IEnumerable<MapPoint> AllPoints()
        {
            return Points;
        }

        protected override Geometry CloneCore()
        {
            return new MultiPoint(new PointCollection(Points.Select(x => x.Clone()))) { SpatialReference = SpatialReference };
        }
    }

    public class Polyline : Geometry
    {
        public Polyline()
        {
            Paths = new ObservableCollection<PointCollection>();
        }

        public ObservableCollection<PointCollection> Paths { get; set; }

        internal override IEnumerable<MapPoint> AllPoints()
        {
            return Paths.SelectMany(x => x);
        }

        protected override Geometry CloneCore()
        {
            return new Polyline() { Paths = CloneParts(Paths), SpatialReference = SpatialReference };
        }
    }

    public class Polygon : Geometry
    {
        public Polygon()
        {
            Rings = new ObservableCollection<PointCollection>();
        }

        public ObservableCollection<PointCollection> Rings { get; set; }

        internal override IEnumerable<MapPoint> AllPoints()
        {
            return Rings.SelectMany(x => x);
        }

        protected override Geometry CloneCore()
        {
            return new Polygon() { Rings = CloneParts(Rings), SpatialReference = SpatialReference };
        }
    }

    /// <summary>Named by the project (an alias) and otherwise unused.</summary>
    public class LineSegment
    {
    }
}
