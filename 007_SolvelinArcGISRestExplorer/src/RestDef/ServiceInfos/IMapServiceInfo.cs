/*
 * Contract for a map service description: a read-only validity flag plus settable name,
 * description, layer kind and document info.
 */
namespace Solvelin.ArcGISRestExplorer.RestDef.ServiceInfos {

    public interface IMapServiceInfo {
        bool IsValid { get; }
        string Name { get; set; }
        string ServiceDescription { get; set; }
        ResLayerType LayerType { get; set; }
        ServiceDocumentInfo DocumentInfo { get; set; }
    }
}
