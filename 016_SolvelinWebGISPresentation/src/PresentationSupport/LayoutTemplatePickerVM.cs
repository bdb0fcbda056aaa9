/*
 * Holds the registered layout templates and the selected one. Each assignment of CurrentTemplate,
 * even to the same value, raises TemplateChanged.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Solvelin.AppModules.Interfaces;

namespace Solvelin.WebGIS.Presentation.PresentationSupport
{
    /// <summary>
    /// The layout templates the application registers, and the one chosen for new layouts.
    /// </summary>
    public class LayoutTemplatePickerVM : WPFTools.ViewModelBase
    {
        public event EventHandler TemplateChanged;

        private ObservableCollection<ILayoutTemplateDef> _Templates = new ObservableCollection<ILayoutTemplateDef>();
        public ObservableCollection<ILayoutTemplateDef> Templates
        {
            get { return _Templates; }
            set
            {
                _Templates = value;
                // Replacing the collection notifies bindings; changes inside it are reported by
                // the ObservableCollection itself.
                NotifyPropertyChanged("Templates");
            }
        }

        private ILayoutTemplateDef _CurrentTemplate;
        public ILayoutTemplateDef CurrentTemplate
        {
            get { return _CurrentTemplate; }
            set
            {
                _CurrentTemplate = value;
                NotifyPropertyChanged("CurrentTemplate");
                if (TemplateChanged != null) TemplateChanged(this, new EventArgs());
            }
        }

        public void SetTemplates(IEnumerable<ILayoutTemplateDef> Templates)
        {
            // Replaces the whole collection and selects the first template, or null when the list
            // is empty; either way TemplateChanged fires.
            this.Templates = new ObservableCollection<ILayoutTemplateDef>(Templates);
            CurrentTemplate = this.Templates.FirstOrDefault();
        }

        internal void SetTemplateDef(int TemplateID)
        {
            // An ID not in Templates sets the current template to null, which also raises
            // TemplateChanged.
            CurrentTemplate = Templates.FirstOrDefault(x => x.ID == TemplateID);
        }
    }
}
