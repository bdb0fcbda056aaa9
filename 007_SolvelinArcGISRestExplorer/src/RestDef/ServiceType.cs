/*
 * Service kinds that ServiceInfoFactory matches by name, ignoring case; Unknown (0) is the
 * fallback when no name matches.
 */
namespace Solvelin.ArcGISRestExplorer.RestDef {

    public enum ServiceType {
        Unknown = 0,
        MapServer = 1,
        GPServer = 2,
        ImageServer =3,
    }
}
