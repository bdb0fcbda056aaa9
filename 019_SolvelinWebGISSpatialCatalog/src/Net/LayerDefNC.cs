/*
 * Loads the list of layer definitions from the spatial catalog service asynchronously and reports
 * the result through OnLayerDefsLoaded. LayerDefInitialization sets the communicator to busy,
 * sends a LayerDefinitions task with a fresh request id, and posts the WCF completion to the UI
 * dispatcher. client_ExecuteCompleted then returns the state to ready. It raises the event with
 * either an error message or a LayerDefNCEventArgs that wraps the definitions. A reply whose
 * request id fails CheckRequestID raises no event.
 */
using Solvelin.WebGIS.SpatialCatalog.WebIO;
using Solvelin.WebGIS.SpatialCatalog.WebIO.Definitions;
using Solvelin.WebGIS.SpatialCatalog.WebIO.TaskArgs;
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Threading;

namespace Solvelin.WebGIS.SpatialCatalog.Net
{
    public class LayerDefNC : DefaultNC
    {
        public event Solvelin.WPFTools.Net.NetCommunicatorEventHandler OnLayerDefsLoaded;
                
        internal void LayerDefInitialization()
        {
            // Does nothing when SetCommunicatorState refuses the busy state.
            if (!SetCommunicatorState(CommunicatorState.Busy)) 
                return;

            var client = CreateClient();
            {
                // With no configured URL there is no client, and no request is sent.
                if (client == null) 
                    return;

                var LayerDefTaskArgs = new WebSpatialCatalogInputArgs();

                try
                {
                    LayerDefTaskArgs.RequestId = NextRequestID();
                    NotifyRequestSended();                    
                    // The callback runs off the UI thread, so EndExecute and the completion
                    // handling are posted to the dispatcher; an EndExecute exception is turned
                    // into a failure message instead of escaping.
                    client.BeginExecute(WebSpatialCatalogTask.LayerDefinitions,
                                        LayerDefTaskArgs,
                                        result => Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                        {
                                            WebSpatialCatalogOutputArgs endOutput;
                                            try
                                            {
                                                endOutput = client.EndExecute(result);
                                            }
                                            catch (Exception endEx)
                                            {
                                                client_ExecuteCompleted(null, ParseExErrMessage(endEx));
                                                return;
                                            }
                                            client_ExecuteCompleted(endOutput, null);
                                        })),
                                        null);
                }
                catch (System.ServiceModel.CommunicationException ex)
                {
                   // A communication failure while starting the call goes through the same
                   // completion path, which also sets the state back to ready.
                   client_ExecuteCompleted(null, ParseExErrMessage(ex));
                }
                catch (Exception)
                {
                    // Any other exception propagates to the caller.
                    throw;
                }
            }
        }
        
        /// <summary>
        /// The state is reset before any event is raised, so a handler may start a new request;
        /// null cArgs means the call itself failed, and cMessage is the text reported.
        /// </summary>
        private void client_ExecuteCompleted(WebSpatialCatalogOutputArgs cArgs, String cMessage) 
        {
            SetCommunicatorState(CommunicatorState.Ready);

            if (cArgs == null)
            {
                NotifyTaskFailed(cMessage);
                return;
            }

            String OutErrMessage = null;
            OutErrMessage = ((cArgs.ErrMessage == null) ? null : cArgs.ErrMessage);
            if (OutErrMessage != null)
            { 
                NotifyTaskFailed(OutErrMessage);
                return;
            }
            
            // Stale replies whose id does not pass CheckRequestID are dropped without notifying
            // anyone.
            if (!CheckRequestID(cArgs.RequestId)) 
                return;

            // A LayerDefinitions reply is expected to be a DefinitionOutputArgs; any other type
            // throws InvalidCastException.
            var layerDefOutput = ((DefinitionOutputArgs)cArgs);

            if (OutErrMessage == null)
            {
                layerDefOutput.Message = cArgs.Message;
            }
            else 
            {
                layerDefOutput.ErrMessage = OutErrMessage;
            }

            // Copies the definitions into a new ObservableCollection for binding.
            var output = new LayerDefNCEventArgs(
                    new System.Collections.ObjectModel.ObservableCollection<WebIO.Definitions.LayerDef>(layerDefOutput.LayerDefinitions));
            NotifyTaskCompleted(output);            
        }

        /// <summary>
        /// Raises the event only when there are subscribers; a success sends LayerDefNCEventArgs,
        /// while a failure sends plain args with ErrMessage set.
        /// </summary>
        protected void NotifyTaskCompleted(WPFTools.Net.NetCommunicatorEventArgs Args)
        {
            if (OnLayerDefsLoaded != null)
            {
                OnLayerDefsLoaded(this, Args);
            }
        }

        protected void NotifyTaskFailed(string Message)
        {
            if (OnLayerDefsLoaded != null)
            {
                OnLayerDefsLoaded(this, new WPFTools.Net.NetCommunicatorEventArgs() { ErrMessage = Message });
            }
        }
    }
}
