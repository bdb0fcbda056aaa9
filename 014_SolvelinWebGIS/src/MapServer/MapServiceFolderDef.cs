/*
 * Holds one folder URL, resolved against its server's URL when service addresses are matched.
 */
namespace Solvelin.WebGIS.MapServer
{
    public class MapServiceFolderDef
    {
        public string Url { get; set; }

        public MapServiceFolderDef(string Url)
        {
            this.Url = Url;
        }
    }
}
