/*
 * Shows a copy of a source map inside an exchangeable template view for one printable sheet.
 * SetLayoutTemplate builds the template's view-model, view and optional form from a definition,
 * places the view in a Border container and creates a new MapTemplateUC that starts at the source
 * map's extent. Nothing is drawn until that control first reports a non-zero size. Then its pixel
 * size is stored, the layout is marked initialized, RefreshContent runs and OnInicialized is
 * raised. RefreshContent picks the extent by ScaleMode and copies the visible source layers that
 * have no initialization failure, while the control's progress reports drive IsBusy and
 * ProgressMessage.
 */
using System;
using System.Collections.Generic;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;

using ESRI.ArcGIS.Client;
using ESRI.ArcGIS.Client.Tasks;
using ESRI.ArcGIS.Client.Geometry;

using Solvelin.WebGIS.Kernel.Map.Layers;
using Solvelin.WebGIS.Kernel.Map;

using Solvelin.WebGIS.Presentation.PresentationSupport;
using Solvelin.WebGIS.Presentation.ImageSupport.MapImages;
using Solvelin.AppModules.Interfaces;

using Solvelin.WebGIS.Presentation.MapProxyExtensions;
using System.ComponentModel;

using Solvelin.WebGIS.Presentation.Support;
using Solvelin.WebGIS.Presentation.UC;
namespace Solvelin.WebGIS.Presentation.Layouts
{
    /// <summary>
    /// Obsahuje prezentacni slou doru o dane velikosti a definovane sablone
    /// </summary>
    public class Layout : Solvelin.WPFTools.ViewModelBase, ILayout,IDisposable
    {
        public event EventHandler OnFinish;
        /// <summary>
        /// Raised once per template build, after the map control's first non-zero size has been
        /// stored and RefreshContent has run.
        /// </summary>
        public event EventHandler OnInicialized;
        #region properties

        bool _Initialized;
        bool _IsBusy;
        string _ProgressMessage;
        string _Message;

        Solvelin.WebGIS.Kernel.Map.MapProxy _Map;
        IPageInfo _PageInfo;
        string _LayoutID;
        /// <summary>
        /// Starts at -1, so the first SetLayoutTemplate call with any template ID other than -1
        /// builds the template; later calls with an equal ID do nothing unless forced.
        /// </summary>
        int _LayoutTemplateID = -1;

        INotifyPropertyChanged _LayoutTemplate;
        FrameworkElement _LayoutTemplateView;
        FrameworkElement _LayoutTemplateForm;
        /// <summary>
        /// Nazev ulohy
        /// </summary>
        #region Name
        public string Name
        {
            // Name has no field of its own: it reads and writes LayoutID, so a change raises the
            // LayoutID notification and none for Name.
            get { return LayoutID; }
            set { LayoutID = value; }
        }
        #endregion Name

        #region ViewModel
        /// <summary>
        /// view-model
        /// </summary>
        public INotifyPropertyChanged ViewModel
        {
            // ViewModel, View and Form are read-only aliases of LayoutTemplate, LayoutTemplateView
            // and LayoutTemplateForm; change notifications are raised only under the aliased
            // property names, never under these.
            get { return LayoutTemplate; }
        }
        #endregion ViewModel

        /// <summary>
        /// view
        /// </summary>
        #region View
        public FrameworkElement View
        {
            get { return LayoutTemplateView; }
        }
        #endregion View

        #region Form
        /// <summary>
        /// form
        /// </summary>
        public FrameworkElement Form
        {
            get { return LayoutTemplateForm; }
        }
        #endregion Form

        /// <summary>
        /// indikuje, zda je sablona uz incializovana
        /// </summary>
        #region Initialized
        public bool Initialized
        {
            get { return _Initialized; }
            set { _Initialized = value;
            NotifyPropertyChanged("Initialized");
            }

        }
        #endregion Initialized

