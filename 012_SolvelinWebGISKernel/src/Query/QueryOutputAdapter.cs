/*
 * Holds the optional modificator QueryManager applies to spatial and attribute outputs.
 */
using Solvelin.WebGIS.Kernel;

namespace Solvelin.WebGIS.Kernel.Query
{
    public class QueryOutputAdapter
    {
        public IQueryOutputModificator Modificator { get; set; }
    }
}
