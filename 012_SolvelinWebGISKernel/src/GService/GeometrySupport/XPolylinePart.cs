/*
 * Holds one path of a polyline and splits it into two-point segment elements, which carry the
 * intersection points found by XPolyline; HasIntersections becomes true once any element has one.
 */
using System.Collections.Generic;
using ESRI.ArcGIS.Client.Geometry;

namespace Solvelin.WebGIS.Kernel.GService.GeometrySupport
{
    public class XPolylinePart
    {        
        #region "Properties"        
        public Polyline Geometry { get; set; }        
        public bool HasIntersections { get {return CheckIntersections(); } }        
        public List<XPolylinePartElement> Elements
        {
            get { return _Elements; }
            set { _Elements = value; }
        }        
        private List<XPolylinePartElement> _Elements = new List<XPolylinePartElement>();                
        #endregion
        #region "Constructors"        
        public XPolylinePart(Polyline Geometry) { this.Geometry = Geometry; }        
        #endregion
        #region "Methods"        
        /// <summary>
        /// Builds elements only while the list is empty, so points recorded on them survive later
        /// calls. Only the first path is read: a path of n points gives n-1 elements, so four
        /// points give three segments, and fewer than two points give none.
        /// </summary>
        public void CreateElements()
        {
            if (Elements.Count == 0)
            {
                Polyline tmpPolyline;
                PointCollection tmpCollection;                
                PointCollection PSubPaths = Geometry.Paths[0];
                for (int PointIndex = 0; PointIndex < PSubPaths.Count - 1; PointIndex++)
                {
                    tmpPolyline = new Polyline();
                    MapPoint[] mpa = new MapPoint[] { PSubPaths[PointIndex], PSubPaths[PointIndex+1] };
                    tmpCollection = new PointCollection(new List<MapPoint>(mpa));                    
                    tmpPolyline.Paths.Add(tmpCollection);
                    Elements.Add(new XPolylinePartElement(tmpPolyline));
                }
            }
        }
        /// <summary>
        /// False until CreateElements has run and some element has recorded a point.
        /// </summary>
        private bool CheckIntersections() { foreach (XPolylinePartElement PPE in Elements) { if (PPE.HasIntersections) { return true; } } return false; }                
        #endregion
    }
}
