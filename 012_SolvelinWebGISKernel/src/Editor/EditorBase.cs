using System;
using System.Collections.Generic;
using System.Linq;

using Solvelin.WebGIS.Kernel.GService.Result;
using ESRI.ArcGIS.Client;
using Solvelin.WebGIS.Kernel.MapDrawManagement;

using Solvelin.WebGIS.Kernel.MapManagement;
using Solvelin.WebGIS.Kernel.Map.LayerProxy;
using Solvelin.WebGIS.Kernel.Map;

using Solvelin.WPFTools.Net;



namespace Solvelin.WebGIS.Kernel.Editor
{
    public class EditorBase : NetVM
    {

        /// <summary>
        /// Event generated on start of an edit session
        /// </summary>
        public event EventHandler<EditorBaseUnitEventArgs> OnStartEditing;

        /// <summary>
        /// Event generated on stop of an edit session
        /// </summary>
        public event EventHandler<EditorBaseUnitEventArgs> OnStopEditing;

        /// <summary>
        /// Event generated on save edits
        /// </summary>
        public event EventHandler<EditorBaseUnitEventArgs> OnSaveEdits;

        /// <summary>
        /// Event generated on geometry addition
        /// </summary>
        public event EventHandler<EditorGeomeryAddedEventArgs> OnGeometryAdded;

        /// <summary>
        /// Event generated on geometry change
        /// </summary>
        public event EventHandler<EditorGeomeryEditEventArgs> OnGeometryEdited;

        /// <summary>
        /// Event generated on unit change
        /// </summary>
        public event EventHandler<EditorBaseUnitEventArgs> OnUnitChanged;


        #region Proterties

        private bool _IsEnabled = true;
        /// <summary>
        /// Returns or sets whether the editor is enabled or not
        /// </summary>
        public bool IsEnabled
        {
            get { return _IsEnabled; }
            set { _IsEnabled = value; NotifyPropertyChanged("IsEnabled"); }
        }

        /// <summary>
        /// Check wheter start editing operation may be exetuded
        /// </summary>
        protected bool CanStartEditing()
        {
            if (TargetMapManager.ActiveMap != null)
            {
                foreach (MapLayerProxy layer in TargetMapManager.ActiveMap.Layers)
                {
                    if (layer.IsEdited == true)
                        return false;
                }
            }

            return true;
        }

        /// <summary>
        /// notify start of edit operation
        /// </summary>
        protected void NotifyStartEditing(EditorUnitBase Unit)
        {
            if (OnStartEditing != null)
                OnStartEditing(this, new EditorBaseUnitEventArgs(Unit));
        }

        /// <summary>
        /// notify stop of editing
        /// </summary>
        protected void NotifyStopEditing(EditorUnitBase Unit)
        {
            if (OnStopEditing != null)
                OnStopEditing(this, new EditorBaseUnitEventArgs(Unit));
        }


        /// <summary>
        /// Notify save edits
        /// </summary>
        protected void NotifySaveEdits(EditorUnitBase Unit)
        {
            if (OnSaveEdits != null)
                OnSaveEdits(this, new EditorBaseUnitEventArgs(Unit));
        }


        /// <summary>
        /// Notify geometry editted from the map draw manager
        /// </summary>
        protected void NotifyGeometryEdited(TaskResult Result)
        {
            if (OnGeometryEdited != null)
                OnGeometryEdited(this, new EditorGeomeryEditEventArgs(Result));
        }

        /// <summary>
        /// Notify adding geometry from the map draw manager
        /// </summary>
        protected void NotifyGeometryAdded(Graphic Graphic)
        {
            if (OnGeometryAdded != null)
                OnGeometryAdded(this, new EditorGeomeryAddedEventArgs(Graphic));
        }

        /// <summary>
        /// Notify that teh unit has been chnaged
        /// </summary>
        protected void NotifyUnitChanged(EditorUnitBase Unit)
        {
            if (OnUnitChanged != null)
                OnUnitChanged(this, new EditorBaseUnitEventArgs(Unit));
        }

