/*
 * Keeps the type-specific part of a resource edit: a resource type picker, one cached edit
 * template per type, the resource and proxy being edited and the shared basic settings. Selecting
 * a type, directly or through SetCurrentResource, picks or creates the matching template, hands it
 * the current BasicSettings and toggles the sub-layer editor; assigning BasicSettings pushes them
 * into the current template. Reset empties all of this and drops the cached templates, then
 * selects the dynamic AGS type again, which builds a new template. Changes to IsBusy are also
 * raised as an event for the owning dialog.
 */
using Solvelin.WebGIS.Kernel.MapResources.MapResource.ResourceViewModel;
using Solvelin.WebGIS.Kernel.MapResources.MapResourceEditor;
using Solvelin.WebGIS.Kernel.MapResources.MapResourceEditor.ResourceEditorViewModel;
using Solvelin.WPFTools;
using Solvelin.WPFTools.Commands;
using Solvelin.WPFTools.Enums;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Solvelin.WebGIS.Kernel.MapResources
{
    public class MapResourceEditorM : ViewModelBase
    {
        #region Public Events

        /// <summary>
        /// Raised on every IsBusy assignment, even when the value is unchanged, with null event
        /// data.
        /// </summary>
        public event EventHandler IsBusyChanged;
        #endregion


        #region Properties

        #region (*) CurrentResource

        /// <summary>
        /// Null for a new resource until a commit sets it through SetCurrentResource.
        /// </summary>
        internal BasicMapResource CurrentResource { get; private set; }
        #endregion


        #region (*) CurrentResourceProxy

        internal MapResourceProxy CurrentResourceProxy { get; private set; }
        #endregion


        #region (*) ShowSubLayerEditor

        private Boolean _ShowSubLayerEditor;
        /// <summary>
        /// True only while the current template is a StructuredMapResourceEdit.
        /// </summary>
        public Boolean ShowSubLayerEditor
        {
            get { return _ShowSubLayerEditor; }
            set
            {
                _ShowSubLayerEditor = value;
                NotifyPropertyChanged("ShowSubLayerEditor");
            }
        }
        #endregion


        #region (*) ResourceTypes

        /// <summary>
        /// Display names for the picker entries are set in the constructor.
        /// </summary>
        private EnumDescriptor<MapResourceType> _ResourceTypes = new EnumDescriptor<MapResourceType>();
        public EnumDescriptor<MapResourceType> ResourceTypes
        {
            get { return _ResourceTypes; }
            set
            {
                _ResourceTypes = value;
                NotifyPropertyChanged("ResourceTypes");
            }
        }
        #endregion


        #region (*) CurrentResourceType

        private EnumDescriptorUnit<MapResourceType> _CurrentResourceType;
        /// <summary>
        /// Every assignment, including a repeat of the same value, reruns the template selection,
        /// so setting this is how the editor switches templates.
        /// </summary>
        public EnumDescriptorUnit<MapResourceType> CurrentResourceType
        {
            get { return _CurrentResourceType; }
            set
            {
                _CurrentResourceType = value;
                NotifyPropertyChanged("CurrentResourceType");

                RefreshCurrentTemplate();
            }
        }
        #endregion


        #region (*) BasicSettings

        private MapResourceEditBasicSettings _BasicSettings;
        /// <summary>
        /// Every assignment is pushed into the current template, including null during Reset.
        /// </summary>
        public MapResourceEditBasicSettings BasicSettings
        {
            get { return _BasicSettings; }
            set
            {
                _BasicSettings = value;
                NotifyPropertyChanged("BasicSettings");

                RefreshBasicSettings();
            }
        }
        #endregion


        #region (*) Templates

        /// <summary>
        /// Cache holding at most one template per resource type as filled by GetEditTemplate; a
        /// template keeps its state while the user switches types back and forth, until Reset
        /// clears the list.
        /// </summary>
        private List<BasicMapResourceEdit> _Templates = new List<BasicMapResourceEdit>();
        public List<BasicMapResourceEdit> Templates
        {
            get { return _Templates; }
            set
            {
                _Templates = value;
            }
        }
        #endregion


        #region (*) CurrentTemplate

        private BasicMapResourceEdit _CurrentTemplate;
        /// <summary>
        /// Within this class it is set only by RefreshCurrentTemplate and Reset.
        /// </summary>
        public BasicMapResourceEdit CurrentTemplate
        {
            get { return _CurrentTemplate; }
            set
            {
                _CurrentTemplate = value;
                NotifyPropertyChanged("CurrentTemplate");
            }
        }
        #endregion


        #region (*) IsBusy

        private bool _IsBusy;
        public bool IsBusy
        {
            get { return _IsBusy; }
            set
            {
                _IsBusy = value;
                NotifyPropertyChanged("IsBusy");

                if (IsBusyChanged != null)
                {
                    IsBusyChanged(this, null);
                }
            }
        }
        #endregion

        #endregion


        #region Constructors

        /// <summary>
        /// Names the picker entries and selects the first one, which through the
        /// CurrentResourceType setter creates and selects the template for that type before
        /// construction ends.
        /// </summary>
        public MapResourceEditorM()
        {
            //Resource type choices
            ResourceTypes.SetName(MapResourceType.AGSDynamic, "AGS - dynamická");
            ResourceTypes.SetName(MapResourceType.AGSTiled, "AGS - dlaždicová");
            ResourceTypes.SetName(MapResourceType.AGSImage, "AGS - image");
            ResourceTypes.SetName(MapResourceType.AGSFeatureSingle, "AGS - feature single");
            ResourceTypes.SetName(MapResourceType.IMS, "IMS");
            ResourceTypes.SetName(MapResourceType.WMS, "WMS");


            //Default choice
            CurrentResourceType = ResourceTypes[0];
        }
        #endregion


        #region Methods

        #region - SetCurrentResource(MapResourceProxy cResourceProxy)
        /// <summary>
        /// The proxy must not be null. Setting CurrentResourceType first switches CurrentTemplate
        /// to the one for the resource's type, so the following step hands the resource to that
        /// template and not to the previous one.
        /// </summary>
        internal void SetCurrentResource(MapResourceProxy cResourceProxy)
        {
            CurrentResourceProxy = cResourceProxy;
            CurrentResource = cResourceProxy.TargetObject;
            CurrentResourceType = GetMapResourceType(CurrentResource);


            if (CurrentTemplate != null)
            {
                CurrentTemplate.CurrentResource = CurrentResource;
            }
        }
        #endregion


        #region - RefreshCurrentTemplate()
        /// <summary>
        /// The template is chosen first so that RefreshBasicSettings attaches the settings to the
        /// new template.
        /// </summary>
        private void RefreshCurrentTemplate()
        {
            CurrentTemplate = GetEditTemplate(CurrentResourceType.EnumMember);
            RefreshBasicSettings();


            ShowSubLayerEditor = CurrentTemplate is StructuredMapResourceEdit ? true : false;
        }
        #endregion


        #region - RefreshBasicSettings()
        /// <summary>
        /// Skips the assignment when the template already holds this object; nothing happens while
        /// no template is selected.
        /// </summary>
        private void RefreshBasicSettings()
        {
            if ((CurrentTemplate != null) && (CurrentTemplate.BasicSettings != BasicSettings))
            {
                CurrentTemplate.BasicSettings = BasicSettings;
            }
        }
        #endregion


        #region - GetMapResourceType(BasicMapResource cResource)
        /// <summary>
        /// Maps the resource's runtime class to its picker entry; the checks run in order and the
        /// first match wins, and an unmatched resource, or null, yields null.
        /// </summary>
        private EnumDescriptorUnit<MapResourceType> GetMapResourceType(BasicMapResource cResource)
        {
            if (cResource is DynamicMapServiceLayerResource)
            {
                return ResourceTypes.FindUnit(MapResourceType.AGSDynamic);
            }            
            else if (cResource is FeatureServiceLayerResource)
            {
                return ResourceTypes.FindUnit(MapResourceType.AGSFeatureSingle);
            }
            else if (cResource is TiledMapServiceLayerResource)
            {
                return ResourceTypes.FindUnit(MapResourceType.AGSTiled);
            }
            else if (cResource is ImageServiceLayerResource)
            {
                return ResourceTypes.FindUnit(MapResourceType.AGSImage);
            }
            else if (cResource is IMSMapServiceLayerResource)
            {
                return ResourceTypes.FindUnit(MapResourceType.IMS);
            }
            else if (cResource is WMSMapServiceLayerResource)
            {
                return ResourceTypes.FindUnit(MapResourceType.WMS);
            }
            else if (cResource is MarMapServiceLayerResource)
            {
                return ResourceTypes.FindUnit(MapResourceType.Mar);
            }


            return null;
        }
        #endregion


        #region - GetEditTemplate(MapResourceType cResource)
        /// <summary>
        /// Returns the cached template for the type or creates and caches one, so repeated
        /// selection of a type reuses one instance; a type with no case here yields null.
        /// </summary>
        private BasicMapResourceEdit GetEditTemplate(MapResourceType cResource)
        {
            BasicMapResourceEdit tTemplate = null;
            

            switch (cResource)
            {
                case MapResourceType.AGSDynamic:
                    tTemplate = Templates.FirstOrDefault(x => x is DynamicMapServiceLayerResourceEdit);

                    if (tTemplate == null)
                    {
                        tTemplate = new DynamicMapServiceLayerResourceEdit();
                        Templates.Add(tTemplate);
                    }
                    break;

                case MapResourceType.AGSFeatureSingle:
                    tTemplate = Templates.FirstOrDefault(x => x is FeatureServiceLayerResourceEdit);

                    if (tTemplate == null)
                    {
                        tTemplate = new FeatureServiceLayerResourceEdit();
                        Templates.Add(tTemplate);
                    }
                    break;

                case MapResourceType.AGSTiled:
                    tTemplate = Templates.FirstOrDefault(x => x is TiledMapServiceLayerResourceEdit);

                    if (tTemplate == null)
                    {
                        tTemplate = new TiledMapServiceLayerResourceEdit();
                        Templates.Add(tTemplate);
                    }
                    break;

                case MapResourceType.AGSImage:
                    tTemplate = Templates.FirstOrDefault(x => x is ImageServiceLayerResourceEdit);

                    if (tTemplate == null)
                    {
                        tTemplate = new ImageServiceLayerResourceEdit();
                        Templates.Add(tTemplate);
                    }
                    break;

                case MapResourceType.IMS:
                    tTemplate = Templates.FirstOrDefault(x => x is IMSMapServiceLayerResourceEdit);

                    if (tTemplate == null)
                    {
                        tTemplate = new IMSMapServiceLayerResourceEdit();
                        Templates.Add(tTemplate);
                    }
                    break;

                case MapResourceType.WMS:
                    tTemplate = Templates.FirstOrDefault(x => x is WMSMapServiceLayerResourceEdit);

                    if (tTemplate == null)
                    {
                        tTemplate = new WMSMapServiceLayerResourceEdit();
                        Templates.Add(tTemplate);
                    }
                    break;

                case MapResourceType.Mar:
                    tTemplate = Templates.FirstOrDefault(x => x is MarMapServiceLayerResourceEdit);

                    if (tTemplate == null)
                    {
                        tTemplate = new MarMapServiceLayerResourceEdit();
                        Templates.Add(tTemplate);
                    }
                    break;
            }


            return tTemplate;
        }
        #endregion


        #region - Reset()
        /// <summary>
        /// BasicSettings is cleared while the old template is still current, so that template's
        /// settings become null too. The cache is emptied before the type is reset, so selecting
        /// AGSDynamic builds a brand-new template, even if AGSDynamic was already selected, since
        /// the setter has no equality check.
        /// </summary>
        internal void Reset()
        {
            BasicSettings = null;
            CurrentResource = null;
            CurrentResourceProxy = null;
            CurrentTemplate = null;


            Templates.Clear();
            CurrentResourceType = ResourceTypes.FindUnit(MapResourceType.AGSDynamic);
            
        }
        #endregion

        #endregion
    }
}
