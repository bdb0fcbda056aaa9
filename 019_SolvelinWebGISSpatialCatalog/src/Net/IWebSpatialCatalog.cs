/*
 * Service contract using the asynchronous Begin/End pattern: BeginExecute sends a task with its
 * input arguments, and EndExecute returns the output arguments.
 */
using System;
using System.ServiceModel;
using Solvelin.WebGIS.SpatialCatalog.WebIO;

namespace Solvelin.WebGIS.SpatialCatalog.Net
{
    [ServiceContract]
    public interface IWebSpatialCatalog
    {
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginExecute(WebIO.WebSpatialCatalogTask cTask, WebIO.WebSpatialCatalogInputArgs cArgs, AsyncCallback callback, object state);
        WebIO.WebSpatialCatalogOutputArgs EndExecute(IAsyncResult result);
    }
}
