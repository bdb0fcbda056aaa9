/*
 * Couples a source point (FromPoint) with a target point (ToPoint) for one control point of the
 * transformation. A pair counts as complete once both ends have a Point. Its Extent covers
 * whichever points exist, and the zoom command hands the pair to the owner's callback, which can
 * then zoom to that extent.
 */
using System;
using System.Linq;
using ESRI.ArcGIS.Client;
using ESRI.ArcGIS.Client.Geometry;
using System.Windows.Input;
using Solvelin.WPFTools;
using Solvelin.WPFTools.Commands;
using Solvelin.WebGIS.Kernel.Map;
using Solvelin.WebGIS.Kernel.Map.LayerProxy;

namespace Solvelin.WebGIS.Kernel.GeoRef
{
    public class GeoRefPointPair : ViewModelBase
    {
        private Action<GeoRefPointPair> ZoomCallback { get; set; }

        private GeoRefPointDef _FromPoint; public GeoRefPointDef FromPoint { get { return _FromPoint; } set { _FromPoint = value; NotifyPropertyChanged("FromPoint"); } }
        private GeoRefPointDef _ToPoint; public GeoRefPointDef ToPoint { get { return _ToPoint; } set { _ToPoint = value; NotifyPropertyChanged("ToPoint"); } }
        public Envelope Extent
        {
            get
            {
                // Starts from an empty Envelope and unions in the extent of each point that is
                // set; if neither point has been picked, the empty envelope is returned.
                Envelope tResult = new Envelope();
                if (this.FromPoint.Point != null)
                {
                    tResult = tResult.Union(this.FromPoint.Point.Extent);
                }
                if (this.ToPoint.Point != null)
                {
                    tResult = tResult.Union(this.ToPoint.Point.Extent);
                }
                return tResult;
            }
        }

        public bool IsCompleted
        {
            get
            {
                // Both ends must be picked; GeoRefPoints requires all three pairs to be complete
                // before it passes their points to the transformer.
                if ((this.FromPoint.Point != null) && (this.ToPoint.Point != null)) { return true; }
                else { return false; }
            }
        }

        //Commands
        public ICommand GeoRefPointPairDefaultCommand { get; set; }
        private void GeoRefPointPairDefault(object Param)
        {
            // Only "Zoom" is handled; the parameter must be non-null, since ToString is called on
            // it.
            switch (Param.ToString())
            {
                case "Zoom":
                    this.Zoom();
                    break;
                default:
                    break;
            }
        }
        private bool GeoRefPointPairDefaultCanExecute(object Param)
        {
            return true;
        }

        public GeoRefPointPair(Action<GeoRefPointPair> cZoomCallback)
        {
            this.GeoRefPointPairDefaultCommand = new GeneralCommand(GeoRefPointPairDefault, GeoRefPointPairDefaultCanExecute);
            this.ZoomCallback = cZoomCallback;
        }

        public void Clear()
        {
            // FromPoint and ToPoint must already be assigned, as GeoRefPoints does in its object
            // initializers.
            this.FromPoint.Clear();
            this.ToPoint.Clear();
        }

        #region Zoom
        private void Zoom()
        {
            if (this.ZoomCallback != null) { this.ZoomCallback.Invoke(this); }
        }
        #endregion
    }
}
