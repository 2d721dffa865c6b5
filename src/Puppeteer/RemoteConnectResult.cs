/*
 * Maps the JSON that Chrome's /json/version endpoint returns, using JsonProperty names that match
 * its hyphenated keys. GetBrowserAsync reads only WebSocketDebuggerUrl from it.
 */
using Newtonsoft.Json;
using System;

namespace DORVILIO.UTILS.Puppeteer
{
    class RemoteConnectResult
    {
        [JsonProperty("Browser")]
        public string Browser { get; set; }
        [JsonProperty("Protocol-Version")]
        public string ProtocolVersion { get; set; }
        [JsonProperty("User-Agent")]
        public string UserAgent { get; set; }
        [JsonProperty("V8-Version")]
        public string V8Version { get; set; }
        [JsonProperty("WebKit-Version")]
        public string WebKitVersion { get; set; }
        [JsonProperty("webSocketDebuggerUrl")]
        public string WebSocketDebuggerUrl { get; set; }
    }
}
