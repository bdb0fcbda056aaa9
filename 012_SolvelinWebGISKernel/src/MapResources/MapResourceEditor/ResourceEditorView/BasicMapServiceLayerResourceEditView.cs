/*
 * WPF controls for editing map service layer resources, one for each kind of service, all derived
 * from one base control that adds nothing itself. Each subclass constructor sets DefaultStyleKey
 * to its own type, so WPF looks up the style and template keyed by that exact type. The look and
 * the bindings of each view therefore come entirely from those styles, and no view holds any
 * logic.
 */
using System.Windows;
using System.Windows.Controls;

namespace Solvelin.WebGIS.Kernel.MapResources.MapResourceEditor.ResourceEditorView
{
    public class BasicMapServiceLayerResourceEditView : Control
    {
        /// <summary>
        /// Has an empty body, so the base type leaves DefaultStyleKey as Control defines it.
        /// </summary>
        public BasicMapServiceLayerResourceEditView()
        {
        }
    }

    public class DynamicMapServiceLayerResourceEditView : BasicMapServiceLayerResourceEditView
    {
        public DynamicMapServiceLayerResourceEditView()
        {
            // Keying by the subclass rather than the shared base is what lets each service kind
            // get its own template. A new subclass needs the same line, or it does not resolve a
            // style of its own.
            DefaultStyleKey = typeof(DynamicMapServiceLayerResourceEditView);
        }
    }

    public class IMSMapServiceLayerResourceEditView : BasicMapServiceLayerResourceEditView
    {
        public IMSMapServiceLayerResourceEditView()
        {
            DefaultStyleKey = typeof(IMSMapServiceLayerResourceEditView);
        }
    }

    public class MarMapServiceLayerResourceEditView : BasicMapServiceLayerResourceEditView
    {
        public MarMapServiceLayerResourceEditView()
        {
            DefaultStyleKey = typeof(MarMapServiceLayerResourceEditView);
        }
    }

    public class ImageServiceLayerResourceEditView : BasicMapServiceLayerResourceEditView
    {
        public ImageServiceLayerResourceEditView()
        {
            DefaultStyleKey = typeof(ImageServiceLayerResourceEditView);
        }
    }

    public class FeatureServiceLayerResourceEditView : BasicMapServiceLayerResourceEditView
    {
        public FeatureServiceLayerResourceEditView()
        {
            DefaultStyleKey = typeof(FeatureServiceLayerResourceEditView);
        }
    }

    public class TiledMapServiceLayerResourceEditView : BasicMapServiceLayerResourceEditView
    {
        public TiledMapServiceLayerResourceEditView()
        {
            DefaultStyleKey = typeof(TiledMapServiceLayerResourceEditView);
        }
    }

    public class WMSMapServiceLayerResourceEditView : BasicMapServiceLayerResourceEditView
    {
        public WMSMapServiceLayerResourceEditView()
        {
            DefaultStyleKey = typeof(WMSMapServiceLayerResourceEditView);
        }
    }
}
