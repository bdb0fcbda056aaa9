using System.IO;
using System.Windows;
using System.Windows.Markup;
using System.Xml;

namespace Solvelin.WebGIS.Presentation.Support
{
    public static class UIElementExtensions
    {
        /// <summary>
        /// A deep copy of the element, written to XAML and read back.
        /// </summary>
        public static UIElement CloneDO(UIElement Source)
        {
            string xaml = XamlWriter.Save(Source);
            using (XmlReader reader = XmlReader.Create(new StringReader(xaml)))
            {
                return (UIElement)XamlReader.Load(reader);
            }
        }
    }
}
