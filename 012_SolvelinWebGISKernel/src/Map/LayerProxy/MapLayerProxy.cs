/*
 * Wraps an ArcGIS Layer as a bindable item for the TOC panel, reading its visibility, opacity and
 * spatial reference straight from the layer and raising change notifications for the rest of its
 * display state. The constructor stores the layer, keeps its starting visibility in
 * DefaultVisibility and hides it. Initialize hands the layer to a LayerInitializer whose callback,
 * Layer_Initialized, either marks success, lets the subclass fill its TOC properties and raises
 * OnLayerInitialized, or builds a Czech error summary and details and raises
 * OnLayerInitializationFailed. Zoom, Delete and Select do no work here and only forward to the
 * handlers in MapLayerHandlerDef, which must be assigned before they are called.
 */
using System;
using System.Linq.Expressions;
using System.Text;
using System.Net;
using System.Security;
using System.Windows.Input;
using System.Windows.Shapes;
using Solvelin.WebGIS.Kernel.General;
using Solvelin.WebGIS.Kernel.Interfaces;
using Solvelin.WebGIS.Kernel.Map.Legend;
using Solvelin.WPFTools;
using Solvelin.WPFTools.Commands;
using ESRI.ArcGIS.Client;

namespace Solvelin.WebGIS.Kernel.Map.LayerProxy
{
    /// <summary>
    /// Základní třída, reprezentující MapLayerProxyón vyuívaný v TOC panelu
    /// </summary>
    public abstract class MapLayerProxy : ViewModelBase, IMapLayerProxy, IDisposable
    {
        /// <summary>
        /// Událost je volána při inicializaci vrstvy
        /// </summary>
        public event MapLayerProxyEventHandler OnLayerInitialized;

        /// <summary>
        /// Událost je volána při nepodařené inicializaci vrstvy
        /// </summary>
        public event MapLayerProxyEventHandler OnLayerInitializationFailed;

        /// <summary>
        /// Událost je volána při změně viditelnost vrstvy
        /// </summary>
        public event MapLayerProxyEventHandler OnLayerVisibilityChanged;

        /// <summary>
        /// Definice handlerů pro nastavení chování proxy vrstvy
        /// </summary>
        public MapProxyLayerHandlerDef MapLayerHandlerDef { get; internal set; }

        /// <summary>
        /// Vrstva, kterou tato MapProxyVrstva spravuje
        /// </summary>
        public Layer Layer { get; private set; }

        /// <summary>
        /// Název vrstvy
        /// </summary>
        public string LayerName
        {
            get { return _LayerName; }

            set
            {
                _LayerName = value;
                NotifyPropertyChanged("LayerName");
            }
        }

