/*
 * Hosts floating panels on a WPF canvas and keeps them in an ID-keyed dictionary alongside the
 * canvas children. The AddPanel overloads fill a PanelProperties object and pass it through
 * AddPanelW to CreatePanel. CreatePanel settles the ID, copies the manager's colours and brushes
 * into the properties, builds the panel subclass for the requested type and subscribes to its
 * events. Panel events come back into handlers that restack z-indexes and swap active and inactive
 * brushes through PanelSetZindex, then report to listeners through OnPanelAction,
 * OnPanelPropertyChanged and OnActivePanelChanged. A dock panel made in the constructor receives
 * dock and close events from each dockable panel. Style properties must be set before panels are
 * added, because they are copied into a panel only when it is created.
 */
using Solvelin.FloatPanel;
using Solvelin.FloatPanel.ModalPanel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Solvelin.FloatPanel
{
    /// <summary>
    /// A panel is shown through the canvas Children and looked up through _PanelCollection, so
    /// adding and removing must touch both; the dock panel is a child but is never put into the
    /// collection.
    /// </summary>
    public class FloatingPanelManager : Canvas
    {
        /// <summary>
        /// Raised by SetActivePanel with the previous and the new panel; the new panel is null
        /// after SuspendActivePanel.
        /// </summary>
        public event EventHandler<FPMActivePanelChageEventArgs> OnActivePanelChanged;

        /// <summary>
        /// Raised through SavePanelSettings when a panel's drag or resize ends.
        /// </summary>
        public event EventHandler<FPMPanelPropertyChangeEventArgs> OnPanelPropertyChanged;

        /// <summary>
        /// Carries each state change reported through NotifyEvent, plus Remove from RemovePanel; an
        /// anonymous panel that closes produces Close and then Remove.
        /// </summary>
        public event EventHandler<FPMPanelActionEventArgs> OnPanelAction;

        /// <summary>
        /// Aktuálne aktivovaný panel.
        /// </summary>
        public FloatingPanel ActivePanel { get; private set; }

        /// <summary>
        /// Counter for generated IDs; it starts at 1 and only grows, so a generated number is not
        /// handed out twice even after its panel is removed.
        /// </summary>
        private int _AnonymousID = 1;

        /// <summary>
        /// Keyed by panel ID with the default case-sensitive string comparer; holds panels from
        /// AddPanelW and AddPanelAsModal.
        /// </summary>
        private Dictionary<string, FloatingPanel> _PanelCollection;

        /// <summary>
        /// Kolekcia existujúcich panelov.
        /// </summary>
        public Dictionary<string, FloatingPanel> PanelCollection
        {
            // Returns the live dictionary, so adding or removing entries through it skips the
            // canvas Children and the manager's events.
            get { return _PanelCollection; }
        }

        /// <summary>
        /// Next z-index handed to a new panel; it starts at 0 and grows by one per AddPanelW call,
        /// and PanelSetZindex uses it as the top value for a raised panel.
        /// </summary>
        private int _ActualZindex;

        /// <summary>
        /// Panel docku v ktorom sa automaticky ukladajú panely.
        /// </summary>
        public FloatingPanelHorizontalDockLeft PanelDock { get; set; }

        /// <summary>
        /// Copied into each new panel's properties by InitializePanelProps; the setter does not
        /// restyle panels that already exist.
        /// </summary>
        private Brush _PanelInnerBorderBackground;
        /// <summary>
        /// Štet panelu.
        /// </summary>
        public Brush PanelInnerBorderBackground
        {
            get { return _PanelInnerBorderBackground; }
            set { _PanelInnerBorderBackground = value; }
        }

        private Brush _PanelInnerBorderInactiveBackground;

        /// <summary>
        /// Štet panelu pre nie aktívny panel.
        /// </summary>
        public Brush PanelInnerBorderInactiveBackground
        {
            get { return _PanelInnerBorderInactiveBackground; }
            set { _PanelInnerBorderInactiveBackground = value; }
        }

        /// <summary>
        /// Štet titulkového pruhu panelu.
        /// </summary>
        public Brush PanelCaptionBarBackground { get; set; }

        /// <summary>
        /// Štet titulkového pruhu pre nie aktívny panel.
        /// </summary>
        public Brush PanelCaptionBarInactiveBackground { get; set; }

        /// <summary>
        /// Štet titulkového pruhu rozbaleného panelu.
        /// </summary>
        public Brush PanelCaptionBarRolledBackground { get; set; }

        /// <summary>
        /// Štet titulkového pruhu panelu - prechodová farba štetu.
        /// </summary>
        public Color PanelCaptionBarFromColor { get; set; }

        /// <summary>
        /// Štet titulkového pruhu panelu - konečná farba štetu.
        /// </summary>
        public Color PanelCaptionBarToColor { get; set; }

        /// <summary>
        /// Štet titulkového pruhu nie aktívneho panelu - prechodová farba štetu.
        /// </summary>
        public Color PanelCaptionBarInactiveFromColor { get; set; }

        /// <summary>
        /// Štet titulkového pruhu nie aktívneho panelu - konečná farba štetu.
        /// </summary>
        public Color PanelCaptionBarInactiveToColor { get; set; }

        /// <summary>
        /// Štet titulkového pruhu rozbaleného panelu - prechodová farba štetu.
        /// </summary>
        public Color PanelCaptionBarRolledFromColor { get; set; }

        /// <summary>
        /// Štet titulkového pruhu rozbaleného panelu - konečná farba štetu.
        /// </summary>
        public Color PanelCaptionBarRolledToColor { get; set; }

        /// <summary>
        /// Nastavenie orientácie farby panelu.
        /// </summary>
        public PanelCaptionBarColorGradientOrientation PanelCaptionBarColorGradientOrientation
        { get; set; }

        /// <summary>
        /// Rotation of the dock in degrees; any value is stored, but only 0 to 360 is applied to
        /// the dock.
        /// </summary>
        private double _PanelDockOrientation;
        /// <summary>
        /// Orientácie panelu dockingového panelu.
        /// </summary>
        public double PanelDockOrientation
        {
            get
            {
                return _PanelDockOrientation;
            }
            set
            {
                _PanelDockOrientation = value;
                // The setter applies the rotation at once, so PanelDock must already exist, which
                // the constructor ensures.
                SetPanelDockTransformation();
            }
        }

        /// <summary>
        /// Hodnota priehľadnosti panelov.
        /// </summary>
        protected double _PanelTransparencyValue;

        /// <summary>
        /// Hodnota priehľadnosti panelov.
        /// </summary>
        public double PanelTransparencyValue
        {
            get { return _PanelTransparencyValue; }
            set
            {
                // Both ends are allowed; 1.2 or -0.1 throws and leaves the stored value unchanged.
                if (value < 0 || value > 1)
                {
                    throw new ArgumentOutOfRangeException();
                }

                _PanelTransparencyValue = value;
            }
        }

        /// <summary>
        /// Sets default colours and brushes first and only then builds the dock, so the dock's
        /// properties pick up these defaults through InitializePanelProps.
        /// </summary>
        public FloatingPanelManager()
        {
            // Must exist before AddPanelDock, because CreatePanel checks it for duplicate IDs.
            _PanelCollection = new Dictionary<string, FloatingPanel>();

            PanelCaptionBarFromColor = Color.FromArgb(255, 0, 2, 255);
            PanelCaptionBarToColor = Color.FromArgb(255, 221, 221, 255);
            PanelInnerBorderBackground = new SolidColorBrush(Color.FromArgb(255, 245, 245, 220));

            PanelCaptionBarInactiveFromColor = Color.FromArgb(255, 128, 128, 128);
            PanelCaptionBarInactiveToColor = Color.FromArgb(255, 210, 210, 210);
            PanelInnerBorderInactiveBackground = new SolidColorBrush(Color.FromArgb(255, 239, 239, 239));

            PanelCaptionBarRolledFromColor = Color.FromArgb(255, 128, 128, 128);
            PanelCaptionBarRolledToColor = Color.FromArgb(255, 210, 210, 210);
            PanelCaptionBarColorGradientOrientation = PanelCaptionBarColorGradientOrientation.Vertical;

            // Goes through the validating setter, so the default must stay within 0 to 1.
            PanelTransparencyValue = 0.5;

            this.AddPanelDock();

            // The dock starts hidden and its active caption colours are set again directly on it,
            // with the same values as the manager's defaults.
            this.PanelDock.Visibility = Visibility.Collapsed;
            this.PanelDock.PanelCaptionBarFromColor = Color.FromArgb(255, 0, 2, 255);
            this.PanelDock.PanelCaptionBarToColor = Color.FromArgb(255, 221, 221, 255);
        }

        private void AddPanelDock()
        {
            // Builds the dock through CreatePanel rather than AddPanelW, so it gets no z-index
            // from the counter, no collection entry and no OnFloatingPanelAdded event.
            PanelProperties pProps = new PanelProperties();
            pProps.PanelType = PanelType.HorizontalDockLeft;
            // Because the dock is not in the collection, FindPanel, RemovePanel and PanelSetZindex
            // never see this ID.
            pProps.PanelID = "SOLVELIN_PanelDock";

            // PanelDock is still null during this call; the dock type takes the non-dockable
            // branch in CreatePanel, which avoids subscribing to the dock's own methods.
            PanelDock = (FloatingPanelHorizontalDockLeft)CreatePanel(pProps);
            // Overrides the resizable flag that CreatePanel sets on every panel.
            PanelDock.PanelIsResizable = false;
            // Far above the values given to ordinary panels, which start at 0 and rise by one per
            // panel.
            Canvas.SetZIndex(PanelDock, 999999);

            Children.Add(PanelDock);

            // A panel taken out of the dock comes back through Panel_OnPanelUnDock, which focuses
            // it and reports UnDock.
            PanelDock.OnRemovePanelFromDock += Panel_OnPanelUnDock;
        }

        private void SetPanelDockTransformation()
        {
            // Out-of-range angles are ignored without error; for example 400 leaves the previous
            // rotation on the dock.
            if (_PanelDockOrientation < 0 || _PanelDockOrientation > 360)
            {
                return;
            }

            // A new transform replaces any earlier one; it turns the dock about its
            // RenderTransformOrigin.
            RotateTransform tRotateTransformation = new RotateTransform();
            tRotateTransformation.Angle = _PanelDockOrientation;

            PanelDock.RenderTransform = tRotateTransformation;
        }

        /// <summary>
        /// Raised only by AddPanelW; its arguments carry just NewPanel, so dock and modal panels do
        /// not trigger it.
        /// </summary>
        internal event System.EventHandler OnFloatingPanelAdded;

        /// <summary>
        /// Method pre vytvorenie panelu.
        /// </summary>
        /// <param name="PanelType">Typ panelu.</param>
        /// <param name="PanelID">ID panelu.</param>
        /// <returns>Vráti vytvorený panel.</returns>
        public FloatingPanel AddPanel(PanelType PanelType, string PanelID)
        {
            // Each AddPanel overload only fills PanelProperties and forwards to AddPanelW; a blank
            // ID gets a generated one and an existing ID throws.
            PanelProperties pProps = new PanelProperties();
            pProps.PanelType = PanelType;
            pProps.PanelID = PanelID;

            return AddPanelW(pProps);
        }

        /// <summary>
        /// Method pre vytvorenie panelu.
        /// </summary>
        /// <param name="PanelType">Typ panelu.</param>
        /// <param name="PanelID">ID panelu.</param>
        /// <param name="PosX">Pozícia panelu na osi x.</param>
        /// <param name="PosY">Pozícia panela na osi y.</param>
        /// <returns>Vráti vytvorený panel.</returns>
        public FloatingPanel AddPanel(PanelType PanelType, string PanelID, int PosX, int PosY)
        {
            PanelProperties pProps = new PanelProperties();
            pProps.PanelType = PanelType;
            pProps.PanelID = PanelID;
            pProps.PosX = PosX;
            pProps.PosY = PosY;
            // SetPosition tells CreatePanel to use PosX and PosY; without it the panel is placed
            // at (0,0).
            pProps.SetPosition = true;

            return AddPanelW(pProps);
        }

        /// <summary>
        /// Method pre vytvorenie panelu.
        /// </summary>
        /// <param name="PanelType">Typ panelu.</param>
        /// <param name="PanelID">ID panelu.</param>
        /// <param name="Width">Šírka panelu.</param>
        /// <param name="Height">Váška panelu.</param>
        /// <returns>Vráti vytvorený panel.</returns>
        public FloatingPanel AddPanel(PanelType PanelType, string PanelID, double Width, double Height)
        {
            PanelProperties pProps = new PanelProperties();
            pProps.PanelType = PanelType;
            pProps.PanelID = PanelID;
            pProps.Width = Width;
            pProps.Height = Height;
            // SetDimension tells CreatePanel to apply Width and Height; a value of -1 or less
            // leaves that size untouched.
            pProps.SetDimension = true;

            return AddPanelW(pProps);
        }

        /// <summary>
        /// Method pre vytvorenie panelu.
        /// </summary>
        /// <param name="PanelType">Typ panelu.</param>
        /// <param name="PanelID">ID panelu.</param>
        /// <param name="PosX">Pozícia panelu na osi x.</param>
        /// <param name="PosY">Pozícia panela na osi y.</param>
        /// <param name="Width">Šírka panelu.</param>
        /// <param name="Height">Váška panelu.</param>
        /// <returns>Vráti vytvorený panel.</returns>
        public FloatingPanel AddPanel(PanelType PanelType, string PanelID, int PosX, int PosY, double Width, double Height)
        {
            PanelProperties pProps = new PanelProperties();
            pProps.PanelType = PanelType;
            pProps.PanelID = PanelID;
            pProps.PosX = PosX;
            pProps.PosY = PosY;
            pProps.SetPosition = true;
            pProps.Width = Width;
            pProps.Height = Height;
            pProps.SetDimension = true;

            return AddPanelW(pProps);
        }

        /// <summary>
        /// Method pre vytvorenie panelu.
        /// </summary>
        /// <param name="PanelType">Typ panelu.</param>
        /// <param name="PanelID">ID panelu.</param>
        /// <param name="Content">Obsah panelu.</param>
        /// <returns>Vráti vytvorený panel.</returns>
        public FloatingPanel AddPanel(PanelType PanelType, string PanelID, FrameworkElement Content)
        {
            PanelProperties pProps = new PanelProperties();
            pProps.PanelType = PanelType;
            pProps.PanelID = PanelID;
            // Content is applied only when not null, so passing null leaves the panel's default
            // content.
            pProps.Content = Content;

            return AddPanelW(pProps);
        }

        /// <summary>
        /// Method pre vytvorenie panelu.
        /// </summary>
        /// <param name="PanelType">Typ panelu.</param>
        /// <param name="PanelID">ID panelu.</param>
        /// <param name="Content">Obsah panelu.</param>
        /// <param name="PosX">Pozícia panelu na osi x.</param>
        /// <param name="PosY">Pozícia panela na osi y.</param>
        /// <returns>Vráti vytvorený panel.</returns>
        public FloatingPanel AddPanel(PanelType PanelType, string PanelID, FrameworkElement Content, int PosX, int PosY)
        {
            PanelProperties pProps = new PanelProperties();
            pProps.PanelType = PanelType;
            pProps.PanelID = PanelID;
            pProps.PosX = PosX;
            pProps.PosY = PosY;
            pProps.SetPosition = true;
            pProps.Content = Content;

            return AddPanelW(pProps);
        }

        /// <summary>
        /// Method pre vytvorenie panelu.
        /// </summary>
        /// <param name="PanelType">Typ panelu.</param>
        /// <param name="PanelID">ID panelu.</param>
        /// <param name="Content">Obsah panelu.</param>
        /// <param name="Width">Šírka panelu.</param>
        /// <param name="Height">Váška panelu.</param>
        /// <returns>Vráti vytvorený panel.</returns>
        public FloatingPanel AddPanel(PanelType PanelType, string PanelID, FrameworkElement Content, double Width, double Height)
        {
            PanelProperties pProps = new PanelProperties();
            pProps.PanelType = PanelType;
            pProps.PanelID = PanelID;
            pProps.Width = Width;
            pProps.Height = Height;
            pProps.SetDimension = true;
            pProps.Content = Content;

            return AddPanelW(pProps);
        }

        /// <summary>
        /// Method pre vytvorenie panelu.
        /// </summary>
        /// <param name="PanelType">Typ panelu.</param>
        /// <param name="PanelID">ID panelu.</param>
        /// <param name="Content">Obsah panelu.</param>
        /// <param name="PosX">Pozícia panelu na osi x.</param>
        /// <param name="PosY">Pozícia panela na osi y.</param>
        /// <param name="Width">Šírka panelu.</param>
        /// <param name="Height">Váška panelu.</param>
        /// <returns>Vráti vytvorený panel.</returns>
        public FloatingPanel AddPanel(PanelType PanelType, string PanelID, FrameworkElement Content, int PosX, int PosY, double Width, double Height)
        {
            PanelProperties pProps = new PanelProperties();
            pProps.PanelType = PanelType;
            pProps.PanelID = PanelID;
            pProps.PosX = PosX;
            pProps.PosY = PosY;
            pProps.SetPosition = true;
            pProps.Width = Width;
            pProps.Height = Height;
            pProps.SetDimension = true;
            pProps.Content = Content;

            return AddPanelW(pProps);
        }

        /// <summary>
        /// Method pre vytvorenie panelu.
        /// </summary>
        /// <param name="Props">Vlastnosti panelu.</param>
        /// <returns>Vráti vytvorený panel.</returns>
        private FloatingPanel AddPanelW(PanelProperties Props)
        {
            // Creates and validates the panel first, so a duplicate ID throws before any counter,
            // collection or Children change.
            FloatingPanel panel = CreatePanel(Props);
            // The first added panel gets 0, the second 1 and so on, so later panels start above
            // earlier ones.
            Canvas.SetZIndex(panel, _ActualZindex);
            _ActualZindex++;

            // Uses the panel's own ID, which for anonymous panels is the generated one, since
            // Props still holds the blank value.
            _PanelCollection.Add(panel.PanelID, panel);
            Children.Add(panel);

            if (OnFloatingPanelAdded != null)
            {
                FPMActivePanelChageEventArgs eEventArgs = new FPMActivePanelChageEventArgs();
                eEventArgs.NewPanel = panel;

                OnFloatingPanelAdded.Invoke(this, eEventArgs);
            }

            return panel;
        }

        /// <summary>
        /// Metóda vyhľadá v kolekcií panelov panel so zadaním ID.
        /// </summary>
        /// <param name="cPanelID">Hľadané ID panelu.</param>
        /// <returns>FloatingPanel</returns>
        public FloatingPanel FindPanel(string cPanelID)
        {
            // Scans all entries ignoring case, so "tools" finds a panel added as "Tools"; if
            // nothing matches, FirstOrDefault yields a default pair and the method returns null.
            return _PanelCollection
                .Where(x => x.Key.Equals(cPanelID, StringComparison.InvariantCultureIgnoreCase))
                .FirstOrDefault().Value;
        }
        
        /// <summary>
        /// Method pre vytvorenie panelu.
        /// </summary>
        /// <param name="Props">Vlastnosti panelu.</param>
        /// <returns>Vráti vytvorený panel.</returns>
        private FloatingPanel CreatePanel(PanelProperties Props)
        {
            // Shared builder for AddPanelW and AddPanelAsModal's sibling path; it returns a wired,
            // positioned panel but adds it to neither the collection nor the canvas.
            bool tAnonymous = false;

            string panelID = Props.PanelID;

            // Null, empty and whitespace-only IDs all count as anonymous.
            if (String.IsNullOrWhiteSpace(panelID))
            {
                tAnonymous = true;
                panelID = CreateAnonymousID();
            }

            // The check is case-sensitive, unlike FindPanel, so "Tools" and "tools" can both be
            // added.
            if (_PanelCollection.ContainsKey(panelID))
            {
                throw new Exception(GetMessage(1, new string[] { panelID }));
            }

            // Copies the manager's current style values into Props before the panel constructor
            // reads them.
            InitializePanelProps(ref Props);

            PanelType panelType = Props.PanelType;
            FloatingPanel panel = null;

            // The dock type clears this flag, because a panel cannot be wired to dock into itself.
            bool dockable = true;

            switch (panelType)
            {
                case PanelType.VerticalTop:
                    panel = new FloatingPanelVerticalTop(Props);
                    break;
                case PanelType.VerticalBottom:
                    panel = new FloatingPanelVerticalBottom(Props);
                    break;
                case PanelType.HorizontalLeft:
                    panel = new FloatingPanelHorizontalLeft(Props);
                    break;
                case PanelType.HorizontalRight:
                    panel = new FloatingPanelHorizontalRight(Props);
                    break;
                case PanelType.HorizontalDockLeft:
                    panel = new FloatingPanelHorizontalDockLeft(Props);
                    dockable = false;
                    break;
                default:
                    break;
            }

            // Anonymous IDs are set on the panel after construction, because Props still carries
            // the blank ID.
            if (tAnonymous)
            {
                panel.PanelID = panelID;
                panel.PanelHasAnonymousID = true;
            }

            // Every created panel starts resizable; AddPanelDock turns this off for the dock.
            panel.PanelIsResizable = true;
            // Focus, mouse-down, roll, full and reopen all lead to PanelSetZindex, which raises
            // the panel and marks it active.
            panel.GotFocus += Panel_OnPanelGotFocus;
            panel.MouseLeftButtonDown += Panel_MouseLeftButtonDown;
            panel.OnPanelDragDropEnd += Panel_OnPanelDragDropEnd;
            panel.OnPanelResizeEnd += Panel_OnPanelResizeEnd;
            panel.OnPanelFull += Panel_OnPanelFull;
            panel.OnPanelRoll += Panel_OnPanelRoll;
            panel.OnPanelClose += pPanel_OnPanelClose;
            panel.OnPanelTransparent += Panel_OnPanelTransparent;

            if (dockable)
            {
                // Multicast handlers run in subscription order, so the dock adds the panel before
                // Dock is reported, and on close the manager's handler runs before the dock's
                // close handler.
                panel.OnPanelDock += PanelDock.AddPanelToDock_Invoke;
                panel.OnPanelDock += Panel_OnPanelDock;
                panel.OnPanelClose += PanelDock.RemovePanelFromDock_CloseInvoke;
            }

            if (Props.Content != null)
            {
                panel.PanelContent = Props.Content;
            }

            if (Props.SetDimension)
            {
                // Zero is applied while -1 is skipped; for example Width 300 with Height -1 sets
                // only the width.
                if (Props.Width > -1)
                {
                    panel.Width = Props.Width;
                }
                if (Props.Height > -1)
                {
                    panel.Height = Props.Height;
                }
            }

            if (Props.SetPosition == true)
            {
                panel.PanelPosition = new Point(Props.PosX, Props.PosY);
            }
            else
            {
                // Without SetPosition the panel is placed at the origin, whatever its constructor
                // chose.
                panel.PanelPosition = new Point(0, 0);
            }

            return panel;
        }

        /// <summary>
        /// Builds a fixed-size, non-rollable, non-fullable panel around Content and returns it
        /// wrapped in a ModalPanel.
        /// </summary>
        public ModalPanel.ModalPanel AddPanelAsModal(FrameworkElement Content, String Title, bool Closeable)
        {
            PanelProperties Props = new PanelProperties();

            // Fresh properties carry the manager's style; PanelType keeps its default, since the
            // panel class is chosen directly below.
            InitializePanelProps(ref Props);

            FloatingPanel panel = new FloatingPanelVerticalTop(Props);
            // Always anonymous, so once closed pPanel_OnPanelClose removes it from the collection.
            panel.PanelID = CreateAnonymousID();
            panel.PanelHasAnonymousID = true;
            panel.PanelIsCloseable = Closeable;
            panel.PanelIsResizable = false;
            panel.PanelIsFullable = false;
            panel.PanelIsRollable = false;
            panel.PanelIsResizable = false;
            // Only focus and close are subscribed; drag, resize, dock and roll handlers are not
            // attached to this panel.
            panel.GotFocus += Panel_OnPanelGotFocus;
            panel.OnPanelClose += pPanel_OnPanelClose;
            panel.PanelContent = Content;
            panel.PanelTitle.Text = Title;

            // The panel is registered for lookup, z-order and close handling but is not added to
            // this canvas's Children here.
            _PanelCollection.Add(panel.PanelID, panel);

            return new ModalPanel.ModalPanel(panel);
        }

        /// <summary>
        /// Method pre vygenerovanéie anonymného ID panelu.
        /// </summary>
        /// <returns>Vráti anonymné ID panelu.</returns>
        private string CreateAnonymousID()
        {
            // Produces IDs such as Anonymous1, Anonymous2 from the shared counter.
            string pIDSample = "Anonymous{0}";

            string panelID = String.Format(pIDSample, _AnonymousID++);

            // Skips numbers whose ID is already taken; with the counter at 1 and "Anonymous1"
            // added by hand, the result is "Anonymous2" and the counter ends at 3.
            while (_PanelCollection.ContainsKey(panelID))
            {
                panelID = String.Format(pIDSample, _AnonymousID++);
            }

            return panelID;
        }

        /// <summary>
        /// Method pre inicializáciu dodtočných vlastností panela z nastavení manažéra panelov.
        /// </summary>
        private void InitializePanelProps(ref PanelProperties cProps)
        {
            // Colours are copied as values and brushes as references, so a brush object stays
            // shared between the manager and each panel created afterwards.
            cProps.CaptionBarColorGradientOrientation = this.PanelCaptionBarColorGradientOrientation;
            cProps.CaptionBarFromColor = PanelCaptionBarFromColor;
            cProps.CaptionBarToColor = PanelCaptionBarToColor;
            cProps.CaptionBarInactiveFromColor = PanelCaptionBarInactiveFromColor;
            cProps.CaptionBarInactiveToColor = PanelCaptionBarInactiveToColor;
            cProps.CaptionBarRolledFromColor = PanelCaptionBarRolledFromColor;
            cProps.CaptionBarRolledToColor = PanelCaptionBarRolledToColor;
            cProps.CaptionBarBackground = PanelCaptionBarBackground;
            cProps.CaptionBarInactiveBackground = PanelCaptionBarInactiveBackground;
            cProps.CaptionBarRolledBackground = PanelCaptionBarRolledBackground;
            cProps.InnerBorderBackground = PanelInnerBorderBackground;
            cProps.InnerBorderInactiveBackground = PanelInnerBorderInactiveBackground;
            cProps.TransparencyValue = PanelTransparencyValue;
        }

        #region Panel Events

        /// <summary>
        /// Metóda volána pri vzniku zmeny v správaní panelov - napr. zmena parametrov panelu, zatvorenie panelu, rozbalenie panelu, zväčšeni panelu atď...
        /// </summary>
        private void NotifyEvent(FloatingPanel Panel, FloatingPanelEventEnum Action)
        {
            // Central point that turns panel state changes into OnPanelAction events; nothing is
            // raised when no listener is attached.
            if (OnPanelAction != null)
            {
                OnPanelAction.Invoke(this, new FPMPanelActionEventArgs(Panel, Action));
            }
        }

        private void pPanel_OnPanelClose(FloatingPanel sender, EventArgs e)
        {
            // The same event fires for closing and reopening, so the panel's closed flag decides
            // which action is reported.
            if (sender.PanelIsClosed)
            {
                NotifyEvent(sender, FloatingPanelEventEnum.Close);
            }
            else
            {
                NotifyEvent(sender, FloatingPanelEventEnum.Open);
                // A reopened panel is raised to the top and made active.
                PanelSetZindex(sender);
            }

            if (sender.PanelIsClosed)
            {
                // Only anonymous panels are dropped on close; panels with explicit IDs stay in the
                // collection so they can be reopened.
                if (sender.PanelHasAnonymousID)
                {
                    RemovePanel(sender.PanelID);
                }
            }
        }

        private void Panel_OnPanelGotFocus(object sender, RoutedEventArgs e)
        {
            // The cast assumes only FloatingPanel instances are subscribed, which CreatePanel and
            // AddPanelAsModal ensure.
            FloatingPanel pFloatingPanel = (FloatingPanel)sender;

            PanelSetZindex(pFloatingPanel);
        }

        private void Panel_OnPanelRoll(FloatingPanel sender, EventArgs e)
        {
            // The panel is raised before the roll state is reported, so listeners see it as the
            // active panel.
            PanelSetZindex(sender);

            if (sender.PanelIsRolled)
            {
                NotifyEvent(sender, FloatingPanelEventEnum.Roll);
            }
            else
            {
                NotifyEvent(sender, FloatingPanelEventEnum.UnRoll);
            }
        }

        private void Panel_OnPanelFull(FloatingPanel sender, EventArgs e)
        {
            PanelSetZindex(sender);
            NotifyEvent(sender, FloatingPanelEventEnum.Full);
        }

        private void Panel_OnPanelResizeEnd(FloatingPanel sender, EventArgs e)
        {
            // Resize end and drag end both report the moved or resized panel through
            // OnPanelPropertyChanged.
            SavePanelSettings(sender);
        }

        private void Panel_OnPanelDragDropEnd(FloatingPanel sender, EventArgs e)
        {
            SavePanelSettings(sender);
        }

        private void Panel_OnPanelUnDock(FloatingPanel sender, EventArgs e)
        {
            // If the panel takes focus, its GotFocus handler raises and activates it before UnDock
            // is reported.
            sender.Focus();

            NotifyEvent(sender, FloatingPanelEventEnum.UnDock);
        }

        private void Panel_OnPanelDock(FloatingPanel sender, EventArgs e)
        {
            NotifyEvent(sender, FloatingPanelEventEnum.Dock);
        }

        private void Panel_OnPanelTransparent(FloatingPanel sender, EventArgs e)
        {
            // The panel's transparency flag decides between Transparent and FullColor.
            if (sender.PanelIsTransparent)
            {
                NotifyEvent(sender, FloatingPanelEventEnum.Transparent);
            }
            else
            {
                NotifyEvent(sender, FloatingPanelEventEnum.FullColor);
            }
        }

        #endregion Panel Events

        /// <summary>
        /// Oznámenie zmeny vlastností panelu po presune alebo zmene veľkosti.
        /// </summary>
        /// <param name="Panel">Floating panel</param>
        private void SavePanelSettings(FloatingPanel Panel)
        {
            // Raised only when a listener is attached; the arguments carry just the panel.
            if (OnPanelPropertyChanged != null)
            {
                OnPanelPropertyChanged.Invoke(
                    this,
                    new FPMPanelPropertyChangeEventArgs(Panel));
            }
        }

        private void Panel_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Clicking a panel raises it even when it does not take keyboard focus.
            PanelSetZindex((FloatingPanel)sender);
        }


        /// <summary>
        /// Method pre prenastavenie hodnoty ZINdex panelu.
        /// </summary>
        /// <param name="Panel">Floating panel.</param>
        private void PanelSetZindex(FloatingPanel Panel)
        {
            // Only registered panels are restacked, so the dock and unknown panels are ignored.
            if (_PanelCollection.ContainsKey(Panel.PanelID))
            {
                int panelZindex = Canvas.GetZIndex(Panel);

                // The raised panel aims for the next free value, not for the current maximum plus
                // one.
                int actualZindex = _ActualZindex;

                // True when the panel being raised is not always-on-top.
                bool panelIsAlwaysOnTop = Panel.PanelIsAlwaysOnTop ? false : true;

                foreach (var var in _PanelCollection.Values)
                {
                    // Only panels above the raised one move; for A=0, B=1, C=2 with the counter at
                    // 3, raising A gives B 0, C 1 and A 3.
                    if (Canvas.GetZIndex(var) > panelZindex)
                    {
                        // An always-on-top panel above a normal one keeps its place and lowers the
                        // raised panel's target by one instead.
                        if (var.PanelIsAlwaysOnTop && panelIsAlwaysOnTop != false)
                        {
                            actualZindex--;
                        }
                        else
                        {
                            Canvas.SetZIndex(var, Canvas.GetZIndex(var) - 1);
                        }
                    }

                    // Every registered panel, the raised one included, is painted inactive here;
                    // the raised one is repainted as active just after.
                    SuspendPanel(var);
                }

                // A rolled panel keeps its rolled caption brush even when active.
                if (Panel.PanelIsRolled)
                {
                    Panel.PanelCaptionBar.Background = Panel.PanelCaptionBarRolledBackground;
                }
                else
                {
                    Panel.PanelCaptionBar.Background = Panel.PanelCaptionBarBackground;
                }

                Panel.PanelBodyBorder.Background = Panel.PanelInnerBorderBackground;

                Canvas.SetZIndex(Panel, actualZindex);

                // The change event fires only when the active panel really changes.
                if (ActivePanel != Panel)
                {
                    SetActivePanel(Panel);
                }
            }
        }

        /// <summary>
        /// Nastavenie vlastností pre inaktívny panel.
        /// </summary>
        /// <param name="Panel">Floating panel</param>
        private void SuspendPanel(FloatingPanel Panel)
        {
            if (Panel != null)
            {
                // A rolled panel with a rolled brush keeps it; otherwise the inactive caption
                // brush is used.
                if (Panel.PanelIsRolled && Panel.PanelCaptionBarRolledBackground != null)
                {
                    Panel.PanelCaptionBar.Background = Panel.PanelCaptionBarRolledBackground;
                }
                else
                {
                    Panel.PanelCaptionBar.Background = Panel.PanelCaptionBarInactiveBackground;
                }

                Panel.PanelBodyBorder.Background = Panel.PanelInnerBorderInactiveBackground;
            }
        }

        /// <summary>
        /// Deaktivovanie aktuálne aktívneho panelu.
        /// </summary>
        public void SuspendActivePanel()
        {
            // With no active panel nothing happens; otherwise the panel is painted inactive and
            // listeners get a null ActivePanel.
            if (ActivePanel != null)
            {
                SuspendPanel(ActivePanel);
                SetActivePanel(null);
            }
        }

        /// <summary>
        /// Method pre nastavenie vlastností aktuálne aktívneho panelu.
        /// </summary>
        /// <param name="Panel">Floating panel.</param>
        private void SetActivePanel(FloatingPanel Panel)
        {
            // The arguments are filled before ActivePanel changes, so PreviousPanel holds the old
            // value.
            FPMActivePanelChageEventArgs eEventArgs = new FPMActivePanelChageEventArgs();
            eEventArgs.PreviousPanel = ActivePanel;
            eEventArgs.ActivePanel = Panel;

            ActivePanel = Panel;

            if (OnActivePanelChanged != null)
            {
                OnActivePanelChanged.Invoke(this, eEventArgs);
            }
        }

        /// <summary>
        /// Metóda pre odstránenie panela s panelu panelov.
        /// </summary>
        /// <param name="PanelID">ID panelu.</param>
        /// <returns>Vráta true ak panel bol odstránený, false v opačnom prípade.</returns>
        public bool RemovePanel(string PanelID)
        {
            // The lookup is case-sensitive, unlike FindPanel; an unknown ID returns false and
            // raises nothing.
            if (_PanelCollection.ContainsKey(PanelID))
            {
                FloatingPanel tPanel = _PanelCollection[PanelID];

                _PanelCollection.Remove(PanelID);
                // Removing from both places keeps the collection and the canvas in step; a panel
                // that was never a child, as from AddPanelAsModal, is only dropped from the
                // collection.
                Children.Remove(tPanel);

                if (OnPanelAction != null)
                {
                    OnPanelAction.Invoke(this, new FPMPanelActionEventArgs(tPanel, FloatingPanelEventEnum.Remove));
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Interná metóda pre vyhladávanie správ pre zadané ID správ.
        /// </summary>
        private string GetMessage(int MessageID, String[] MessageArgs)
        {
            // Message 1 is the duplicate-ID text used by CreatePanel; other IDs fall back to a
            // generic text.
            string messageTemplate = "";

            switch (MessageID)
            {
                case 1:
                    messageTemplate = @"Panel s ID {0} již existuje.";
                    break;
                default:
                    messageTemplate = @"Nespecifikované hlášení...";
                    break;
            }

            // The fallback text has no placeholder, so MessageArgs are ignored for it.
            return string.Format(messageTemplate, MessageArgs);
        }
    }

    /// <summary>
    /// Shared by two events: OnActivePanelChanged fills ActivePanel and PreviousPanel, while
    /// OnFloatingPanelAdded fills only NewPanel.
    /// </summary>
    public class FPMActivePanelChageEventArgs : EventArgs
    {
        public FloatingPanel ActivePanel { get; set; }

        public FloatingPanel PreviousPanel { get; set; }

        public FloatingPanel NewPanel { get; set; }

        public FPMActivePanelChageEventArgs()
        {
        }
    }


    /// <summary>
    /// Pairs the affected panel with the action, including Remove, which RemovePanel raises after
    /// the panel has already left the collection.
    /// </summary>
    public class FPMPanelActionEventArgs : EventArgs
    {

        public FloatingPanel FloatingPanel { get; set; }

        public FloatingPanelEventEnum Action { get; set; }

        public FPMPanelActionEventArgs(FloatingPanel Panel, FloatingPanelEventEnum Action)
        {
            this.FloatingPanel = Panel;
            this.Action = Action;
        }
    }

    /// <summary>
    /// Carries the panel whose drag or resize has just ended; listeners read its current position
    /// and size from the panel itself.
    /// </summary>
    public class FPMPanelPropertyChangeEventArgs : EventArgs
    {

        public FloatingPanel FloatingPanel { get; set; }

        public FPMPanelPropertyChangeEventArgs(FloatingPanel Panel)
        {
            this.FloatingPanel = Panel;
        }
    }
}
