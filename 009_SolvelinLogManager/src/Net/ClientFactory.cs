using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Windows;

namespace Solvelin.LogManager.Net
{
    public static class ClientFactory
    {
        public static IWebLogManager CreateClient()
        {
            string Url = (string)Application.Current.Resources["LogUrl"];
            return CreateClient(Url);
        }

        public static IWebLogManager CreateClient(string cUrl)
        {
            if (string.IsNullOrWhiteSpace(cUrl))
            {
                return null;
            }

            var factory = new ChannelFactory<IWebLogManager>(CreateBinding(), new EndpointAddress(cUrl));
            return factory.CreateChannel();
        }

        private static CustomBinding CreateBinding()
        {
            return new CustomBinding
            {
                Elements =
                {
                    new BinaryMessageEncodingBindingElement(),
                    new HttpsTransportBindingElement {MaxBufferSize = int.MaxValue, MaxReceivedMessageSize = 2147483647}
                }
            };
        }
    }
}
