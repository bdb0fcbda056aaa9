/*
 * Client-side copy of a layer definition from the service, taking the token, alias, selection flag
 * and output format from the WebIO definition when it is constructed.
 */
using Solvelin.WPFTools;
using System;

namespace Solvelin.WebGIS.SpatialCatalog.Models
{
    /// <summary>
    /// Druh vrstvy
    /// </summary>
    public class LayerDef
    {
        public String Token { get; set; }
        public String Alias { get; set; }
        public Boolean Selected { get; set; }
        public String OtputFormat { get; set; }           
        /// <summary>
        /// Every value is read from cLayerDef here, so a null argument throws
        /// NullReferenceException, and later edits to the source object do not reach this copy.
        /// </summary>
        public LayerDef(WebIO.Definitions.LayerDef cLayerDef)                 
        {
            this.Token  = cLayerDef.Token;
            this.Alias  = cLayerDef.Alias;
            this.Selected = cLayerDef.Selected;
            this.OtputFormat = cLayerDef.OutputFormat;
        }        
    }
}
