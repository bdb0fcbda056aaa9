/*
 * Keeps a back-and-forward history of map extents, capped at 20 entries, and zooms the map to a
 * chosen scale, to layers or selections, or to default and custom extents. SetMap must run before
 * anything else, because every zoom and the extent handler read Map or MapProxy. Map_ExtentChanged
 * appends each new extent. The previous and next moves only shift _CurrentExtentIndex and clear
 * _AddExtent, so the extent change they cause is not appended. DefaultCommand maps string
 * parameters to these actions, and the two Enable flags raise property changes for bound buttons.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Solvelin.WPFTools;
using Solvelin.WPFTools.Commands;
using ESRI.ArcGIS.Client;
using ESRI.ArcGIS.Client.Geometry;

namespace Solvelin.WebGIS.Kernel.Map
{
    public class MapProxyExtentManager : ViewModelBase
    {
        /// <summary>
        /// Fixed at 96 and only ever read by GetScreenResolution.
        /// </summary>
        private int _ScreenResolution = 96;
        private bool _EnableExtentNext = false;
        private bool _EnableExtentPrevious = false;

        /// <summary>
        /// Holds entries oldest first; _CurrentExtentIndex marks the entry now shown and stays -1
        /// until the first extent change.
        /// </summary>
        private List<Envelope> _ExtentHistory = new List<Envelope>();
        private int cMaxExtentHistoryCount = 20;
        private int _CurrentExtentIndex = -1;

        /// <summary>
        /// One-shot switch: navigation sets it false so that the next extent change only refreshes
        /// the flags, and the handler always resets it to true.
        /// </summary>
        private bool _AddExtent = true;

        private MapProxy MapProxy { get; set; }
        private ESRI.ArcGIS.Client.Map Map { get; set; }

        public Envelope DefaultExtent { get; set; }
        public Envelope CustomExtent { get; set; }

        public bool EnableExtentNext
        {
            get
            {
                return _EnableExtentNext;
            }
            set
            {
                this._EnableExtentNext = value;
                NotifyPropertyChanged("EnableExtentNext");
            }
        }

        public bool EnableExtentPrevious
        {
            get
            {
                return _EnableExtentPrevious;
            }
            set
            {
                this._EnableExtentPrevious = value;
                NotifyPropertyChanged("EnableExtentPrevious");
            }
        }

        /// <summary>
        /// When these are set (non-null and non-zero), SynchronizeExtent uses them as its baseline
        /// in place of the map's current extent and scale.
        /// </summary>
        public Envelope LastActiveExtent { get; set; }
        public double LastActiveScale { get; set; }
        #region Commands

        public ICommand DefaultCommand { get; set; }

        /// <summary>
        /// Param must not be null, since ToString is called on it; strings that are not listed do
        /// nothing.
        /// </summary>
        private void Default(object Param)
        {

            switch (Param.ToString())
            {
                case "PreviousExtent":
                    ZoomToPreviousExtent();
                    break;

                case "NextExtent":
                    ZoomToNextExtent();
                    break;

                case "ZoomToLayers":
                    ZoomToLayers();
                    break;

                case "ExtentFull":
                    ZoomToInitialExtent();
                    break;
            }
        }

        /// <summary>
        /// Always true, so the command is never disabled.
        /// </summary>
        private bool DefaultCanExecute(object Param)
        {

            return true;
        }

        #endregion

        #region Constructor

        internal MapProxyExtentManager()
            : base()
        {
            DefaultCommand = new GeneralCommand(x => Default(x), x => DefaultCanExecute(x));
        }

        internal void SetMap(MapProxy cMap)
        {
            this.MapProxy = cMap;
            this.Map = cMap.Map;
        }

        #endregion

        /// <summary>
        /// Worked example: with 5 entries and the index at 2 after two steps back, i = 5 - 2 - 1 =
        /// 2, so entries 3 and 4 are dropped and the new extent becomes entry 3. Forward history is
        /// therefore lost once the user moves elsewhere. At 20 entries the oldest is removed before
        /// adding. A clone is stored, so the history does not keep the envelope object the event
        /// carries.
        /// </summary>
        internal void Map_ExtentChanged(object sender, ESRI.ArcGIS.Client.ExtentEventArgs e)
        {
            if (_AddExtent)
            {
                int i = _ExtentHistory.Count - _CurrentExtentIndex - 1;

                if (i > 0)
                {
                    _ExtentHistory.RemoveRange(_CurrentExtentIndex + 1, i);
                }

                if (_ExtentHistory.Count >= cMaxExtentHistoryCount)
                {
                    _ExtentHistory.RemoveAt(0);
                }

                _ExtentHistory.Add(e.NewExtent.Clone());
                _CurrentExtentIndex = _ExtentHistory.Count - 1;
            }

            _AddExtent = true;

            // Both flags are recomputed even when nothing was appended, so navigation also
            // refreshes them.
            EnableExtentPrevious = _CurrentExtentIndex > 0 ? true : false;
            EnableExtentNext = _ExtentHistory.Count - 1 > _CurrentExtentIndex ? true : false;
        }

        /// <summary>
        /// A value of 0 means the initial extent; any other value keeps the current centre and
        /// resizes the view to that scale.
        /// </summary>
        internal void SetUserScale(int UserScale)
        {
            switch (UserScale)
            {
                case 0:
                    ZoomToInitialExtent();
                    break;
                default:
                    SetUserScaleAndPan(UserScale, Map.Extent);
                    break;
            }
        }

        /// <summary>
        /// Centres on the centre of Extent and sizes the view from the current map extent and its
        /// rounded scale.
        /// </summary>
        internal void SetUserScaleAndPan(int UserScale, Envelope Extent)
        {
            Envelope mExtent = CalculateExtent(UserScale, Extent, GetMapScale(), Map.Extent);

            if (mExtent != null)
            {
                Map.ZoomTo(mExtent);
            }
        }

        /// <summary>
        /// Unlike SetUserScaleAndPan, the size comes from LastActiveExtent and LastActiveScale when
        /// they are recorded, and falls back to the live map otherwise.
        /// </summary>
        internal void SynchronizeExtent(double UserScale, Envelope Extent)
        {
            #region Update Map Extent

            Envelope mExtent = LastActiveExtent == null ? Map.Extent : LastActiveExtent;
            double mMapScale = LastActiveScale == 0 ? GetMapScale() : LastActiveScale;

            Envelope mNewExtent = CalculateExtent(UserScale, Extent, mMapScale, mExtent);
            
            if (mNewExtent != null)
            {
                Map.ZoomTo(mNewExtent);
            }

            #endregion
        }

        /// <summary>
        /// Scales the current extent's size by cUserScale / cCurrentScale and centres it on
        /// cNewExtent. Example: a current extent of 1000 by 500 at scale 10000 with user scale 5000
        /// gives a ratio of 0.5, so 500 by 250. Around centre (2000, 3000) that is X 1750 to 2250
        /// and Y 2875 to 3125. A current scale of 0 makes the ratio infinite, or NaN if the user
        /// scale is also 0.
        /// </summary>
        private Envelope CalculateExtent(double cUserScale, Envelope cNewExtent, double cCurrentScale, Envelope cCurrentExtent)
        {
            Envelope cTargetExtent = new Envelope();
            MapPoint cNewCenter = cNewExtent.GetCenter();

            double cScaleRatio = cUserScale / cCurrentScale;

            double cNewWidth = cCurrentExtent.Width * cScaleRatio;
            double cNewHeight = cCurrentExtent.Height * cScaleRatio;

            cTargetExtent.XMin = cNewCenter.X - (cNewWidth / 2);
            cTargetExtent.XMax = cNewCenter.X + (cNewWidth / 2);
            cTargetExtent.YMin = cNewCenter.Y - (cNewHeight / 2);
            cTargetExtent.YMax = cNewCenter.Y + (cNewHeight / 2);

            return cTargetExtent;

        }

        /// <summary>
        /// Math.Round rounds .5 values to the even neighbour, e.g. 2500.5 becomes 2500.
        /// </summary>
        internal double GetMapScale()
        {
            return Math.Round(Map.Scale);
        }

        public int GetScreenResolution()
        {
            return _ScreenResolution;
        }

        /// <summary>
        /// Picks the axis on which NewExtent is relatively wider than the map and returns an
        /// envelope centred on NewExtent with zero size on the other axis. Its length is the
        /// current size times current/new: a current width of 1000 and a new width of 500 give 1000
        /// * 2 = 2000, so a smaller new extent yields a larger envelope.
        /// </summary>
        internal Envelope GetZoomOutExtent(Envelope NewExtent)
        {
            Envelope cCurrentExtent = Map.Extent;
            MapPoint cMapExnetCenter = NewExtent.GetCenter();

            double cMapRatio = cCurrentExtent.Width / cCurrentExtent.Height;
            double cNewExtentRatio = NewExtent.Width / NewExtent.Height;

            Envelope cNewMapExtent = null;

            if (cNewExtentRatio > cMapRatio)
            {
                double cNewMapWidth = Map.Width;
                double cNewExtentToCurrentScaleRatio = cCurrentExtent.Width / NewExtent.Width;
                double cZoomOutExtentWidth = cCurrentExtent.Width * cNewExtentToCurrentScaleRatio;

                cNewMapExtent = new Envelope(new MapPoint(cMapExnetCenter.X - cZoomOutExtentWidth / 2, cMapExnetCenter.Y), new MapPoint(cMapExnetCenter.X + cZoomOutExtentWidth / 2, cMapExnetCenter.Y));
            
            }
            else
            {
                double cNewMapHeight = Map.Height;
                double cNewExtentToCurrentScaleRatio = cCurrentExtent.Height / NewExtent.Height;
                double cZoomOutExtentHeight = cCurrentExtent.Height * cNewExtentToCurrentScaleRatio;

                cNewMapExtent = new Envelope(new MapPoint(cMapExnetCenter.X, cMapExnetCenter.Y - cZoomOutExtentHeight / 2), new MapPoint(cMapExnetCenter.X, cMapExnetCenter.Y + cZoomOutExtentHeight / 2));
            
            }

            return cNewMapExtent;
        }

        internal void ZoomToExtent(Envelope Extent)
        {
            ZoomToExtent(Extent, 1);
        }

        /// <summary>
        /// Skips the zoom when any coordinate is NaN; a Ratio of 1 leaves the envelope size
        /// unchanged.
        /// </summary>
        internal void ZoomToExtent(Envelope Extent, double Ratio)
        {
            if (CheckExtent(Extent))
            {
                Map.ZoomTo(Extent.Expand(Ratio));
            }
        }

        /// <summary>
        /// Builds one envelope from its targets. If MapProxy.GLEdit has a selection, it uses those
        /// selected graphics plus only the selected layers, even when no layer is selected, which
        /// cConditional forces. If GLEdit has no selection and no layer is selected, it uses all
        /// GLEdit graphics and all layers; otherwise it uses only the selected layers. Graphics
        /// layers add their selected graphics when there are any, and all their graphics otherwise;
        /// other layers add their FullExtent. The width and height are then scaled by 1.1 and the
        /// result is passed to MapProxy.ZoomToExtent.
        /// </summary>
        internal void ZoomToLayers()
        {
            Envelope cExtent = new Envelope();

            bool cConditional = false;

            var cSelectedLayers = MapProxy.Layers.Where(x => x.IsSelected);

            if (MapProxy.GLEdit.SelectionCount > 0)
            {
                cExtent = cExtent.Union(UnionGraphicsExtent(MapProxy.GLEdit.SelectedGraphics));
                cConditional = true;
            }
            else if (cSelectedLayers.Count() == 0)
            {
                cExtent = cExtent.Union(UnionGraphicsExtent(MapProxy.GLEdit.Graphics));
            }

            var cTargetLayers = cSelectedLayers.Count() > 0 || cConditional ? cSelectedLayers : MapProxy.Layers;

            foreach (var cLayer in cTargetLayers)
            {
                if (cLayer.Layer is GraphicsLayer)
                {
                    var cGraphicsLayer = (GraphicsLayer)cLayer.Layer;

                    if (cGraphicsLayer.SelectionCount > 0)
                    {
                        cExtent = cExtent.Union(UnionGraphicsExtent(cGraphicsLayer.SelectedGraphics));
                    }
                    else
                    {
                        cExtent = cExtent.Union(UnionGraphicsExtent(cGraphicsLayer.Graphics));
                    }
                }
                else
                {
                    cExtent = cExtent.Union(cLayer.Layer.FullExtent);
                }
            }

            MapProxy.ZoomToExtent(cExtent.Expand(1.1));
        }

        internal void ZoomToInitialExtent()
        {
            Map.ZoomTo(DefaultExtent);
        }

        /// <summary>
        /// Falls back to DefaultExtent when no custom extent is set.
        /// </summary>
        internal void ZoomToCustomExtent()
        {
            if (CustomExtent != null)
            {
                Map.ZoomTo(CustomExtent);
            }
            else
            {
                ZoomToInitialExtent();
            }
        }

        internal void PanToExtent(Envelope Extent)
        {
            PanToExtent(Extent, 1);
        }

        /// <summary>
        /// Uses the same NaN guard and Expand as ZoomToExtent, but pans instead of zooming.
        /// </summary>
        internal void PanToExtent(Envelope Extent, double Ratio)
        {
            if (CheckExtent(Extent))
            {
                Map.PanTo(Extent.Expand(Ratio));
            }
        }

        /// <summary>
        /// Moves the index before zooming and clears _AddExtent, so the resulting extent change
        /// leaves the history intact and next-extent stays available.
        /// </summary>
        private void ZoomToPreviousExtent()
        {
            if (_CurrentExtentIndex > 0)
            {
                _CurrentExtentIndex--;
                _AddExtent = false;

                Map.ZoomTo(_ExtentHistory[_CurrentExtentIndex]);
            }
        }

        private void ZoomToNextExtent()
        {
            if (_CurrentExtentIndex < _ExtentHistory.Count - 1)
            {
                _CurrentExtentIndex++;
                _AddExtent = false;

                Map.ZoomTo(_ExtentHistory[_CurrentExtentIndex]);
            }
        }

        /// <summary>
        /// Rejects only NaN coordinates; a null envelope would throw.
        /// </summary>
        private bool CheckExtent(Envelope cExtent)
        {
            return !(Double.IsNaN(cExtent.XMin) || Double.IsNaN(cExtent.YMin) || Double.IsNaN(cExtent.XMax) || Double.IsNaN(cExtent.YMax));
        }

        /// <summary>
        /// Skips graphics without geometry; if none are left, the fresh empty Envelope is returned.
        /// </summary>
        private Envelope UnionGraphicsExtent(IEnumerable<Graphic> cGraphics)
        {
            Envelope cExtent = new Envelope();

            foreach (var cG in cGraphics)
            {
                if (cG.Geometry != null)
                {
                    cExtent = cExtent.Union(cG.Geometry.Extent);
                }
            }

            return cExtent;
        }
    }
}
