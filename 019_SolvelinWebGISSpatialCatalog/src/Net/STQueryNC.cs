/*
 * Runs a spatial query on the catalog service for a set of layers and a condition string, and
 * reports through OnSTQueryCompleted. ExecuteSTQuery sets the communicator to busy, sends the
 * layers' tokens with a new request id, and posts the WCF completion to the UI dispatcher.
 * client_ExecuteCompleted restores the ready state. It then raises either a failure carrying an
 * error message or an STQueryNCEventArgs with one LayerOutput view model per returned layer.
 * Replies whose request id fails CheckRequestID are dropped.
 */
using Solvelin.WebGIS.SpatialCatalog.Models;
using Solvelin.WebGIS.SpatialCatalog.WebIO;
using Solvelin.WebGIS.SpatialCatalog.WebIO.Definitions;
using Solvelin.WebGIS.SpatialCatalog.WebIO.TaskArgs;
using Solvelin.WPFTools.Net;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.ServiceModel;
using System.Windows;
using System.Windows.Threading;

namespace Solvelin.WebGIS.SpatialCatalog.Net
{
    public class STQueryNC: DefaultNC
    {
        public event NetCommunicatorEventHandler OnSTQueryCompleted;
        
        internal void ExecuteSTQuery(ObservableCollection<Models.LayerDef> Layers, string Condition) 
        {
            if (!SetCommunicatorState(CommunicatorState.Busy)) 
                return;

            var client = CreateClient();
            {
                var arg = new STQueryInputArgs();
                arg.Condition = Condition;
                // Only the layers' tokens are sent; for example, layers with tokens A and B give
                // Tokens [A, B].
                arg.Tokens = Layers.Select(x => x.Token).ToList();

                try
                {
                    arg.RequestId = NextRequestID();
                    NotifyRequestSended();
                    // The completion is posted to the UI dispatcher, and an EndExecute exception
                    // becomes a failure notification.
                    client.BeginExecute(
                        WebSpatialCatalogTask.STQuery, 
                        arg,
                        result => Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            WebSpatialCatalogOutputArgs endOutput;
                            try
                            {
                                endOutput = client.EndExecute(result);
                            }
                            catch (Exception endEx)
                            {
                                client_ExecuteCompleted(null, endEx);
                                return;
                            }
                            client_ExecuteCompleted(endOutput, null);
                        })),
                        null);
                }
                catch (CommunicationException ex)
                {
                    client_ExecuteCompleted(null,ex);
                }
                catch (Exception e)
                {
                    NotifyTaskFailed(e.Message);
                }
            }
        }
        
        /// <summary>
        /// Receives the exception itself rather than a parsed message, so failures report
        /// ex.Message; a null exception gives a null message.
        /// </summary>
        private void client_ExecuteCompleted(WebSpatialCatalogOutputArgs cData, Exception ex) 
        {
            SetCommunicatorState(CommunicatorState.Ready);

            if (cData == null)
            {
                NotifyTaskFailed(ex != null ? ex.Message : null);
                return;
            }

            String OutErrMessage = null;
            OutErrMessage = ((cData.ErrMessage == null) ? null : cData.ErrMessage);
            if (OutErrMessage != null)
            {
                NotifyTaskFailed(OutErrMessage);
                return;
            }

            if (!CheckRequestID(cData.RequestId)) 
                return;

            // An STQuery reply is expected to be an STQueryOutputArgs; each layer result becomes a
            // Models.LayerOutput, which also converts that layer's records.
            var UiReady = ((STQueryOutputArgs)cData).Output.Select(x => new Models.LayerOutput(x));
            var output = new STQueryNCEventArgs(new ObservableCollection<Models.LayerOutput>(UiReady));

            if (OutErrMessage == null)
            {
                output.Message = cData.Message;
            }
            else 
            {
                output.ErrMessage = OutErrMessage;
            }

            NotifyTaskCompleted(output);            
        }

        /// <summary>
        /// Raises the event only when there are subscribers; both success and failure use this
        /// single event.
        /// </summary>
        protected void NotifyTaskCompleted(WPFTools.Net.NetCommunicatorEventArgs Args)
        {
            if (OnSTQueryCompleted != null)
            {
                OnSTQueryCompleted(this, Args);
            }
        }

        protected void NotifyTaskFailed(string Message)
        {
            if (OnSTQueryCompleted != null)
            {
                OnSTQueryCompleted(this, new WPFTools.Net.NetCommunicatorEventArgs() { ErrMessage = Message });
            }
        }
    }
}
