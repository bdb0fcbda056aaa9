/*
 * Declares a graphics layer type that adds a bindable LayerName property, defaulting to an empty
 * string.
 */
using System.Windows;

using ESRI.ArcGIS.Client;

namespace Solvelin.WebGIS.Kernel.Map
{
    public class SolvelinOmniShapeLayer : GraphicsLayer
    {
        public string LayerName
        {
            get { return (string)GetValue(LayerNameProperty); }
            set { SetValue(LayerNameProperty, value); }
        }

        /// <summary>
        /// Registered as a dependency property, so it supports WPF binding.
        /// </summary>
        public static readonly DependencyProperty LayerNameProperty = DependencyProperty.Register("LayerName", typeof(string), typeof(SolvelinOmniShapeLayer), new PropertyMetadata(""));
    }
}