        private string _LayerName;
        /// <summary>
        /// Kontrolní url, která slouží k detekci aktualizace konfigurace mapové služby
        /// </summary>
        public string CheckUrl
        {
            get { return _CheckUrl; }
            set
            {
                _CheckUrl = value;
                // This setter uses the lambda overload of NotifyPropertyChanged where the other
                // setters pass the name as a string, so renaming CheckUrl keeps the notified name
                // in step.
                NotifyPropertyChanged(() => CheckUrl);
            }
        }
        private string _CheckUrl;
        /// <summary>
        /// Popis chyby při inicializaci vrstvy
        /// </summary>
        public string InitializationFailureDescription
        {
            get { return _InitializationFailureDescription; }
            set
            {
                _InitializationFailureDescription = value;
                RaisePropertyChanged("InitializationFailureDescription");
            }
        }
        private string _InitializationFailureDescription;
        /// <summary>
        /// Podrobný popis chyby při inicializaci vrstvy
        /// </summary>
        public string InitializationFailureDescriptionDetails
        {
            get
            {
                return _InitializationFailureDescriptionDetails;
            }
            set
            {
                _InitializationFailureDescriptionDetails = value;
                NotifyPropertyChanged("InitializationFailureDescriptionDetails");
            }
        }
        private string _InitializationFailureDescriptionDetails;
        /// <summary>
        /// Viditelnost vrstvy, převzatá z vrstvy, kterou tato proxy spravuje
        /// </summary>
        public bool Visibility
        {
            get
            {
                // Reads through to the managed layer, so it needs Layer to be set; a proxy built
                // with a null layer has none.
                return Layer.Visible;
            }
            set
            {
                // Subclasses can refuse the change through SetLayerVisibilityEnabled; then
                // Layer.Visible and OnLayerVisibilityChanged are left alone, yet PropertyChanged
                // below still fires, so a bound checkbox re-reads the getter and shows the layer's
                // real state again.
                if (SetLayerVisibilityEnabled())
                {
                    Layer.Visible = value;
                    NotifyVisibilityChanged();
                }
                NotifyPropertyChanged("Visibility");
            }
        }
        /// <summary>
        /// Viditelnost vrstvy v závislosti na měřítku
        /// </summary>
        public bool IsScaleVisible
        {
            get { return _IsScaleVisible; }
            set
            {
                _IsScaleVisible = value;
                NotifyPropertyChanged("IsScaleVisible");
            }
        }
        /// <summary>
        /// Starts true and the base CheckScaleVisiblity only ever sets it back to true; any
        /// scale-dependent value has to come from an override.
        /// </summary>
        private bool _IsScaleVisible = true;
        /// <summary>
        /// Defaultní viditelnost
        /// </summary>
        public bool DefaultVisibility { get; set; }
        /// <summary>
        /// Je vrstva inicializována
        /// </summary>
        public bool Initialized
        {
            get { return _Initialized; }

            set
            {
                _Initialized = value;
                NotifyPropertyChanged("Initialized");
            }
        }
        private bool _Initialized;
        /// <summary>
        /// Průhlednost vrstvy, převzatá z vrstvy, kterou tato proxy spravuje
        /// </summary>
        public double Opacity
        {
            // Rounded to two decimals for display, e.g. a layer opacity of 0.456 reads as 0.46,
            // while the setter writes the given value unrounded.
            get { return Math.Round(Layer.Opacity, 2); }

            set
            {
                Layer.Opacity = value;
                NotifyPropertyChanged("Opacity");
            }
        }
        /// <summary>
        /// Je proxy vrstvy vybraná v TOC panelu
        /// </summary>
        public bool IsSelected
        {
            get { return _IsSelected; }

            set
            {
                _IsSelected = value;
                NotifyPropertyChanged("IsSelected");
            }
        }
        private bool _IsSelected;
        /// <summary>
        /// Je vrstva editována
        /// </summary>
        public bool IsEdited
        {
            get { return _IsEdited; }

            set
            {
                _IsEdited = value;
                NotifyPropertyChanged("IsEdited");
            }
        }
        private bool _IsEdited;
        /// <summary>
        /// Změna popisku proxy vrstvy
        /// </summary>
        public bool EditNameMode
        {
            get { return _EditNameMode; }

            set
            {
                _EditNameMode = value;
                NotifyPropertyChanged("EditNameMode");
            }
        }
        private bool _EditNameMode;
        /// <summary>
        /// Náhled tvaru vrstvy
        /// </summary>
        public Shape ShapePreview
        {
            get { return _ShapePreview; }

            set
            {
                _ShapePreview = value;
                NotifyPropertyChanged("ShapePreview");
            }
        }
        private Shape _ShapePreview;
        /// <summary>
        /// Zobrazit podvrstvy (platí pouze pro mapové služby)
        /// </summary>
        public bool DefaultShowSubLayers
        {
            get
            {
                return _DefaultShowSubLayers;
            }
            // Unlike ShowSubLayers, this setter raises no change notification, so bindings are not
            // updated when it changes.
            set
            {
                _DefaultShowSubLayers = value;
            }
        }
        private bool _DefaultShowSubLayers = true;
        /// <summary>
        /// Zobrazit podvrstvy
        /// </summary>
        public bool ShowSubLayers
        {
            get { return _ShowSubLayers; }
            set
            {
                _ShowSubLayers = value;
                NotifyPropertyChanged("ShowSubLayers");
            }
        }
        private bool _ShowSubLayers;
        /// <summary>
        /// Zobrazit legendu
        /// </summary>
        public bool ShowLegend
        {
            get { return _ShowLegend; }
            set
            {
                _ShowLegend = value;
                NotifyPropertyChanged("ShowLegend");
            }
        }
        private bool _ShowLegend = true;
        /// <summary>
        /// Aktivace výběru legendy
        /// </summary>
        public bool LegendEnabled
        {
            get { return _LegendEnabled; }
            // No change notification is raised here either.
            set { _LegendEnabled = value; }
        }
        private bool _LegendEnabled;
        /// <summary>
        /// Je aktivní filtrování viditelnosti vrstev
        /// </summary>
        public bool FilterDriverVisibility
        {
            get { return _FilterDriverVisibility; }
            set
            {
                _FilterDriverVisibility = value;
                NotifyPropertyChanged("FilterDriverVisibility");
            }
        }
        private bool _FilterDriverVisibility;
        /// <summary>
        /// Vypne přehození pozice v TOC panelu na nejvyšší pozici (využívá se při naplnění evemtviewer)
        /// </summary>
        public bool SuppressChangeTocPosition { get { return _SuppressChangeTocPosition; } set { _SuppressChangeTocPosition = value; NotifyPropertyChanged("SuppressChangeTocPosition"); } }
        private bool _SuppressChangeTocPosition;
        /// <summary>
        /// Instance MetadataUnit.
        /// </summary>
        public MetadataUnit Metadata { get { return _Metadata; } set { _Metadata = value; NotifyPropertyChanged("Metadata"); } }

