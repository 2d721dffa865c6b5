/*
 * Holds the editor configuration settings: a base directory, a config file path relative to it, a
 * cache flag, and the cached config text that UeditorService reads and fills.
 */
using System;

namespace DORVILIO.UTILS.Ueditor
{
    public class UeditorOption
    {
        private string baseUrl;

        public string BaseUrl
        {
            get
            {
                // An empty or whitespace base falls back to the process's current directory, so a
                // relative ConfigPath resolves there.
                if (string.IsNullOrWhiteSpace(baseUrl))
                {
                    return Environment.CurrentDirectory;
                }
                return baseUrl;
            }
            set { baseUrl = value; }
        }

        /// <summary>
        /// 配置文件的路径
        /// </summary>
        public string ConfigPath { get; set; } = "ueditor.json";

        /// <summary>
        /// 是否缓存配置文件
        /// </summary>
        public bool IsCacheConfig { get; set; } = true;

        /// <summary>
        /// 配置文件信息
        /// </summary>
        public string ConfigInfo { get; set; } = string.Empty;
    }
}
