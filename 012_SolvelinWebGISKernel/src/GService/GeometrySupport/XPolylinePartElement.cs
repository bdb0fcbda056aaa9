/*
 * Represents one two-point segment of a polyline part and collects the points where it is crossed
 * or cut, each keyed by the point and valued by its distance from the segment start.
 */
using System.Collections.Generic;
using ESRI.ArcGIS.Client.Geometry;
using ESRI.ArcGIS.Client.Tasks;
using System;

namespace Solvelin.WebGIS.Kernel.GService.GeometrySupport
{
    public class XPolylinePartElement
    {        
        #region "Properties"
        /// <summary>
        /// Reads the first and second points of the first path; with no geometry both this and
        /// EndPoint are null.
        /// </summary>
        public MapPoint StartPoint { get { return Geometry != null ? Geometry.Paths[0][0] : null; } } 
        public MapPoint EndPoint { get { return Geometry != null ? Geometry.Paths[0][1] : null; } }        
        public Polyline Geometry { get; set; }
        public Envelope Extent { get { return Geometry.Extent; } }

        public bool HasIntersections 
        { 
            get 
            {
                 int tmpIPS = IntersectionPoints.Count;
                 return (tmpIPS <= 0 ? false : true); 
            } 
        }
        public Dictionary<MapPoint, double> IntersectionPoints 
        {
            get { return _IntersectionPoints; }
            set { _IntersectionPoints = value; }
        }
        private Dictionary<MapPoint, double> _IntersectionPoints = new Dictionary<MapPoint, double>();                       
        #endregion
        #region "Constructors"
        public XPolylinePartElement(Polyline Geometry) { this.Geometry = Geometry; }                
                
        #endregion
        #region "Methods"
        /// <summary>
        /// Adds a point only if no stored point matches it by GeometryHelper.PointsEquals, so a
        /// point reported again by a later test is kept once per element.
        /// </summary>
        internal void AddIntersectionPoint(MapPoint Point)
        {            
            if (!CheckPointPresence(Point))
            {
                double tmpIPP = CalculateDistance(Point);
                IntersectionPoints.Add(Point, tmpIPP); 
            }                        
        }
        private bool CheckPointPresence(MapPoint Point) 
        {
            foreach (KeyValuePair<MapPoint, double> KVP in IntersectionPoints) 
            { 
                if(GeometryHelper.PointsEquals(Point, KVP.Key))
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Gives the straight-line distance from StartPoint: start (0,0) and point (3,4) give 5.
        /// </summary>
        private double CalculateDistance(MapPoint Point)
        {
            MapPoint SP = StartPoint;
            return Math.Sqrt(Math.Pow(Point.X - SP.X, 2) + Math.Pow(Point.Y - SP.Y, 2));
        }        
        #endregion        
    }
}