        private MetadataUnit _Metadata;
        /// <summary>
        /// Instance CopyrightUnit.
        /// </summary>
        public CopyrightUnit Copyright { get { return _Copyright; } set { _Copyright = value; NotifyPropertyChanged("Copyright"); } }

        private CopyrightUnit _Copyright = new CopyrightUnit();
        /// <summary>
        /// Instance LayerLegendUnit.
        /// </summary>
        public LayerLegendUnit LegendDef { get { return _LegendDef; } set { _LegendDef = value; NotifyPropertyChanged("LegendDef"); } }

        private LayerLegendUnit _LegendDef = new LayerLegendUnit();
        /// <summary>
        /// Prostorový referenční systém převzaný z Layeru
        /// </summary>
        public ESRI.ArcGIS.Client.Geometry.SpatialReference SpatialReference
        {
            get { return Layer.SpatialReference; }
        }
        /// <summary>
        /// Stav iniciallizace
        /// </summary>
        public MapLayerProxyInitState InitState
        {
            get { return _InitState; }

            // Private setter: code outside the class changes the state through
            // SetInitializationState.
            private set
            {
                _InitState = value;
                NotifyPropertyChanged("InitState");
            }
        }

        private MapLayerProxyInitState _InitState;
        /// <summary>
        /// Pokud true, proxy vrstva bude odstraněna před uložení aktuální konfigurace
        /// </summary>
        public bool ExcludeFromProject { get; set; }

        /// <summary>
        /// Příkaz pro zobrazení detailů chyby inicializace vrstvy - MouseButtonHandler
        /// </summary>
        public RelayCommand<EventArgs> MouseButtonHandlerCommand { get; set; }

        private void MouseButtonHandler(EventArgs Param)
        {
            // Shows the initialization failure details of this proxy, i.e. the two description
            // properties filled by ResolveInitFailure.
            StaticMembers.CustomMessageManager.ShowLayerInitDetails(this);
        }

        private bool MouseButtonHandlerCanExecute(object Param)
        {
            return true;
        }

        /// <summary>
        /// Change event příkazu MapLayerProxyDefaultCommand, který implementuje defaultní příkazy (LayerDelete, LayerZoom)
        /// </summary>
        public ICommand MapLayerProxyDefaultCommand { get; set; }

        private void MapLayerProxyDefault(object Param)
        {
            // The command parameter is matched by its string form, case-sensitively, against
            // "Zoom" and "Delete"; any other text does nothing, and the parameter must be non-null
            // for ToString to be called.
            switch (Param.ToString())
            {
                case "Zoom":
                    Zoom();
                    break;
                case "Delete":
                    Delete();
                    break;
            }
        }

        private bool MapLayerProxyDefaultCanExecute(object Param)
        {
            return true;
        }

        private LayerInitializer _LayerInitializer;