        /// <summary>
        /// indikuje, zje sablona zaneprazdnena
        /// </summary>
        #region IsBusy
        public bool IsBusy
        {
            get { return _IsBusy; }
            set { _IsBusy = value;
            NotifyPropertyChanged("IsBusy");
            }
        }
        #endregion IsBusy

        /// <summary>
        /// zprava na vodici stavovy lisite v hornim pravem rohu (poud je ), pokud nenni priradna da in indikuje stav sablony
        /// </summary>
        #region ProgressMessage
        public string ProgressMessage
        {
            get { return _ProgressMessage; }
            set { _ProgressMessage = value;
            NotifyPropertyChanged("ProgressMessage");
            }
        }
        #endregion ProgressMessage


        #region Message
        public string Message
        {
            get { return _Message; }
            set { _Message = value;
            NotifyPropertyChanged("Message");
            }
        }
        #endregion Message





        /// <summary>
        /// mapa nad kterou je priradna sablona
        /// </summary>
        #region Map
        public Solvelin.WebGIS.Kernel.Map.MapProxy Map
        {
            get { return _Map; }
            // Set only by the constructor and by ResetMap, which clears it when the source map is
            // removed.
            private set {
            _Map = value;
            NotifyPropertyChanged("Map");
            }
        }
        #endregion Map

        /// <summary>
        /// informace o stranke, sirce a velikosti, pokud se zmena vola prepocet rozmeru sablony
        /// </summary>
        #region PageInfo
        public IPageInfo PageInfo
        {
            get { return _PageInfo; }
            // Assigning PageInfo recomputes Width and Height in pixels through SetSizes before
            // PageInfo itself is notified, so a binding reacting to PageInfo already sees the new
            // size.
            set { _PageInfo = value;
            SetSizes();
            NotifyPropertyChanged("PageInfo");
            }
        }
        #endregion PageInfo

        /// <summary>
        /// identifikator popisku
        /// </summary>
        #region LayoutID
        public string LayoutID
        {
            get { return _LayoutID; }
            set { _LayoutID = value;
            NotifyPropertyChanged("LayoutID");
            }
        }
        #endregion LayoutID


        /// <summary>
        /// identifikator sablony
        /// </summary>
        #region LayoutTemplateID
        public int LayoutTemplateID
        {
            get { return _LayoutTemplateID; }
            set { _LayoutTemplateID = value;
            NotifyPropertyChanged("LayoutTemplateID");
            }
        }
        #endregion LayoutTemplateID

        /// <summary>
        /// viewmodel sablony
        /// </summary>
        #region LayoutTemplate
        public INotifyPropertyChanged LayoutTemplate
        {
            get { return _LayoutTemplate; }
            set { _LayoutTemplate = value;
            NotifyPropertyChanged("LayoutTemplate");
            }
        }
        #endregion LayoutTemplate

        /// <summary>
        /// view sablony
        /// </summary>
        #region LayoutTemplateView
        public FrameworkElement LayoutTemplateView
        {
            get { return _LayoutTemplateView; }
            set { _LayoutTemplateView = value;
            NotifyPropertyChanged("LayoutTemplateView");
            }
        }
        #endregion LayoutTemplateView

        /// <summary>
        /// form sablony
        /// </summary>
        #region LayoutTemplateForm
        public FrameworkElement LayoutTemplateForm
        {
            get { return _LayoutTemplateForm; }
            set { _LayoutTemplateForm = value;
            NotifyPropertyChanged("LayoutTemplateForm");
            }
        }
        #endregion LayoutTemplateForm




        /// <summary>
        /// odkaz na obsah sablony
        /// </summary>
        #region LayoutTemplateContainer
        public Border LayoutTemplateContainer { get; set; }
            #endregion LayoutTemplateContainer


