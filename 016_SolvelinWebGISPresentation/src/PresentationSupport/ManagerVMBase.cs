using Solvelin.WebGIS.Presentation.Support;
using Solvelin.AppModules.Interfaces;
using Solvelin.WebGIS.Kernel.MapManagement;
using Solvelin.WebGIS.Presentation.Layouts;
using Solvelin.WPFTools;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace Solvelin.WebGIS.Presentation.PresentationSupport
{
    /// <summary>
    /// Base for map layout export manager
    /// </summary>
    abstract public class ManagerVMBase : ViewModelBase
    {
        #region Query Display properties
        /// <summary>
        /// Manager of the preview space dimensions
        /// </summary>
        private PreviewManager _PreviewManager = new PreviewManager();

        public PreviewManager PreviewManager
        {
            get { return _PreviewManager; }
            set { _PreviewManager = value; }
        }

        /// <summary>
        /// Target of layout or legend on the map
        /// </summary>
        Border _LayoutTemplateContainer = new Border();
        public Border LayoutTemplateContainer
        {
            get { return _LayoutTemplateContainer; }
            set
            {
                _LayoutTemplateContainer = value;
                NotifyPropertyChanged("LayoutTemplateContainer");
            }
        }

        #endregion

        private SettingsManagerVM _SettingsManager;
        public SettingsManagerVM SettingsManager
        {
            get { return _SettingsManager; }
            set
            {
                _SettingsManager = value;
                NotifyPropertyChanged("SettingsManager");
            }
        }

        private bool _ShowSettings;

        public bool ShowSettings
        {
            get { return _ShowSettings; }
            set
            {
                _ShowSettings = value;
                NotifyPropertyChanged("ShowSettings");
            }
        }

        protected Layout _CurrentLayout;

        public Layout CurrentLayout
        {
            get { return _CurrentLayout; }
            set
            {
                SetCurrentLayout(value);
                NotifyPropertyChanged("CurrentLayout");
            }
        }

        private ScalePickerVM _ScalePicker;
        /// <summary>
        /// Data model for Scale picker
        /// </summary>
        public ScalePickerVM ScalePicker
        {
            get { return _ScalePicker; }
            set
            {
                _ScalePicker = value;
                NotifyPropertyChanged("ScalePicker");
            }
        }

        private PageInfoPickerVM _PageInfoPicker;
        /// <summary>
        /// Data model for PageInfo picker
        /// </summary>
        public PageInfoPickerVM PageInfoPicker
        {
            get { return _PageInfoPicker; }
            set
            {
                _PageInfoPicker = value;
                NotifyPropertyChanged("PageInfoPicker");
            }
        }

        private LayoutTemplatePickerVM _LayoutTemplatePicker;
        /// <summary>
        /// Model for Layout templates picker
        /// </summary>
        public LayoutTemplatePickerVM LayoutTemplatePicker
        {
            get { return _LayoutTemplatePicker; }
            set
            {
                _LayoutTemplatePicker = value;
                NotifyPropertyChanged("LayoutTemplatePicker");
            }
        }

        protected abstract void SetCurrentLayout(Layout Layout);

        public ManagerVMBase()
        {
            PreviewManager = new PreviewManager();
            SettingsManager = new SettingsManagerVM();

            //Page info Picker initialize
            PageInfoPicker = new PageInfoPickerVM();

            //Scale Picker initialize, register event
            ScalePicker = new ScalePickerVM();
            ScalePicker.ScaleChanged += new System.EventHandler(LayoutScaleChangeHandler);

            //LayoutTemplate Picker initialize, register event
            LayoutTemplatePicker = new LayoutTemplatePickerVM();
            LayoutTemplatePicker.TemplateChanged += new System.EventHandler(LayoutTemplateChangeHandler);
        }

        /// <summary>
        /// Sets the PageInfo entries and the default from the map exporter properties
        /// </summary>
        public void SetPages(IEnumerable<IPageInfo> Pages, IPageInfo DefaultPage)
        {
            PageInfoPicker.SetPageInfos(Pages, DefaultPage);
        }

        /// <summary>
        /// Handler of the change of the LayoutTemplate, recreates the layout
        /// </summary>
        protected void LayoutTemplateChangeHandler(object sender, EventArgs e)
        {
            if (CurrentLayout != null && LayoutTemplatePicker.CurrentTemplate.ID != CurrentLayout.LayoutTemplateID)
                RefreshLayout();
        }

        /// <summary>
        /// Handler of the change of the ScalePicker, recreates the layout
        /// </summary>
        private void LayoutScaleChangeHandler(object sender, EventArgs e)
        {
            if (CurrentLayout != null)
            {
                if (ScalePicker.CurrentScaleInfo.ScaleMode != CurrentLayout.ScaleMode || ScalePicker.UserScale != CurrentLayout.UserScale)
                    RefreshLayout();
            }
        }

        /// <summary>
        /// Set the scale picker to display scale mode and user scale from layout
        /// </summary>
        protected void SetScalePicker()
        {
            if (CurrentLayout != null)
            {
                ScalePicker.SetScaleInfo(CurrentLayout.ScaleMode);
                ScalePicker.UserScale = CurrentLayout.UserScale;
            }
        }

        /// <summary>
        /// Set the Layout template picker to display template from the layout
        /// </summary>
        protected void SetLayoutTemplatePicker()
        {
            if (CurrentLayout != null)
            {
                LayoutTemplatePicker.SetTemplateDef(CurrentLayout.LayoutTemplateID);
            }
        }

        /// <summary>
        /// Set the PageInfo picker to display page infor from layout
        /// </summary>
        protected void SetPageInfoPicker()
        {
            if (CurrentLayout != null)
            {
                PageInfoPicker.SetPageInfo(CurrentLayout.PageInfo);
            }
        }

        /// <summary>
        /// Creates a new Layout
        /// </summary>
        protected Layout CreateLayout(string LayoutID)
        {
            Layout pLayout = null;
            if (MapManager.ActiveMap != null)
            {
                pLayout = new Layout(LayoutID, MapManager.ActiveMap, ScreenInfo.ScreenResolution);
                pLayout.ScaleMode = ScalePicker.CurrentScaleInfo.ScaleMode;
                pLayout.UserScale = ScalePicker.UserScale;
                pLayout.PageInfo = PageInfoPicker.CurrentPageInfo;
                pLayout.SetLayoutTemplate(LayoutTemplatePicker.CurrentTemplate);
                pLayout.RefreshContent();
            }
            return pLayout;
        }

        /// <summary>
        /// Refresh the layout as set in Pickers
        /// </summary>
        protected void RefreshLayout()
        {
            if (CurrentLayout != null)
            {
                CurrentLayout.ScaleMode = ScalePicker.CurrentScaleInfo.ScaleMode;
                CurrentLayout.UserScale = ScalePicker.UserScale;
                CurrentLayout.SetLayoutTemplate(LayoutTemplatePicker.CurrentTemplate);
                CurrentLayout.RefreshContent();
            }
        }

        /// <summary>
        /// Refresh the layout format as set in Pickers
        /// </summary>
        protected void RefreshLayoutFormat()
        {
            if (CurrentLayout != null)
            {
                if (CurrentLayout.PageInfo.Width == PageInfoPicker.CurrentPageInfo.Width && CurrentLayout.PageInfo.Height == PageInfoPicker.CurrentPageInfo.Height)
                    return;
                CurrentLayout.PageInfo = PageInfoPicker.CurrentPageInfo;
                CurrentLayout.RefreshTemplate();
                PreviewManager.SetPreviewSize(CurrentLayout);
            }
        }

        #region MapManager

        protected MapManager MapManager { get; set; }

        /// <summary>
        /// Sets the map manager and registers events
        /// </summary>
        public void SetMapManager(MapManager gMapManager)
        {
            this.MapManager = gMapManager;
            MapManager.OnRemoveMap += new System.EventHandler<MapManagerRemoveMapEventArgs>(MapManager_OnRemoveMap);
        }

        abstract protected void MapManager_OnRemoveMap(object sender, MapManagerRemoveMapEventArgs e);

        #endregion

        /// <summary>
        /// Clear current warning message
        /// </summary>
        protected void ClearMessage()
        {
            if (CurrentLayout != null)
                CurrentLayout.Message = null;
        }
    }
}
