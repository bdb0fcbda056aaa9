/*
 * Extends the ArcGIS graphics layer with three WPF dependency properties, so a layer's name and
 * its two flags can be set in XAML, bound and styled like any other dependency property.
 */
namespace Solvelin.WebGIS.Kernel.Map
{
    public class SolvelinGraphicsLayer : ESRI.ArcGIS.Client.GraphicsLayer
    {
        /// <summary>
        /// Registered with an empty-string default, so reading LayerName before it is set returns
        /// an empty string rather than null.
        /// </summary>
        public new static readonly System.Windows.DependencyProperty LayerNameProperty =
        System.Windows.DependencyProperty.Register("LayerName", typeof(string), typeof(SolvelinGraphicsLayer), new System.Windows.PropertyMetadata(""));
        public string LayerName
        {
            get { return (string)this.GetValue(LayerNameProperty); }
            set { base.SetValue(LayerNameProperty, value); }
        }

        public static readonly System.Windows.DependencyProperty IsBaseSeparatorProperty =
        System.Windows.DependencyProperty.Register("IsBaseSeparator", typeof(bool), typeof(SolvelinGraphicsLayer), new System.Windows.PropertyMetadata(false));
        public bool IsBaseSeparator
        {
            get { return (bool)this.GetValue(IsBaseSeparatorProperty); }
            set { this.SetValue(IsBaseSeparatorProperty, value); }
        }

        /// <summary>
        /// Defaults to false, so a layer stays out of the layer list until VisibleInTOC is
        /// explicitly set to true.
        /// </summary>
        public static readonly System.Windows.DependencyProperty VisibleInTOCProperty =
        System.Windows.DependencyProperty.Register("VisibleInTOC", typeof(bool), typeof(SolvelinGraphicsLayer), new System.Windows.PropertyMetadata(false));
        public bool VisibleInTOC
        {
            get { return (bool)this.GetValue(VisibleInTOCProperty); }
            set { this.SetValue(VisibleInTOCProperty, value); }
        }

    }
}
