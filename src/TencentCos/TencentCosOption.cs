namespace DORVILIO.UTILS.TencentCos
{
    /// <summary>
    /// Account and client settings; AppId, SecretId, SecretKey and DefaultBucket have no defaults
    /// and must be set.
    /// </summary>
    public class TencentCosOption
    {
        /// <summary>
        /// 账户id
        /// </summary>
        public string AppId { get; set; }
        /// <summary>
        /// 腾讯云 SecretId
        /// </summary>
        public string SecretId { get; set; }
        /// <summary>
        /// 腾讯云 SecretKey
        /// </summary>
        public string SecretKey { get; set; }
        /// <summary>
        /// 启用/关闭 HTTPS,默认false
        /// </summary>
        public bool IsHttps { get; set; }

        ///<summary>
        /// 签名过期时间(单位秒)默认600秒
        ///</summary>
        public int SignDurationSecond { get; set; } = 600;

        /// <summary>
        /// 区域名称,默认上海
        /// </summary>
        public string Region { get; set; } = "ap-shanghai";

        /// <summary>
        /// 设置连接超时时间，单位毫秒，默认45000ms
        /// </summary>
        public int ConnectionTimeout { get; set; } = 45000;
        /// <summary>
        /// 设置读写超时时间，单位毫秒，默认45000ms
        /// </summary>
        public int ReadWriteTimeout { get; set; } = 45000;
        /// <summary>
        /// 默认的存储桶(仅限短名称，如"atext")，一般用于小程序等自动上传api
        /// </summary>
        public string DefaultBucket { get; set; }
    }
}
