// Stand-in for the COS service: buckets and objects kept in this process's memory, one store for
// every client, as one account's service would be.
using COSXML.CosException;
using COSXML.Model.Bucket;
using COSXML.Model.Tag.ListAllMyBuckets;
using System.Collections.Generic;
using System.Linq;

namespace COSXML.Network
{
    internal static class CosStore
    {
        private static readonly object _lock = new object();
        private static readonly Dictionary<string, SortedDictionary<string, byte[]>> _buckets =
            new Dictionary<string, SortedDictionary<string, byte[]>>();

        internal static void CreateBucket(string bucket)
        {
            lock (_lock)
            {
                if (_buckets.ContainsKey(bucket))
                {
                    throw new CosServerException(409, "BucketAlreadyExists: " + bucket);
                }
                _buckets[bucket] = new SortedDictionary<string, byte[]>();
            }
        }

        internal static List<Bucket> ListBuckets()
        {
            lock (_lock)
            {
                return _buckets.Keys.Select(x => new Bucket { name = x }).ToList();
            }
        }

        internal static void Put(string bucket, string key, byte[] content)
        {
            lock (_lock)
            {
                // The caller's array is stored as it is, and Get returns that same array. Changing
                // it afterwards therefore changes the stored object, unlike the service, which
                // keeps its own copy of the uploaded bytes.
                Objects(bucket)[key] = content;
            }
        }

        internal static List<CosObject> List(string bucket, string prefix)
        {
            lock (_lock)
            {
                return Objects(bucket).Where(x => x.Key.StartsWith(prefix ?? string.Empty))
                    .Select(x => new CosObject { key = x.Key, size = x.Value.Length }).ToList();
            }
        }

        internal static byte[] Get(string bucket, string key)
        {
            lock (_lock)
            {
                if (!Objects(bucket).TryGetValue(key, out var content))
                {
                    throw new CosServerException(404, "NoSuchKey: " + key);
                }
                return content;
            }
        }

        internal static void Delete(string bucket, string key)
        {
            lock (_lock)
            {
                Objects(bucket).Remove(key);
            }
        }

        private static SortedDictionary<string, byte[]> Objects(string bucket)
        {
            if (!_buckets.TryGetValue(bucket, out var objects))
            {
                throw new CosServerException(404, "NoSuchBucket: " + bucket);
            }
            return objects;
        }
    }
}