        /// <summary>
        /// indikuje, zda lze menit uchopeni polohy obsahu mapy v sablone
        /// </summary>
        #region IsLocked
        bool _IsLocked = true;
        /// <summary>
        /// Starts locked; the only change in this class is the toggle done by ChangeLock when the
        /// button command receives ChangeLock.
        /// </summary>
        public bool IsLocked
        {
            get { return _IsLocked; }
            set { _IsLocked = value;
            NotifyPropertyChanged("IsLocked");
            }
        }

        #endregion IsLocked

        /// <summary>
        /// vizalizace den parametru sablony
        /// </summary>
        #region MapTemplate
        public MapTemplateUC MapTemplate { get; private set; }
        #endregion MapTemplate

        /// <summary>
        /// sifka mapy
        /// </summary>
        #region MapWidth
        public int MapWidth { get; private set; }
        #endregion MapWidth

        /// <summary>
        /// vyska mapy
        /// </summary>
        #region MapHeight
        public int MapHeight { get; private set; }
        #endregion MapHeight

        /// <summary>
        /// sifka sablony
        /// </summary>
        #region Width
        int _Width;
        /// <summary>
        /// Sheet width in pixels, written only by SetSizes from PageInfo.Width.
        /// </summary>
        public int Width
        {
            get { return _Width; }
            private set { _Width = value;
            NotifyPropertyChanged("Width");
            }
        }
        #endregion Width

        /// <summary>
        /// vyska sablony
        /// </summary>
        #region Height
        int _Height;
        public int Height
        {
            get { return _Height; }
            private set { _Height = value;
            NotifyPropertyChanged("Height");
            }
        }
        #endregion Height

        /// <summary>
        /// jak se ma urcit zobrazene meritko mapy, bud puvodni z mapy (mohou se zkraceny okraje) ci uzivatelem urcene
        /// </summary>
        #region ScaleMode
        public ScaleMode ScaleMode { get; set; }
        #endregion ScaleMode

        /// <summary>
        /// meritko v mape prizadane uzivatelem (meritko = 1:N)
        /// </summary>
        #region UserScale
        public double UserScale { get; set; }
        #endregion UserScale

        /// <summary>
        /// odkaz na mapove tiled (dladice) ktere jsou pripraveny pro vizalizaci
        /// </summary>
        #region MapImages
        List<MapImage> MapImages { get; set; }
        #endregion MapImages

        #region ButtonClickCommand
        /// <summary>
        /// Tlacitko
        /// </summary>
        public System.Windows.Input.ICommand ButtonClickCommand { get; set; }

        /// <summary>
        /// Tlacitko - metoda
        /// </summary>
        /// <param name="Param"></param>
        private void ButtonClick(object Param)
        {
            // Dispatches on the parameter's text; only ChangeLock is handled and any other value
            // is ignored.
            switch (Param.ToString())
            {
                case "ChangeLock":
                    ChangeLock();
                    break;
            }
        }

        /// <summary>
        /// Tlacitko nelze provest - metoda
        /// </summary>
        /// <param name="Param"></param>
        /// <returns></returns>
        private bool ButtonClickCanExecute(object Param)
        {
            // The command is always executable, so it never disables its button.
            return true;
        }
        #endregion ButtonClickCommand

        #endregion properties
        /// <summary>
        /// Inicializace objektu
        /// </summary>
        /// <param name="LayoutID"></param>
        /// <param name="Map"></param>
        /// <param name="ScreenResolution"></param>
        public Layout(string LayoutID, MapProxy Map, int ScreenResolution)
        {
            ButtonClickCommand = new Solvelin.WPFTools.Commands.GeneralCommand(ButtonClick, ButtonClickCanExecute);
            this.LayoutID = LayoutID;
       
            this.Map = Map;
            // The Border is created once and kept for the layout's whole life; template rebuilds
            // only swap its Child, so a manager can hold on to this container while templates
            // change.
            LayoutTemplateContainer = new Border();

        }

