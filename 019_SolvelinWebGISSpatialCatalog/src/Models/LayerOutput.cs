/*
 * View-model wrapper for one layer's result of a spatial selection, holding the layer's token,
 * alias, converted records and any error, plus a selection flag that notifies bound views when it
 * changes.
 */
using Solvelin.WPFTools;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Solvelin.WebGIS.SpatialCatalog.Models
{
    /// <summary>
    /// Výsledek geometrické selekce dle masky v rámci druhu vrstvy
    /// </summary>
    public class LayerOutput:ViewModelBase
    {
        private Boolean _IsSelected;                

        public String Token { get; set; }
        public String Alias { get; set; }
        public List<Record> Records { get; set; }
        public Exception Ex { get; set; }
        public Boolean IsSelected
        {
            get
            {
                return _IsSelected;
            } 

            set
            {
                // Change notification is raised on every set, even when the new value equals the
                // old one.
                _IsSelected = value;                
                NotifyPropertyChanged("IsSelected");
            }
        }
        public LayerOutput(WebIO.Definitions.LayerOutput cLayerOutput)
        {
            this.Token = cLayerOutput.Token;
            this.Alias = cLayerOutput.Alias;
            // Each WebIO record is wrapped in a Models.Record; a null Records list on the source
            // makes Select throw ArgumentNullException.
            this.Records = cLayerOutput.Records.Select(y => new Record(y)).ToList();
            this.Ex = cLayerOutput.Ex;            
        }
    }     
}
