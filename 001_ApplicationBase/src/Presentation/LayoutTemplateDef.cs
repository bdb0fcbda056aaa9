using System.ComponentModel;
using System.Windows;
using Solvelin.AppModules.Interfaces;
using Solvelin.WPFTools;

namespace ApplicationBase.Presentation
{
    /// <summary>
    /// The layout template of MapoMat: a title over the map, in a border. Each layout makes its own
    /// view, form and view model of these types.
    /// </summary>
    public class LayoutTemplateDef : ILayoutTemplateDef
    {
        public int ID { get { return 1; } }
        public FrameworkElement Form { get; private set; }
        public FrameworkElement View { get; private set; }
        public INotifyPropertyChanged ViewModel { get; private set; }

        public LayoutTemplateDef()
        {
            Form = new LayoutTemplateForm();
            View = new LayoutTemplateView();
            ViewModel = new LayoutTemplateVM();
        }

        public override string ToString()
        {
            return "Mapa s titulkem";
        }
    }

    /// <summary>
    /// The texts the user fills in the template's form.
    /// </summary>
    public class LayoutTemplateVM : ViewModelBase
    {
        private string _Title = "Mapa";
        public string Title
        {
            get { return _Title; }
            set
            {
                _Title = value;
                NotifyPropertyChanged("Title");
            }
        }
    }
}
