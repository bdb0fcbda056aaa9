/*
 * Abstract base view model for editing one map resource: it holds the resource being edited, an
 * optional master resource and the shared basic settings, and leaves creation and refresh to
 * subclasses. RefreshCurrentResource is the entry point. It builds a full resource through
 * CreateResource when none exists yet, then calls the subclass RefreshResource; the subclasses
 * here call SetResourceProperties from it to copy BasicSettings onto the resource. BasicSettings
 * must be assigned before either path runs, because both read it.
 */
using Solvelin.WebGIS.Kernel.General;
using Solvelin.WebGIS.Kernel.MapResources.MapResource.ResourceViewModel;
using Solvelin.WebGIS.Kernel.Project.Definitions;
using Solvelin.WPFTools;
using System;

namespace Solvelin.WebGIS.Kernel.MapResources.MapResourceEditor.ResourceEditorViewModel
{
    public abstract class BasicMapResourceEdit: ViewModelBase
    {
        private Boolean _IsBusy = false;
        private BasicMapResource _CurrentResource = null;
        private BasicMapResource _MasterResource = null;

        #region Properties

        /// <summary>
        /// Plain property with no change notification. SetResourceProperties copies its values onto
        /// resources, and the subclasses copy its Url.
        /// </summary>
        public MapResourceEditBasicSettings BasicSettings { get; set; }
        public Boolean IsBusy
        {
            get { return _IsBusy; }
            set { _IsBusy = value; NotifyPropertyChanged("IsBusy"); }
        }
        public BasicMapResource CurrentResource 
        {
            get { return _CurrentResource; }
            set { _CurrentResource = value;  NotifyPropertyChanged("CurrentResource"); }
        }
        public BasicMapResource MasterResource
        {
            get { return _MasterResource; }
            set { _MasterResource = value; NotifyPropertyChanged("MasterResource"); }
        }

        #endregion
        
        #region Methods
       
        /// <summary>
        /// Aktualizuje vlastnosti aktuálního (resp. masterského) zdroje dle zadaných hodnot.
        /// </summary>
        internal abstract void Initialize(BasicMapResource cResource);

        /// <summary>
        /// Vytvoří kompletní nebo základní (je předáno jako parametr metody) zdroj
        /// </summary>
        internal abstract MapResourceEditResult CreateResource(ResourceCreationMode cCreationMode);

        protected abstract MapResourceEditResult RefreshResource(BasicMapResource cResource);

        #endregion

        #region Public methods

        /// <summary>
        /// Aktualizuje ditující prostředek.
        /// Pokud je prostředek null, je vytvořen kompletní zdroj z Basic settings.
        /// </summary>
        internal MapResourceEditResult RefreshCurrentResource()
        {
            // With nothing to edit yet, a full resource is built. A failed build is returned as is
            // and CurrentResource stays null. The subclasses' Full mode already runs
            // RefreshResource, so a new resource is refreshed twice with the same settings.
            if (CurrentResource == null)
            {
                MapResourceEditResult rRes = CreateResource(ResourceCreationMode.Full);
                if (rRes.HasError) { return rRes; }
                CurrentResource = rRes.MapResource;
            }
            return RefreshResource(CurrentResource);
        }

        #endregion

        #region Protected methods

        /// <summary>
        /// Sloučí hodnoty aktuálních Basic settings s předaným zdrojem
        /// </summary>
        protected void SetResourceProperties(BasicMapResource cResource)
        {
            cResource.Name = BasicSettings.Name;
            cResource.Opacity = BasicSettings.Opacity;
            cResource.Visibility = BasicSettings.Visibility;
            cResource.IsMaster = BasicSettings.IsMaster;

            if (String.IsNullOrEmpty(BasicSettings.Copyright)) { cResource.Copyright = null; }
            else if (cResource.Copyright != null) { cResource.Copyright.Update(BasicSettings.Copyright); }
            else { cResource.Copyright = new CopyrightUnit(BasicSettings.Copyright, ";"); }

            // The same three cases apply to metadata: empty text clears it, an existing unit gets
            // the new Uri, and otherwise a new unit is created.
            if (String.IsNullOrEmpty(BasicSettings.Metadata)) { cResource.Metadata = null;  }
            else if (cResource.Metadata != null) { cResource.Metadata.Uri = BasicSettings.Metadata; }
            else { cResource.Metadata = new MetadataUnit(BasicSettings.Metadata); }
        }
        #endregion
    }
}
