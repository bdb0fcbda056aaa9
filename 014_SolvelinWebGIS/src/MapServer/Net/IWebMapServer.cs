/*
 * WCF contract with two asynchronous Begin/End operations, each taking WebMapServerInputArgs and
 * returning WebMapServerOutputArgs. DefaultNC opens a channel on it to load the configuration and
 * to refresh tokens.
 */
using System;
using Solvelin.WebGIS.MapServer.WebIO;
using Solvelin.WPFTools.Net;
using System.ServiceModel;



namespace Solvelin.WebGIS.MapServer.Net
{
    [ServiceContract()]
    public interface IWebMapServer
    {
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginGetConfig(WebMapServerInputArgs cArgs, AsyncCallback callback, object state);
        WebMapServerOutputArgs EndGetConfig(IAsyncResult result);

        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginRefreshToken(WebMapServerInputArgs cArgs, AsyncCallback callback, object state);
        WebMapServerOutputArgs EndRefreshToken(IAsyncResult result);

     
    }
}
