// Stand-in for the Tencent Cloud COS SDK and the COS service: it holds only what this project
// calls, and keeps buckets and objects in this process's memory instead of calling the service.
using COSXML.Auth;
using COSXML.Model.Bucket;
using COSXML.Model.Object;
using COSXML.Model.Service;
using COSXML.Network;

namespace COSXML
{
    /// <summary>
    /// The calls a COS client makes.
    /// </summary>
    public interface CosXml
    {
        PutBucketResult PutBucket(PutBucketRequest request);

        GetServiceResult GetService(GetServiceRequest request);

        PutObjectResult PutObject(PutObjectRequest request);

        GetBucketResult GetBucket(GetBucketRequest request);

        GetObjectResult GetObject(GetObjectRequest request);

        DeleteObjectResult DeleteObject(DeleteObjectRequest request);
    }

    /// <summary>
    /// Client whose requests reach the in-memory store that every CosXmlServer shares, as one
    /// account's service would be. Each call first asks the provider for credentials, as a signed
    /// request would. The store needs none of the config's settings.
    /// </summary>
    public class CosXmlServer : CosXml
    {
        private readonly QCloudCredentialProvider _credentialProvider;

        public CosXmlServer(CosXmlConfig config, QCloudCredentialProvider credentialProvider)
        {
            _credentialProvider = credentialProvider;
        }

        public PutBucketResult PutBucket(PutBucketRequest request)
        {
            _credentialProvider.GetQCloudCredentials();
            CosStore.CreateBucket(request.Bucket);
            return new PutBucketResult();
        }

        public GetServiceResult GetService(GetServiceRequest request)
        {
            _credentialProvider.GetQCloudCredentials();
            return new GetServiceResult(CosStore.ListBuckets());
        }

        public PutObjectResult PutObject(PutObjectRequest request)
        {
            _credentialProvider.GetQCloudCredentials();
            var content = request.Read();
            CosStore.Put(request.Bucket, request.Key, content);
            request.ReportProgress(content.Length);
            return new PutObjectResult();
        }

        public GetBucketResult GetBucket(GetBucketRequest request)
        {
            _credentialProvider.GetQCloudCredentials();
            return new GetBucketResult(CosStore.List(request.Bucket, request.Prefix));
        }

        public GetObjectResult GetObject(GetObjectRequest request)
        {
            _credentialProvider.GetQCloudCredentials();
            var content = CosStore.Get(request.Bucket, request.Key);
            request.Write(content);
            request.ReportProgress(content.Length);
            return new GetObjectResult();
        }

        public DeleteObjectResult DeleteObject(DeleteObjectRequest request)
        {
            _credentialProvider.GetQCloudCredentials();
            CosStore.Delete(request.Bucket, request.Key);
            return new DeleteObjectResult();
        }
    }

    /// <summary>
    /// Client settings; the in-memory store keeps them but needs none of them.
    /// </summary>
    public class CosXmlConfig
    {
        public int ConnectionTimeoutMs { get; private set; }
        public int ReadWriteTimeoutMs { get; private set; }
        public bool Https { get; private set; }
        public string Appid { get; private set; }
        public string Region { get; private set; }

        public class Builder
        {
            private readonly CosXmlConfig _config = new CosXmlConfig();

            public Builder SetConnectionTimeoutMs(int connectionTimeoutMs)
            {
                _config.ConnectionTimeoutMs = connectionTimeoutMs;
                return this;
            }

            public Builder SetReadWriteTimeoutMs(int readWriteTimeoutMs)
            {
                _config.ReadWriteTimeoutMs = readWriteTimeoutMs;
                return this;
            }

            public Builder IsHttps(bool isHttps)
            {
                _config.Https = isHttps;
                return this;
            }

            public Builder SetAppid(string appid)
            {
                _config.Appid = appid;
                return this;
            }

            public Builder SetRegion(string region)
            {
                _config.Region = region;
                return this;
            }

            public CosXmlConfig Build()
            {
                return _config;
            }
        }
    }
}
