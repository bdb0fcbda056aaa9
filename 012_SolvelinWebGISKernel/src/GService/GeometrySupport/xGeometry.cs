/*
 * Supports snapping by breaking a geometry into parts and each part into vertex elements. A part
 * is one point collection: the point, the multipoint's points, each path or ring, or an envelope's
 * polygon ring. FindPointsAtDistance records on each vertex the reference-geometry vertices found
 * within a distance. HasAltMembers reports, through parts and elements, whether any vertex got
 * such a neighbour. Parts and elements are built lazily and only once, so records and IsFixed
 * flags persist across calls on the same objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ESRI.ArcGIS.Client.Geometry;
using ESRI.ArcGIS.Client.Tasks;
using ESRI.ArcGIS.Client;
using System.Windows;

namespace Solvelin.WebGIS.Kernel.GService.GeometrySupport
{
  public class XGeometry
  {
    public Geometry Geometry { get; private set; }
    public Envelope Extent
    {
      get
      {
        return Geometry.Extent;
      }
    }
    public bool HasAltMembers
    {
      get
      {
        return CheckChanges();
      }
    }

    private List<XGeometryPart> _Parts = new List<XGeometryPart>();
    public List<XGeometryPart> Parts
    {
      get { return _Parts; }
      set { _Parts = value; }
    }

    public XGeometry(Geometry Geometry)
    {
      this.Geometry = Geometry;
    }

    /// <summary>
    /// Does nothing when parts already exist, so it can be called repeatedly. Other geometry types
    /// give no parts, and empty collections are skipped.
    /// </summary>
    public void CreateParts()
    {
      if (Parts.Count == 0)
      {
        if (Geometry is MapPoint)
        {
          PointCollection p = new PointCollection();
          p.Add(Geometry as MapPoint);
          AppendPointCollection(p);
        }
        else if (Geometry is MultiPoint)
        {
          AppendPointCollection((Geometry as MultiPoint).Points);
        }
        else if (Geometry is Polyline)
        {
          foreach (PointCollection path in (Geometry as Polyline).Paths)
          {
            AppendPointCollection(path);
          }
        }
        else if (Geometry is Polygon)
        {
          foreach (PointCollection ring in (Geometry as Polygon).Rings)
          {
            AppendPointCollection(ring);
          }
        }
        else if (Geometry is Envelope)
        {
          foreach (PointCollection ring in (Geometry as Envelope).ToPolygon().Rings)
          {
            AppendPointCollection(ring);
          }
        }
      }
    }

    private void AppendPointCollection(PointCollection PCollection)
    {
      if (PCollection.Count > 0)
      {
        Parts.Add(new XGeometryPart(PCollection));
      }
    }

    /// <summary>
    /// A coarse test against the whole reference extent uses a margin twice the size used in the
    /// per-part extent tests. Only for parts that pass are vertex elements built and compared
    /// pairwise. Elements marked IsFixed never act as sources. With SnapEdgesOnly, only first and
    /// last vertices of a part do.
    /// </summary>
    internal void FindPointsAtDistance(XGeometry ReferenceGeometry, double Distance, bool SnapEdgesOnly)
    {
      Envelope expEnvelope = Extent.ExpandByIncrement(Distance * 2);
      if(ReferenceGeometry.Extent != null && ReferenceGeometry.Extent.Intersects(expEnvelope))
      {
        this.CreateParts();
        ReferenceGeometry.CreateParts();

        for (int i = Parts.Count - 1; i > -1; i--)
        {
          XGeometryPart part = Parts[i];
          expEnvelope = part.Extent.ExpandByIncrement(Distance);
          for (int j = ReferenceGeometry.Parts.Count - 1; j > -1; j--)
          {
            XGeometryPart otherPart = ReferenceGeometry.Parts[j];
            if (otherPart.Extent.Intersects(expEnvelope))
            {
              part.CreateElements();
              otherPart.CreateElements();
              for (int k = part.Elements.Count - 1; k > -1; k--)
              {
                XGeometryPartElement element = part.Elements[k];
                if (!element.IsFixed)
                {
                  if (!SnapEdgesOnly || element.PositionType == XGeometryPartElement.PositionEnum.Edge)
                  {
                    for (int l = otherPart.Elements.Count - 1; l > -1; l--)
                    {
                      XGeometryPartElement otherElement = otherPart.Elements[l];
                      double d = CalculateDistance(element.Geometry, otherElement.Geometry);
                      // NaN from a null point is rejected, since double.Equals treats NaN as equal
                      // to itself. Distance zero is rejected too, so coincident vertices are not
                      // recorded. The key test compares element objects, not coordinates.
                      if (!d.Equals(double.NaN) 
                        && d <= Distance 
                        && d > 0
                        && !element.AltPoints.ContainsKey(otherElement))
                      {
                        element.AltPoints.Add(otherElement, d);
                        // The matched vertex is marked so it is skipped as a source when its
                        // geometry is later the one this method runs on.
                        otherElement.IsFixed = true;
                      }
                    }
                  }
                }
              }
            }
          }
        }
      }
    }

    /// <summary>
    /// Euclidean distance on X and Y, or NaN when either point is null; (0,0) and (3,4) give 5.
    /// </summary>
    private double CalculateDistance(MapPoint P1, MapPoint P2)
    {
      if (P1 == null || P2 == null)
      {
        return double.NaN;
      }
      return Math.Sqrt(Math.Pow(P2.X - P1.X, 2) + Math.Pow(P2.Y - P1.Y, 2));
    }


    private bool CheckChanges()
    {
      foreach (XGeometryPart part in Parts)
      {
        if (part.HasAltMembers)
        {
          return true;
        }
      }

      return false;
    }
  }

  public class XGeometryPart
  {
    public MultiPoint Geometry { get; private set; }
    public Envelope Extent
    {
      get
      {
        return Geometry.Extent;
      }
    }
    public bool HasAltMembers
    {
      get
      {
        return CheckChanges();
      }
    }

    private List<XGeometryPartElement> _Elements = new List<XGeometryPartElement>();
    public List<XGeometryPartElement> Elements
    {
      get { return _Elements; }
      set { _Elements = value; }
    }

    private bool CheckChanges()
    {
      foreach (XGeometryPartElement element in Elements)
      {
        if (element.HasAltMembers)
        {
          return true;
        }
      }

      return false;
    }

    public XGeometryPart(PointCollection PCollection)
    {
      // Points are held as a MultiPoint so Extent comes from its envelope.
      Geometry = new MultiPoint(PCollection);
    }

    /// <summary>
    /// Builds one element per vertex, only when none exist yet. First and last become Edge, so a
    /// four-point path gives Edge, Undefined, Undefined, Edge, and a single point is Edge.
    /// </summary>
    public void CreateElements()
    {
      if (Elements.Count == 0)
      {
        int count = Geometry.Points.Count;
        int lastIndex = count - 1;
        MapPoint current;
        for (int i = 0; i < count; i++)
        {
          current = Geometry.Points[i];
          if (i == 0 || i == lastIndex)
          {
            Elements.Add(new XGeometryPartElement(current, XGeometryPartElement.PositionEnum.Edge));
          }
          else
          {
            Elements.Add(new XGeometryPartElement(current));
          }
        }
      }
    }
  }

  public class XGeometryPartElement
  {
    public MapPoint Geometry { get; private set; }
    private XGeometryPartElement.PositionEnum _PositionType = XGeometryPartElement.PositionEnum.Undefined;
    public XGeometryPartElement.PositionEnum PositionType
    {
      get { return _PositionType; }
      set { _PositionType = value; }
    }
    private Dictionary<XGeometryPartElement, double> _AltMembers = new Dictionary<XGeometryPartElement, double>();
    /// <summary>
    /// Dictionary holds geometry parts nearby.
    /// KEY = nearby element
    /// VALUE = distance from original element
    /// </summary>
    public Dictionary<XGeometryPartElement, double> AltPoints
    {
      get { return _AltMembers; }
      set { _AltMembers = value; }
    }
    public bool HasAltMembers
    {
      get
      {
        return AltPoints.Count > 0;
      }
    }
    /// <summary>
    /// Set on a vertex once it has been recorded as another vertex's neighbour.
    /// </summary>
    public bool IsFixed { get; set; }

    public MapPoint Result { get; set; }

    #region Constructors
    public XGeometryPartElement(MapPoint Point)
      : this(Point, XGeometryPartElement.PositionEnum.Undefined)
    { }
    public XGeometryPartElement(MapPoint Point, PositionEnum PositionType)
    {
      this.Geometry = Point;
      this.PositionType = PositionType;
    }
    #endregion

    /// <summary>
    /// Unlike the direct Add in FindPointsAtDistance, this skips a neighbour whose coordinates
    /// match one already stored, using GeometryHelper.PointsEquals.
    /// </summary>
    internal void AddAltPoint(XGeometryPartElement Point, double Distance)
    {
      if (!CheckPointPresence(Point))
      {
        AltPoints.Add(Point, Distance);
      }
    }

    private bool CheckPointPresence(XGeometryPartElement Point)
    {
      foreach (var p in AltPoints)
      {
        if (GeometryHelper.PointsEquals(Point.Geometry, p.Key.Geometry))
        {
          return true;
        }
      }
      return false;
    }

    public enum PositionEnum{ 
      Undefined,
      Edge
    }
  }
}