        private bool _StartEditingEnabled = false;
        /// <summary>
        /// Returns whether starting an edit session is enabled
        /// </summary>
        public bool StartEditingEnabled
        {
            get { return _StartEditingEnabled; }
            private set { _StartEditingEnabled = value; NotifyPropertyChanged("StartEditingEnabled"); }
        }

        private string _OutputMessage;
        /// <summary>
        /// Our lovely output message
        /// </summary>
        public string OutputMessage
        {
            get { return _OutputMessage; }
            set { _OutputMessage = value; NotifyPropertyChanged("OutputMessage"); }
        }

        #endregion

        #region MapManager

        private MapManager _TargetMapManager;
        /// <summary>
        /// Returns the target map manager
        /// </summary>
        public MapManager TargetMapManager
        {
            get { return _TargetMapManager; }
        }

        private void MapManager_OnRemoveGraphicX(object sender, MapManagerGraphicEventArgs e)
        {
            MapManager_OnRemoveGraphic(sender, e);
        }

        /// <summary>
        /// On Remove Graphic
        /// </summary>
        protected virtual void MapManager_OnRemoveGraphic(object sender, MapManagerGraphicEventArgs e)
        {
          
        }

        /// <summary>
        /// Sets the map manager
        /// </summary>
        /// <param name="MapManager">map manager to work with</param>
        public virtual void SetMapManager(MapManager MapManager)
        {
            CleanMapManager();

            _TargetMapManager = MapManager;

            _TargetMapManager.OnActiveMapChanged += new EventHandler<MapManagerMapChangedEventArgs>(MapManager_OnActiveMapChangedX);
            _TargetMapManager.OnRemoveMap += new EventHandler<MapManagerRemoveMapEventArgs>(MapManager_OnMapRemovedX);

            _TargetMapManager.OnLayerAdded += new EventHandler<MapManagerMapLayerEventArgs>(MapManager_OnLayerAddedX);
            _TargetMapManager.OnLayerRemoved += new EventHandler<MapManagerMapLayerEventArgs>(MapManager_OnLayerRemovedX);

            _TargetMapManager.OnRemoveGraphic += new EventHandler<MapManagerGraphicEventArgs>(MapManager_OnRemoveGraphicX);

        }

        /// <summary>
        /// Clean up the map manager
        /// </summary>
        protected virtual void CleanMapManager()
        {
            if (_TargetMapManager != null)
            {
                _TargetMapManager.OnActiveMapChanged -= MapManager_OnActiveMapChangedX;
                _TargetMapManager.OnRemoveMap -= MapManager_OnMapRemovedX;

                _TargetMapManager.OnLayerAdded -= MapManager_OnLayerAddedX;
                _TargetMapManager.OnLayerRemoved -= MapManager_OnLayerRemovedX;

                _TargetMapManager.OnRemoveGraphic -= MapManager_OnRemoveGraphicX;

            }
        }

        private void MapManager_OnActiveMapChangedX(object sender, MapManagerMapChangedEventArgs e)
        {
            MapManager_OnActiveMapChanged(sender, e);
        }

        /// <summary>
        /// On active map changed
        /// </summary>
        protected virtual void MapManager_OnActiveMapChanged(object sender, MapManagerMapChangedEventArgs e)
        {

           
            SetMapEditState(e.ActiveMap);

            NotifyUnitChanged(CurrentUnit);
        }

     
        private void MapManager_OnLayerAddedX(object sender, MapManagerMapLayerEventArgs e)
        {
            MapManager_OnLayerAdded(sender, e);
        }

        /// <summary>
        /// On map layer added
        /// </summary>
        protected virtual void MapManager_OnLayerAdded(object sender, MapManagerMapLayerEventArgs e)
        {
      
        }


        private void MapManager_OnLayerRemovedX(object sender, MapManagerMapLayerEventArgs e)
        {
            MapManager_OnLayerRemoved(sender, e);
        }