        /// <summary>
        /// Unhooks the progress and size handlers from the previous map control before it is
        /// dropped, so the old control can no longer change IsBusy, the map size or Initialized of
        /// this layout.
        /// </summary>
        private void ResetMapTemplate()
        {
            if (MapTemplate != null)
            {
                MapTemplate.Progress -= Map_Progress;
                MapTemplate.SizeChanged -= MapTemplate_SizeChanged;
            }
            MapTemplate = null;
        }

        private void CreateMapTemplate()
        {
            MapTemplateUC MTUC = new MapTemplateUC();
            MTUC.Copyright = Map.Copyright;
            MTUC.Extent = Map.Map.Extent;
            MTUC.Progress += Map_Progress;
            MTUC.SizeChanged += MapTemplate_SizeChanged;
            MapTemplate = MTUC;
        }


        /// <summary>
        /// Inicializvace multidodajove sablony - pouziva se pri copy a nebo paste layoout
        /// </summary>
        internal void RefreshTemplate()
        {
            // Rebuilds the view and form from the last applied definition while keeping the
            // existing view-model; before any template has been applied the stored definition is
            // null and nothing happens.
            SetLayoutTemplate(_CurrentTemplateDef,true);
        }
        internal void SetLayoutTemplate(ILayoutTemplateDef TemplateDef)
        {
            SetLayoutTemplate(TemplateDef, false);
        }

        ILayoutTemplateDef _CurrentTemplateDef;
        /// <summary>
        /// A null definition is ignored; otherwise the rebuild runs when the definition's ID
        /// differs from LayoutTemplateID or when Force is set.
        /// </summary>
        private void SetLayoutTemplate(ILayoutTemplateDef TemplateDef,bool Force)
        {
            if (TemplateDef != null)
            {
                if ((LayoutTemplateID != TemplateDef.ID)||(Force))
                {

                    ResetMapTemplate();
                    CreateMapTemplate();
                    // The old view is taken out of the container first, and the new one is put in
                    // only after view and form are ready.
                    LayoutTemplateContainer.Child = null;
                    LayoutTemplateID = TemplateDef.ID;
                    // Only an unforced rebuild creates a new view-model from the definition's
                    // view-model type; a forced one keeps the current instance and the values it
                    // holds.
                    if (!Force) LayoutTemplate = (INotifyPropertyChanged)Activator.CreateInstance(TemplateDef.ViewModel.GetType());

                    // A new instance of the definition's view type is created through its
                    // parameterless constructor, and its DataContext is the Layout itself, so
                    // bindings reach the view-model through ViewModel or LayoutTemplate and the
                    // map through MapTemplate.
                    var LTUC = Activator.CreateInstance(TemplateDef.View.GetType()) as System.Windows.FrameworkElement;
                    
                    LTUC.DataContext = this;
                    LayoutTemplateView = LTUC;

                    // A definition without a form clears LayoutTemplateForm, so a form from an
                    // earlier template is not kept.
                    if (TemplateDef.Form !=null)
                    {
                            var LLTUC = Activator.CreateInstance(TemplateDef.Form.GetType()) as System.Windows.FrameworkElement;
                            LLTUC.DataContext = this;
                            LayoutTemplateForm  = LLTUC;
                    }
                    else LayoutTemplateForm = null;

                    LayoutTemplateContainer.Child = LayoutTemplateView;
                    // The definition is remembered here so RefreshTemplate can rebuild from it.
                    _CurrentTemplateDef = TemplateDef;

                }
                
            }
        }

        /// <summary>
        /// Converts the page width and height from PageInfo through ScreenInfo.MilimetersToPixels;
        /// only PageInfo's setter calls it.
        /// </summary>
        private void SetSizes()
        {
            Width = ScreenInfo.MilimetersToPixels(PageInfo.Width);
            Height = ScreenInfo.MilimetersToPixels(PageInfo.Height);
        }

