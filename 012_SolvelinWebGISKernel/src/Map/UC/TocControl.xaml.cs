/*
 * Shows the layer list and lets layers be reordered by dragging through an ItemsOrganizer overlay.
 * A left press on a row records the row's vertical band and starts tracking the pointer over the
 * overlay. When the overlay reports a move, a non-zero offset is passed to the MapProxy in
 * DataContext. If the pointer is still inside the pressed row's band, the press is also treated as
 * a click that selects that layer.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using Solvelin.WebGIS.Kernel.Map;
using Solvelin.WPFTools.Commands;
using Solvelin.WebGIS.Kernel.Map.Toc;
using ESRI.ArcGIS.Client;
using Solvelin.WebGIS.Kernel.Map.LayerProxy;
using Solvelin.WPFTools.Controls;
using System.Windows.Media.Effects;
using Solvelin.WebGIS.Kernel.Map.Legend;
using ESRI.ArcGIS.Client.Geometry;
using ESRI.ArcGIS.Client.Symbols;
using Solvelin.WebGIS.Kernel.Map.UC;
using System.Linq;

namespace Solvelin.WebGIS.Kernel.Map.UC
{
    public partial class TocControl : UserControl
    {
        public FrameworkElement LastPointer { get; set; }
        public Point AdornerCurrentMousePosition { get; set; }
        /// <summary>
        /// Vertical band, in this control's coordinates, covered by the last pressed row.
        /// </summary>
        public double AdxMax;
        public double AdxMin;        
               
        public RelayCommand<EventArgs> LayerMoveEnableCommand {get; set;} 

        private void LayerMoveEnable(EventArgs Param)
        {
            // Dragging starts working only after this command hands the item list to the
            // organizer.
            AdornerLayer.Inicialize(TocLayers);
        }

        private bool LayerMoveEnableCanExecute(object Param)
        {
            return true; 
        }

        public TocControl()
        {
            InitializeComponent();
            // Marks right presses as handled so they travel no further up the tree.
            MouseRightButtonDown += new MouseButtonEventHandler((object s, MouseButtonEventArgs e) =>
            {
                e.Handled = true;
            });
            
            LayerMoveEnableCommand = new RelayCommand<EventArgs>(new Action<EventArgs>(LayerMoveEnable), new Func<EventArgs, bool>(LayerMoveEnableCanExecute));         
            Loaded += (s, e) => LayerMoveEnableCommand.Execute(e);
        }


        private void TocLayerControl_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            
            LastPointer = (FrameworkElement)sender;
            
            Point RelativePosition = e.GetPosition(LastPointer);  
            double ControlY = RelativePosition.Y;

            AdornerCurrentMousePosition = e.GetPosition(this);
            double MouseY = AdornerCurrentMousePosition.Y;

            // For example, a press 10 pixels into a row 24 high, with the pointer at Y 130 in this
            // control, gives a band from 120 to 144.
            AdxMin = MouseY - ControlY;
            AdxMax = MouseY + LastPointer.ActualHeight - ControlY;

            // Pointer tracking is attached on each press and removed again when the organizer
            // reports a move.
            this.AdornerLayer.MouseMove += new MouseEventHandler(AdornerLayer_MouseMove);
        }


        private void AdornerLayer_OnMove(ItemsOrganizer sender, ItemsOrganizerEventArgs e) 
        {
            if (e.Delta != 0)
            {
                MapProxy Map = (MapProxy)this.DataContext;
                Map.ChangeLayerOffset(e.ItemIndex, e.Delta);
            }

            // The position checked is the last one seen while tracking, or the press point if the
            // pointer never moved.
            if ((this.AdornerCurrentMousePosition.Y >= this.AdxMin) &&
                (this.AdornerCurrentMousePosition.Y <= this.AdxMax))
            {
                MapLayerProxy Layer = (MapLayerProxy)LastPointer.DataContext;                
                Layer.Select();
            }

            this.AdornerLayer.MouseMove -= new MouseEventHandler(AdornerLayer_MouseMove);
            LastPointer = null;
        }

        private void AdornerLayer_MouseMove(object sender, MouseEventArgs e)
        {
            // Updates only between a press and the end of a move, because LastPointer is cleared
            // once the move is handled.
            if (this.LastPointer != null) this.AdornerCurrentMousePosition = e.GetPosition(this);
        }
    }
}
