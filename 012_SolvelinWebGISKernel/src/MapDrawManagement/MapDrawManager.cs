/*
 * Switches the active map between drawing, box selection, vertex editing and default mode, and
 * follows the map manager's active map. SetMapManager must be called first: until then CurrentMap
 * is null and the map calls are skipped, though GeneralMode still changes. Each mode change first
 * ends any vertex edit through ResetEditor, then sets the map's MapDrawProxy mode together with
 * the callback for its result: drawn geometries become graphics through DrawFeature, and selection
 * boxes select graphics. When the active map changes, the editor proxy is rebuilt for the new map
 * and the current draw or select mode is applied to it again. Vertex edits that change a shape are
 * reported as task results and then snapped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using ESRI.ArcGIS.Client;
using ESRI.ArcGIS.Client.Geometry;
using Solvelin.WebGIS.Kernel.GService.Result;
using Solvelin.WebGIS.Kernel.Interfaces;
using Solvelin.WebGIS.Kernel.Map;
using Solvelin.WebGIS.Kernel.MapDrawManagement.GEditor;
using Solvelin.WebGIS.Kernel.MapDrawManagement.GeometryTask;
using Solvelin.WebGIS.Kernel.MapManagement;
using Solvelin.WPFTools;
using Solvelin.WPFTools.Commands;

namespace Solvelin.WebGIS.Kernel.MapDrawManagement
{
    /// <summary>
    /// Draws, selects, edits and deletes the graphics of the active map, through the map's own
    /// Draw; hands the geometry watcher (measuring) the Draw of each activated map and the
    /// geometry task manager the map manager.
    /// </summary>
    public class MapDrawManager : ViewModelBase, IMapDrawManager
    {
        /// <summary>
        /// OnDrawComplete fires with the raw drawn geometry before the graphics are added;
        /// OnGeometryAdded then fires once per added graphic.
        /// </summary>
        public event EventHandler<MapDrawManagerDrawCompleteEventArgs> OnDrawComplete;
        public event EventHandler<MapDrawManagerGeometryEditEventArgs> OnGeometryEdited;
        public event EventHandler<MapDrawManagerGraphicEventArgs> OnGeometryAdded;
        public event EventHandler<MapDrawManagerGEditorEventArgs> OnGeometryEditingStart;
        public event EventHandler<MapDrawManagerGEditorEventArgs> OnGeometryEditingStop;
        /// <summary>
        /// Raised for every finished selection box, before any map check, so listeners get it even
        /// when there is no active map.
        /// </summary>
        public event EventHandler<MapDrawManagerFeatureSelectingEventArgs> FeatureSelecting;

        private MapManager _MapManager;
        private GeometryEditorProxy _GeometryEditorProxy;
        /// <summary>
        /// The last chosen draw shape, kept so ActivateMap can restore drawing on a newly active
        /// map.
        /// </summary>
        private DrawMode _DrawMode = DrawMode.None;

        public GeometryWatcher GeometryWatcher { get; private set; }

        public GeometryTaskManager GeometryTaskManager { get; private set; }

        private MapDrawManagerGeneralModeEnum _GeneralMode;
        public MapDrawManagerGeneralModeEnum GeneralMode
        {
            get { return _GeneralMode; }
            private set
            {
                _GeneralMode = value;
                NotifyPropertyChanged(() => GeneralMode);
            }
        }

        /// <summary>
        /// Null while no map manager is set or while the manager has no active map.
        /// </summary>
        private MapProxy CurrentMap
        {
            get { return _MapManager == null ? null : _MapManager.ActiveMap; }
        }

        #region Commands

        /// <summary>
        /// Draw modes (DrawPoint, DrawPolyline, DrawFreehand, DrawPolygon, DrawRectangle,
        /// DrawCircle, DrawEllipse), Select, Edit, Delete (the selection), DeleteAll, ClearSelection.
        /// </summary>
        public ICommand ToolBoxCMDCommand { get; set; }
        /// <summary>
        /// Param must not be null, since ToString is called on it; unknown names do nothing. Delete
        /// and DeleteAll end any vertex edit, raising OnGeometryEditingStop, before graphics are
        /// removed. ClearSelection leaves editing alone.
        /// </summary>
        private void ToolBoxCMD(object Param)
        {
            switch (Param.ToString())
            {
                case "DrawPoint": SetDrawMode(DrawMode.Point); break;
                case "DrawPolyline": SetDrawMode(DrawMode.Polyline); break;
                case "DrawFreehand": SetDrawMode(DrawMode.Freehand); break;
                case "DrawPolygon": SetDrawMode(DrawMode.Polygon); break;
                case "DrawRectangle": SetDrawMode(DrawMode.Rectangle); break;
                case "DrawCircle": SetDrawMode(DrawMode.Circle); break;
                case "DrawEllipse": SetDrawMode(DrawMode.Ellipse); break;
                case "Select": SetSelectMode(); break;
                case "Edit": StartEditing(); break;
                case "Delete":
                    if (CurrentMap != null) { ResetEditor(); CurrentMap.GraphicsManager.DeleteGraphicMultiple(); }
                    break;
                case "DeleteAll":
                    if (CurrentMap != null) { ResetEditor(); CurrentMap.GraphicsManager.DeleteGraphicAll(); }
                    break;
                case "ClearSelection":
                    if (CurrentMap != null) { CurrentMap.GraphicsManager.ClearGraphicSelection(); }
                    break;
            }
        }
        private bool ToolBoxCMDCanExecute(object Param)
        {
            return true;
        }

        /// <summary>
        /// A second press of the same tool switches it off.
        /// </summary>
        public RelayCommand ToolBoxEventCommand { get; set; }
        private MapDrawManagerGeneralModeEnum _PreviousMode;
        /// <summary>
        /// Switches a tool off when a press leaves GeneralMode the same as after the previous
        /// press, so it must run after ToolBoxCMD for that press. Example: Select sets Select
        /// (previous is Default, so Select is recorded); pressing Select again finds Select twice
        /// and resets to Default. Two draw tools in a row also match, since both give Draw.
        /// </summary>
        private void ToolBoxEvent()
        {
            if (_PreviousMode == GeneralMode && GeneralMode != MapDrawManagerGeneralModeEnum.Default)
            {
                ResetMode();
            }
            _PreviousMode = GeneralMode;
        }

        #endregion

        public MapDrawManager()
        {
            ToolBoxCMDCommand = new GeneralCommand(ToolBoxCMD, ToolBoxCMDCanExecute);
            ToolBoxEventCommand = new RelayCommand(ToolBoxEvent);
            GeometryWatcher = new GeometryWatcher();
            // A delegate rather than a map, so the watcher reads whichever map is active at the
            // time it asks.
            GeometryWatcher.CurrentMapProxyHandler = () => CurrentMap;
            GeometryTaskManager = new GeometryTaskManager();
        }

        /// <summary>
        /// The old manager's handler is removed first, so active-map changes are not handled twice.
        /// cMapManager must not be null. The current active map is set up at once.
        /// </summary>
        public void SetMapManager(MapManager cMapManager)
        {
            if (_MapManager != null)
            {
                _MapManager.OnActiveMapChanged -= MapManager_OnActiveMapChanged;
            }
            _MapManager = cMapManager;
            _MapManager.OnActiveMapChanged += MapManager_OnActiveMapChanged;
            GeometryTaskManager.SetMapManager(cMapManager);
            ActivateMap(CurrentMap);
        }

        private void MapManager_OnActiveMapChanged(object sender, MapManagerMapChangedEventArgs e)
        {
            // Editing ends while _GeometryEditorProxy still belongs to the old map.
            ResetEditor();
            ActivateMap(e.ActiveMap);
        }

        private void ActivateMap(MapProxy cMap)
        {
            // Cleared first, so a null map leaves no editor behind.
            _GeometryEditorProxy = null;
            if (cMap == null)
            {
                GeometryWatcher.SetMapDraw(null);
                return;
            }
            GeometryWatcher.SetMapDraw(cMap.MapDrawProxy.MapDraw);
            _GeometryEditorProxy = new GeometryEditorProxy(cMap)
            {
                GeometryEditCallback = GeometryEditor_GeometryEdit,
                StartEditingCallback = e => OnGeometryEditingStart?.Invoke(this, e)
            };
            // Draw and Select modes carry over to the new map; Edit mode is not restarted.
            if (GeneralMode == MapDrawManagerGeneralModeEnum.Draw)
            {
                SetDrawMode(_DrawMode);
            }
            else if (GeneralMode == MapDrawManagerGeneralModeEnum.Select)
            {
                SetSelectMode();
            }
        }

        /// <summary>
        /// Switches the measuring of drawn geometries on.
        /// </summary>
        public void ActivateGeometryWatcher()
        {
            GeometryWatcher.IsActive = true;
        }

        #region Modes

        private void SetDrawMode(DrawMode cMode)
        {
            // GeneralMode and _DrawMode change even without a map, so the mode is applied once a
            // map becomes active.
            ResetEditor();
            _DrawMode = cMode;
            GeneralMode = MapDrawManagerGeneralModeEnum.Draw;
            if (CurrentMap != null)
            {
                CurrentMap.MapDrawProxy.SetMode(cMode, MapDraw_DrawComplete);
            }
        }

        private void SetSelectMode()
        {
            ResetEditor();
            GeneralMode = MapDrawManagerGeneralModeEnum.Select;
            if (CurrentMap != null)
            {
                // Selection works by drawing a rectangle; its result goes to
                // MapDraw_SelectComplete instead of becoming a graphic.
                CurrentMap.MapDrawProxy.SetMode(DrawMode.Rectangle, MapDraw_SelectComplete);
            }
        }

        private void ResetMode()
        {
            // Returns to Default: editing ends and the map's draw mode is cleared.
            ResetEditor();
            GeneralMode = MapDrawManagerGeneralModeEnum.Default;
            if (CurrentMap != null)
            {
                CurrentMap.MapDrawProxy.ResetMode();
            }
        }

        #endregion

        #region Drawing and selection

        private void MapDraw_DrawComplete(DrawEventArgs e)
        {
            OnDrawComplete?.Invoke(this, new MapDrawManagerDrawCompleteEventArgs() { Geometry = e.Geometry });
            DrawFeature(e.Geometry);
        }

        /// <summary>
        /// Selects the drawn graphics the box meets; the editors select their features by it too.
        /// </summary>
        private void MapDraw_SelectComplete(DrawEventArgs e)
        {
            FeatureSelecting?.Invoke(this, new MapDrawManagerFeatureSelectingEventArgs() { Geometry = e.Geometry });
            if (CurrentMap == null)
            {
                return;
            }
            // Without Shift the box replaces the selection; with Shift its graphics are added to
            // the existing selection.
            if (!Keyboard.Modifiers.HasFlag(ModifierKeys.Shift))
            {
                CurrentMap.GraphicsManager.ClearGraphicSelection();
            }
            foreach (Graphic g in CurrentMap.GraphicsManager.GetGraphicByGeometry(e.Geometry))
            {
                CurrentMap.GraphicsManager.SelectGraphicMono(g);
            }
        }

        /// <summary>
        /// Draws the geometry into the active map and raises OnGeometryAdded for each graphic.
        /// </summary>
        public void DrawFeature(Geometry cGeometry)
        {
            // Without a map or a geometry nothing is drawn and no event fires.
            if (CurrentMap == null || cGeometry == null)
            {
                return;
            }
            // AddNewGraphic returns a sequence of graphics, and each one is reported separately.
            foreach (Graphic g in CurrentMap.GraphicsManager.AddNewGraphic(cGeometry))
            {
                OnGeometryAdded?.Invoke(this, new MapDrawManagerGraphicEventArgs() { Graphic = g });
            }
        }

        public void DrawFeature(Graphic cGraphic)
        {
            if (cGraphic != null)
            {
                // Only the geometry is taken over; the passed graphic itself is not added to the
                // map.
                DrawFeature(cGraphic.Geometry);
            }
        }

        #endregion

        #region Editing

        private void StartEditing()
        {
            if (_GeometryEditorProxy == null)
            {
                return;
            }
            // Ends the map's draw or select mode before editing is enabled on the map's GLEdit
            // layer.
            GeneralMode = MapDrawManagerGeneralModeEnum.Edit;
            CurrentMap.MapDrawProxy.ResetMode();
            _GeometryEditorProxy.EnableEditing(CurrentMap.GLEdit, true);
            _GeometryEditorProxy.StartEditing();
        }

        /// <summary>
        /// Stops the vertex editing and raises OnGeometryEditingStop with the graphic edited.
        /// </summary>
        public void ResetEditor()
        {
            // Nothing happens, and no event fires, unless a graphic is under edit. GeneralMode is
            // left unchanged.
            if (_GeometryEditorProxy == null || _GeometryEditorProxy.CurrentGraphic == null)
            {
                return;
            }
            MapDrawManagerGEditorEventArgs args = _GeometryEditorProxy.StopEditing();
            _GeometryEditorProxy.DisableEditing();
            OnGeometryEditingStop?.Invoke(this, args);
        }

        /// <summary>
        /// A changed shape is reported as an edit result (the graphic in and out), then snapped.
        /// </summary>
        private void GeometryEditor_GeometryEdit(GeometryEditEventArgs e)
        {
            // Only edits flagged as changing the geometry, and naming a graphic, are handled.
            if (!e.GeometryChanged || e.Graphic == null)
            {
                return;
            }
            var result = new TaskResult();
            var unit = new TaskResultUnit();
            // The graphic was changed in place, so it is both the input and the output of the
            // result.
            unit.Input.Add(e.Graphic);
            unit.Output.Add(e.Graphic);
            result.Add(unit);
            OnGeometryEdited?.Invoke(this, new MapDrawManagerGeometryEditEventArgs() { EditResult = result });
            // Snapping runs after listeners have the result. The handles are then rebuilt from the
            // graphic's shape as it stands at that point.
            GeometryTaskManager.TrySnapping(e.Graphic);
            _GeometryEditorProxy.RefreshCurrentShape();
        }

        #endregion
    }
}