        /// <summary>
        /// zohlede p°ipravi layout pro nataeni novch obsah (obsah mapy apod.)
        /// </summary>
        public void RefreshContent()
        {
            // Skipped before the map control has reported its size, because CreateLayers needs
            // MapWidth and MapHeight, and skipped while a previous redraw is still busy.
            if (!Initialized) return;
            if (IsBusy) return;
            // In this class IsBusy returns to false only in Map_Progress, once the map control
            // reports 100.
            IsBusy = true;
            // Existing layers are removed before the copies are rebuilt, so repeated refreshes do
            // not stack duplicate layers.
            MapTemplate.Layers.Clear();
            MapTemplate.Copyright = Map.Copyright;

            CreateLayers();
        }

        /// <summary>
        /// Chooses the shown extent by ScaleMode. Automatic takes the source map's extent as it is;
        /// the other two modes keep the source map's centre and size the extent from a scale,
        /// PreserveMapScale using the source map's scale and UserSpecified using UserScale.
        /// </summary>
        private void CreateLayers()
        {
            double ScaleP = 0;
            switch (ScaleMode)
            {
                case Presentation.PresentationSupport.ScaleMode.Automatic:
                    MapTemplate.Extent = Map.Map.Extent;
                    UpdateContent();
                    break;

                case Presentation.PresentationSupport.ScaleMode.PreserveMapScale:
                    ScaleP = Map.Map.Scale;

                    break;

                case Presentation.PresentationSupport.ScaleMode.UserSpecified:
                    ScaleP = UserScale;
                    break;
            }

            // In Automatic mode ScaleP stays 0, so this block is skipped after the layers were
            // already added; in the other modes a scale of zero or less, such as an unset
            // UserScale, sets no extent and adds no layers.
            if (ScaleP > 0)
            {
                // The map size in pixels is turned into millimetres, divided by 1000 and
                // multiplied by the scale number N of 1:N. For example, if PixelsToMilimeters
                // gives 200 for the width and the scale is 5000, TD is 200 / 1000 * 5000 = 1000
                // map units, and with the centre at X 600000 the extent runs from 599500 to
                // 600500.
                Double TD = ScreenInfo.PixelsToMilimeters(MapWidth) / 1000 * ScaleP;
                Double TD2 = ScreenInfo.PixelsToMilimeters(MapHeight) / 1000 * ScaleP;

                MapPoint MPC = Map.Map.Extent.GetCenter();
                Double MINX = MPC.X - TD / 2;
                Double MAXX = MPC.X + TD / 2;
                Double MINY = MPC.Y - TD2 / 2;
                Double MAXY = MPC.Y + TD2 / 2;
                Envelope TE = new Envelope(MINX, MINY, MAXX, MAXY);
                // The new envelope takes the spatial reference of the extent it was derived from,
                // so both are in the same coordinate system.
                TE.SpatialReference = Map.Map.Extent.SpatialReference;

                MapTemplate.Extent = TE;
                UpdateContent();
            }
        }

        internal void ResetMap()
        {
            // Only the reference is cleared; the layout itself keeps its current content.
            Map = null;
        }

        /// <summary>
        /// Waits for the map control's first layout pass with a non-zero width and height; size
        /// changes that report zero in either dimension are ignored.
        /// </summary>
        private void MapTemplate_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (MapTemplate.ActualWidth > 0 && MapTemplate.ActualHeight > 0)
            {
                // The handler removes itself, so later resizes do not overwrite MapWidth and
                // MapHeight or trigger another refresh.
                MapTemplate.SizeChanged -= MapTemplate_SizeChanged;
                // Sizes are truncated to whole pixels, e.g. 812.6 becomes 812.
                MapWidth = (int)MapTemplate.ActualWidth;
                MapHeight = (int)MapTemplate.ActualHeight;
                // The size must be stored before Initialized is set and RefreshContent runs,
                // because RefreshContent returns at once while Initialized is false and
                // CreateLayers uses MapWidth and MapHeight.
                Initialized = true;
                RefreshContent();
                if (OnInicialized != null)
                    OnInicialized(this, new EventArgs());
            }

        }
        private void Map_Progress(object sender, ProgressEventArgs e)
        {
            // Any progress below 100 keeps the layout busy, and 100 or more clears IsBusy: a
            // report of 40 gives IsBusy true and a message showing 40 %, a report of 100 gives
            // IsBusy false and shows 100 %.
            IsBusy = e.Progress >= 100 ? false : true;
            ProgressMessage = string.Format("Překreslování obsahu [{0} %] ...", e.Progress);
        }

