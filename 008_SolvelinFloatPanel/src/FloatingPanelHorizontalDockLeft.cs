using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace Solvelin.FloatPanel
{
    /// <summary>
    /// Dock window.
    /// </summary>
    public class FloatingPanelHorizontalDockLeft : FloatingPanelHorizontalLeft
    {
        /// <summary>
        /// Floating panel collection.
        /// </summary>
        private Dictionary<string, FloatingPanel> _PanelColection;

        internal event FloatingPanelEventHandler OnAddPanelToDock;

        internal event FloatingPanelEventHandler OnRemovePanelFromDock;

        /// <summary>
        /// Gets or sets the dock item container.
        /// </summary>
        /// <value>
        /// The dock item container.
        /// </value>
        public System.Windows.Controls.StackPanel DockItemContainer { get; set; }

        /// <summary>
        /// Width of the dock items (panels).
        /// </summary>
        public double DockItemWidth { get; set; }

        /// <summary>
        /// Height of the dock items (panels).
        /// </summary>
        /// <value>
        /// The height of the dock item.
        /// </value>
        public double DockItemHeight
        {
            get
            {
                return _ItemHeight;
            }
            set
            {
                _ItemHeight = value;
                this.SetHeight();
            }
        }

        /// <summary>
        /// Height of the dock items (panels).
        /// </summary>
        private double _ItemHeight;

        /// <summary>
        /// Initializes a new instance of the <see cref="FloatingPanelHorizontalDockLeft" /> class.
        /// </summary>
        /// <param name="Props">Panel properties.</param>
        internal FloatingPanelHorizontalDockLeft(PanelProperties Props)
            : base(Props)
        {
            // Initialize properties.
            this.InitializeProperties();

            // Modify panel to become dockable (General).
            this.PanelTitle.Text = "";
            this.PanelCaptionDriver.RemoveAll();
            this.PanelInnerBorder = new Thickness(2);

            // Modify panel to become dockable (Specific).
            this.DockItemContainer = new System.Windows.Controls.StackPanel();
            this.DockItemContainer.Height = this.DockItemHeight;
            this.DockItemContainer.Orientation = Orientation.Horizontal;
            this.PanelBodyContent.Content = this.DockItemContainer;//controls container

            // Register event handlers.
            OnPanelCaptionBarBackgroundChanged += OnPanelCaptionBarBackgroundChanged_Invoke;
            OnPanelInnerBorderBackgroundChanged += OnPanelInnerBorderBackgroundChanged_Invoke;
        }

        /// <summary>
        /// Raises the <see cref="E:OnPanelCaptionBarBackgroundChanged" /> event.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        internal void OnPanelCaptionBarBackgroundChanged_Invoke(FloatingPanel sender, EventArgs e)
        {
            this.PanelCaptionBar.Background = this.PanelCaptionBarBackground;
        }

        /// <summary>
        /// Raises the <see cref="E:OnPanelInnerBorderBackgroundChanged" /> event.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        internal void OnPanelInnerBorderBackgroundChanged_Invoke(FloatingPanel sender, EventArgs e)
        {
            this.PanelBodyBorder.Background = this.PanelInnerBorderBackground;
        }

        /// <summary>
        /// Initializes the properties.
        /// </summary>
        private void InitializeProperties()
        {
            this.DockItemHeight = 30;
            this.DockItemWidth = 60;
            this._PanelColection = new Dictionary<string, FloatingPanel>();
        }

        /// <summary>
        /// Changes floating panel to dockable panel and moves it to the window dock item container.
        /// </summary>
        /// <param name="sender">Floating panel.</param>
        internal void AddPanelToDock_Invoke(FloatingPanel sender, EventArgs e)
        {
            if (sender.PanelIsDocked)
            {
                this.AddPanelToDock(sender);
            }
            else
            {
                this.RemovePanelFromDock(sender, true);
            }
        }

        /// <summary>
        /// Adds the panel to dock.
        /// </summary>
        /// <param name="Panel">Panel.</param>
        private void AddPanelToDock(FloatingPanel Panel)
        {
            if (!this._PanelColection.ContainsKey(Panel.PanelID))
            {
                Panel.Visibility = Visibility.Hidden;
                this._PanelColection.Add(Panel.PanelID, Panel);

                Button CurrentPanelButton = new Button();
                CurrentPanelButton.Width = this.DockItemWidth;
                CurrentPanelButton.Height = this.DockItemHeight;
                CurrentPanelButton.Content = Panel.PanelTitle.Text;
                CurrentPanelButton.Tag = Panel.PanelID; //set PanelID as button tag
                CurrentPanelButton.Click += new RoutedEventHandler(RemovePanelFromDock_ItemClick);
                this.DockItemContainer.Children.Add(CurrentPanelButton);

                this.SetVisibility();

                if (this.OnAddPanelToDock != null)
                {
                    this.OnAddPanelToDock(Panel, new EventArgs());
                }
            }
            else
            {
                Panel.SetPanelIsDocked(false);
            }
        }

        /// <summary>
        /// Changes dockable panel to floating panel and moves it to the form as floating panel.
        /// </summary>
        /// <param name="sender">Floating panel.</param>
        internal void RemovePanelFromDock_CloseInvoke(FloatingPanel sender, EventArgs e)
        {
            this.RemovePanelFromDock(sender, false);
        }

        /// <summary>
        /// Removes the panel from the dock (Remove item click event).
        /// </summary>
        /// <param name="sender">Button.</param>
        private void RemovePanelFromDock_ItemClick(object sender, RoutedEventArgs e)
        {
            Button ClickedPanelButton = (Button)sender;
            string PanelID = ClickedPanelButton.Tag.ToString();

            if (this._PanelColection.ContainsKey(PanelID))
            {
                this.RemovePanelFromDock(this._PanelColection[PanelID], true);
            }
        }

        /// <summary>
        /// Removes the panel from the dock.
        /// </summary>
        /// <param name="Panel">Panel.</param>
        /// <param name="ChangePanelVisibility">if set to <c>true</c> [change panel visibility].</param>
        private void RemovePanelFromDock(FloatingPanel Panel, bool ChangePanelVisibility)
        {
            string PanelID = Panel.PanelID;
            if (this._PanelColection.ContainsKey(PanelID))
            {
                if (ChangePanelVisibility)
                {
                    Panel.Visibility = Visibility.Visible;
                }
                this._PanelColection.Remove(PanelID);
                Panel.SetPanelIsDocked(false);

                Button PanelButtonToRemove = null;
                foreach (Button CurrentPanelButton in this.DockItemContainer.Children)
                {
                    if ((string)CurrentPanelButton.Tag == PanelID)
                    {
                        PanelButtonToRemove = CurrentPanelButton;
                        break;
                    }
                }
                if (PanelButtonToRemove != null)
                {
                    this.DockItemContainer.Children.Remove(PanelButtonToRemove);
                }

                if (this.OnRemovePanelFromDock != null)
                {
                    this.OnRemovePanelFromDock(Panel, new EventArgs());
                }
            }

            this.SetVisibility();
        }

        /// <summary>
        /// Sets window visibility.
        /// </summary>
        private void SetVisibility()
        {
            if (this.DockItemContainer.Children.Count > 0)
            {
                this.Visibility = Visibility.Visible;
            }
            else
            {
                this.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// Sets dock item height.
        /// </summary>
        private void SetHeight()
        {
            if (this.DockItemContainer != null)
            {
                this.Height += this.DockItemHeight - this.DockItemContainer.Height;
                this.DockItemContainer.Height = this.DockItemHeight;
            }
        }
    }
}
