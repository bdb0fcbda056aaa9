/*
 * Turns query presenter events into map feedback. It draws returned features as highlighted
 * graphics on the active map's query layer, flashes them, and may zoom or pan to them. The map
 * manager, draw manager and presenter setters must be called before events arrive, because the
 * handlers use them directly. OID query results are walked layer by layer down to ProcessFeature.
 * Feedback requests are dispatched by mode, either to the same per-feature path or to showing and
 * clearing query geometries on the info layer. A feature already on the query layer is flashed
 * again rather than added twice.
 */
using Solvelin.WebGIS.Kernel.MapDrawManagement;
using Solvelin.WebGIS.Kernel.MapManagement;
using Solvelin.WebGIS.Kernel.Query.QueryPresenter;
using ESRI.ArcGIS.Client;
using ESRI.ArcGIS.Client.Geometry;
using ESRI.ArcGIS.Client.Symbols;
using System;
using System.Collections.Generic;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Solvelin.WebGIS.Kernel.Map;

namespace Solvelin.WebGIS.Kernel.Query
{
    public class QueryOutputDataAdapter
    {
        private MapManager _TargetMapManager;
        private MapDrawManager _TargetMapDrawManager;
        private QueryPresenter.QueryPresenterM _TargetQueryPresenter;

        public QueryOutputDataAdapter()
        {
        }

        public void SetMapManager(MapManager MapManager)
        {
            _TargetMapManager = MapManager;
        }

        public void SetMapDrawManager(MapDrawManager MapDrawManager)
        {
            _TargetMapDrawManager = MapDrawManager;
        }

        public void SetQueryPresenter(QueryPresenterM Presenter)
        {
            _TargetQueryPresenter = Presenter;
        }

        public void QueryPresenter_OnFeedback(QueryPresenterM sender, EventArgs e)
        {
            // The mode decides which subtype the args must be: Flash, Zoom and Pan need
            // OutputFeedbackArgs, and ShowQueryGeometry needs ParametersFeedbackArgs, otherwise
            // the casts below throw.
            FeedbackArgs pArgs = (FeedbackArgs)e;

            Map.MapProxy lMap = _TargetMapManager.ActiveMap;

            // Without an active map, every feedback request is dropped.
            if (lMap == null) { return; }

            switch (pArgs.FeedbackMode)
            {
                case FeedbackMode.None:
                    break;
                case FeedbackMode.Flash:
                    VisualizeFeature(lMap, (OutputFeedbackArgs)pArgs);
                    break;
                case FeedbackMode.ShowQueryGeometry:
                    VisualizeQueryGeometry(lMap, (ParametersFeedbackArgs)pArgs);
                    break;
                case FeedbackMode.HideQueryGeometry:
                    ClearQueryGeometries(lMap);
                    break;
                // Zoom and Pan share the Flash path, and ProcessFeature changes the extent
                // according to the mode it is passed.
                case FeedbackMode.Zoom:
                case FeedbackMode.Pan:
                    VisualizeFeature(lMap, (OutputFeedbackArgs)pArgs);
                    break;
                default:
                    break;
            }
        }

        private void VisualizeFeature(Map.MapProxy Map, OutputFeedbackArgs Args)
        {
            Solvelin.WebGIS.Kernel.Map.Query.QueryOutputFeedbackArgs lTFArgs = Args.QueryOutputFeedbackArgs;
            // Stays true when the feature list is empty or no feature has geometry, and only then
            // is OnFeedback raised with the original query args.
            bool tIsEmpty = true;
            foreach (Solvelin.WebGIS.Kernel.Map.Query.FeedbackGraphic tFeature in lTFArgs.Features)
            {
                if (tFeature.Geometry != null)
                {
                    tIsEmpty = false;
                    // Uses the feedback graphic's own ID, whereas ProcessOutput reads the ID from
                    // the OID attribute.
                    ProcessFeature(Map, lTFArgs.Layer.LayerName, lTFArgs.SubLayer.LayerName, tFeature, tFeature.ID, Args.FeedbackMode);
                }
            }

            if (tIsEmpty && OnFeedback != null) { OnFeedback(this,lTFArgs); }
        }

