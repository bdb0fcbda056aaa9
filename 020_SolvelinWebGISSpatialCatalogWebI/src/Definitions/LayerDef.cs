/*
 * Serializable description of one layer: a token, an alias, a selected flag and an optional output
 * format.
 */
using System.Runtime.Serialization;

namespace Solvelin.WebGIS.SpatialCatalog.WebIO.Definitions
{
    [DataContract]
    public class LayerDef
    {
        [DataMember]
        public string Token {get;set;}
        [DataMember]
        public string Alias {get;set;}
        [DataMember]
        public bool Selected {get;set;}
        [DataMember]
        public string OutputFormat { get; set; }

        /// <summary>
        /// The three-argument form chains to the full constructor, so OutputFormat is left null.
        /// </summary>
        public LayerDef(string Token, string Alias, bool Selected)
            : this(Token, Alias, Selected, null)
        {
        }
        
        public LayerDef(string Token, string Alias, bool Selected, string OutputFormat)
        {
            // The parameters have the same names as the properties, so the this. prefix is needed
            // to assign the properties and not the parameters.
            this.Token = Token;
            this.Alias = Alias;
            this.Selected = Selected;
            this.OutputFormat = OutputFormat;
        }

    }
}
