using System.Runtime.Serialization;

namespace Solvelin.WebGIS.MapServer.WebIO
{
    [DataContract]
    public  class WebMapServerOutputArgs
    {
        /// <summary>
        /// 请求ID
        /// </summary>
        [DataMember]
        public int RequestId { get; set; }
        /// <summary>
        /// 消息
        /// </summary>
        [DataMember]
        public string Message { get; set; }
        /// <summary>
        /// 错误消息
        /// </summary>
        [DataMember]
        public string ErrMessage { get; set; }
        /// <summary>
        /// 数据
        /// </summary>
        [DataMember]
        public string Data { get; set; }
    }
}