        private void VisualizeQueryGeometry(Map.MapProxy Map, ParametersFeedbackArgs Args)
        {
            // Query geometries go to the info layer, separate from the query-result graphics on
            // GLQuery.
            ESRI.ArcGIS.Client.GraphicsLayer lGLayer = Map.GLInfo;

            //Clear existing Query geometries
            ClearQueryGeometries(Map);

            //Add query
            foreach (Solvelin.WebGIS.Kernel.Map.Query.FeedbackGraphic tGraphic in Args.Graphics)
            {
                // The incoming symbol is replaced by one chosen from the geometry type; an
                // unrecognized type leaves the graphic with a null symbol.
                tGraphic.Symbol = CreateSymbol(tGraphic.Geometry);
                lGLayer.Graphics.Add(tGraphic);
            }
        }

        private void ClearQueryGeometries(Solvelin.WebGIS.Kernel.Map.MapProxy Map)
        {
            ESRI.ArcGIS.Client.GraphicsLayer lGLayer = Map.GLInfo;

            // Graphics are collected first and removed afterwards, because removing from the
            // collection being enumerated would invalidate the enumerator.
            List<ESRI.ArcGIS.Client.Graphic> lToRemove = new List<Graphic>();

            foreach (ESRI.ArcGIS.Client.Graphic lGraphic in lGLayer.Graphics)
            {
                // Only FeedbackGraphic instances are cleared; any other graphics on the info layer
                // stay.
                if (lGraphic is Solvelin.WebGIS.Kernel.Map.Query.FeedbackGraphic)
                {
                    lToRemove.Add(lGraphic);
                }
            }

            foreach (ESRI.ArcGIS.Client.Graphic lGraphic in lToRemove)
            {
                lGLayer.Graphics.Remove(lGraphic);
            }
        }

        public void QueryPresenter_OnOIDQueryCompleted(QueryPresenterM sender, EventArgs e)
        {
            QueryManagerQueryEventArgs pArgs = (QueryManagerQueryEventArgs)e;

            // The presenter's current feedback mode is applied, so OID query results can also zoom
            // or pan the map.
            ProcessOutput(pArgs.MapQueryOutput, sender.FeedbackMode);
        }

