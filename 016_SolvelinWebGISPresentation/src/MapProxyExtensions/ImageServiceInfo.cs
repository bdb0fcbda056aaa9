/*
 * Holds a service URL and an image format as two settable strings.
 */
namespace Solvelin.WebGIS.Presentation.MapProxyExtensions {
    internal class ImageServiceInfo {
        public string Url { get; set; }
        public string ImageFormat {  get; set; }
    }
}
