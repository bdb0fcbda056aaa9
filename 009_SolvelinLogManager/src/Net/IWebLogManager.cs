/*
 * Service contract for the log endpoint, with one Execute operation in the Begin/End asynchronous
 * pattern; EndExecute takes the IAsyncResult that BeginExecute returned.
 */
using System;
using System.ServiceModel;
using Solvelin.LogManager.WebIO;

namespace Solvelin.LogManager.Net
{
    [ServiceContract]
    public interface IWebLogManager
    {
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginExecute(LogInputArgs cArgs, AsyncCallback callback, object state);

        LogOutputArgs EndExecute(IAsyncResult result);
    }
}
