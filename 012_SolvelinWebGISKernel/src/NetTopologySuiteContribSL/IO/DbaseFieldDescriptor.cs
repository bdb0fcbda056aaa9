namespace Solvelin.NetTopologySuiteContribSL.IO
{
    /// <summary>
    /// A dBase column: name, type letter (C text, N number, F float, D date, L logical), width and
    /// decimal places.
    /// </summary>
    public class DbaseFieldDescriptor
    {
        public string Name { get; set; }
        public char DbaseType { get; set; }
        public int DataAddress { get; set; }
        public int Length { get; set; }
        public int DecimalCount { get; set; }
    }
}
