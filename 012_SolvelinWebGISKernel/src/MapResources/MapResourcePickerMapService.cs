/*
 * View model for defining a single map resource by hand in a MapResourceEditorM and adding it to
 * the map. Its command takes "ToMap", "Reset" or "ResetMessage" as text. ToMap asks the editor's
 * current template to rebuild its resource and shows any error in Message. Reset clears the editor
 * and then gives it fresh basic settings, the same way the constructor does.
 */
using Solvelin.WebGIS.Kernel.MapManagement;
using Solvelin.WebGIS.Kernel.MapResources.MapResourceEditor;
using Solvelin.WebGIS.Kernel.MapResources.MapResourceEditor.ResourceEditorViewModel;
using Solvelin.WPFTools;
using Solvelin.WPFTools.Commands;
using System;
using System.Windows;
using System.Windows.Input;

namespace Solvelin.WebGIS.Kernel.MapResources
{
    public class MapResourcePickerMapService : ViewModelBase 
    {
        
        //------------------------------------------------------------
        //------------------------------------------------------------
        #region "Public accessors"

        public MapManager MapManager { get; private set; }
        
        private MapResourceEditorM _ResourceEditor;
        public MapResourceEditorM ResourceEditor 
        {
            get
            {
                return _ResourceEditor;
            }
            set
            {
                _ResourceEditor = value;
                NotifyPropertyChanged("ResourceEditor");
            }
        }

        /// <summary>
        /// Error text from the last failed ToMap; the "ResetMessage" command clears it to null.
        /// </summary>
        private string _Message;
        public string Message
        {
            get
            {
                return _Message;
            }
            set
            {
                _Message = value;
                NotifyPropertyChanged("Message");
            }
        }
        
        [field: NonSerialized]
        public ICommand MapResourcePickerMapServiceDefaultCommand { get; set; }
        
        /// <summary>
        /// Unrecognised parameter text is ignored.
        /// </summary>
        private void MapResourcePickerMapServiceDefault(object Param)
        {
            switch (Param.ToString())
            {
                case "ToMap":
                    ToMap();
                    break;
                case "Reset" :
                    Reset();
                    break;
                case "ResetMessage" :
                    Message = null;
                    break;
            }
        }
        
        private bool MapResourcePickerMapServiceDefaultCanExecute(object Param)
        {
            return true;
        }


        #endregion "Public accessors"
        //------------------------------------------------------------
        //------------------------------------------------------------
        #region "Constructors"
        public MapResourcePickerMapService(MapManager cMapManager)
        {
            MapResourcePickerMapServiceDefaultCommand = new GeneralCommand(MapResourcePickerMapServiceDefault, MapResourcePickerMapServiceDefaultCanExecute);

            MapManager = cMapManager;

            // The editor must exist before CreateNewResource, which writes into both the editor
            // and its current template.
            ResourceEditor = new MapResourceEditorM();
            CreateNewResource();

            ResourceEditor.IsBusyChanged += new EventHandler(ResourceEditor_IsBusyChanged);
        }
        #endregion "Constructors"
        //------------------------------------------------------------
        //------------------------------------------------------------
        #region "Public methods"
        #endregion "Public methods"
        //------------------------------------------------------------
        //------------------------------------------------------------
        #region "Protected methods"
        #endregion "Protected methods"

        private void CreateNewResource()
        {
            ResourceEditor.BasicSettings = new MapResourceEditBasicSettings();
            ResourceEditor.CurrentTemplate.BasicSettings = ResourceEditor.BasicSettings;
        }

        /// <summary>
        /// Does nothing without a current template. On an error the message is shown and nothing is
        /// added; otherwise the resource is added only when a MapManager exists and the resource
        /// URL is not blank.
        /// </summary>
        private void ToMap()
        {
            if (ResourceEditor.CurrentTemplate != null)
            {
                BasicMapResourceEdit aCurrentResource = ResourceEditor.CurrentTemplate;
                MapResourceEditResult aResult = aCurrentResource.RefreshCurrentResource();
                if (aResult.HasError) 
                { 
                    Message = aResult.ErrMessage;
                    return;
                }
                if (MapManager != null && !string.IsNullOrWhiteSpace(aResult.MapResource.Url))
                    MapManager.AddResources(new MapResource.ResourceViewModel.BasicMapResource[] { aResult.MapResource });

            }
        }

        void ResourceEditor_IsBusyChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// The editor is reset first, and then new shared basic settings are attached to its
        /// current template.
        /// </summary>
        private void Reset()
        {
            ResourceEditor.Reset();
            CreateNewResource();
        }
    }
}
