/*
 * Supplies signing credentials for the COS client from a secret id and key. A key-time window
 * "start;end" in seconds is built from the current time and the configured duration. The secret
 * key is HMAC-SHA1 hashed over that window, and the result is cached in qCloud.
 * GetQCloudCredentials rebuilds the cache when the window has ended or when id, key or window is
 * empty, then returns it.
 */
using COSXML.Auth;
using COSXML.CosException;
using COSXML.Utils;
using System.Diagnostics;
using System.Text;
using COSXML.Common;
namespace DORVILIO.UTILS.TencentCos
{
    public class CustomQCloudCredentialProvider : QCloudCredentialProvider
    {
        private string _secretId;
        private string _secretKey;
        private long _keyDurationSecond;
        private string keyTime;
        private QCloudCredentials qCloud;


        /// <summary>
        /// 设置签名的结束时间
        /// </summary>
        public CustomQCloudCredentialProvider(string secretId, string secretKey, long keyDurationSecond)
        {
            _secretId = secretId;
            _secretKey = secretKey;
            _keyDurationSecond = keyDurationSecond;
            // Credentials are built at construction, so the first GetQCloudCredentials call
            // normally finds a valid window and does not need to refresh.
            SetQCloudCredentials();
        }

        /// <summary>
        /// Setting SecretId, SecretKey or KeyDurationSecond does not rebuild qCloud. The new values
        /// take effect on the next refresh, which runs once the current window has ended.
        /// </summary>
        public string SecretId { get => _secretId; set => _secretId = value; }
        public string SecretKey { get => _secretKey; set => _secretKey = value; }
        public long KeyDurationSecond { get => _keyDurationSecond; set => _keyDurationSecond = value; }

        public override QCloudCredentials GetQCloudCredentials()
        {
            if (IsNeedUpdateNow())
            {
                Refresh();
            }
            // 请求的时候，检查 secretId 和 secretKey
            if (_secretId == null)
            {
                throw new COSXML.CosException.CosClientException(10001, "secretId == null");
            }
            if (_secretKey == null)
            {
                throw new COSXML.CosException.CosClientException(10001, "secretKey == null");
            }
            if (keyTime == null)
            {
                throw new COSXML.CosException.CosClientException(10001, "keyTime == null");
            }
            return qCloud;
        }

        public void SetQCloudCredentials()
        {
            // 生成临时key
            long signStartTimeStamp = TimeUtils.GetCurrentTime(COSXML.Utils.TimeUnit.SECONDS);
            // 将开始时间和结束时间拼接
            keyTime = string.Format("{0};{1}", signStartTimeStamp, signStartTimeStamp + _keyDurationSecond);
            // 生成临时的secretKey
            string signKey = DigestUtils.GetHamcSha1ToHexString(keyTime, Encoding.UTF8, _secretKey, Encoding.UTF8);
            // 封装为 QCloudCredentials 返回
            qCloud = new QCloudCredentials(_secretId, signKey, keyTime);
        }

        /// <summary>
        /// 检查是否需要更新签名
        /// </summary>
        public bool IsNeedUpdateNow()
        {
            if (string.IsNullOrEmpty(_secretKey) || string.IsNullOrEmpty(_secretId) || string.IsNullOrEmpty(keyTime))
            {
                return true;
            }

            // The end time is the text after ';'. Without a ';', IndexOf returns -1 and the whole
            // string is parsed. If parsing fails, TryParse leaves 0, which is always at or before
            // the current time, so a refresh is forced.
            int intervalEndTimePos = keyTime.IndexOf(';');
            long unSignTimeEnd = -1;
            long.TryParse(keyTime.Substring(intervalEndTimePos + 1), out unSignTimeEnd);

            long currentTimeStamp = TimeUtils.GetCurrentTime(COSXML.Utils.TimeUnit.SECONDS);
            if (unSignTimeEnd <= currentTimeStamp)
            {
                return true;
            }
            return false;
        }

        public override void Refresh()
        {
            SetQCloudCredentials();
            Trace.WriteLine("已刷新cos的过期时间");
        }
    }
}
