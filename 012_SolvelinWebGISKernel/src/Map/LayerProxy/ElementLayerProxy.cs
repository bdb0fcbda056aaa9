/*
 * Wraps an ElementLayer so callers can place UI elements on the map at given extents and remove
 * them again; it has no sublayers or legend, so table-of-contents setup does nothing.
 */
using ESRI.ArcGIS.Client;
using ESRI.ArcGIS.Client.Geometry;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;

namespace Solvelin.WebGIS.Kernel.Map.LayerProxy
{
    public class ElementLayerProxy : MapLayerProxy
    {
        public bool FilterApplied { get; private set; }

        public ObservableCollection<SubLayer> SubLayers { get; private set; }

        public UIElement[] Elements
        {
            get { return ((ElementLayer)Layer).Children.ToArray(); }
        }

        internal ElementLayerProxy(ElementLayer Layer)
            : base(Layer)
        {

        }

        /// <summary>
        /// The envelope is attached before the element joins the layer, so the element is
        /// positioned once it is added; exceptions propagate unchanged.
        /// </summary>
        public void AddElement(UIElement Element, Envelope Extent)
        {
            try
            {
                ElementLayer.SetEnvelope(Element, Extent);
                ((ElementLayer)Layer).Children.Add(Element);
            }
            catch (Exception)
            {
                throw;
            }
        }

        public void ClearElements()
        {
            ((ElementLayer)Layer).Children.Clear();
        }

        /// <summary>
        /// Removes only those listed elements that are currently children of the layer and ignores
        /// the rest.
        /// </summary>
        public void ClearElements(UIElement[] Elements)
        {
            var xLayer = (ElementLayer)Layer;

            foreach (var vItem in Elements)
            {
                if (xLayer.Children.Contains(vItem))
                    xLayer.Children.Remove(vItem);
            }
        }

        internal override void InitializeTocProperties(){}
    }
}
