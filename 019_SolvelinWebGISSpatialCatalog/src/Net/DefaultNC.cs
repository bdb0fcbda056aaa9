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
        /// Vytvoř WCF komunikační objekt
        /// </summary>
        /// <returns></returns>
        public IWebSpatialCatalog CreateClient()
        {
            var Url = (String)Application.Current.Resources["SpatialCatalogUrl"];
            if (String.IsNullOrWhiteSpace(Url))
            {
                return null;
            }

            var channelFactory = new ChannelFactory<IWebSpatialCatalog>(CreateBinding(), new EndpointAddress(Url));
            return channelFactory.CreateChannel();
        }
        
private static CustomBinding CreateBinding()
        {
            return new CustomBinding
            {
                Elements =
                {
                    new BinaryMessageEncodingBindingElement(),
                    new HttpTransportBindingElement{MaxBufferSize = int.MaxValue, MaxReceivedMessageSize = 2147483647}
                }
            };
        }
    }
}
