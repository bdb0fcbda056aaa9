/*
 * Builds the ServiceInfo subclass that matches a service type string, or null when the type is not
 * supported.
 */
namespace Solvelin.ArcGISRestExplorer.RestSupport {
    using System;
    using Solvelin.ArcGISRestExplorer.RestDef;
    using Solvelin.ArcGISRestExplorer.RestDef.ServiceInfos;

    public static class ServiceInfoFactory {
        /// <summary>
        /// Any type other than the three handled, for example "FeatureServer", gives null, so
        /// callers must skip null results.
        /// </summary>
        public static ServiceInfo CreateServiceInfo(string cName, string cType) {
            ServiceType svType=ParseServiceType(cType);
            switch (svType) {
                case ServiceType.MapServer:
                    return new MapServerServiceInfo(cName, svType);
                case ServiceType.ImageServer:
                    return new ImageServerServiceInfo(cName, svType);
                case ServiceType.GPServer:
                    return new GPServerServiceInfo(cName, svType);
                default:
                    return null;
            }
        }

        private static ServiceType ParseServiceType(string Type) {
            ServiceType res=ServiceType.Unknown;
            // Matching ignores case, so "mapserver" gives MapServer. A failed parse leaves res at
            // Unknown (0). Numeric strings also parse: "2" gives GPServer, while "9" gives an
            // undefined value that falls to the default case.
            Enum.TryParse<ServiceType>(Type, true, out res);
            return res;
        }
    }
}
