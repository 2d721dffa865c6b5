using Newtonsoft.Json;

namespace DORVILIO.UTILS.Ueditor
{
    /// <summary>
    /// Upload response sent to the editor; the JsonProperty attributes fix the lower-case keys it
    /// reads.
    /// </summary>
    public class FileUploadResult
    {
        /// <summary>
        /// 返回状态
        /// </summary>
        [JsonProperty("state")]
        public string State { get; set; }

        /// <summary>
        /// 返回
        /// </summary>
        [JsonProperty("url")]
        public string Url { get; set; }

        /// <summary>
        /// 标题
        /// </summary>
        [JsonProperty("title")]
        public string Title { get; set; }

        /// <summary>
        /// 文件名
        /// </summary>
        [JsonProperty("original")]
        public string Original { get; set; }

    }
}
