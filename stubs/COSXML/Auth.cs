// Stand-in for the Tencent Cloud COS SDK: it holds only what this project calls.
namespace COSXML.Auth
{
    /// <summary>
    /// Supplies the credentials that each request is signed with.
    /// </summary>
    public abstract class QCloudCredentialProvider
    {
        public abstract QCloudCredentials GetQCloudCredentials();

        public abstract void Refresh();
    }

    /// <summary>
    /// A SecretId with the key signed for one "start;end" key-time window.
    /// </summary>
    public class QCloudCredentials
    {
        public QCloudCredentials(string secretId, string signKey, string keyTime)
        {
            SecretId = secretId;
            SignKey = signKey;
            KeyTime = keyTime;
        }

        public string SecretId { get; }
        public string SignKey { get; }
        public string KeyTime { get; }
    }
}
