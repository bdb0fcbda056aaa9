/*
 * Copies a serializable dBase field descriptor into the NetTopologySuite-based
 * DbaseFieldDescriptor by assigning each of its five fields one to one.
 */
using Solvelin.NetTopologySuiteContribSL.IO;

namespace Solvelin.WebGIS.Kernel.ShpEditor.Export.Data
{
    internal static class WebDbaseFieldDescriptorExtension
    {
        /// <summary>
        /// Returns a new descriptor on each call; the source object is not changed.
        /// </summary>
        internal static DbaseFieldDescriptor ToNTSFieldDescriptor(this WebDbaseFieldDescriptor WebDesc)
        {
            return new DbaseFieldDescriptor()
            {
                 DataAddress = WebDesc.DataAddress
                ,DbaseType = WebDesc.DbaseType
                ,DecimalCount = WebDesc.DecimalCount
                ,Length = WebDesc.Length
                ,Name = WebDesc.Name
            };
        }
    }
}
