/*
 * Names the two catalog loading strategies; CatalogHandlerSerial reports Serial.
 */
namespace Solvelin.ArcGISRestExplorer.RestSupport {

    public enum CatalogLoadingMode {
        Paralel = 0,
        Serial = 1,
    }
}
