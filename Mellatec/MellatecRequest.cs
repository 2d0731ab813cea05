/*
 * Plain data shapes for API calls: a request carrying app key, unique id and signature, a response
 * whose error state follows ErrCode, and a timestamp-signed request.
 */
using System;

namespace Mellatec
{
    /// <summary>
    /// 接口请求（签名时按属性反射取值）
    /// </summary>
    public class MellatecRequest
    {
        /// <summary>
        /// 接口的相对路径
        /// </summary>
        public string ApiName { get; set; }
        public string App_Key { get; set; }
        public Guid UniqueId { get; set; }
        public string Sign { get; set; }
    }

    /// <summary>
    /// 接口应答
    /// </summary>
    public class MellatecResponse
    {
        public string ErrCode { get; set; }
        public string ErrMsg { get; set; }
        /// <summary>
        /// Any non-empty ErrCode marks an error even when ErrMsg is empty, while null or "" means
        /// success.
        /// </summary>
        public bool IsError => !string.IsNullOrEmpty(ErrCode);
    }

    /// <summary>
    /// 带时间戳签名的请求
    /// </summary>
    public class SecureRequest
    {
        public string Key { get; set; }
        public string TimeStamp { get; set; }
        public string Signature { get; set; }
    }
}