        private void ProcessOutput(Map.Query.MapQueryOutput Output, FeedbackMode FeedbackMode)
        {
            // Retrieve active map
            Map.MapProxy lMap = _TargetMapManager.ActiveMap;

            if (lMap != null)
            {
                foreach (Map.Query.LayerQueryOutput lLOutput in Output.LayersOutput)
                {
                    foreach (Map.Query.SubLayerQueryOutput lSLOutput in lLOutput.SubLayersOutput)
                    {
                        foreach (ESRI.ArcGIS.Client.Graphic lFeature in lSLOutput.Features)
                        {
                            // Check if out graphic contains a geometry
                            if (lFeature.Geometry != null)
                            {
                                // Get data
                                string lLName = lLOutput.Layer.LayerName;
                                string lSLName = lSLOutput.SubLayer.LayerName;
                                // The feature ID comes from the attribute named by the sublayer's
                                // OID field; a null value converts to 0.
                                int lID = Convert.ToInt32(((System.Collections.Generic.IDictionary<string, object>)lFeature.Attributes)[lSLOutput.SubLayer.OIDField.Name]);
                                ProcessFeature(lMap, lLName, lSLName, lFeature, lID, FeedbackMode);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Only Zoom and Pan change the view. Under Zoom, a point is panned to rather than zoomed,
        /// since its extent has no area to fit.
        /// </summary>
        private void UpdateMapExtent(Map.MapProxy Map, ESRI.ArcGIS.Client.Geometry.Geometry GeometryToFocus, FeedbackMode Mode)
        {
            switch (Mode)
            {
                case FeedbackMode.Zoom:
                    if (GeometryToFocus is MapPoint)
                    {
                        Map.PanToExtent(GeometryToFocus.Extent, 1);
                    }
                    else
                    {
                        Map.ZoomToExtent(GeometryToFocus.Extent, 1.2);
                    }
                    break;
                case FeedbackMode.Pan:
                    Map.PanToExtent(GeometryToFocus.Extent, 1.2);
                    break;
                default:
                    break;
            }
        }

        private void ProcessFeature(Map.MapProxy Map, string LayerName, string SubLayerName,
        ESRI.ArcGIS.Client.Graphic Feature, int FeatureID, FeedbackMode Mode)
        {
            // The extent changes before the presence check, so a feature already shown is still
            // zoomed or panned to again.
            UpdateMapExtent(Map, Feature.Geometry, Mode);

            ESRI.ArcGIS.Client.GraphicsLayer lGLQuery = Map.GLQuery;

            //CHECKING FOR CURRENTLY EXISTING GRAPHICS
            if (CheckGraphicPresence(lGLQuery, LayerName, SubLayerName, FeatureID)) { return; }


            ESRI.ArcGIS.Client.Geometry.Geometry lGeometry = Feature.Geometry;

            // The graphic is tagged with layer, sublayer and ID so that CheckGraphicPresence can
            // match it on later queries.
            Solvelin.WebGIS.Kernel.Map.Query.QueryOutputGraphic lQOGraphic
            = new Solvelin.WebGIS.Kernel.Map.Query.QueryOutputGraphic(LayerName, SubLayerName, FeatureID);
            lQOGraphic.Geometry = lGeometry;

            lQOGraphic.Symbol = CreateSymbol(lGeometry);

            //Add feature to query graphics layer
            lGLQuery.Graphics.Add(lQOGraphic);

            //Animate feature
            OIDQueryOutputDataAnimator lAnimator = new OIDQueryOutputDataAnimator();
            // The animator removes this graphic from GLQuery when its flash ends.
            lAnimator.Animate(lGLQuery, lQOGraphic);

            if (_TargetQueryPresenter.FixGeometryIsEnabled)
            {
                // Either holding Ctrl or the presenter's FixGeometryToEdit flag hands the original
                // feature, not the highlight copy, to the draw manager.
                if ((Keyboard.Modifiers & ModifierKeys.Control) > 0 || _TargetQueryPresenter.FixGeometryToEdit)
                {
                    _TargetMapDrawManager.DrawFeature(Feature);
                }
            }
        }

        private bool CheckGraphicPresence(ESRI.ArcGIS.Client.GraphicsLayer GLayer, string LayerName, string SubLayerName, int ID)
        {
            foreach (ESRI.ArcGIS.Client.Graphic lExisting in GLayer.Graphics)
            {
                // Only the first match is flashed, and its presence stops ProcessFeature from
                // adding a duplicate.
                if (lExisting is Map.Query.QueryOutputGraphic && ((Map.Query.QueryOutputGraphic)lExisting).Match(LayerName, SubLayerName, ID))
                {
                    OIDQueryOutputDataAnimator lAnimator = new OIDQueryOutputDataAnimator();
                    lAnimator.Animate(GLayer, lExisting);
                    return true;
                }
            }
            return false;
        }

        private ESRI.ArcGIS.Client.Symbols.Symbol CreateSymbol(ESRI.ArcGIS.Client.Geometry.Geometry pGeometry)
        {
            // MultiPoint shares the point symbol; any other geometry type gets null.
            if (pGeometry is MapPoint)
            {
                return CreatePointSymbol();
            }
            else if (pGeometry is MultiPoint)
            {
                return CreatePointSymbol();
            }
            else if (pGeometry is ESRI.ArcGIS.Client.Geometry.Polyline)
            {
                return CreateLineSymbol();
            }
            else if (pGeometry is ESRI.ArcGIS.Client.Geometry.Polygon)
            {
                return CreatePolygonSymbol();
            }
            else
            {
                return null;
            }
        }

        private ESRI.ArcGIS.Client.Symbols.Symbol CreatePointSymbol()
        {
            // The alpha of 170 out of 255 makes these colors about two thirds opaque. The animator
            // then changes the brush opacity on top of that.
            return new SimpleMarkerSymbol()
            {
                Color = new SolidColorBrush(Color.FromArgb(170, 000, 000, 255)),
                Size = 10,
                Style = SimpleMarkerSymbol.SimpleMarkerStyle.Circle
            };
        }

        private ESRI.ArcGIS.Client.Symbols.Symbol CreateLineSymbol()
        {
            return new SimpleLineSymbol()
            {
                Color = new SolidColorBrush(Color.FromArgb(170, 255, 000, 000)),
                Width = 3
            };
        }

        private ESRI.ArcGIS.Client.Symbols.Symbol CreatePolygonSymbol()
        {
            return new SimpleFillSymbol()
            {
                Fill = new SolidColorBrush(Color.FromArgb(102, 255, 000, 255)),
                BorderBrush = new SolidColorBrush(Color.FromArgb(170, 170, 000, 255)),
                BorderThickness = 3
            };
        }


        /// <summary>
        /// Raised only by VisualizeFeature, when a feedback request had nothing with geometry to
        /// show.
        /// </summary>
        public event Solvelin.WebGIS.Kernel.Query.QueryOutputDataAdapterEventHandler OnFeedback;
    }
}
