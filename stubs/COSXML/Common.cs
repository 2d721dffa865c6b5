// Stand-in for the Tencent Cloud COS SDK: it holds only what this project calls, and the request
// bases that its other files share.
using COSXML.Callback;

namespace COSXML.Common
{
    /// <summary>
    /// A request to one bucket (none for the service), with the sign window it is sent under.
    /// </summary>
    public abstract class CosRequest
    {
        protected CosRequest(string bucket)
        {
            Bucket = bucket;
        }

        public string Bucket { get; }

        public long SignStartSeconds { get; private set; }

        public long SignDurationSeconds { get; private set; }

        public void SetSign(long signStartTimeSecond, long durationSecond)
        {
            SignStartSeconds = signStartTimeSecond;
            SignDurationSeconds = durationSecond;
        }
    }

    /// <summary>
    /// A request on one object key, which may report its transfer's progress.
    /// </summary>
    public abstract class ObjectRequest : CosRequest
    {
        private OnProgressCallback _progressCallback;

        protected ObjectRequest(string bucket, string key) : base(bucket)
        {
            Key = key;
        }

        public string Key { get; }

        public void SetCosProgressCallback(OnProgressCallback progressCallback)
        {
            _progressCallback = progressCallback;
        }

        internal void ReportProgress(long total)
        {
            _progressCallback?.Invoke(total, total);
        }
    }
}
