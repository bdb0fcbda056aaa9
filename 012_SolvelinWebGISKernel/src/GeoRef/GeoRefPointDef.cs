/*
 * View model for one transformation point: it holds the point's map coordinate, its graphic and a
 * fixed-colour brush, and tracks whether this point is the one being picked. It does no picking
 * itself. UI commands are routed back to the owner through two callbacks given at construction:
 * one asks to activate this point, the other shows or hides the line to its partner. Clear returns
 * the point to an unpicked state and keeps its colour, size and callbacks.
 */
using System;
using ESRI.ArcGIS.Client;
using ESRI.ArcGIS.Client.Geometry;
using System.Windows.Input;
using Solvelin.WPFTools;
using Solvelin.WPFTools.Commands;
using System.Windows.Media;
using Solvelin.WebGIS.Kernel.Map.LayerProxy;


namespace Solvelin.WebGIS.Kernel.GeoRef
{
    public class GeoRefPointDef : ViewModelBase
    {
        /// <summary>
        /// Map point
        /// </summary>
        private MapPoint _Point; public MapPoint Point { get { return _Point; } set { _Point = value; NotifyPropertyChanged("Point"); } }
        /// <summary>
        /// Graphic representation of a map point
        /// </summary>
        internal Graphic MapGraphic { get; set; }
        /// <summary>
        /// Map point - brush 
        /// </summary>
        private SolidColorBrush _SymbolBrush; public SolidColorBrush SymbolBrush { get { return _SymbolBrush; } private set { _SymbolBrush = value; NotifyPropertyChanged("SymbolBrush"); } }
        /// <summary>
        /// Map point - color
        /// </summary>
        public Color SymbolColor { get; private set; }
        /// <summary>
        /// Map point - default size
        /// </summary>
        internal double SymbolDefaultSize { get; private set; }
        /// <summary>
        /// Activate a transformation point selecting
        /// </summary>
        private Action<GeoRefPointDef> ActivationCallback { get; set; }
        /// <summary>
        /// Show or hide the connection of a transformation point pair
        /// </summary>
        private Action<GeoRefPointDef, bool> ShowConnectionCallback { get; set; }
        /// <summary>
        /// Sets as a active - when transformation point is going to be selected
        /// </summary>
        private bool _IsActive; public bool IsActive { get { return _IsActive; } set { _IsActive = value; NotifyPropertyChanged("IsActive"); } }

        #region GeoRefPoinDef commands
        public ICommand GeoRefPoinDefDefaultCommand { get; set; }
        /// <summary>
        /// Bound command with a string parameter; only "Activate" does anything and other values
        /// are ignored. The parameter must be non-null, since ToString is called on it.
        /// </summary>
        private void GeoRefPoinDefDefault(object Param)
        {
            switch (Param.ToString())
            {
                case "Activate":
                    this.Activate();
                    break;
                default:
                    break;
            }
        }
        private bool GeoRefPoinDefDefaultCanExecute(object Param)
        {
            return true;
        }

        public RelayCommand<string> GeoRefPointDefMouseEventsCommand { get; set; }
        /// <summary>
        /// Hover events from the UI: entering shows the connection to the pair partner, leaving
        /// hides it, and any other string is ignored.
        /// </summary>
        private void GeoRefPointDefMouseEvents(string Param)
        {
            switch (Param.ToString())
            {
                case "MouseEnter":
                    this.ShowConnection(true);
                    break;
                case "MouseLeave":
                    this.ShowConnection(false);
                    break;
                default:
                    break;
            }
        }
        private bool GeoRefPointDefMouseEventsCanExecute(object Param)
        {
            return true;
        }
        #endregion

        public GeoRefPointDef(Action<GeoRefPointDef> cActivationCallback, Action<GeoRefPointDef, bool> cShowConnectionCallback, Color cColor)
        {
            // Both CanExecute methods return true, so these commands never disable their bound
            // controls.
            GeoRefPoinDefDefaultCommand = new GeneralCommand(GeoRefPoinDefDefault, GeoRefPoinDefDefaultCanExecute);
            GeoRefPointDefMouseEventsCommand = new RelayCommand<string>(GeoRefPointDefMouseEvents, GeoRefPointDefMouseEventsCanExecute);
            this.ActivationCallback = cActivationCallback;
            this.ShowConnectionCallback = cShowConnectionCallback;
            this.SymbolColor = cColor;
            // The brush is built once from the colour for bindings to use; the colour has a
            // private setter and is assigned only here.
            this.SymbolBrush = new SolidColorBrush(cColor);
            this.SymbolDefaultSize = 8;
        }

        public void Clear()
        {
            // Setting Point to null makes the owning pair incomplete again, because
            // GeoRefPointPair.IsCompleted tests both Points.
            this.Point = null;
            this.MapGraphic = null;
            this.IsActive = false;
        }

        #region Activates

        private void Activate()
        {
            // A null callback makes activation do nothing; the owner decides what activation
            // means.
            if (this.ActivationCallback != null) { this.ActivationCallback.Invoke(this); }
        }

        private void ShowConnection(bool cShow)
        {
            if (this.ShowConnectionCallback != null) { this.ShowConnectionCallback.Invoke(this, cShow); }
        }
        #endregion
    }
}
