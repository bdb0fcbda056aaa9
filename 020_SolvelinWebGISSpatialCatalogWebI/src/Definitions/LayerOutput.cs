/*
 * Query results per layer: each LayerOutput holds a token, an alias and a list of Records, and
 * each Record pairs a shape string with its column values.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Solvelin.WebGIS.SpatialCatalog.WebIO.Definitions
{
    [DataContract]
    public class LayerOutput
    {
        [DataMember]
        public string Token { get; set; }
        [DataMember]
        public string Alias { get; set; }
        [DataMember]
        public List<Record> Records {get;set;}
        /// <summary>
        /// Ex has no DataMember attribute, so it is left out of the serialized contract.
        /// </summary>
        public Exception Ex { get; set; }

        public LayerOutput(string Token)
        {
            this.Token = Token;
            this.Records = new List<Record>();
        }
    }

    [DataContract]
    public class Record
    {
        [DataMember]
        public string STShape { get; set; }
        [DataMember]
        public List<string> Values { get; set; }

        public Record()
        {
            this.Values = new List<string>();
        }
    }
}
