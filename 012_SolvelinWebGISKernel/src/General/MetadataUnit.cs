namespace Solvelin.WebGIS.Kernel.General
{
    /// <summary>
    /// Metadata vrstvy nebo zdroje: adresa jejich popisu (jako XMetadata projektu).
    /// </summary>
    public class MetadataUnit
    {
        public string Uri { get; set; }

        public MetadataUnit(string cUri)
        {
            Uri = cUri;
        }

        public MetadataUnit Clone()
        {
            return new MetadataUnit(Uri);
        }

        public override string ToString()
        {
            return Uri;
        }
    }
}
