/*
 * Carries one map server request as a serializable contract: caller account text, a numeric
 * request id, a token string and a free-form string data payload.
 */
using System;
using System.Runtime.Serialization;

namespace Solvelin.WebGIS.MapServer.WebIO
{
    /// <summary>
    /// With DataContract, only members marked DataMember are serialized, so a new property must
    /// carry that attribute to be sent with the request.
    /// </summary>
    [DataContract]
    public  class WebMapServerInputArgs
    {
        /// <summary>
        /// 用户账户信息
        /// </summary>
        [DataMember]
        public String UserInfo { get; set; }

        /// <summary>
        /// 请求ID
        /// </summary>
        [DataMember]
        public int RequestId { get; set; }

        /// <summary>
        /// 验证Token
        /// </summary>
        [DataMember]
        public string Token { get; set; }
        /// <summary>
        /// 数据
        /// </summary>
        [DataMember]
        public string Data { get; set; }
    }
}
