/*
 * Wraps the map control and exposes its inner ArcGIS map. It raises plain OnLoad and OnClick
 * events when the control is loaded and when the left button goes down anywhere in its root grid.
 * A toolbar handler shows or hides the navigation panel through the inner control's
 * NavigationVisibility property.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;
using Solvelin.WebGIS.Kernel.Map;
using Solvelin.WebGIS.Kernel.Map.LayerProxy;
using Solvelin.WPFTools.Controls;

namespace Solvelin.WebGIS.Kernel.Map.UC
{
    public partial class MapComponent : UserControl
    {
        public event EventHandler OnClick;
        public event EventHandler OnLoad;  

        /// <summary>
        /// Hands out the ArcGIS map held inside EsriMap, so callers reach it without going through
        /// MapControl.
        /// </summary>
        public ESRI.ArcGIS.Client.Map Map
        {
            get
            {
                return this.EsriMap.MyMap;
            }
        }        

        public MapComponent()
        {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(MapComponent_Loaded);
        }

        void MapComponent_Loaded(object sender, RoutedEventArgs e)
        {
            if (this.OnLoad != null)
            {
                this.OnLoad(this, new EventArgs());    
            }
            
        }

        private void LayoutRoot_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (this.OnClick != null)
            {
                this.OnClick(this, new EventArgs());
            }

        }
                

        /// <summary>
        /// Flips the flag, and MapControl's property callback then shows or collapses the
        /// navigation border.
        /// </summary>
        void ShowNavigation_Click(Solvelin.Toolbar.ToolbarItem sender, Solvelin.Toolbar.ToolbarItemEventArgs e)
        {
            EsriMap.NavigationVisibility = !EsriMap.NavigationVisibility;
        }
    }
}
