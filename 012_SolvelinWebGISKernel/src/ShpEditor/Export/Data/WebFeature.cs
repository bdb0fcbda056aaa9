/*
 * Serializable feature made of a client geometry, the ring indexes that are holes, and its
 * attribute list.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using ESRI.ArcGIS.Client.Geometry;

namespace Solvelin.WebGIS.Kernel.ShpEditor.Export.Data
{
    [DataContract]
    public class WebFeature
    {
        [DataMember]
        public Geometry Geometry { get; set; }
        /// <summary>
        /// Zero-based indexes into the polygon's Rings; the export code treats those rings as holes
        /// and every other ring as a shell.
        /// </summary>
        [DataMember]
        public int[] Holes { get; set; }
        [DataMember]
        public IList<WebAttribute> Attributes { get; set; }
    }
}
