/*
 * Keeps the list of printable layouts, decides which one is current and exports them to PDF.
 * Layouts are created by the ButtonClick command or the AddLayout methods, removed after a
 * confirmation dialog, and picked through the list's selection command. Only the current layout's
 * container is shown in LayoutTemplateContainer; every other layout's container is parked on the
 * LayoutsVisualStack canvas at a far offset, with its map control held at its stored size. When
 * MultipleLayouts is false, creating a layout first removes all existing ones and the new layout
 * reuses the first one's ID.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Solvelin.AppModules.Interfaces;
using Solvelin.WebGIS.Presentation.PresentationSupport;
using System.Windows.Controls;
using Solvelin.WPFTools.Commands;
using System.Collections.ObjectModel;
using Solvelin.WebGIS.Kernel.Map;
using System.Windows;
using Solvelin.WebGIS.Kernel.MapManagement;
using Solvelin.WebGIS.Presentation.Export;

using Solvelin.WPFTools;
using ESRI.ArcGIS.Client.Geometry;
using Solvelin.WebGIS.Kernel.Map.Layers;
using ESRI.ArcGIS.Client.Symbols;
using ESRI.ArcGIS.Client;
 

using Solvelin.WebGIS.Presentation.Support;

namespace Solvelin.WebGIS.Presentation.Layouts
{
    /// <summary>
    /// Manager sablon
    /// </summary>
    public class LayoutManagerVM : ManagerVMBase
    {
        #region properties

        #region LayoutsVisualStack
        /// <summary>
        /// Canvas that holds the containers of layouts that are not current; SetCurrentLayout moves
        /// containers between it and LayoutTemplateContainer.
        /// </summary>
        System.Windows.Controls.Canvas _LayoutsVisualStack = new Canvas();
        public System.Windows.Controls.Canvas LayoutsVisualStack
        {
            get { return _LayoutsVisualStack; }
            set
            {
                _LayoutsVisualStack = value;
                NotifyPropertyChanged("LayoutsVisualStack");
            }
        }
        #endregion LayoutsVisualStack

        #region ShowLayoutForm
        bool _ShowLayoutForm;
        public bool ShowLayoutForm
        {
            get
            {
                return _ShowLayoutForm;
            }
            set
            {
                _ShowLayoutForm = value;
                NotifyPropertyChanged("ShowLayoutForm");
            }
        }
        #endregion ShowLayoutForm

        #region MultipleLayouts
        bool _MultipleLayouts;
        public bool MultipleLayouts
        {
            get
            {
                return _MultipleLayouts;
            }
            set
            {
                _MultipleLayouts = value;
                // Switching between single and multiple layouts makes the first layout current, if
                // any exists.
                TrySetCurrentLayout();
                NotifyPropertyChanged("MultipleLayouts");
            }
        }
        #endregion MultipleLayouts

        #region Layouts
        ObservableCollection<Layout> _Layouts = new ObservableCollection<Layout>();
        public ObservableCollection<Layout> Layouts
        {
            get
            {
                return _Layouts;
            }
            set
            {
                _Layouts = value;
                NotifyPropertyChanged("Layouts");
            }
        }
        #endregion Layouts

        #region SelectedLayouts
        /// <summary>
        /// Null until the list first reports a selection; RemoveSelectedLayouts does nothing while
        /// it is null.
        /// </summary>
        public ObservableCollection<Layout> SelectedLayouts { get; set; }
        #endregion SelectedLayouts

        /// <summary>
        /// A layout remembered from a single-item selection; SetCurrentLayout falls back to it when
        /// asked to show no layout.
        /// </summary>
        Layout _DroppedLayout;
        #endregion properties


        #region LayoutSelectionChangedCommand
        public RelayCommand<ObservableCollection<Object>> LayoutSelectionChangedCommand { get; set; }
        
        void LayoutSelectionChanged(ObservableCollection<Object> Param)
        {
            // Each selected item is cast to Layout, so the list must contain only Layout objects.
            SelectedLayouts = new ObservableCollection<Layout>(Param.Select(x=>(Layout)x));
            // With none or more than one item selected, the previously remembered layout is kept.
            if (SelectedLayouts.Count == 1) _DroppedLayout = SelectedLayouts[0];
            
        }
        private bool LayoutSelectionChangedCanExecute(object Param)
        {
            return true;
        }

        #endregion LayoutSelectionChangedCommand


        #region ButtonClickCommand
        public System.Windows.Input.ICommand ButtonClickCommand { get; set; }
        
        void ButtonClick(object Param)
        {     
            // Dispatches on the parameter's text; a value matching no case does nothing.
            switch (Param.ToString())
            {
                case "CreateLayout":
                    AddNewLayout();
                    break;
                case "RefreshLayout":
                    RefreshLayout();
                    break;
                case "RefreshLayoutFormat":
                    RefreshLayoutFormat();
                    break;
                case "RemoveLayouts":
                    RemoveSelectedLayouts();
                    break;
                case "RemoveAllLayouts":
                    RemoveAllLayouts();
                    break;
                case "ClearMessage":
                    ClearMessage();
                    break;
                case "ShowSettings":
                    ShowSettings = true;
                    break;
                case "HideSettings":
                    ShowSettings = false;
                    break;
                case "HideLayoutForm":
                    ShowLayoutForm = false;
                    break;
                case "Save":
                    SaveOutput();
                    break;
            }
        }

        public LayoutManagerVM()
        {
            LayoutSelectionChangedCommand = new RelayCommand<ObservableCollection<Object>>(LayoutSelectionChanged,LayoutSelectionChangedCanExecute);
            ButtonClickCommand = new Solvelin.WPFTools.Commands.GeneralCommand(ButtonClick, ButtonClickCanExecute);
        }
    
        private bool ButtonClickCanExecute(object Param)
        {
            return true;
        }

        #endregion Commands {



        #region other properties, old code with TM before, now there is no need to creating this vm, it is here because is it precosal to refactor old code in more gentle way

        /// <summary>
        /// Switches the shown layout. Pickers and preview size are updated for the new layout
        /// first; then the outgoing layout's container is parked on LayoutsVisualStack and the
        /// incoming one's container is taken off it and placed into LayoutTemplateContainer.
        /// </summary>
        protected override void SetCurrentLayout(Layout Layout)
        {
            // A request for no layout is redirected to the remembered dropped layout, which is
            // cleared first so the redirection happens only once, and is assigned through
            // CurrentLayout.
            if (Layout == null && _DroppedLayout != null)
            {
                Layout CTM = _DroppedLayout;
                _DroppedLayout = null;
                this.CurrentLayout = CTM;
                return;
            }

            // Choosing the layout that is already current changes nothing.
            if (CurrentLayout == Layout)  return;
            Layout TL = _CurrentLayout;

            _CurrentLayout = Layout;
            SetScalePicker();
            SetLayoutTemplatePicker();
            SetPageInfoPicker();
            PreviewManager.SetPreviewSize(Layout);
            // The shared host is emptied, which frees the outgoing container, and the incoming
            // container is taken off the canvas; a WPF element can have only one parent, so both
            // steps must come before the outgoing one is added to the canvas and the incoming one
            // to the host.
            LayoutTemplateContainer.Child = null;
            if (Layout != null && LayoutsVisualStack.Children.Contains(Layout.LayoutTemplateContainer)) LayoutsVisualStack.Children.Remove(Layout.LayoutTemplateContainer);
            if (TL != null && !LayoutsVisualStack.Children.Contains(TL.LayoutTemplateContainer))
            {
                // The parked map control gets its stored pixel size as fixed Width and Height.
                if (TL.MapTemplate != null)
                {
                    TL.MapTemplate.Width = TL.MapWidth;
                    TL.MapTemplate.Height = TL.MapHeight;
                }
                // Left 10000 places the parked container far to the right of the canvas origin.
                Canvas.SetLeft(TL.LayoutTemplateContainer, 10000);
                LayoutsVisualStack.Children.Add(TL.LayoutTemplateContainer);
            }
            if (Layout != null) LayoutTemplateContainer.Child = Layout.LayoutTemplateContainer;
        }
   
        #endregion other properties, old code with TM before, now there is no need to creating this vm, it is here because is it precosal to refactor old code in more gentle way




        #region Layouts Manipulation
        #region AddLayout  

        #region AddLayout for API
        /// <summary>
        /// Creates a new Layout document.
        /// </summary>
        /// <returns>Výkresový list vytvořený podle aktuálního nastavení.</returns>

        public ILayout AddLayout()
        {       
            return AddNewLayout();
        }
        #endregion AddLayout for API

        #region AddLayout for API (2)
        /// <summary>
        /// Creates a new Layout document from the layout template ID.
        /// </summary>
        /// <param name="TemplateID">Identifikátor šablony.</param>
        /// <returns>Výkresový list vytvořený podle zadané šablony.</returns>
        public ILayout AddLayout(Int32 TemplateID)
        {
            // If no template has this ID the picker's current template stays selected and the new
            // layout is built from it.
            var LTD = LayoutTemplatePicker.Templates.FirstOrDefault(x => x.ID == TemplateID);

            if (LTD != null)
            {
                LayoutTemplatePicker.CurrentTemplate = LTD;
            }

            return AddNewLayout();
            
        }
        #endregion AddLayout for API AddLayout for API (2)

        #region AddNewLayout
        /// <summary>
        /// Counter for generated IDs; GetNewLayoutID shows how it advances.
        /// </summary>
        private Int32 _NewLayoutSeq = 1;
        ILayout AddNewLayout()
        {

            // The ID is chosen before any removal, so in single-layout mode the new layout takes
            // over the ID of the layout it replaces.
            Layout FTM = CreateLayout(GetLayoutID());

            // When CreateLayout gives null nothing is removed or added and null is returned.
            if (FTM != null)
            {
                // In single-layout mode all existing layouts are removed and disposed before the
                // new one is added.
                if (!MultipleLayouts) RemoveLayouts(Layouts.ToArray());

                Layouts.Add((Layout)FTM);
                CurrentLayout = FTM;
            }
            return FTM;
        }
        string GetLayoutID()
        {
            String Result;
            if (Layouts.Count > 0 && !MultipleLayouts)
            {
                Result = Layouts[0].LayoutID;
            }
            else
            {
                Result = GetNewLayoutID();
            }

            return Result;
        }

        /// <summary>
        /// Tries Layout plus the counter until the name is free. The counter advances only on a
        /// collision and the first retry repeats the same number: with Layout1 and Layout2 present
        /// and the counter at 1, the candidates are Layout1, Layout1, Layout2, Layout3, the result
        /// is Layout3 and the counter ends at 4.
        /// </summary>
        string GetNewLayoutID()
        {
            String Result = String.Format("Layout{0}", _NewLayoutSeq);
            while (FindLayout(Result) != null)
            {
                Result = String.Format("Layout{0}", _NewLayoutSeq++);
            }
            return Result;
        }
        #endregion AddNewLayout



        #endregion AddLayout

        /// <summary>
        /// Vyprázdní layout manažer - tj. odstaní se všechny sablony tisku
        /// </summary>
        private void RemoveAllLayouts()
        {
            // An empty list returns before the dialog; otherwise only an OK answer removes the
            // layouts.
            if (Layouts.Count == 0)  return;
            if (MessageBox.Show("Opravdu odstranit všechny výkresy ?", "Odstranění výkresů...", MessageBoxButton.OKCancel) != MessageBoxResult.OK) return;
            RemoveLayouts(Layouts.ToArray());
        }

        /// <summary>
        /// Odstraní vybrané layouty
        /// </summary>
        private void RemoveSelectedLayouts()
        {
            // Asks for confirmation showing the number of selected layouts; the selection is
            // copied to an array so removal can change the collections while they are being
            // walked.
            if (SelectedLayouts == null) return;
            if (MessageBox.Show(string.Format("Opravdu odstranit vybrané výkresy (celkem {0}) ?", SelectedLayouts.Count), "Odstranění výkresů...", MessageBoxButton.OKCancel) != MessageBoxResult.OK) return;
            RemoveLayouts(SelectedLayouts.ToArray());
        }

        /// <summary>
        /// Odstraní ze seznamu dané výkresy
        /// </summary>
        /// <param name="LayoutsToRemove"></param>
        private void RemoveLayouts(Layout[] LayoutsToRemove)
        {
            foreach (var TL in LayoutsToRemove)
            {
                // The dropped layout is forgotten so SetCurrentLayout cannot redirect to a layout
                // being removed.
                if (_DroppedLayout == TL) _DroppedLayout = null;
                if (CurrentLayout == TL)
                {
                    // The field and the shared host are cleared directly before CurrentLayout is
                    // set to null, so SetCurrentLayout finds no outgoing layout and does not park
                    // the removed one on the canvas.
                    _CurrentLayout = null;
                    LayoutTemplateContainer.Child = null;
                    CurrentLayout = null;
                }

                // A parked container is taken off the canvas before the layout is disposed and
                // dropped from the list.
                if (LayoutsVisualStack.Children.Contains(TL.LayoutTemplateContainer)) LayoutsVisualStack.Children.Remove(TL.LayoutTemplateContainer);
                TL.Dispose();
                Layouts.Remove(TL);
            }
            // After removal the first remaining layout, if any, becomes current.
            if (Layouts.Count > 0) CurrentLayout = Layouts[0];
        }

        private Layout FindLayout(string gLayoutID)
        {
            return Layouts.FirstOrDefault(x => x.LayoutID == gLayoutID);
        }

        private void TrySetCurrentLayout()
        {

            if (Layouts.Count > 0)
            {
                CurrentLayout = Layouts[0];
            }
        }

      
       
        #endregion Layouts Manipulation


        #region MapManager.OnRemoveMap

        /// <summary>
        /// Layouts showing the removed map lose their map reference through ResetMap but stay in
        /// the list.
        /// </summary>
        protected override void MapManager_OnRemoveMap(object sender, MapManagerRemoveMapEventArgs e)
        {
            var TimeToRemoveFormats = this.Layouts.Where(x => x.Map == e.TargetMap);

            foreach (var TL in TimeToRemoveFormats)
            {
                TL.ResetMap();
            }
        }

        
        #endregion MapManager.OnRemoveMap

        #region SaveOutput

        
        /// <summary>
        /// Does nothing without layouts or when the dialog is cancelled; otherwise PdfManager
        /// builds the document from this manager and it is saved into the file stream the dialog
        /// opens, which the using block closes.
        /// </summary>
        void SaveOutput()
        {

            if (Layouts.Count > 0)
            {
                Microsoft.Win32.SaveFileDialog d = new Microsoft.Win32.SaveFileDialog();
                d.Filter = "PDF file format|*.pdf";
                if (d.ShowDialog() == true)
                {
                    PdfManager PM = new PdfManager();
                    var T = PM.CreatePdf(this);
                    using (var pStream = d.OpenFile())
                    {
                        T.Save(pStream);
                    }
                }
            }
        }
        #endregion SaveOutput
    }
}