        private void UpdateContent()
        {
            // Adding the copied layers is the only step of a content update.
            AddLayers();

        }

        /// <summary>
        /// Walks the source map's layers in their order, so the copies are stacked the same way.
        /// Hidden layers and layers with an InitializationFailure are skipped, as is any layer
        /// whose type matches no branch.
        /// </summary>
        private void AddLayers()
        {

            Layer R = null;
            foreach (Layer L in Map.Map.Layers)
            {
                if (L.Visible && L.InitializationFailure == null)
                {
                    R = null;
                    // The specific service types are tested before the general ElementLayer and
                    // GraphicsLayer checks; a layer that matches an earlier branch never reaches a
                    // later one.
                    if (L is ArcGISDynamicMapServiceLayer)
                    {
                        var AGS = (ArcGISDynamicMapServiceLayer)L;
                        // Each service layer is turned into a new layer by
                        // MapLayerExtension.CreateMapLayer and added through AddLayer, which skips
                        // a null result.
                        R = AddLayer(MapLayerExtension.CreateMapLayer(AGS));
                    }
                    else if (L is ArcGISFeatureServiceLayer)
                    {
                        var AGS = (ArcGISFeatureServiceLayer)L;
                        R = AddLayer(MapLayerExtension.CreateMapLayer(AGS));
                    }
                    else if (L is ArcGISTiledMapServiceLayer)
                    {
                        var AGS = (ArcGISTiledMapServiceLayer)L;
                        R = AddLayer(MapLayerExtension.CreateMapLayer(AGS));
                    }
                    else if (L is ArcGISImageServiceLayer)
                    {
                        var AGS = (ArcGISImageServiceLayer)L;
                        R = AddLayer(MapLayerExtension.CreateMapLayer(AGS));
                    }
                    else if (L is  Solvelin.WebGIS.ServiceLayer.WMS.WMSMapServiceLayer)
                    {
                        var AGS = (Solvelin.WebGIS.ServiceLayer.WMS.WMSMapServiceLayer)L;
                        R = AddLayer(MapLayerExtension.CreateMapLayer(AGS));
                    }
                    else if (L is Solvelin.WebGIS.ServiceLayer.Mar.MarMapServiceLayer)
                    {
                        var AGS = (Solvelin.WebGIS.ServiceLayer.Mar.MarMapServiceLayer)L;
                        R = AddLayer(MapLayerExtension.CreateMapLayer(AGS));
                    }
                    else if (L is Solvelin.WebGIS.ServiceLayer.IMS.IMSMapServiceLayer)
                    {
                        var AGS = (Solvelin.WebGIS.ServiceLayer.IMS.IMSMapServiceLayer)L;
                        R = AddLayer(MapLayerExtension.CreateMapLayer(AGS));
                    }
                    else if (L is ElementLayer)
                    {
                        R = AddElementLayer((ElementLayer)L);
                    }
                    else if (L is GraphicsLayer)
                    {
                        R = AddGraphicLayer((GraphicsLayer)L);
                    }

                    // The copy gets the source layer's opacity; when no copy was made R stays null
                    // and nothing is set.
                    if (R != null)
                    {
                        R.Opacity = L.Opacity;
                    }
                }
            }
        }

