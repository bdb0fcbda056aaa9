/*
 * Holds the three control-point pairs that define the georeferencing transformation and applies
 * that transformation to points. Each pair gets a magenta source point and a green target point.
 * All of them are wired to the same activation, connection and zoom callbacks, so the owner sees
 * every pick whichever pair it belongs to. Transform builds a fresh GeoRefDef from the pairs on
 * every call and uses it to convert the given points.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ESRI.ArcGIS.Client.Geometry;

namespace Solvelin.WebGIS.Kernel.GeoRef
{
    public class GeoRefPoints : Solvelin.WPFTools.ViewModelBase
    {
        private GeoRefPointPair _Pair1; public GeoRefPointPair Pair1 { get { return _Pair1; } set { _Pair1 = value; NotifyPropertyChanged("Pair1"); } }
        private GeoRefPointPair _Pair2; public GeoRefPointPair Pair2 { get { return _Pair2; } set { _Pair2 = value; NotifyPropertyChanged("Pair2"); } }
        private GeoRefPointPair _Pair3; public GeoRefPointPair Pair3 { get { return _Pair3; } set { _Pair3 = value; NotifyPropertyChanged("Pair3"); } }
        /// <summary>
        /// Filled once in the constructor with the same three objects as Pair1 to Pair3; assigning
        /// those properties later does not update this list, and FindPair searches only this list.
        /// </summary>
        private List<GeoRefPointPair> _Pairs; public List<GeoRefPointPair> Pairs { get { return _Pairs; } }

        public bool IsCompleted
        {
            get
            {
                // All three pairs must have both of their points picked.
                if ((this.Pair1.IsCompleted) && (this.Pair2.IsCompleted) && (this.Pair3.IsCompleted)) { return true; }
                else { return false; }
            }
        }

        public GeoRefPoints(Action<GeoRefPointDef> cPointActivationCallback, Action<GeoRefPointDef, bool> cShowConnectionCallback, Action<GeoRefPointPair> cPairZoomCallback)
        {
            System.Windows.Media.Color tFromPointColor = System.Windows.Media.Color.FromArgb(255, 255, 0, 255);
            System.Windows.Media.Color tToPointColor = System.Windows.Media.Color.FromArgb(255, 0, 255, 0);

            this.Pair1 = new GeoRefPointPair(cPairZoomCallback) { FromPoint = new GeoRefPointDef(cPointActivationCallback, cShowConnectionCallback, tFromPointColor), ToPoint = new GeoRefPointDef(cPointActivationCallback, cShowConnectionCallback, tToPointColor) };
            this.Pair2 = new GeoRefPointPair(cPairZoomCallback) { FromPoint = new GeoRefPointDef(cPointActivationCallback, cShowConnectionCallback, tFromPointColor), ToPoint = new GeoRefPointDef(cPointActivationCallback, cShowConnectionCallback, tToPointColor) };
            this.Pair3 = new GeoRefPointPair(cPairZoomCallback) { FromPoint = new GeoRefPointDef(cPointActivationCallback, cShowConnectionCallback, tFromPointColor), ToPoint = new GeoRefPointDef(cPointActivationCallback, cShowConnectionCallback, tToPointColor) };

            this._Pairs = new List<GeoRefPointPair>() { Pair1, Pair2, Pair3 };
        }

        /// <summary>
        /// Transform points according to given transformation points
        /// </summary>
        internal IList<MapPoint> Transform(IList<MapPoint> cPoints)
        {
            GeoRefDef tTransformer = new GeoRefDef();
            // Callers are expected to check IsCompleted first, because when any pair is incomplete
            // SetTransformPoins leaves the transformer's points unset.
            this.SetTransformPoins(tTransformer);
            //Using GeoRefDef result
            IList<MapPoint> tResult = tTransformer.ConvertPoints(cPoints);
            return tResult;
        }

        private void SetTransformPoins(GeoRefDef cGeoRef)
        {
            if (this.IsCompleted)
            {
                // Index order pairs each source with its own target: pair 1 supplies point 0 on
                // both sides, pair 2 supplies point 1 and pair 3 supplies point 2.
                cGeoRef.FromPoint0 = this.Pair1.FromPoint.Point;
                cGeoRef.FromPoint1 = this.Pair2.FromPoint.Point;
                cGeoRef.FromPoint2 = this.Pair3.FromPoint.Point;
                cGeoRef.ToPoint0 = this.Pair1.ToPoint.Point;
                cGeoRef.ToPoint1 = this.Pair2.ToPoint.Point;
                cGeoRef.ToPoint2 = this.Pair3.ToPoint.Point;
            }
        }

        internal void Clear()
        {
            this.Pair1.Clear();
            this.Pair2.Clear();
            this.Pair3.Clear();
        }

        internal GeoRefPointPair FindPair(GeoRefPointDef cPointDef)
        {
            // Matches by reference against both ends of every pair and returns null when the point
            // belongs to none of them.
            return this._Pairs.FirstOrDefault(x => (x.FromPoint == cPointDef) || (x.ToPoint == cPointDef));
        }
    }
}
