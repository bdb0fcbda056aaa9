/*
 * Holds the name of one layer listed by a map service.
 */
namespace Solvelin.ArcGISRestExplorer.RestDef {

    public class LayerInfo {

        public string Name { get; set; }

        public LayerInfo(string Name) {
            this.Name = Name;
        }
    }
}
