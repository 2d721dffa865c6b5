using Newtonsoft.Json;
using PuppeteerSharp;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;

namespace DORVILIO.UTILS.Puppeteer
{
    /// <summary>
    /// 检查 | 管理
    /// </summary>
    public class PuppeteerSharpManager
    {
        /// <summary>
        /// 检查资源是否存在，否则下载
        /// </summary>
        public async Task<bool> CheckAndDownloadAsync()
        {
            // The build checked, probed and downloaded is the one LaunchAsync in GetBrowserAsync
            // starts by default: Chrome at the package's DefaultBuildId.
            var brow = new BrowserFetcher();
            var buildId = PuppeteerSharp.BrowserData.Chrome.DefaultBuildId;
            // Returns true at once when this build is already on disk.
            if (!File.Exists(brow.GetExecutablePath(buildId)))
            {
                // Returns false, without downloading, when the build can't be fetched.
                if (await brow.CanDownloadAsync(buildId))
                {
                    await brow.DownloadAsync(buildId);
                    // Checks the path again after downloading, so the result reports whether the
                    // executable is actually there.
                    return File.Exists(brow.GetExecutablePath(buildId));
                }
                else
                    return false;
            }
            else
            {
                return true;
            }
        }

        #region 获取浏览器
        /// <summary>
        /// Returns either a connected browser or a newly launched one. port and remoteAddress
        /// choose the endpoint that is probed, while a launched Chrome listens on port at
        /// 127.0.0.1.
        /// </summary>
        public Task<IBrowser> GetBrowserAsync(bool headless = true, LaunchArgs launchArgs=LaunchArgs.None,string port= "59158",string remoteAddress= "127.0.0.1")
        {
            // The switches are built up front but used only by the launch fallback in the catch
            // block.
            List<string> args = new List<string>();
            args.Add($"--remote-debugging-port={port}");
            args.Add($"--remote-debugging-address=127.0.0.1");

            // Each flag set in launchArgs adds one switch, in the order below. For example,
            // DisableGpu | NoSandbox appends --disable-gpu and then --no-sandbox after the two
            // debugging switches.
            if ((launchArgs & LaunchArgs.DisableGpu) == LaunchArgs.DisableGpu)
            {
                args.Add("--disable-gpu");
            }
            if ((launchArgs & LaunchArgs.DisableDevShmUsage) == LaunchArgs.DisableDevShmUsage)
            {
                args.Add("--disable-dev-shm-usage");
            }
            if ((launchArgs & LaunchArgs.DisableSetuidSandbox) == LaunchArgs.DisableSetuidSandbox)
            {
                args.Add("--disable-setuid-sandbox");
            }
            if ((launchArgs & LaunchArgs.NoFirstRun) == LaunchArgs.NoFirstRun)
            {
                args.Add("--no-first-run");
            }
            if ((launchArgs & LaunchArgs.NoSandbox) == LaunchArgs.NoSandbox)
            {
                args.Add("--no-sandbox");
            }
            if ((launchArgs & LaunchArgs.NoZygote) == LaunchArgs.NoZygote)
            {
                args.Add("--no-zygote");
            }
            if ((launchArgs & LaunchArgs.SingleProcess) == LaunchArgs.SingleProcess)
            {
                args.Add("--single-process");
            }
            try
            {
                IBrowser browser = null;

                HttpWebRequest hwr = (HttpWebRequest)WebRequest.Create($"http://{remoteAddress}:{port}/json/version");
                // Without a proxy, the request goes straight to the given address.
                hwr.Proxy = null;
                hwr.Method = "GET";

                // GetResponse throws when nothing listens on the port or the status is an error,
                // which sends control to the launch fallback.
                HttpWebResponse hwrp = (HttpWebResponse)hwr.GetResponse();
                string responseResult = string.Empty;
                using (Stream hwrpstream = hwrp.GetResponseStream())
                {
                    using (StreamReader sr = new StreamReader(hwrpstream, Encoding.GetEncoding("utf-8")))
                    {
                        responseResult = sr.ReadToEnd();
                    }
                }

                // A non-empty body is read as the browser's version JSON, and its WebSocket URL is
                // what ConnectAsync attaches to.
                if (!string.IsNullOrWhiteSpace(responseResult))
                {
                    var remoteConnectResult = JsonConvert.DeserializeObject<RemoteConnectResult>(responseResult);
                    return PuppeteerSharp.Puppeteer.ConnectAsync(new ConnectOptions()
                    {
                        BrowserWSEndpoint = remoteConnectResult.WebSocketDebuggerUrl
                    });
                }
                // An empty body yields a completed task whose browser is null, and no launch is
                // attempted.
                return Task.Run(() =>
                {
                    return browser;
                });
            }
            catch
            {
                try
                {
                    // Starts a new Chrome with the debugging-port switch, so the next call with
                    // this port finds it through the probe above.
                    return PuppeteerSharp.Puppeteer.LaunchAsync(new LaunchOptions
                    {
                        Headless = headless,
                        Args = args.ToArray()
                    });
                }
                catch (Exception e)
                {
                    // Logs the failure before rethrowing it to the caller.
                    Trace.WriteLine($"创建浏览器失败:{e.Message}");
                    throw e;
                }
            }
        } 
        #endregion
    }
}
