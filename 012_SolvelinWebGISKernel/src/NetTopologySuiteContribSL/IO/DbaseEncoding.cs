using System.Text;

namespace Solvelin.NetTopologySuiteContribSL.IO
{
    /// <summary>
    /// Text columns travel as CP1250 bytes: the dBase files are read and written in Windows-1250,
    /// so the bytes the editor hands over are the bytes in the file.
    /// </summary>
    internal static class DbaseEncoding
    {
        internal static readonly Encoding CP1250;

        static DbaseEncoding()
        {
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            CP1250 = Encoding.GetEncoding(1250);
        }
    }
}
