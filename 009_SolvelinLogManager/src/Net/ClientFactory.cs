/*
 * Builds channels to the log service. One ChannelFactory per URL is cached in a dictionary guarded
 * by a lock, and a new one replaces it once it is faulted or closed, so later calls reuse the
 * binding setup. The parameterless overload reads the URL from the application resource "LogUrl".
 */
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Windows;

namespace Solvelin.LogManager.Net
{
    public static class ClientFactory
    {
        private static readonly Dictionary<string, ChannelFactory<IWebLogManager>> Factories = new Dictionary<string, ChannelFactory<IWebLogManager>>();

        public static IWebLogManager CreateClient()
        {
            string Url = (string)Application.Current.Resources["LogUrl"];
            return CreateClient(Url);
        }

        public static IWebLogManager CreateClient(string cUrl)
        {
            // A null or blank URL returns null, which LogManager treats as logging being off.
            if (string.IsNullOrWhiteSpace(cUrl))
            {
                return null;
            }

            lock (Factories)
            {
                ChannelFactory<IWebLogManager> factory;
                if (!Factories.TryGetValue(cUrl, out factory) || factory.State == CommunicationState.Faulted || factory.State == CommunicationState.Closed)
                {
                    factory = new ChannelFactory<IWebLogManager>(CreateBinding(), new EndpointAddress(cUrl));
                    Factories[cUrl] = factory;
                }
                return factory.CreateChannel();
            }
        }

        /// <summary>
        /// Binary-encoded messages over HTTPS, with buffer and message size limits raised to
        /// int.MaxValue.
        /// </summary>
        private static CustomBinding CreateBinding()
        {
            return new CustomBinding
            {
                Elements =
                {
                    new BinaryMessageEncodingBindingElement(),
                    new HttpsTransportBindingElement {MaxBufferSize = int.MaxValue, MaxReceivedMessageSize = int.MaxValue}
                }
            };
        }
    }
}
