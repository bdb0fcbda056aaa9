/*
 * View model for the spatial catalog panel. It loads layer definitions when created, sends a text
 * pattern with the selected layers as a spatial query, and publishes the results as CurrentOutput.
 * LayerDefNC fetches the definitions and STQueryNC runs the queries; their completion,
 * request-sent and reset events all come back here and end by recomputing UCVisibility. Before
 * each query the aliases of expanded output groups are saved, and those groups are expanded again
 * once results arrive.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Solvelin.WebGIS.Kernel.GService.STGeometry;
using Solvelin.WebGIS.Kernel.MapManagement;
using Solvelin.WebGIS.SpatialCatalog.Models;
using Solvelin.WebGIS.SpatialCatalog.Net;
using Solvelin.WPFTools.Commands;
using Solvelin.WPFTools.Net;

namespace Solvelin.WebGIS.SpatialCatalog
{
    public class SpatialCatalogM : Solvelin.WPFTools.Net.NetVM
    {

        #region managment of events

        /// <summary>
        /// Raised at the end of every StartSTQuery call, including calls where validation stops any
        /// request from being sent.
        /// </summary>
        public event EventHandler<EventArgs> OnSTQueryStart;
        /// <summary>
        /// Raised only after a successful query has replaced CurrentOutput, not when the result
        /// carries an error message.
        /// </summary>
        public event EventHandler<EventArgs> OnSTQueryCompleted;

        #endregion

        #region PROPERTIES

        private string _OutputMessage = null;
        /// <summary>
        /// Any assignment, null included, recomputes UCVisibility, so clearing the message can hide
        /// the panel when no request is in progress.
        /// </summary>
        public string OutputMessage
        {
            get
            {
                return _OutputMessage;
            }
            set
            {
                _OutputMessage = value;
                this.UpdateUCVisibility();
                NotifyPropertyChanged("OutputMessage");
            }
        }

        private Visibility _UCVisibility = Visibility.Collapsed;
        public Visibility UCVisibility
        {
            get
            {
                return _UCVisibility;
            }
            set
            {
                _UCVisibility = value;
                NotifyPropertyChanged("UCVisibility");
            }
        }

        private ObservableCollection<LayerDef> _LayerDefs;
        public ObservableCollection<LayerDef> LayerDefs
        {
            get
            {
                return _LayerDefs;
            }
            set
            {
                _LayerDefs = value;
                NotifyPropertyChanged("LayerDefs");
            }
        }

        private string _Pattern = null;
        public string Pattern
        {
            get
            {
                return _Pattern;
            }
            set
            {
                _Pattern = value;
                NotifyPropertyChanged("Pattern");
            }
        }

        /// <summary>
        /// Null means nothing is shown. It is cleared at the start of each query and replaced by a
        /// new collection on success.
        /// </summary>
        private ObservableCollection<LayerOutput> _CurrentOutput = null;
        public ObservableCollection<LayerOutput> CurrentOutput
        {
            get
            {
                return _CurrentOutput;
            }
            set
            {
                _CurrentOutput = value;
                NotifyPropertyChanged("CurrentOutput");
            }
        }

        public ICommand STQueryCommand { get; set; }
        public ICommand ResetCommand { get; set; }
        public ICommand OKCommand { get; set; }
        public ICommand ClearOutputCommand { get; set; }
        /// <summary>
        /// Receives raw event args from the view; only a KeyEventArgs for the Return key starts a
        /// query, and anything else is ignored.
        /// </summary>
        public RelayCommand<EventArgs> CMDExecuteCommand { get; set; }

        private void CMDExecute(EventArgs Param)
        {
            if (Param is System.Windows.Input.KeyEventArgs)
            {
                System.Windows.Input.KeyEventArgs pKeyEventArgs = (System.Windows.Input.KeyEventArgs)Param;
                if (pKeyEventArgs.Key == Key.Return)
                {
                    StartSTQuery();
                }
            }
        }

        private bool CMDExecuteCanExecute(object Param)
        {
            return true;
        }

        #endregion

        #region constructor

        /// <summary>
        /// Handlers are attached before LayerDefInitialization starts the definition request.
        /// LayerDefs is given an empty collection first so StartSTQuery can iterate it before the
        /// definitions arrive.
        /// </summary>
        public SpatialCatalogM()
        {
            // -- init internal variables
            _MinPatternLength = 3;
            _VisibleGroups = new List<string>();
            _LayerDefNC = new LayerDefNC();
            _LayerDefNC.OnLayerDefsLoaded += LayerDefNC_OnLayerDefsLoaded;
            _LayerDefNC.OnRequestSended += this.NetCommunicator_OnRequestSended;
            _LayerDefNC.OnReset += this.NetCommunicator_OnReset;
            _STQueryNC = new STQueryNC();
            _STQueryNC.OnSTQueryCompleted += this.NetCommunicator_OnSTQueryCompleted;
            _STQueryNC.OnRequestSended += this.NetCommunicator_OnRequestSended;
            _STQueryNC.OnReset += this.NetCommunicator_OnReset;

            // -- init commands 
            this.STQueryCommand = new GeneralCommand(this.STQuery, this.STQueryCanExecute);
            this.ResetCommand = new GeneralCommand(this.ResetNetComunicator, this.ResetNetComunicatorCanExecute);
            this.OKCommand = new GeneralCommand(this.OKButtonClick, this.OKButtonClickCanExecute);
            this.ClearOutputCommand = new GeneralCommand(this.ClearOutput, this.ClearOutputCanExecute);
            this.CMDExecuteCommand = new RelayCommand<EventArgs>(this.CMDExecute, this.CMDExecuteCanExecute);

            LayerDefs = new ObservableCollection<LayerDef>();
            _LayerDefNC.LayerDefInitialization();
        }

        private void ClearOutputContent()
        {
            this.CurrentOutput = null;
        }

        /// <summary>
        /// An error message goes to OutputMessage and leaves LayerDefs unchanged. On success, the
        /// args are cast to LayerDefNCEventArgs and each received definition is wrapped in a new
        /// LayerDef.
        /// </summary>
        private void LayerDefNC_OnLayerDefsLoaded(Solvelin.WPFTools.Net.NetCommunicator sender, Solvelin.WPFTools.Net.NetCommunicatorEventArgs e)
        {
            this.SetWorkingStatus(false);
            if (e.ErrMessage != null)
            {
                this.OutputMessage = e.ErrMessage;
            }
            else
            {
                LayerDefs = new ObservableCollection<LayerDef>(from x in ((LayerDefNCEventArgs)e).LayerDefs select new LayerDef(x));
            }

            this.UpdateUCVisibility();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Expanded groups must be recorded before ClearOutputContent sets CurrentOutput to null,
        /// because after that there is nothing left to read them from.
        /// </summary>
        public void StartSTQuery()
        {
            this.PreserveCurrentContentVisibility();
            this.OutputMessage = null;
            this.ClearOutputContent();
            // A null pattern counts as empty. With the minimum of 3 set in the constructor, "ab "
            // trims to 2 characters and only produces the message.
            if ((Pattern ?? string.Empty).Trim().Length < _MinPatternLength)
            {
                this.OutputMessage = string.Format("Mnimální počet znaků masky je {0}.", _MinPatternLength);
            }
            else
            {
                // Only layers with Selected set are sent; if there are none, a message is shown
                // instead of sending a request.
                ObservableCollection<LayerDef> pSelLayers = new ObservableCollection<LayerDef>();
                foreach (LayerDef pL in this.LayerDefs)
                {
                    if (pL.Selected) pSelLayers.Add(pL);
                }
                if (pSelLayers.Count > 0)
                {
                    _STQueryNC.ExecuteSTQuery(pSelLayers, this.Pattern);
                }
                else
                {
                    this.OutputMessage = "Nejsou zadány vrstvy ?";
                }
            }
            if (OnSTQueryStart != null)
            {
                OnSTQueryStart(this, new EventArgs());
            }
        }

        /// <summary>
        /// On success, each record gets the output format of the layer definition with the same
        /// Token. When no definition matches, it gets null, which makes Record fall back to its
        /// default pattern. Layers whose Records list is null are still added.
        /// </summary>
        private void NetCommunicator_OnSTQueryCompleted(Solvelin.WPFTools.Net.NetCommunicator sender, Solvelin.WPFTools.Net.NetCommunicatorEventArgs e)
        {
            this.SetWorkingStatus(false);
            if (e.ErrMessage != null)
            {
                this.OutputMessage = e.ErrMessage;
            }
            else
            {
                ObservableCollection<LayerOutput> pOutput = new ObservableCollection<LayerOutput>();

                foreach (LayerOutput pLayer in ((STQueryNCEventArgs)e).STQueryOutput)
                {
                    LayerDef pLayerDef = this.LayerDefs.FirstOrDefault((LayerDef x) => x.Token == pLayer.Token);
                    string pOutputFormat = pLayerDef == null ? null : pLayerDef.OtputFormat;
                    if (pLayer.Records != null)
                    {
                        foreach (Record pRecord in pLayer.Records)
                        {
                            pRecord.OutputFormat = pOutputFormat;
                        }
                    }
                    pOutput.Add(pLayer);
                }
                CurrentOutput = pOutput;
                // Must follow the assignment above, because it iterates CurrentOutput.
                UpdateCurrentContentVisibility();
                if (OnSTQueryCompleted != null)
                {
                    OnSTQueryCompleted(this, new System.EventArgs());
                }
            }
            this.UpdateUCVisibility();
        }

        /// <summary>
        /// The base class handles the event first, then UCVisibility is recomputed from the new
        /// busy state; the reset override below follows the same order.
        /// </summary>
        public override void NetCommunicator_OnRequestSended(Solvelin.WPFTools.Net.NetCommunicator sender, Solvelin.WPFTools.Net.NetCommunicatorEventArgs e)
        {

            base.NetCommunicator_OnRequestSended(sender, e);
            this.UpdateUCVisibility();

        }

        public override void NetCommunicator_OnReset(Solvelin.WPFTools.Net.NetCommunicator sender, Solvelin.WPFTools.Net.NetCommunicatorEventArgs e)
        {

            base.NetCommunicator_OnReset(sender, e);
            this.UpdateUCVisibility();

        }

        /// <summary>
        /// Example: no message and not busy gives Collapsed; a message, or a busy request, gives
        /// Visible.
        /// </summary>
        private void UpdateUCVisibility()
        {
            this.UCVisibility = string.IsNullOrEmpty(this.OutputMessage) && this.IsBusy == false ? Visibility.Collapsed : Visibility.Visible;
        }

        /// <summary>
        /// Expands groups whose Alias was saved before the query. It only sets IsSelected to true,
        /// so groups whose alias was not saved keep their default.
        /// </summary>
        private void UpdateCurrentContentVisibility()
        {
            foreach (LayerOutput pG in this.CurrentOutput)
            {
                if (_VisibleGroups.Contains(pG.Alias)) pG.IsSelected = true;
            }
        }

        /// <summary>
        /// When there is no current output, the earlier saved list is kept. After a failed query,
        /// the next one therefore still restores groups from the last shown result.
        /// </summary>
        private void PreserveCurrentContentVisibility()
        {
            if (CurrentOutput != null)
            {
                _VisibleGroups = (from LayerOutput pG in CurrentOutput where pG.IsSelected == true select pG.Alias).ToList();
            }
        }

        /// <summary>
        /// Parses the record's shape text into a geometry and zooms the active map to its extent
        /// with a factor of 1.1. SetMapManager must have been called first; with no active map,
        /// nothing is zoomed.
        /// </summary>
        internal void UpdateMapExtent(Record Row)
        {
            ESRI.ArcGIS.Client.Geometry.Geometry pGeometry = Solvelin.WebGIS.Kernel.GService.STGeometry.STGeometryParser.CreateGeometry(Row.STShape);
            if (this._TargetMapManager.ActiveMap != null)
            {
                this._TargetMapManager.ActiveMap.ZoomToExtent(pGeometry.Extent, 1.1);
            }
        }

        private void ClearOutput(object Param)
        {
            this.ClearOutputContent();
        }

        private bool ClearOutputCanExecute(object Param)
        {
            return true;
        }

        private void STQuery(object Param)
        {
            this.StartSTQuery();
        }

        private bool STQueryCanExecute(object Param)
        {
            return true;
        }

        private void ResetNetComunicator(object Param)
        {
            // Resets only the query communicator; the layer definition communicator is left as it
            // is.
            this._STQueryNC.ResetComunicatorState();
        }

        private bool ResetNetComunicatorCanExecute(object Param)
        {
            return true;
        }

        private void OKButtonClick(object Param)
        {
            // Going through the setter also recomputes UCVisibility, which can hide the panel.
            this.OutputMessage = null;
        }

        private bool OKButtonClickCanExecute(object Param)
        {
            return true;
        }

        #endregion

        #region private variables

        private Net.STQueryNC _STQueryNC = null;
        private Net.LayerDefNC _LayerDefNC = null;
        private int _MinPatternLength;
        /// <summary>
        /// Aliases of the output groups that were expanded when the last query started.
        /// </summary>
        private List<string> _VisibleGroups;
        private Kernel.MapManagement.MapManager _TargetMapManager = null;

        #endregion

        #region general methods

        /// <summary>
        /// Stores the map manager used by UpdateMapExtent; each call replaces the one stored
        /// before.
        /// </summary>
        public void SetMapManager(Kernel.MapManagement.MapManager MapManager)
        {
            if (this._TargetMapManager == null)
            {
                this._TargetMapManager = MapManager;
            }
            else
            {
                this._TargetMapManager = MapManager;
            }
        }

        #endregion

    }
}
