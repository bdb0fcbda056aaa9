/*
 * One log entry sent to the service, pairing its text with whether it is an ordinary message or an
 * error.
 */
using System.Runtime.Serialization;

namespace Solvelin.LogManager.WebIO
{
    [DataContract]
    public class Message
    {
        public Message(string cContent, MessageType cMessageType)
        {
            Content = cContent;
            MessageType = cMessageType;
        }

        [DataMember]
        public string Content { get; set; }
        [DataMember]
        public MessageType MessageType { get; set; }
    }
}