        /// <summary>
        /// On map layer removed
        /// </summary>
        protected virtual void MapManager_OnLayerRemoved(object sender, MapManagerMapLayerEventArgs e)
        {
            RemoveEditorUnit(e.TargetMapLayerProxy);

            if (_TargetMapManager.ActiveMap == e.TargetMap)
            {
                SetMapEditState(e.TargetMap);
            }

            
        }


        private void MapManager_OnMapRemovedX(object sender, MapManagerRemoveMapEventArgs e)
        {
            MapManager_OnMapRemoved(sender, e);

        }

        protected virtual void MapManager_OnMapRemoved(object sender, MapManagerRemoveMapEventArgs e)
        {

            MapProxy map = e.TargetMap;
            
            RemoveEditorUnit(map);

            if (_TargetMapManager.ActiveMap == map)
            {
                SetMapEditState(null);
            }
        }

        #endregion

        #region MapDrawManager

        private MapDrawManager _TargetMapDrawManager;
        /// <summary>
        /// Returns the target map draw manager
        /// </summary>
        public MapDrawManager TargetMapDrawManager
        {
            get { return _TargetMapDrawManager; }
        }

        /// <summary>
        /// Sets the map draw manager
        /// </summary>
        /// <param name="MapDrawManager">draw manager to work with</param>
        public virtual void SetMapDrawManager(MapDrawManager MapDrawManager)
        {
            CleanMapDrawManager();

            _TargetMapDrawManager = MapDrawManager;

            _TargetMapDrawManager.OnDrawComplete += new EventHandler<MapDrawManagerDrawCompleteEventArgs>(MapDrawManager_OnDrawCompleteX);
            _TargetMapDrawManager.OnGeometryEdited += new EventHandler<MapDrawManagerGeometryEditEventArgs>(MapDrawManager_OnGeometryEdited);
            _TargetMapDrawManager.OnGeometryAdded += new EventHandler<MapDrawManagerGraphicEventArgs>(MapDrawManager_OnGeometryAddedX);
            _TargetMapDrawManager.OnGeometryEditingStart += new EventHandler<MapDrawManagerGEditorEventArgs>(MapDrawManager_OnGeometryEditingStartX);
            _TargetMapDrawManager.OnGeometryEditingStop += new EventHandler<MapDrawManagerGEditorEventArgs>(MapDrawManager_OnGeometryEditingStopX);

        }

        /// <summary>
        /// Clean up map draw manager
        /// </summary>
        protected virtual void CleanMapDrawManager()
        {
            if (_TargetMapDrawManager != null)
            {
                _TargetMapDrawManager.OnDrawComplete -= MapDrawManager_OnDrawCompleteX;
                _TargetMapDrawManager.OnGeometryEdited -= MapDrawManager_OnGeometryEdited;
                _TargetMapDrawManager.OnGeometryAdded -= MapDrawManager_OnGeometryAddedX;
                _TargetMapDrawManager.OnGeometryEditingStart -= MapDrawManager_OnGeometryEditingStartX;
                _TargetMapDrawManager.OnGeometryEditingStop -= MapDrawManager_OnGeometryEditingStopX; 

            }
        }

        private void MapDrawManager_OnDrawCompleteX(object sender, MapDrawManagerDrawCompleteEventArgs e)
        {
            MapDrawManager_OnDrawComplete(sender, e);
        }

        /// <summary>
        /// On draw completed
        /// </summary>
        protected virtual void MapDrawManager_OnDrawComplete(object sender, MapDrawManagerDrawCompleteEventArgs e)
        {
 
        }

        private void MapDrawManager_OnGeometryEdited(object sender, MapDrawManagerGeometryEditEventArgs e)
        {
            if(CurrentUnit!=null)
              {
                CurrentUnit.SetEditStatus(e.EditResult);
                NotifyGeometryEdited(e.EditResult);
              }
        }



