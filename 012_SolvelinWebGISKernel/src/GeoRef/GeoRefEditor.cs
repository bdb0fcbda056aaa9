/*
 * Drives interactive georeferencing of an image held in an element layer. Control point pairs live
 * in GeoRefPoints, whose callbacks let the editor activate a point, show or hide the line joining
 * a pair, and zoom to a pair. Activating a point puts the active map into point-drawing mode; the
 * drawn location goes to CurrentPoint and appears as a marker on the private _DrawLayer. Transform
 * sends the image corners through GeoRefPoints.Transform and resets the image envelope and
 * rotation, and Save writes them as a world file. Reset clears points, graphics and target.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Media.Imaging;
using ESRI.ArcGIS.Client.Geometry;
using ESRI.ArcGIS.Client.Symbols;
using Solvelin.WebGIS.Kernel.MapManagement;
using Solvelin.WebGIS.Kernel.Map;
using Solvelin.WebGIS.Kernel.Map.LayerProxy;
using Solvelin.WPFTools;
using ESRI.ArcGIS.Client;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Solvelin.WPFTools.Commands;
using Solvelin.WPFTools.FileDialogs;
using System.Windows.Media;
using System.IO;
using Ionic.Zip;
using Solvelin.WPFTools.Files;
using Solvelin.WebGIS.ServiceLayer;
using Solvelin.WebGIS.Kernel.Support;
using System.Collections.ObjectModel;

namespace Solvelin.WebGIS.Kernel.GeoRef
{
    public class GeoRefEditor : ViewModelBase
    {
        public event EventHandler Activated;
        public event EventHandler Deactivated;
        private Action _ResetCallback;
        private MapManager _MapManager;
        /// <summary>
        /// Assigned only in the active-map-changed handler, so ResetMode needs that event to have
        /// fired at least once.
        /// </summary>
        private MapDrawProxy _MapDraw;
        public ElementLayer TargetLayer
        {
            get { return _TargetLayer; }
            private set { _TargetLayer = value; NotifyPropertyChanged(() => TargetLayer); }
        }
        public ImageLayerProxy TargetLayerProxy
        {
            get { return _TargetLayerProxy; }
            set { _TargetLayerProxy = value; NotifyPropertyChanged(() => TargetLayerProxy); }
        }
        public GeoRefPoints GeoRefPoints
        {
            get { return _GeoRefPoints; }
            set { _GeoRefPoints = value; NotifyPropertyChanged(() => GeoRefPoints); }
        }
        public GeoRefPointDef CurrentPoint
        {
            get { return _CurrentPoint; }
            set { _CurrentPoint = value; NotifyPropertyChanged(() => CurrentPoint); }
        }
        public ICommand GeoRefEditorDefaultCommand { get; set; }
        /// <summary>
        /// Dispatches on the parameter's string form; an unrecognised value does nothing. "Pause"
        /// only leaves drawing mode, "ResetPoints" keeps the target layer, and "Reset" clears
        /// everything.
        /// </summary>
        private void GeoRefEditorDefault(object Param)
        {
            switch (Param.ToString())
            {
                case "FitImageExtent":
                    FitImageExtent();
                    break;
                case "Zoom":
                    Zoom();
                    break;
                case "Pause":
                    ResetMode();
                    break;
                case "Transform":
                    Transform();
                    break;
                case "Save":
                    Save();
                    break;
                case "ResetPoints":
                    ResetPoints();
                    break;
                case "Reset":
                    Reset();
                    break;
                default:
                    break;
            }
        }
        private bool GeoRefEditorDefaultCanExecute(object Param)
        {
            return true;
        }
        /// <summary>
        /// Holds the point markers and the orange lines joining completed pairs. It is added to the
        /// active map lazily by CheckDrawLayerVisibility and removed in Reset.
        /// </summary>
        private GraphicsLayer _DrawLayer = new GraphicsLayer();
        private SimpleLineSymbol _ConnectionSymbol = new SimpleLineSymbol()
            {
                Color = new SolidColorBrush(Colors.Orange),
                Width = 2,
                Style = SimpleLineSymbol.LineStyle.Solid
            };
        /// <summary>
        /// GeoRefPoints is given three callbacks from this editor, so point activation, connection
        /// display and pair zooming are carried out here rather than in the point collection.
        /// </summary>
        public GeoRefEditor(MapManager cMapManager)
        {
            GeoRefEditorDefaultCommand = new GeneralCommand(GeoRefEditorDefault, GeoRefEditorDefaultCanExecute);
            _MapManager = cMapManager;
            _MapManager.OnActiveMapChanged += MapManager_OnActiveMapChanged;
            GeoRefPoints = new GeoRefPoints(PointActivationCallback, ShowConnectionCallback, ZoomPointPair);
        }
        /// <summary>
        /// Keeps one point active at a time: the previous one is deactivated before the new one
        /// becomes current. The active map's draw proxy is then switched to point mode, with
        /// DrawCompleteCallback receiving the result.
        /// </summary>
        private void PointActivationCallback(GeoRefPointDef cPointDef)
        {
            if (CurrentPoint != null)
                CurrentPoint.IsActive = false;
            CurrentPoint = cPointDef;
            CurrentPoint.IsActive = true;
            _MapManager.ActiveMap.MapDrawProxy.SetMode(DrawMode.Point, DrawCompleteCallback);
        }
        private void ShowConnectionCallback(GeoRefPointDef cPointDef, bool cShow)
        {
            GeoRefPointPair lPair = GeoRefPoints.FindPair(cPointDef);
            const string pAttrName = "name";
            const string lAttrValue = "x";
            // A line is drawn only when the pair is complete and the show flag is set. Otherwise
            // every graphic tagged name = "x" is removed, which includes the lines of all pairs,
            // not just this one.
            if (lPair != null && lPair.IsCompleted && cShow != false)
            {
                Graphic lGraphic = new Graphic() { Symbol = _ConnectionSymbol };
                lGraphic.Attributes.Add(new KeyValuePair<string, object>(pAttrName, lAttrValue));
                lGraphic.Geometry = new ESRI.ArcGIS.Client.Geometry.Polyline() { Paths = new ObservableCollection<ESRI.ArcGIS.Client.Geometry.PointCollection>() { new ESRI.ArcGIS.Client.Geometry.PointCollection() { lPair.FromPoint.Point, lPair.ToPoint.Point } } };
                CheckDrawLayerVisibility();
                _DrawLayer.Graphics.Add(lGraphic);
            }
            else
            {
                // ToArray snapshots the matches, so graphics can be removed from the collection
                // while looping over them.
                foreach (Graphic lGraphic in _DrawLayer.Graphics.Where(x => x.Attributes.ContainsKey(pAttrName)).ToArray())
                {
                    if (lGraphic.Attributes[pAttrName].Equals(lAttrValue))
                        _DrawLayer.Graphics.Remove(lGraphic);
                }
            }
            if (cPointDef.MapGraphic != null)
            {
                SimpleMarkerSymbol lSymbol = cPointDef.MapGraphic.Symbol as SimpleMarkerSymbol;
                // A shown point is enlarged to size 16; a hidden one returns to its default size.
                lSymbol.Size = cShow ? 16 : cPointDef.SymbolDefaultSize;
            }
        }

        public void SetTargetLayer(ImageLayerProxy cLayer)
        {
            // Accepts only a layer whose first child is an Image. Otherwise TargetLayer is
            // cleared, while TargetLayerProxy keeps its previous value.
            if (cLayer != null && (cLayer.Layer as ElementLayer).Children[0] is Image)
            {
                TargetLayerProxy = cLayer;
                TargetLayer = cLayer.Layer as ElementLayer;
            }
            else
            {
                TargetLayer = null;
            }
        }
        private void CheckDrawLayerVisibility()
        {
            // Adds _DrawLayer only if absent. It is called before each graphic is added, so the
            // layer comes back after Reset has removed it.
            if (!_MapManager.ActiveMap.Map.Layers.Contains(_DrawLayer))
                _MapManager.ActiveMap.Map.Layers.Add(_DrawLayer);
        }
        private void DrawCompleteCallback(DrawEventArgs e)
        {
            CheckDrawLayerVisibility();
            // The drawn geometry replaces the point's location. The first placement creates a
            // marker; later ones move the existing graphic, so markers are not duplicated.
            if (CurrentPoint != null)
            {
                CurrentPoint.Point = e.Geometry as MapPoint;
                if (CurrentPoint.MapGraphic == null)
                {
                    CurrentPoint.MapGraphic = AddPointToMap(CurrentPoint);
                }
                else
                {
                    CurrentPoint.MapGraphic.Geometry = CurrentPoint.Point;
                }
            }
            // Leaving draw mode here means each activation captures one point.
            ResetMode();
        }
        private Graphic AddPointToMap(GeoRefPointDef cPoint)
        {
            Graphic lResult = new Graphic();
            lResult.Geometry = cPoint.Point;
            lResult.Symbol = new SimpleMarkerSymbol()
            {
                Color = new SolidColorBrush(cPoint.SymbolColor),
                Size = 8,
            };
            if (_DrawLayer != null)
                _DrawLayer.Graphics.Add(lResult);
            return lResult;
        }
        /// <summary>
        /// Starts from the target layer's full extent, or an empty envelope when there is no
        /// target, and unions in every pair's extent. The result gets a 10 percent margin.
        /// </summary>
        private void Zoom()
        {
            Envelope lExtent = TargetLayer == null ? new Envelope() : TargetLayer.FullExtent;
            foreach (GeoRefPointPair lPair in GeoRefPoints.Pairs)
            {
                lExtent = lExtent.Union(lPair.Extent);
            }
            _MapManager.ActiveMap.ZoomToExtent(lExtent.Expand(1.1));
        }
        private void ZoomPointPair(GeoRefPointPair cPointPair)
        {
            // A pair extent with neither width nor height cannot be zoomed to, so the map is
            // panned to it instead.
            if (cPointPair.Extent.Width > 0 || cPointPair.Extent.Height > 0)
                _MapManager.ActiveMap.ZoomToExtent(cPointPair.Extent.Expand(1.1));
            else
                _MapManager.ActiveMap.PanToExtent(cPointPair.Extent);
        }
        private void FitImageExtent()
        {
            GeoRefSupport.SetTmpExtent(TargetLayer, _MapManager.ActiveMap);
        }
        private void ResetMode()
        {
            if (CurrentPoint != null)
            {
                CurrentPoint.IsActive = false;
            }
            _MapDraw.ResetMode();
        }
        private void ResetPoints()
        {
            this.GeoRefPoints.Clear();
            if (_DrawLayer != null)
                this._DrawLayer.Graphics.Clear();
        }
        public void Reset()
        {
            ResetMode();
            ResetPoints();
            if (_MapManager.ActiveMap.Map.Layers.Contains(_DrawLayer))
            {
                _MapManager.ActiveMap.Map.Layers.Remove(_DrawLayer);
            }
            TargetLayer = null;
            TargetLayerProxy = null;
            if (_ResetCallback != null)
            {
                _ResetCallback();
            }
        }
        private ElementLayer _TargetLayer;
        private ImageLayerProxy _TargetLayerProxy;
        private GeoRefPoints _GeoRefPoints;
        private GeoRefPointDef _CurrentPoint;
        private void Transform()
        {
            // Needs a completed set of control points; without one the call does nothing.
            if (!this.GeoRefPoints.IsCompleted)
            {
                return;
            }
            if (TargetLayer != null)
            {
                Image lImg = TargetLayer.Children[0] as Image;
                ESRI.ArcGIS.Client.Geometry.Envelope lEnv = ElementLayer.GetEnvelope(lImg);
                // RecalculateExtent relies on this corner order: 0 lower-left, 1 upper-left, 2
                // upper-right, 3 lower-right.
                List<MapPoint> lCoords = new List<MapPoint>() 
                    {
                        new MapPoint(lEnv.XMin,lEnv.YMin),
                        new MapPoint(lEnv.XMin,lEnv.YMax),
                        new MapPoint(lEnv.XMax,lEnv.YMax),
                        new MapPoint(lEnv.XMax,lEnv.YMin)
                    };
                IList<MapPoint> lCoords1 = GeoRefPoints.Transform(lCoords);
                RecalculateExtent(lCoords1);
            }
        }
        private void RecalculateExtent(IList<MapPoint> cPoints)
        {
            // d1, the length of the transformed bottom edge (corner 0 to 3), becomes the new
            // width. d2, the length of the transformed left edge (corner 0 to 1), becomes the new
            // height.
            double dx1 = cPoints[3].X - cPoints[0].X;
            double dy1 = cPoints[3].Y - cPoints[0].Y;
            double d1 = Math.Sqrt(Math.Pow(dx1, 2) + Math.Pow(dy1, 2));
            // Bottom-edge angle as 2π minus its arcsine; Math.Asin only yields −π/2 to π/2.
            // Example: an edge from (0,0) to (8.66,5) has d1 = 10, and Asin(0.5) = π/6 gives 2π −
            // π/6, which is 330 degrees.
            double angleRad = Math.PI * 2 - Math.Asin(dy1 / d1);
            double dx2 = cPoints[1].X - cPoints[0].X;
            double dy2 = cPoints[1].Y - cPoints[0].Y;
            double d2 = Math.Sqrt(Math.Pow(dx2, 2) + Math.Pow(dy2, 2));
            UIElement lImg = TargetLayer.Children[0];
            // The unrotated envelope is anchored at the transformed upper-left corner and extends
            // d1 to the right and d2 downward; the tilt comes from the rotation set below.
            Envelope lEnv = new Envelope(cPoints[1].X, cPoints[1].Y - d2, cPoints[1].X + d1, cPoints[1].Y);
            ElementLayer.SetEnvelope(lImg, lEnv);
            double originalAngle = 0;
            if (lImg.RenderTransform != null)
            {
                RotateTransform rt = lImg.RenderTransform as RotateTransform;
                if (rt != null)
                    originalAngle = rt.Angle;
            }
            RotateTransform lRotateTransform = new RotateTransform();
            // Converted to degrees and added to any existing RotateTransform angle, so repeated
            // transforms accumulate. A render transform of any other kind is replaced.
            lRotateTransform.Angle = angleRad * 180 / Math.PI + originalAngle;
            lImg.RenderTransform = lRotateTransform;
        }

        private void Save()
        {
            if (TargetLayer != null)
            {
                Image lImg = TargetLayer.Children[0] as Image;
                Envelope lEnv = ElementLayer.GetEnvelope(lImg);
                RotateTransform lRotation = lImg.RenderTransform as RotateTransform;
                double angle = lRotation != null ? lRotation.Angle : 0;
                BitmapSource lBitmapSource = lImg.Source as BitmapSource;
                // Map units per pixel: an envelope 1000 units wide over a 500-pixel-wide image
                // gives Ax = 2. The world file is anchored at the upper-left corner (XMin, YMax)
                // and carries the current rotation.
                double Ax = lEnv.Width / lBitmapSource.PixelWidth;
                double Ay = lEnv.Height / lBitmapSource.PixelHeight;
                WorldFile wf = new WorldFile(Ax, Ay, angle, lEnv.XMin, lEnv.YMax);
                // The layer ID's extension, with its dot removed, selects the world-file
                // extension: an ID ending in ".tif" passes "tif".
                string ext = System.IO.Path.GetExtension(TargetLayer.ID).Replace(".", "");
                FileDialogHandler lHandler = new FileDialogHandler();
                FileDialogConfig lConfig = new FileDialogConfig();
                lConfig.AddExtension("WorldFile", WorldFile.GetExtension(ext));
                lHandler.SaveContent(Encoding.UTF8.GetBytes(wf.ToString()), lConfig);
            }
        }

        private void MapManager_OnActiveMapChanged(object sender, MapManagerMapChangedEventArgs e)
        {
            // Keeps the draw proxy in step with the active map, since ResetMode uses it.
            _MapDraw = e.ActiveMap.MapDrawProxy;
        }

        public void Activate()
        {
            if (Activated != null)
            {
                Activated(this, new EventArgs());
            }
        }

        public void Deactivate()
        {
            if (Deactivated != null)
            {
                Deactivated(this, new EventArgs());
            }
        }
    }
}
