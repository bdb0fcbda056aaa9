/*
 * Base communicator that builds WCF channels to the spatial catalog service, using the endpoint
 * URL from the application resource SpatialCatalogUrl. One ChannelFactory is shared by all
 * instances under a lock and is reused until the URL changes or the factory faults or closes. Each
 * CreateClient call gets a new channel from that factory, and derived communicators call it once
 * per request.
 */
using Solvelin.WPFTools.Net;
using System;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Windows;

namespace Solvelin.WebGIS.SpatialCatalog.Net
{
    /// <summary>
    /// Výchozí NetCommunicator
    /// </summary>
    public class DefaultNC: NetCommunicator
    {
        /// <summary>
        /// Guards the three static fields, which every instance shares.
        /// </summary>
        private static readonly object _factoryLock = new object();
        private static ChannelFactory<IWebSpatialCatalog> _channelFactory;
        private static String _channelFactoryUrl;
        /// <summary>
        /// Vytvoř WCF komunikační objekt
        /// </summary>
        /// <returns></returns>
        public IWebSpatialCatalog CreateClient()
        {
            var Url = (String)Application.Current.Resources["SpatialCatalogUrl"];
            if (String.IsNullOrWhiteSpace(Url))
            {
                // Callers get null when the resource is missing or blank, and must handle it.
                return null;
            }

            lock (_factoryLock)
            {
                // Rebuilds the factory when none exists yet, when the URL resource has changed, or
                // when the factory is faulted or closed.
                if (_channelFactory == null || _channelFactoryUrl != Url || _channelFactory.State == CommunicationState.Faulted || _channelFactory.State == CommunicationState.Closed)
                {
                    _channelFactory = new ChannelFactory<IWebSpatialCatalog>(CreateBinding(), new EndpointAddress(Url));
                    _channelFactoryUrl = Url;
                }
                return _channelFactory.CreateChannel();
            }
        }
        
/// <summary>
/// Binary-encoded HTTP binding whose buffer and received-message limits are raised to int.MaxValue,
/// so large replies are not rejected for size.
/// </summary>
private static CustomBinding CreateBinding()
        {
            return new CustomBinding
            {
                Elements =
                {
                    new BinaryMessageEncodingBindingElement(),
                    new HttpTransportBindingElement{MaxBufferSize = int.MaxValue, MaxReceivedMessageSize = int.MaxValue}
                }
            };
        }
    }
}
