/*
 * Serves the editor configuration JSON, optionally wrapped as a JSONP call. Both methods share one
 * static UeditorOption. When caching is on and ConfigInfo already holds text, that text is
 * returned. Otherwise the file at BaseUrl plus ConfigPath is parsed, reformatted and stored in
 * ConfigInfo. A callback name must pass an identifier check before it is wrapped around the JSON.
 */
using Newtonsoft.Json.Linq;
using System;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace DORVILIO.UTILS.Ueditor
{
    public static class UeditorService
    {
        /// <summary>
        /// This object is shared by all callers of this static class. SetOption replaces it
        /// entirely, so the cached ConfigInfo then comes from the new object. A null option makes
        /// later calls throw.
        /// </summary>
        private static UeditorOption ueditorOption = new UeditorOption();
        /// <summary>
        /// Accepts one or more identifiers joined by dots, each starting with a letter, '_' or '$',
        /// for example "cb" or "app.onConfig". Any other text, such as a name containing brackets
        /// or parentheses, is rejected before it reaches the output.
        /// </summary>
        private static readonly Regex callbackPattern = new Regex(@"^[A-Za-z_$][\w$]*(\.[A-Za-z_$][\w$]*)*$");
        public static void SetOption(UeditorOption option)
        {
            ueditorOption = option;
        }

        private static string WrapCallback(string callback, string json)
        {
            if (!callbackPattern.IsMatch(callback))
            {
                throw new ArgumentException("invalid callback name", nameof(callback));
            }
            return callback + "(" + json + ")";
        }

        /// <summary>
        /// Get Ueditor配置json 
        /// </summary>
        /// <param name="callback">可空;jsonp回调函数（get request请求服务端不支持跨域情形使用）</param>
        public static string GetUeditorConfiguration(string callback = null)
        {
            try
            {
                // The cached text is returned as stored, wrapped when a callback is given.
                if (ueditorOption.IsCacheConfig && !string.IsNullOrWhiteSpace(ueditorOption.ConfigInfo))
                {
                    if (!string.IsNullOrWhiteSpace(callback))
                    {
                        return WrapCallback(callback, ueditorOption.ConfigInfo);
                    }
                    return ueditorOption.ConfigInfo;
                }

                var returnValue = string.Empty;
                string configJsonPath = Path.Combine(ueditorOption.BaseUrl, ueditorOption.ConfigPath);
                // A missing file is not an error. The result is an empty string, or "callback()"
                // when a callback is given, and nothing is cached.
                if (File.Exists(configJsonPath))
                {
                    // JObject.Parse followed by ToString reformats the file as indented JSON.
                    // Invalid JSON throws, and the catch rethrows its innermost exception.
                    returnValue = JObject.Parse(File.ReadAllText(configJsonPath)).ToString();
                    // The text is stored even when IsCacheConfig is false, but it is read back
                    // only when IsCacheConfig is true.
                    ueditorOption.ConfigInfo = returnValue;
                }
                if (!string.IsNullOrWhiteSpace(callback))
                {
                    returnValue = WrapCallback(callback, returnValue);
                }
                return returnValue;
            }
            catch (Exception e)
            {
                throw e.GetInnnerException();
            }
        }

        /// <summary>
        /// Get Ueditor配置json 异步
        /// </summary>
        /// <param name="callback">可空;jsonp回调函数（get request请求服务端不支持跨域情形使用）</param>
        public async static Task<string> GetUeditorConfigurationAsync(string callback = null)
        {
            try
            {
                // The cache is used only when it is enabled and already filled; as in the sync
                // version, a callback still wraps the cached text.
                if (ueditorOption.IsCacheConfig && !string.IsNullOrWhiteSpace(ueditorOption.ConfigInfo))
                {
                    if (!string.IsNullOrWhiteSpace(callback))
                    {
                        return WrapCallback(callback, ueditorOption.ConfigInfo);
                    }
                    return ueditorOption.ConfigInfo;
                }
                var config = string.Empty;
                string configJsonPath = Path.Combine(ueditorOption.BaseUrl, ueditorOption.ConfigPath);
                if (File.Exists(configJsonPath))
                {
                    // The file is read asynchronously, then parsed and cached the same way as in
                    // the synchronous method.
                    JObject o = JObject.Parse(await File.ReadAllTextAsync(configJsonPath));
                    config = o.ToString();
                    ueditorOption.ConfigInfo = config;
                }
                else
                {
                    // Nothing is read or cached on this path, so config stays empty before the
                    // optional wrapping.
                    await Task.CompletedTask;
                }

                if (!string.IsNullOrWhiteSpace(callback))
                {
                    config = WrapCallback(callback, config);
                }
                return config;
            }
            catch (Exception e)
            {
                throw e.GetInnnerException();
            }
        }
    }
}
