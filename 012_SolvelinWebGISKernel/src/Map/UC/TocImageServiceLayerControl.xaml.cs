/*
 * Code-behind for the table-of-contents row of an image service layer, bound to an
 * ImageServiceLayerProxy. When the DataContext is set, it waits for the proxy's ESRI layer to
 * finish initializing. It then adds one context-menu item per raster function, each running the
 * proxy's raster-function command with its definition as parameter and showing a gray dot that
 * follows that definition's IsSelected. Click timing, name editing, the settings box and the
 * Ctrl-click checkbox work as in the other layer rows, except that name editing applies to a
 * ServiceLayerProxy.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using Solvelin.WebGIS.Kernel.Map.LayerProxy;
using Solvelin.WPFTools.Converters;
using Solvelin.WebGIS.Kernel.Map.LayerProxy.Supp;

namespace Solvelin.WebGIS.Kernel.Map.UC
{
    public partial class TocImageServiceLayerControl : UserControl
    {
        /// <summary>
        /// Previous click time; the default DateTime.MinValue makes the first gap far exceed 200
        /// ms.
        /// </summary>
        private DateTime _LastClick;

        public event EventHandler OnEnableDragDrop;

        public TocImageServiceLayerControl()
        {
            InitializeComponent();

            this.DataContextChanged += new DependencyPropertyChangedEventHandler(TocImageServiceLayerControl_DataContextChanged);
        }

        void TocImageServiceLayerControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // A non-null DataContext must be an ImageServiceLayerProxy, as the cast below throws
            // for any other type. If the layer is not initialized yet, building the menu waits for
            // its Initialized event.
            if (this.DataContext != null)
            {
                ImageServiceLayerProxy cLayerMO = (ImageServiceLayerProxy)this.DataContext;               
                
                if(!cLayerMO.Layer.IsInitialized)
                {                    
                    cLayerMO.Layer.Initialized += new EventHandler<EventArgs>(Layer_Initialized);
                }
                else
                {
                    InitializeRasterFuctions();
                }                
            }
        }

        private void Layer_Initialized(object sender, EventArgs e)
        {
            ((ESRI.ArcGIS.Client.Layer)sender).Initialized -= new EventHandler<EventArgs>(Layer_Initialized);
            // The handler has already removed itself above, so this layer's Initialized event
            // builds the menu items only once.
            InitializeRasterFuctions();
        }

        private void InitializeRasterFuctions()
        {
            if (this.DataContext != null)
            {
                ImageServiceLayerProxy cLayerMO = (ImageServiceLayerProxy)this.DataContext;
                // A null raster-function list leaves the context menu unchanged.
                if (cLayerMO.RasterFunctions != null)
                {                                     
                    foreach (RasterFunctionDef cDef in cLayerMO.RasterFunctions)
                    {
                        MenuItem item = new MenuItem();
                        item.Header = cDef.Name;
                        item.Command = cLayerMO.ImageServiceLayerProxyRasterFuncCommand; 
                        item.CommandParameter = cDef;
                        item.Icon = CreateRasterFuncMenuItemIcon(cDef);
                        // Each item goes before the menu's last two entries, which keeps list
                        // order. With four entries, the first function lands at index 2, and the
                        // next, with five entries now, lands at index 3. The menu needs at least
                        // two entries.
                        ContextM.Items.Insert(ContextM.Items.Count - 2, item);
                    }
                }
            }
        }

        private GridLength cLayerSettingsBoxHeightVisible = new GridLength(25);
        private GridLength cLayerSettingsBoxHeightCollapsed = new GridLength(0);
        private void DriverVisibility_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {            
            LayerSettingsBox.Visibility = LayerSettingsBox.Visibility == System.Windows.Visibility.Visible ? System.Windows.Visibility.Collapsed : System.Windows.Visibility.Visible;
        }        

        private void Layer_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            double timeBetweenClick = 0;
            DateTime currentTime = DateTime.Now;
            timeBetweenClick = (currentTime - _LastClick).TotalMilliseconds;
            _LastClick = currentTime;

            // Example: clicks 150 ms apart start name editing, while clicks 600 ms apart raise
            // OnEnableDragDrop with null args.
            if (timeBetweenClick > 0 && timeBetweenClick < 200)
            {
                StartNameEditing();
                return;
            }

            if (OnEnableDragDrop != null) { OnEnableDragDrop(this, null); }
        }       
        
        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Return:
                    StopNameEditing(sender, true);
                    break;
                case Key.Escape:
                    StopNameEditing(sender, false);
                    break;
            }
        }

        private void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            StopNameEditing(sender, false);
        }

        private void StartNameEditing()
        {
            if (this.DataContext is ServiceLayerProxy)
            {
                ServiceLayerProxy cLayerMO = (ServiceLayerProxy)this.DataContext;
                cLayerMO.EditNameMode = true;
            }
        }

        private void StopNameEditing(object sender, bool SaveSettings)
        {
            FrameworkElement cElem = (FrameworkElement)sender;
            if (cElem.DataContext is ServiceLayerProxy)
            {
                if (SaveSettings)
                {
                    // Return writes the bound text to the proxy now, while Escape and lost focus
                    // only leave editing mode. Text must be bound, or GetBindingExpression returns
                    // null.
                    BindingExpression bindingExpression = cElem.GetBindingExpression(TextBox.TextProperty);
                    bindingExpression.UpdateSource();         
                }        

                ServiceLayerProxy cLayerMO = (ServiceLayerProxy)this.DataContext;
                cLayerMO.EditNameMode = false;
            }
        }

        private void CheckBox_Click(object sender, RoutedEventArgs e)
        {
            CheckBox cb = sender as CheckBox;

            bool bCheckAll = ((Keyboard.Modifiers & ModifierKeys.Control) > 0);
            if (bCheckAll)
            {
                // With Control held, the saved binding b is replaced by an empty one while
                // IsChecked is flipped, and then restored.
                BindingExpression exp = cb.GetBindingExpression(CheckBox.IsCheckedProperty);
                System.Windows.Data.Binding b = exp.ParentBinding;
                cb.SetBinding(CheckBox.IsCheckedProperty, new System.Windows.Data.Binding());
                cb.IsChecked = !cb.IsChecked;
                cb.SetBinding(CheckBox.IsCheckedProperty, b);
            }
        }

        /// <summary>
        /// Builds the icon of one raster-function item: an 8-pixel gray dot whose visibility
        /// follows IsSelected of cDef through BoolToVisibilityConverter. cDef becomes the binding
        /// source by being set as the grid's DataContext.
        /// </summary>
        private FrameworkElement CreateRasterFuncMenuItemIcon(RasterFunctionDef cDef)
        {
            Ellipse cel = new Ellipse();
            cel.VerticalAlignment = VerticalAlignment.Center;
            cel.Width = 8;
            cel.Height = 8;
            cel.Fill = new SolidColorBrush(Colors.Gray);
            cel.SetBinding(Image.VisibilityProperty, new System.Windows.Data.Binding("IsSelected") { Converter = new BoolToVisibilityConverter() });

            Grid grid = new Grid();            
            grid.DataContext = cDef;
            grid.Children.Add(cel);

            return grid;
        }        
    }
}
