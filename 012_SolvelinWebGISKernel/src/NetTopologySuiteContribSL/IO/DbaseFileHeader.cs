namespace Solvelin.NetTopologySuiteContribSL.IO
{
    /// <summary>
    /// The columns of a dBase file and its record count.
    /// </summary>
    public class DbaseFileHeader
    {
        public DbaseFieldDescriptor[] Fields { get; set; }
        public int NumRecords { get; set; }
    }
}