        private void MapDrawManager_OnGeometryAddedX(object sender, MapDrawManagerGraphicEventArgs e)
        {
            MapDrawManager_OnGeometryAdded(sender, e);
        }

        /// <summary>
        /// On geometry added
        /// </summary>
        protected virtual void MapDrawManager_OnGeometryAdded(object sender, MapDrawManagerGraphicEventArgs e)
        {

        }


        private void MapDrawManager_OnGeometryEditingStartX(object sender, MapDrawManagerGEditorEventArgs e)
        {
            MapDrawManager_OnGeometryEditingStart(sender, e);
        }

        /// <summary>
        /// On geometry editting start
        /// </summary>
        protected virtual void MapDrawManager_OnGeometryEditingStart(object sender, MapDrawManagerGEditorEventArgs e)
        {

        }


        private void MapDrawManager_OnGeometryEditingStopX(object sender, MapDrawManagerGEditorEventArgs e)
        {
            MapDrawManager_OnGeometryEditingStop(sender, e);
        }

        /// <summary>
        /// On geometry edited stop
        /// </summary>
        protected virtual void MapDrawManager_OnGeometryEditingStop(object sender, MapDrawManagerGEditorEventArgs e)
        {

        }



        #endregion


        #region Geometry checks

        /// <summary>
        /// Check geometry
        /// </summary>
        /// <returns>True if the check passed, false otherwise</returns>
        public bool CheckGeometry()
        {
            return _TargetMapDrawManager.GeometryTaskManager.CheckTopology();
        }

        /// <summary>
        /// Check geometry
        /// </summary>
        /// <param name="Geometries">Geometries to be checked</param>
        /// <returns>True if the check passed, false otherwise</returns>
        public bool CheckGeometry(IEnumerable<ESRI.ArcGIS.Client.Geometry.Geometry> Geometries)
        {
            return _TargetMapDrawManager.GeometryTaskManager.CheckTopology(Geometries);
        }

        /// <summary>
        /// Check geometry
        /// </summary>
        /// <param name="Graphics">Graphics to be checked</param>
        /// <returns>True if the check passed, false otherwise</returns>
        public bool CheckGeometry(IEnumerable<Graphic> Graphics)
        {
            return _TargetMapDrawManager.GeometryTaskManager.CheckTopology(Graphics);
        }
        #endregion

        #region Editor Unit State

        private EditorState _CurrentEditState;
        /// <summary>
        /// Returns/sets the current state of the editor unit
        /// </summary>
        public EditorState CurrentEditState
        {
            get { return _CurrentEditState; }
            set { _CurrentEditState = value; NotifyPropertyChanged("CurrentEditState"); }
        }

     

        /// <summary>
        /// Sets the edit state
        /// </summary>
        /// <param name="State">edit state</param>
        protected void SetEditState(EditorState State)
        {
            switch (State)
            {
                case EditorState.None:
                case EditorState.Editing:

                    StartEditingEnabled = false;
                    break;

                case EditorState.EditingEnabled:

                    StartEditingEnabled = true;
                    break;

             

                default:
                    break;
            }

            CurrentEditState = State;
        }

        /// <summary>
        /// Set the edit state according to the input map
        /// </summary>
        /// <param name="Map">map, according to which the edit state would be set</param>
        protected void SetMapEditState(MapProxy Map)
        {

            if (Map != null)
            {
                EditorUnitBase unit = FindEditorUnit(Map);

                if (unit != null)
                {
                    SetEditState(EditorState.Editing);
                    CurrentUnit = unit;
                }
                else
                {
                    CurrentUnit = null;

                    if (Map.LayersWithSelectedSubLayers.Count == 1)
                    {
                        StructuredLayerProxy layer = Map.LayersWithSelectedSubLayers[0];

                        if (layer.SelectedSubLayers.Count == 1)
                        {
                            SetEditState(EditorState.EditingEnabled);
                        }
                        else
                        {
                            SetEditState(EditorState.None);
                        }

                    }
                    else
                    {
                        SetEditState(EditorState.None);
                    }

                }
            }
            else
            {
                SetEditState(EditorState.None);
            }
        }