        private bool disposed = false;

        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="Layer">mapová služba</param>
        internal MapLayerProxy(Layer Layer)
        {
            // With a null layer neither the commands nor Layer are assigned, so the members that
            // read Layer cannot be used on such a proxy.
            if (Layer != null)
            {
                MouseButtonHandlerCommand = new RelayCommand<EventArgs>(MouseButtonHandler, MouseButtonHandlerCanExecute);

                MapLayerProxyDefaultCommand = new GeneralCommand(MapLayerProxyDefault, MapLayerProxyDefaultCanExecute);

                this.Layer = Layer;

                // The layer's configured visibility is kept in DefaultVisibility before the layer
                // is hidden, so the original value survives the hiding.
                DefaultVisibility = Layer.Visible;
                Layer.Visible = false;
            }
        }

        /// <summary>
        /// Called only from Layer_Initialized on the success path, after InitState and Initialized
        /// are already set.
        /// </summary>
        internal abstract void InitializeTocProperties();

        internal void RefreshLayer(Layer cLayer)
        {
            // Swaps the managed layer only: it does not re-read visibility into DefaultVisibility,
            // hide the layer, restart initialization or raise any notification.
            Layer = cLayer;
        }

        internal virtual void CheckScaleVisiblity(double CurrentScale)
        {
            IsScaleVisible = true;
        }

        public void Initialize()
        {
            // An already initialized layer is skipped entirely, so InitState stays as it was and
            // neither initialization event is raised for it.
            if (Layer.IsInitialized == false)
            {
                InitState = MapLayerProxyInitState.Initialization;
                // The initializer is kept in a field for the life of the proxy, with
                // Layer_Initialized as its completion callback and ResolveInitFailure as a second
                // callback.
                _LayerInitializer = new LayerInitializer(Layer, Layer_Initialized, ResolveInitFailure);
                _LayerInitializer.InitializeLayer();
            }
        }

        internal void NotifyInitializationComplete()
        {
            if (OnLayerInitialized != null)
            {
                // Sender is the proxy itself; listeners get empty EventArgs and read the outcome
                // from the proxy's properties.
                OnLayerInitialized(this, new EventArgs());
            }
        }

        internal void NotifyInitializationFailed()
        {
            if (OnLayerInitializationFailed != null)
            {
                OnLayerInitializationFailed(this, new EventArgs());
            }
        }

        /// <summary>
        /// Popis chyby při neúspěšné iniciallizaci vrstvy
        /// </summary>
        private void ResolveInitFailure()
        {
            // Does nothing when the layer reports no failure; otherwise the first matching branch
            // picks the summary, with the specific exception types tested before the name-based
            // ESRI check and the catch-all.
            if (Layer.InitializationFailure != null)
            {
                StringBuilder SB = new StringBuilder();
                // The three branches for security, unsupported and web failures add the
                // subclass-specific text through AppendSpec but do not set the details, which
                // leaves room for the certificate hint below.
                if (Layer.InitializationFailure is SecurityException)
                {
                    SB.Append("Mapovou službu se nepodařilo inicializovat z důvodu bezpečnostní vyjímky.");
                    AppendSpec(SB);
                }
                else if (Layer.InitializationFailure is NotSupportedException)
                {
                    SB.Append("Požadovaný typ mapové služby není podporován.");
                    AppendSpec(SB);
                }
                else if (Layer.InitializationFailure is WebException)
                {
                    SB.Append("Pravděpodobně došlo k chybě v připojení k internetu.");
                    AppendSpec(SB);
                }
                else if (Layer.InitializationFailure.GetType().ToString().Equals("ESRI.ArcGIS.Client.serviceerror", StringComparison.InvariantCultureIgnoreCase))
                {
                    SB.Append("Mapovou službu se nepodařilo inicializovat.");
                    InitializationFailureDescriptionDetails = string.Format("{0}\n{1}\n{2}", Layer.InitializationFailure.GetType(), Layer.InitializationFailure.Message, Layer.InitializationFailure.InnerException);
                }
                else
                {
                    SB.Append("Mapovou službu se nepodařilo inicializovat. Ověřte prosím platnost odkazu (URL).");
                    InitializationFailureDescriptionDetails = string.Format("{0}\n{1}\n{2}", Layer.InitializationFailure.GetType(), Layer.InitializationFailure.Message, Layer.InitializationFailure.InnerException);
                }

                InitializationFailureDescription = SB.ToString();

                // Fallback details for any branch that left them blank, e.g. a WebException with
                // no specific text gives the connection summary plus this certificate hint, unless
                // details were already set before.
                if (string.IsNullOrWhiteSpace(InitializationFailureDescriptionDetails))
                {
                    InitializationFailureDescriptionDetails = "Je možné, že aktuální prohlížeč nepodporuje bezpečnostní certifikát mapové služby. Pokud přejdete na stránku mapové služby, můžete certifikát přijmout. Poté obnovte tuto aplikaci.";
                }
            }
        }

