/*
 * Carries an image's file name, full path, raw bytes and WorldFile together.
 */
namespace Solvelin.WebGIS.Kernel.GeoRef
{
    public class GeoRefImageDef
    {
        public string FileName { get; set; }
        public string FullFileName { get; set; }
        public byte[] Source { get; set; }
        public WorldFile WorldFile { get; set; }
    }
}