        #endregion
      

        #region EditorUnit Edit list

        private List<EditorUnitBase> _EditorUnits = new List<EditorUnitBase>();

        private EditorUnitBase _CurrentUnit;
        /// <summary>
        /// Returns/sets the current edit unit
        /// </summary>
        public EditorUnitBase CurrentUnit
        {
            get { return _CurrentUnit; }
            set { _CurrentUnit = value; NotifyPropertyChanged("CurrentUnit"); }
        }

        /// <summary>
        /// Looks for an editor unit of the input map proxy
        /// </summary>
        /// <param name="Map">map</param>
        /// <returns>adequate editor Unit or null if editor unit associated with the map has not been founded</returns>
        protected EditorUnitBase FindEditorUnit(MapProxy Map)
        {
            EditorUnitBase returnValue = null;

            foreach (EditorUnitBase eunit in _EditorUnits)
            {
                if (eunit.Map == Map)
                {
                    returnValue = eunit;
                    break;
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Looks for an editor unit of the input layer
        /// </summary>
        /// <param name="Layer">layer</param>
        /// <returns>adequate editor Unit or null if editor unit associated with the layer has not been founded</returns>
        protected EditorUnitBase FindEditorUnit(MapLayerProxy Layer)
        {
            EditorUnitBase returnValue = null;

            foreach (EditorUnitBase eunit in _EditorUnits)
            {
                if (eunit.MapLayer == Layer)
                {
                    returnValue = eunit;
                    break;
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Adds new editor unit
        /// </summary>
        /// <param name="Map">map proxy</param>
        /// <param name="Layer">map layer</param>
        /// <param name="EditedLayerName">edited layer name</param>
        /// <returns>newly added editor unit</returns>
        protected virtual EditorUnitBase AddEditorUnit(MapProxy Map, MapLayerProxy Layer, string EditedLayerName)
        {
            string mapName = _TargetMapManager.FindMapDefinition(Map).MapName;

            EditorUnitBase returnValue = CreateUnit(Map, Layer, EditedLayerName);

            Map.GraphicsManager.ClearGraphicSelection();

            returnValue.BackupGraphics();

            _EditorUnits.Add(returnValue);

            return returnValue;
        }

        /// <summary>
        /// Creates new editor unit - overriden in the derived classes
        /// </summary>
        /// <param name="Map">map proxy</param>
        /// <param name="Layer">map layer proxy</param>
        /// <param name="EditedLayerName">edited layer name</param>
        /// <returns>newly created editor unit</returns>
        protected virtual EditorUnitBase CreateUnit(MapProxy Map, MapLayerProxy Layer, string EditedLayerName)
        {
            return null;
        }


        /// <summary>
        /// Removes the editor based on the selected map
        /// </summary>
        /// <param name="Map">map chosen for the removal</param>
        protected void RemoveEditorUnit(MapProxy Map)
        {
            EditorUnitBase unit = FindEditorUnit(Map);
            RemoveEditorUnit(unit);
        }

        /// <summary>
        /// Removes the editor based on the selected layer
        /// </summary>
        /// <param name="Layer">layer chosen for the removal</param>
        protected void RemoveEditorUnit(MapLayerProxy Layer)
        {
            EditorUnitBase unit = FindEditorUnit(Layer);
            RemoveEditorUnit(unit);
        }

        /// <summary>
        /// Removes the editor unit
        /// </summary>
        /// <param name="Unit">editor unit chosen for the removal</param>
        protected void RemoveEditorUnit(EditorUnitBase Unit)
        {
            if (Unit != null)
            {
                Unit.Map.ResetMapDrawMode();

                if (CurrentUnit == Unit)
                    CurrentUnit = null;

                if ((Unit != null))
                {
                    Unit.RestoreGraphics();
                    _EditorUnits.Remove(Unit);
                }


            }
        }
        #endregion

    }
}