        /// <summary>
        /// Adds the subclass text on a new line only when it is not blank, so with the default
        /// empty override the summary stays a single sentence.
        /// </summary>
        private void AppendSpec(StringBuilder cSB)
        {
            string InitializationFailureDescriptionSpec = GetSpecificInitializationFailureDescription();
            if (!string.IsNullOrWhiteSpace(InitializationFailureDescriptionSpec))
            {
                cSB.Append(string.Format("\n{0}", InitializationFailureDescriptionSpec));
            }
        }

        private void Layer_Initialized()
        {
            // Success or failure is decided from Layer.InitializationFailure alone, not from any
            // argument passed in by the initializer.
            if (Layer.InitializationFailure == null)
            {
                InitState = MapLayerProxyInitState.Initialized;
                Initialized = true;
                //Abych mohl najdřív zjistit v ws certifikační problémy tak tuto metodu presunu až sem
                InitializeTocProperties();
                // The event is raised last, so its handlers see InitState, Initialized and the TOC
                // properties already set.
                NotifyInitializationComplete();
            }
            else
            {
                // On failure Initialized stays false, and the descriptions are built before the
                // event so its handlers can read them.
                InitState = MapLayerProxyInitState.InitFailed;
                ResolveInitFailure();
                NotifyInitializationFailed();
            }
        }

        /// <summary>
        /// Empty hook for subclasses; nothing in this class calls it.
        /// </summary>
        internal virtual void PostInitialization()
        {

        }

        /// <summary>
        /// Sets the state without raising either initialization event, though InitState still
        /// notifies its own change.
        /// </summary>
        public void SetInitializationState(MapLayerProxyInitState cInitState)
        {
            InitState = cInitState;
        }

        private void NotifyVisibilityChanged()
        {
            if (OnLayerVisibilityChanged != null)
            {
                OnLayerVisibilityChanged(this, new EventArgs());
            }
        }

        /// <summary>
        /// Nastavuje měřítko mapy podle rozsahu vrstvy
        /// </summary>
        public void Zoom()
        {
            // Needs MapLayerHandlerDef to be assigned; the zoom itself is left to the OnPreZoom
            // handler, and without one nothing happens.
            if (MapLayerHandlerDef.OnPreZoom != null)
            {
                MapLayerHandlerDef.OnPreZoom(this);
            }
        }

        public void Delete()
        {
            // Removal is done only by the OnPreDelete handler; the base class neither removes the
            // layer nor disposes the proxy.
            if (MapLayerHandlerDef.OnPreDelete != null)
            {
                MapLayerHandlerDef.OnPreDelete(this);
            }
        }

        /// <summary>
        /// Obarví proxy vrstvu v TOC panelu šedě
        /// </summary>
        public void Select()
        {
            // Any highlighting in the TOC is left to the OnPreSelect handler; this method does not
            // set IsSelected.
            if (MapLayerHandlerDef.OnPreSelect != null)
            {
                MapLayerHandlerDef.OnPreSelect(this);
            }
        }

        /// <summary>
        /// Default allows every visibility change; overrides returning false make the Visibility
        /// setter only re-notify.
        /// </summary>
        protected virtual bool SetLayerVisibilityEnabled() { return true; }

        /// <summary>
        /// Default empty text makes AppendSpec add nothing to the summary.
        /// </summary>
        protected virtual string GetSpecificInitializationFailureDescription() { return string.Empty; }

        public void Dispose()
        {
            // Runs the overridable cleanup once and then tells the garbage collector to skip
            // finalization for this object.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // Repeated Dispose calls return here; the base cleanup only sets the flag, so
            // subclasses add their own release of resources in an override.
            if (disposed)
                return;

            disposed = true;
        }
    }
}
