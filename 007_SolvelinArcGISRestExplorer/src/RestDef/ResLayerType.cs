/*
 * Enumerates three layer kinds with fixed integer values 0, 1 and 2.
 */
namespace Solvelin.ArcGISRestExplorer.RestDef {

    public enum ResLayerType {
        AGSd = 0,
        AGSt = 1,
        AGSi = 2,
    }
}