        private Layer AddLayer(Layer MapLayer)
        {
	        // A null layer is neither added nor treated as an error; it is returned so the caller
	        // can see that no copy exists.
	        if (MapLayer !=null)
	        {
            MapTemplate.AddLayer(MapLayer);
            }
            return MapLayer;
        }


        /// <summary>
        /// Copies a graphics layer by building new Graphic objects that take over the geometry,
        /// symbol and selection state of each source graphic; other properties of the graphics are
        /// not copied, and the geometry and symbol objects are shared with the source.
        /// </summary>
        private GraphicsLayer AddGraphicLayer(GraphicsLayer GLayer)
        {
            GraphicsLayer MapLayer = new GraphicsLayer();
            // This layer is added straight to MapTemplate.Layers, not through MapTemplate.AddLayer
            // as the other copies are.
            this.MapTemplate.Layers.Add(MapLayer);

            foreach (Graphic g in GLayer.Graphics)
            {
                MapLayer.Graphics.Add(new Graphic()
                {
                    Geometry = g.Geometry, Symbol = g.Symbol
                    , Selected = g.Selected
                });
            }


           

            return MapLayer;
        }

        /// <summary>
        /// Copies an element layer child by child; each copy keeps the source child's envelope,
        /// which places it on the map.
        /// </summary>
        private ElementLayer AddElementLayer(ElementLayer GLayer)
        {
            ElementLayer MapLayer = new ElementLayer();
            // The opacity set here is set again by AddLayers after return.
            MapLayer.Opacity = GLayer.Opacity;

            UIElement Nel = null;
            foreach (var el in GLayer.Children)
            {
                if (el is System.Windows.Controls.Image)
                {
                    // An Image is rebuilt as a new Image that shares the source's image source and
                    // render transform, so the same transform object is then used by both
                    // elements.
                    Nel = new System.Windows.Controls.Image()
                    {
                        Source = ((Image)el).Source,
                        RenderTransform = el.RenderTransform
                    };
                }
                else
                {
                    // Every other child is cloned through UIElementExtensions.CloneDO.
                    Nel = Solvelin.WebGIS.Presentation.Support.UIElementExtensions.CloneDO(el);
                }

                // The envelope attached property is read from the source child and set on the
                // copy, for images and clones alike.
                ElementLayer.SetEnvelope(Nel, ElementLayer.GetEnvelope(el));
                MapLayer.Children.Add(Nel);
            }
            MapTemplate.AddLayer(MapLayer);
            return MapLayer;
        }

        private void ChangeLock()
        {
            IsLocked = !IsLocked;
        }

    
        #region IDisposable Support
        private bool disposed = false; // To detect redundant calls

        /// <summary>
        /// Dispose pattern implementation.
        /// </summary>

        protected virtual void Dispose(bool disposing)
        {
            // The disposed flag makes repeated Dispose calls do nothing after the first.
            if (!disposed)
            {
                if (disposing)
                {
                    if (LayoutTemplateView != null)
                    {
                        // View and form lose their DataContext so they no longer refer to this
                        // layout, then are cleared from the layout.
                        LayoutTemplateView.DataContext = null;
                        LayoutTemplateView = null;
                    }

                    if (LayoutTemplateForm != null)
                    {
                        LayoutTemplateForm.DataContext = null;
                        LayoutTemplateForm = null;
                    }

                    // Emptying the Border detaches the template view from it; the Border itself
                    // stays referenced by LayoutTemplateContainer.
                    this.LayoutTemplateContainer.Child = null;
                }

                disposed = true;
            }
        }

        /// <summary>
        /// Dispose pattern implementation.
        /// </summary>
        public void Dispose()
        {
            // Runs the disposing path and tells the garbage collector to skip finalization of this
            // object.
            Dispose(true);
            GC.SuppressFinalize(this);
        }


        #endregion
    }


}
