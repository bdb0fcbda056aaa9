/*
 * Turns query results from the query manager into a bound view and relays map feedback about them.
 * The chain is `ShowQueryOutput(sender, e)`, then `RefreshQueryOutput`, then the private
 * `ShowQueryOutput`, then `ShowQueryGeometry`. It stores the result, picks a state from whether
 * the result is null or carries an error, pushes the alias switch into every sublayer and builds
 * the control for the current presentation mode. `SetState` owns `IsBusy`, `ErrMessageVisibility`
 * and `OutputPresenter`. The OID start and completed handlers only toggle these flags and merge
 * new geometry into the output already shown. Geometry and output feedback both leave through the
 * `OnFeedback` event.
 */
using Solvelin.WebGIS.Kernel.Map.Query;
using Solvelin.WebGIS.Kernel.Query.UC;
using ESRI.ArcGIS.Client.Geometry;
using ESRI.ArcGIS.Client.Tasks;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace Solvelin.WebGIS.Kernel.Query.QueryPresenter
{
    public class QueryPresenterM : Solvelin.WPFTools.ViewModelBase
    {

        internal enum PresentationMode
        {
            Form = 0,
            Grid = 1,
            SingleGrid = 2
        }

        /// <summary>
        /// Raised with `ParametersFeedbackArgs` to show or hide the query's own geometry, or with
        /// `OutputFeedbackArgs` wrapping feedback coming from the current `MapQueryOutput`.
        /// </summary>
        public event QueryPresenterMEventHandler OnFeedback;

        /// <summary>
        /// Informuje o dokončení dotazu na OID, to obsluha stránky potřebuje k přepnutí režimu úlohy (třetí krok atributového dotazu).
        /// </summary>
        public event QueryPresenterMEventHandler OnOIDQueryCompleted;


        /// <summary>
        /// Latest result received; it stays null until the first `ShowQueryOutput` call and is
        /// replaced by each later one, and `ShowQueryGeometry` reads it to find the spatial
        /// parameters.
        /// </summary>
        private Solvelin.WebGIS.Kernel.Map.Query.MapQueryOutput _MapQueryOutput;
        /// <summary>
        /// Copied into every `OutputFeedbackArgs` sent by `QueryOutput_OnFeedback`; it starts as
        /// `Flash` from the constructor and can be changed through `SetFeedbackMode`.
        /// </summary>
        internal FeedbackMode FeedbackMode { get; set; }

        private bool _FixGeometryIsEnabled = true;
        private bool _FixGeometryToEdit;
        /// <summary>
        /// Cleared whenever a new view is built and whenever `FixGeometryIsEnabled` is set to
        /// false, so a true value only lasts for the view currently shown.
        /// </summary>
        public bool FixGeometryToEdit { 
            get
            {
                return this._FixGeometryToEdit;
            }
            set
            {
                this._FixGeometryToEdit = value;
                this.NotifyPropertyChanged("FixGeometryToEdit");
            }
        }
        /// <summary>
        /// Zmrazení aktuálního geometrického tvaru prvků ve výsledku dotazu, pro jejich následnou editaci.
        /// Stejnou vlastnost, avšak v tomto případě s vazbou k UI, lze nastavit i ze samotného ovladače UC elementu.
        /// </summary>
        public bool FixGeometryIsEnabled
        {
            get
            {
                return this._FixGeometryIsEnabled;
            }
            set
            {
                this._FixGeometryIsEnabled = value;
                if (value == false) { this.FixGeometryToEdit = false; } // je zákaz editace = bez zaznamenání tvarů pro editaci, jinak se zaznamenají zbytečně hned na začátku
                this.NotifyPropertyChanged("FixGeometryIsEnabled");
            }
        }

        /// <summary>
        /// Starts as `Grid`; changing it through `SetPresentationMode` rebuilds the view only when
        /// one is already displayed.
        /// </summary>
        private PresentationMode OutMode { get; set; }

        /// <summary>
        /// Stav podle kterého se zobrazuji ikony geometrických prvků, jejichž kombinace generuje dotaz
        /// </summary>
        private FeedbackMode QueryOutputGraphicVisibility { get; set; }

        private string _ErrMessage;
        public string ErrMessage
        {
            get
            {
                return this._ErrMessage;
            }
            set
            {
                this._ErrMessage = value;
                this.NotifyPropertyChanged("ErrMessage");
            }
        }

        private bool _ErrMessageVisibility;
        public bool ErrMessageVisibility
        {
            get
            {
                return this._ErrMessageVisibility;
            }
            set
            {
                this._ErrMessageVisibility = value;
                this.NotifyPropertyChanged("ErrMessageVisibility");
            }
        }


        /// <summary>
        /// Set to null by `SetState` for the Default, Waiting, View and Error states, so nothing is
        /// displayed until a new view is assigned.
        /// </summary>
        private FrameworkElement _OutputPresenter;
        public FrameworkElement OutputPresenter
        {
            get
            {
                return this._OutputPresenter;
            }
            set
            {
                this._OutputPresenter = value;
                this.NotifyPropertyChanged("OutputPresenter");
            }
        }

        private bool _IsBusy;
        public bool IsBusy
        {
            get { return _IsBusy; }
            set
            {
                _IsBusy = value;
                base.NotifyPropertyChanged(@"IsBusy");
            }
        }

        /// <summary>
        /// True only until the first `SetState` call of any kind, Default included, which sets it
        /// false for good.
        /// </summary>
        private bool _BeforeFirstQuery = true;
        public bool BeforeFirstQuery
        {
            get
            {
                return this._BeforeFirstQuery;
            }
            set
            {
                this._BeforeFirstQuery = value;
                base.RaisePropertyChanged("BeforeFirstQuery");
            }
        }

        private bool _UseAliasesAndDomains = true;

        /// <summary>
        /// Global UseAliasesAndDomains switch in current presenter
        /// </summary>
        public bool UseAliasesAndDomains
        {
            get { return _UseAliasesAndDomains; }
            set
            {
                // Raises a change notification only when the value actually changes, and it does
                // not refresh the output on screen; sublayers pick up the new value on the next
                // `RefreshQueryOutput`.
                if (!Object.Equals(value, _UseAliasesAndDomains))
                {
                    _UseAliasesAndDomains = value;
                    NotifyPropertyChanged(() => UseAliasesAndDomains);
                }
            }
        }


        /// <summary>
        /// Defaults are a grid view, flash feedback for output items, and hidden query geometry.
        /// </summary>
        public QueryPresenterM()
        {
            this.OutMode = PresentationMode.Grid;

            this.FeedbackMode = Kernel.Query.FeedbackMode.Flash;
            this.QueryOutputGraphicVisibility = Kernel.Query.FeedbackMode.HideQueryGeometry;
        }


        /// <summary>
        /// `e` must be a `QueryManagerQueryEventArgs`, because the direct cast throws
        /// `InvalidCastException` for any other args type.
        /// </summary>
        public void ShowQueryOutput(QueryManager sender, QueryManagerEventArgs e)
        {
            this._MapQueryOutput = ((QueryManagerQueryEventArgs)e).MapQueryOutput;
            this.RefreshQueryOutput();
        }

        private void RefreshQueryOutput()
        {
            // No result means the Default state, which clears the view and hides the query
            // geometry.
            if (this._MapQueryOutput == null)
            {
                SetState(StateMode.Default);
            }
            else
            {
                if (_MapQueryOutput.ErrMessage != null)
                {
                    // Error state clears the view and sets `ErrMessageVisibility` true; the
                    // message text is assigned afterwards, so bindings see both changes.
                    SetState(StateMode.Error);
                    this.ErrMessage = _MapQueryOutput.ErrMessage;
                }
                else
                {
                    // The alias switch is copied into each sublayer before the view is built, so
                    // the new view binds with the current setting.
                    foreach (LayerQueryOutput loLayerOutput in _MapQueryOutput.LayersOutput)
                    {
                        foreach (SubLayerQueryOutput loSubLayer in loLayerOutput.SubLayersOutput)
                        {
                            loSubLayer.UseAliasesAndDomain = UseAliasesAndDomains;
                        }
                    }
                    SetState(StateMode.View);
                    this.ShowQueryOutput();
                    // Removing before adding keeps exactly one subscription when the same output
                    // object is refreshed again; removing a handler that was never attached does
                    // nothing in C#.
                    this._MapQueryOutput.OnFeedback -= QueryOutput_OnFeedback;
                    this._MapQueryOutput.OnFeedback += QueryOutput_OnFeedback;
                }
            }

            // Runs in every branch, so the query geometry is re-shown or hidden to match
            // `QueryOutputGraphicVisibility` even after an error or an empty result.
            this.ShowQueryGeometry();
        }

        private void ShowQueryOutput()
        {
            // A fresh view always starts with no geometry fixed for editing.
            this.FixGeometryToEdit = false;

            /* Vytvoření nového views */
            FrameworkElement loView = null;
            // There is no default case, so an `OutMode` value outside the three listed leaves
            // `loView` null and falls into the Default state below.
            switch (this.OutMode)
            {
                case PresentationMode.Form:
                    loView = new FormMapControl();
                    break;
                case PresentationMode.Grid:
                    loView = new GridMapControl();
                    break;
                case PresentationMode.SingleGrid:
                    loView = new SingleGridSubLayerControl();
                    break;
            }
            /* Zobrazení nového views */
            if (loView != null)
            {
                // `DataContext` is set to the output object, and `UpdateQueryOutputGeometry` later
                // reads it back from `OutputPresenter.DataContext`.
                loView.DataContext = _MapQueryOutput;
                this.OutputPresenter = loView;
                // This is a bit lame, because SuLayerSingleGridControl update itself only in SubLayers property change
                if (loView is SingleGridSubLayerControl)
                {
                    ((SingleGridSubLayerControl)loView).UpdateView();
                }
            }
            else
            {
                SetState(StateMode.Default);
            }
        }

        // reaguje na FeedbackMode.ShowQueryGeometry ale z druhé strany na tlačítko Show/Hide Geometry
        internal void ShowQueryGeometry()
        {
            this.ShowQueryGeometry(this.QueryOutputGraphicVisibility);
        }



        private void ShowQueryGeometry(FeedbackMode ShowGeometry)
        {
            // The show branch sends an event only when a result exists and its parameters are
            // `SpatialQueryParams`; for other queries nothing is raised, not even a hide.
            if (ShowGeometry == FeedbackMode.ShowQueryGeometry)
            {
                /* Vyobrazení Geometrie prostorového dotazu */
                if ((this._MapQueryOutput != null) && (this._MapQueryOutput.QueryParameters is SpatialQueryParams))
                {
                    SpatialQueryParams loSpatialQueryParams = ((SpatialQueryParams)this._MapQueryOutput.QueryParameters);
                    if (this.OnFeedback != null)
                    {
                        ParametersFeedbackArgs fea = new ParametersFeedbackArgs();
                        fea.FeedbackMode = FeedbackMode.ShowQueryGeometry;
                        fea.Graphics = new List<FeedbackGraphic>();
                        // Each query geometry becomes one `FeedbackGraphic` with a fixed map tip;
                        // an empty geometry list still raises the event with an empty graphics
                        // list.
                        foreach (Geometry loGeometry in loSpatialQueryParams.GeometryList)
                        {
                            FeedbackGraphic oFG = new FeedbackGraphic(loGeometry, 0);
                            oFG.MapTip = new TextBlock() { Text = "prvek použitý pro dotaz" };
                            fea.Graphics.Add(oFG);
                        }
                        this.OnFeedback(this, fea);
                    }
                }
            }
            else
            {
                /* Skrytí Geometrie */
                ParametersFeedbackArgs fea = new ParametersFeedbackArgs();
                // Hiding needs no result, so it is raised even before the first query.
                fea.FeedbackMode = FeedbackMode.HideQueryGeometry;
                if (this.OnFeedback != null)
                {
                    this.OnFeedback(this, fea);
                }
            }

        }

        private void UpdateQueryOutputGeometry(MapQueryOutput NewOutput)
        {
            // Expects a view to be shown (`OutputPresenter` not null); if its `DataContext` is not
            // a `MapQueryOutput`, the new geometry is ignored, otherwise it is merged into that
            // existing output object rather than replacing it.
            if (this.OutputPresenter.DataContext is MapQueryOutput)
            {
                MapQueryOutput loMapQueryOutput = (MapQueryOutput)this.OutputPresenter.DataContext;
                loMapQueryOutput.UpdateGeometry(NewOutput);

            }
        }


        // Rozhozeno hned na dvě metody, ovšem je to v pořádku
        // Tahle reaguje na OIDQueryStart, ale to je reakce na QueryManager, která reaguje na SpatialQueryParams tedy z mapové záležitosti, kdyžtak by to šlo změnit i tady
        public void WaitForQueryOutput(QueryManager sender, QueryManagerEventArgs e)
        {
            // Waiting clears the shown view and hides the query geometry, unlike `OIDQueryStart`,
            // which keeps the view.
            SetState(StateMode.Waiting);
        }

        // a druhá reaguje na Feedback do rozhraní, v podstatě to samé jako předchozí
        public void OIDQueryStart(QueryManager sender, QueryManagerEventArgs e)
        {
            // Only sets `IsBusy` and hides the error; the current view and geometry stay in place
            // for the later geometry update.
            SetState(StateMode.OIDQueryStart);
        }

        /// <summary>
        /// Dokončení dotazu na OID
        /// </summary>
        public void OIDQueryCompleted(QueryManager sender, QueryManagerEventArgs e)
        {
            // State is reset before the merge; `e` must be a `QueryManagerQueryEventArgs` for the
            // cast to succeed.
            SetState(StateMode.OIDQueryCompleted);
            this.UpdateQueryOutputGeometry(((QueryManagerQueryEventArgs)e).MapQueryOutput);
        }

        internal enum StateMode
        {
            Default,

            Waiting,

            View,

            Error,

            OIDQueryStart,

            OIDQueryCompleted

        }


        /// <summary>
        /// The two OID states only adjust flags. Every other state first drops the view and hides
        /// the geometry, then sets flags. For example, Error gives a null presenter, one hide
        /// event, an error flag set to true and a busy flag set to false.
        /// </summary>
        internal void SetState(StateMode State)
        {
            this.BeforeFirstQuery = false;

            switch (State)
            {
                case StateMode.OIDQueryStart:
                    this.ErrMessageVisibility = false;
                    this.IsBusy = true;

                    break;
                case StateMode.OIDQueryCompleted:
                    this.ErrMessageVisibility = false;
                    this.IsBusy = false;
                    break;
                default:

                    this.OutputPresenter = null;
                    this.ShowQueryGeometry(FeedbackMode.HideQueryGeometry); // skryje geometrii dotazu, je možná kdyby v OIDQueryStart.

                    switch (State)
                    {
                        case StateMode.Default:
                            this.ErrMessageVisibility = false;
                            this.IsBusy = false;
                            break;
                        case StateMode.Waiting:
                            this.ErrMessageVisibility = false;
                            this.IsBusy = true;
                            break;
                        case StateMode.View:
                            this.ErrMessageVisibility = false;
                            this.IsBusy = false;
                            break;
                        case StateMode.Error:
                            this.ErrMessageVisibility = true;
                            this.IsBusy = false;
                            break;
                    }
                    break;
            }
        }

        /// <summary>
        /// Set FeedbackMode at construction time
        /// </summary>
        internal void SetFeedbackMode(FeedbackMode Mode)
        {
            this.FeedbackMode = Mode;
        }

        /// <summary>
        /// Same mode returns at once. Otherwise the mode is stored, and if a view is shown it is
        /// rebuilt, so Grid to Form swaps in a `FormMapControl` bound to the same result. With no
        /// view shown, the new mode applies to the next result.
        /// </summary>
        internal void SetPresentationMode(PresentationMode Mode)
        {
            if (Mode == this.OutMode) { return; }

            this.OutMode = Mode;
            if (this.OutputPresenter != null)
            {
                ShowQueryOutput();
            }
        }

        /// <summary>
        /// Applies the new visibility immediately by re-raising show or hide for the current
        /// result.
        /// </summary>
        internal void SetQueryOutputGraphicVisibility(FeedbackMode Mode)
        {
            this.QueryOutputGraphicVisibility = Mode;
            ShowQueryGeometry();
        }

        // Tohle volá QueryManager v okamžiku přijetí OID query
        public void QueryManager_OnOIDQueryCompleted(QueryManager sender, QueryManagerEventArgs e)
        {
            // Forwards the query manager's args unchanged, with this presenter as sender.
            if (this.OnOIDQueryCompleted != null) { this.OnOIDQueryCompleted(this, e); }
        }


        private void QueryOutput_OnFeedback(Map.Query.MapQueryOutput sender, Map.Query.QueryOutputFeedbackArgs e)
        {
            if (this.OnFeedback != null)
            {
                // Output feedback is wrapped together with this presenter's `FeedbackMode`, so
                // listeners know how to present it.
                OutputFeedbackArgs ofa = new OutputFeedbackArgs();
                ofa.FeedbackMode = this.FeedbackMode;
                ofa.QueryOutputFeedbackArgs = e;
                this.OnFeedback(this, ofa);
            }
        }

        private void SetWorkingStatus(bool Working)
        {
            // Sets only the busy flag, without touching the view, geometry or error state the way
            // `SetState` does.
            this.IsBusy = Working;
        }


    }
}
