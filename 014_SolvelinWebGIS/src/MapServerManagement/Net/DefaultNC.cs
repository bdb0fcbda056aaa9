/*
 * Calls the map server service over WCF, using a binary-encoded HTTP or HTTPS binding built from
 * the MapServerUrl application resource. GetConfig and RefreshToken each create a fresh channel,
 * stamp the request with a new request id and the machine and user name, and begin the call. The
 * completion is marshaled onto the WPF dispatcher, where the reply, or a communication or timeout
 * failure, goes through client_ExecuteCompleted to the caller's callback, and the channel is then
 * aborted.
 */
using System;
using Solvelin.WebGIS.MapServer.Net;
using Solvelin.WebGIS.MapServer.WebIO;
using Solvelin.WPFTools.Net;
using Newtonsoft.Json;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Windows;
using System.Windows.Resources;


namespace Solvelin.WebGIS.MapServerManagement.Net
{
    public class DefaultNC : NetCommunicator
    {
        private string GetUserInfo()
        {
            // For machine "WS1" and user "operator" this gives "[WS1] operator".
            return string.Format("[{0}] {1}", Environment.MachineName, Environment.UserName);
        }

        internal void GetConfig(string cLoginToken, Action<WebMapServerOutputArgs> cCallback)
        {
            WebMapServerInputArgs lArgs = new WebMapServerInputArgs { UserInfo = this.GetUserInfo(), Token = cLoginToken };
            IWebMapServer lClient = this.CreateClient();
            // With no configured URL nothing is sent and the callback never runs, so
            // MapServerManager never raises InitializationCompleted.
            if (lClient != null)
            {
                lArgs.RequestId = NextRequestID();
                // cCallback travels as the async state and is read back through AsyncState on
                // success.
                lClient.BeginGetConfig(lArgs, result =>
                {
                    // The WCF completion arrives on an I/O thread. Dispatching here makes
                    // callbacks, and the MapServerDef objects they create, run on the UI thread.
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        try
                        {
                            this.client_ExecuteCompleted(lClient.EndGetConfig(result), null, (Action<WebMapServerOutputArgs>)result.AsyncState);
                        }
                        catch (CommunicationException ex)
                        {
                            this.client_ExecuteCompleted(null, ex, cCallback);
                        }
                        catch (TimeoutException ex)
                        {
                            this.client_ExecuteCompleted(null, ex, cCallback);
                        }
                        catch (Exception)
                        {
                            // Any other exception propagates on the dispatcher thread without the
                            // callback being called.
                            throw;
                        }
                        finally
                        {
                            ((ICommunicationObject)lClient).Abort();
                        }
                    }));
                }, cCallback);
            }
        }



        internal void RefreshToken(int cServerId, string cToken, Action<WebMapServerOutputArgs> cCallback)
        {
            // The refresh token goes in Token and the server id in Data, for example
            // {"ServerId":3}.
            WebMapServerInputArgs lArgs = new WebMapServerInputArgs { UserInfo = this.GetUserInfo(), Token = cToken, Data = JsonConvert.SerializeObject(new {ServerId = cServerId }) };
            IWebMapServer lClient = this.CreateClient();
            if (lClient != null)
            {
                lArgs.RequestId = NextRequestID();

                lClient.BeginRefreshToken(lArgs, result =>
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        try {
                            this.client_ExecuteCompleted(lClient.EndRefreshToken(result), null, (Action<WebMapServerOutputArgs>)result.AsyncState);
                        }
                        catch (CommunicationException ex) 
                        {
                            this.client_ExecuteCompleted(null, ex, cCallback);
                        }
                        catch (TimeoutException ex)
                        {
                            this.client_ExecuteCompleted(null, ex, cCallback);
                        }
                        catch (Exception) {
                            throw;
                        }
                        finally
                        {
                            ((ICommunicationObject)lClient).Abort();
                        }
                    }));
                }, cCallback);

            }        
        }





        /// <summary>
        /// Resets the communicator to Ready, then replaces the reply with a fresh result carrying
        /// only the error text whenever the exception yields one.
        /// </summary>
        private void client_ExecuteCompleted(WebMapServerOutputArgs cData, Exception ex, Action<WebMapServerOutputArgs> cCallback)
        {
            // The state is reset before the callback runs, so the callback can start another
            // request.
            SetCommunicatorState(NetCommunicator.CommunicatorState.Ready);
            string lErrMsg = ParseExErrMessage(ex);

            // With no error text, the service's own reply object is what reaches the callback.
            WebMapServerOutputArgs lResult = cData;
            if (!String.IsNullOrWhiteSpace(lErrMsg))
            {
                lResult = new WebMapServerOutputArgs();
                lResult.ErrMessage = lErrMsg;
            }

            if (String.IsNullOrWhiteSpace(lErrMsg)) lResult.Message = cData.Message; else lResult.ErrMessage = lErrMsg;

            if (cCallback != null) cCallback(lResult);
        }


            


        public IWebMapServer CreateClient()
        {
            // A missing or blank resource disables all service calls.
            string lUrl = (string)Application.Current.Resources["MapServerUrl"];
            if (string.IsNullOrWhiteSpace(lUrl)) return null;

            ChannelFactory<IWebMapServer> customChannel = new ChannelFactory<IWebMapServer>(this.CreateBinding(lUrl.ToLower().StartsWith("https")), new EndpointAddress(lUrl));
            IWebMapServer lChannel = customChannel.CreateChannel();
            ((ICommunicationObject)lChannel).Closed += (s, e) => customChannel.Abort();
            return lChannel;
        }

        private CustomBinding CreateBinding(bool cHttpsMode)
        {
            CustomBinding binding = new CustomBinding();
            // The service endpoint must use binary message encoding too, or requests fail.
            binding.Elements.Add(new BinaryMessageEncodingBindingElement());

            if (cHttpsMode)
            {
                // WCF requires MaxBufferSize to equal MaxReceivedMessageSize in buffered mode, so
                // both are set to the largest value.
                HttpsTransportBindingElement httpsBinding = new HttpsTransportBindingElement()
                {
                    MaxBufferSize = Int32.MaxValue,
                    MaxReceivedMessageSize = Int32.MaxValue
                };
                binding.Elements.Add(httpsBinding);
            }
            else
            {
                HttpTransportBindingElement httpBinding = new HttpTransportBindingElement()
                {
                    MaxBufferSize = Int32.MaxValue,
                    MaxReceivedMessageSize = Int32.MaxValue
                };
                binding.Elements.Add(httpBinding);
            }
            return binding;

        }

    }
}
