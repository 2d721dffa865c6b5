// Stand-in for the Tencent Cloud COS SDK: it holds only the requests and results this project
// calls.
using COSXML.Common;
using System.Collections.Generic;
using System.IO;

namespace COSXML.Model.Bucket
{
    public class PutBucketRequest : CosRequest
    {
        public PutBucketRequest(string bucket) : base(bucket)
        {
        }
    }

    public class PutBucketResult
    {
    }

    public class GetBucketRequest : CosRequest
    {
        public GetBucketRequest(string bucket) : base(bucket)
        {
        }

        public string Prefix { get; private set; }

        public void SetPrefix(string prefix)
        {
            Prefix = prefix;
        }
    }

    /// <summary>
    /// The keys under the request's prefix, in key order.
    /// </summary>
    public class GetBucketResult
    {
        /// <summary>
        /// This stub returns every matching key in one result, unlike the COS service, which
        /// returns at most 1000 keys per listing by default and pages the rest.
        /// </summary>
        public GetBucketResult(List<CosObject> objects)
        {
            this.objects = objects;
        }

        public List<CosObject> objects;
    }

    public class CosObject
    {
        public string key;
        public long size;
    }
}

namespace COSXML.Model.Object
{
    public class PutObjectRequest : ObjectRequest
    {
        private readonly byte[] _content;
        private readonly string _srcPath;

        public PutObjectRequest(string bucket, string key, byte[] content) : base(bucket, key)
        {
            _content = content;
        }

        public PutObjectRequest(string bucket, string key, string srcPath) : base(bucket, key)
        {
            _srcPath = srcPath;
        }

        public Dictionary<string, string> Headers { get; } = new Dictionary<string, string>();

        /// <summary>
        /// Headers set here are only kept in this dictionary and never sent, unlike the SDK, where
        /// a request header goes out with the upload.
        /// </summary>
        public void SetRequestHeader(string key, string value)
        {
            Headers[key] = value;
        }

        internal byte[] Read()
        {
            return _content ?? File.ReadAllBytes(_srcPath);
        }
    }

    public class PutObjectResult
    {
    }

    public class GetObjectRequest : ObjectRequest
    {
        private readonly string _localDir;
        private readonly string _localFileName;

        public GetObjectRequest(string bucket, string key, string localDir, string localFileName) : base(bucket, key)
        {
            _localDir = localDir;
            _localFileName = localFileName;
        }

        internal void Write(byte[] content)
        {
            Directory.CreateDirectory(_localDir);
            File.WriteAllBytes(Path.Combine(_localDir, _localFileName), content);
        }
    }

    public class GetObjectResult
    {
    }

    public class DeleteObjectRequest : ObjectRequest
    {
        public DeleteObjectRequest(string bucket, string key) : base(bucket, key)
        {
        }
    }

    public class DeleteObjectResult
    {
    }
}

namespace COSXML.Model.Service
{
    using COSXML.Model.Tag.ListAllMyBuckets;

    public class GetServiceRequest : CosRequest
    {
        public GetServiceRequest() : base(null)
        {
        }
    }

    public class GetServiceResult
    {
        public GetServiceResult(List<Bucket> buckets)
        {
            listAllMyBuckets = new BucketList { buckets = buckets };
        }

        public BucketList listAllMyBuckets;
    }
}

namespace COSXML.Model.Tag.ListAllMyBuckets
{
    public class BucketList
    {
        public List<Bucket> buckets;
    }

    public class Bucket
    {
        public string name;
    }
}
