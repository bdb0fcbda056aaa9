/*
 * Data contract sent to the log service, holding the caller's identity text and a message list
 * that the constructor starts empty.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Solvelin.LogManager.WebIO
{
    [DataContract]
    public class LogInputArgs
    {
        [DataMember]
        public string UserInfo { get; set; }
        [DataMember]
        public IEnumerable<Message> Messages { get; set; }   

        public LogInputArgs( string cUserInfo)
        {
            UserInfo = cUserInfo;
            Messages = new List<Message>();
        }

        /// <summary>
        /// The cast needs Messages to still hold a List&lt;Message&gt;; if another IEnumerable is
        /// assigned, this call throws.
        /// </summary>
        public void AddMessage(string cMessage)
        {
            ((List<Message>) Messages).Add(new Message(cMessage, MessageType.Message));
        }  
        
        public void AddErrMessage(string cMessage)
        {
            ((List<Message>) Messages).Add(new Message(cMessage, MessageType.Error));
        }
    }
}
