/*
 * Times a span of code. The stopwatch starts at construction, and Dispose stops it and writes the
 * elapsed milliseconds as a trace message, so a using block around code measures it.
 */
using System;
using System.Diagnostics;

namespace DORVILIO.UTILS.Debugs
{
    /// <summary>
    /// 监控毫秒表
    /// </summary>
    public class WatchExecMilliseconds : IDisposable
    {
        private System.Diagnostics.Stopwatch stopwatch;

        public WatchExecMilliseconds()
        {
            this.stopwatch = new Stopwatch();
            this.stopwatch.Start();
        }

        public void Dispose()
        {
            this.stopwatch.Stop();
            System.Diagnostics.Trace.TraceInformation("执行共耗时：" + this.stopwatch.ElapsedMilliseconds.ToString() + "毫秒");
            // Clearing the field after the trace means each instance measures a single span.
            this.stopwatch = null;
        }
    }
}
