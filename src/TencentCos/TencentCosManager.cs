/*
 * Wraps a COS client for bucket and object operations. The constructor builds a CosXmlServer from
 * TencentCosOption with a self-refreshing credential provider, then makes sure the default bucket
 * exists. Each operation turns a short bucket name into the full name by appending "-" plus AppId,
 * and falls back to DefaultBucket when no bucket is given. It then signs the request with the
 * current time and SignDurationSecond and runs it. The Async methods do the same work on the
 * thread pool through Task.Run. The upload methods also return the object URL built by GetFileUrl.
 */
using COSXML;
using COSXML.Auth;
using COSXML.Callback;
using COSXML.Common;
using COSXML.CosException;
using COSXML.Model.Bucket;
using COSXML.Model.Object;
using COSXML.Model.Service;
using COSXML.Model.Tag.ListAllMyBuckets;
using COSXML.Network;
using COSXML.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace DORVILIO.UTILS.TencentCos
{
    public class TencentCosManager : ITencentCosManager
    {
        /// <summary>
        /// cos 设置
        /// </summary>
        private TencentCosOption _cosOption;
        /// <summary>
        /// One client is shared by every operation. It is created once in the constructor, and the
        /// credential provider inside it renews its signing window by itself.
        /// </summary>
        private CosXml _cosXml;

        public TencentCosManager(TencentCosOption cosOption)
        {
            // The option object is kept by reference, so later changes to it, such as
            // DefaultBucket, AppId or IsHttps, affect every later call.
            _cosOption = cosOption;

            // 初始化COS
            QCloudCredentialProvider cosCredentialProvider = new CustomQCloudCredentialProvider(cosOption.SecretId,
                cosOption.SecretKey, cosOption.SignDurationSecond);

            // Both timeouts are passed straight through in milliseconds. The same Region value is
            // used again by GetFileUrl and GetDefaultBucketUrl to build object URLs.
            CosXmlConfig cosConfig = new CosXmlConfig.Builder()
                .SetConnectionTimeoutMs(cosOption.ConnectionTimeout)  //设置连接超时时间，单位毫秒，默认45000ms
                .SetReadWriteTimeoutMs(cosOption.ReadWriteTimeout)  // 设置读写超时时间，单位毫秒，默认45000ms
                .IsHttps(cosOption.IsHttps)  // 设置默认 HTTPS 请求
                .SetAppid(cosOption.AppId) // 设置腾讯云账户的账户标识 APPID
                .SetRegion(cosOption.Region) // 设置一个默认的存储桶地域
                .Build();  // 创建 CosXmlConfig 对象
            _cosXml = new CosXmlServer(cosConfig, cosCredentialProvider);

            // 初始化bucket: waited for, so the default bucket exists once the constructor returns
            // and a failure to list or create it reaches the caller.
            InitBucket(cosOption.DefaultBucket).GetAwaiter().GetResult();
        }

        /// <summary>
        /// 初始化bucket
        /// </summary>
        /// <param name="bucketName">传入短名称</param>
        public async Task InitBucket(string bucketName)
        {
            // Names that already end in "-" plus AppId are kept as they are, so short and full
            // names both work. With AppId "1000", "images" becomes "images-1000" and "images-1000"
            // stays unchanged. A null name throws here, before any request is sent.
            if (!bucketName.EndsWith("-" + _cosOption.AppId))
            {
                bucketName = bucketName + "-" + _cosOption.AppId;
            }
            //默认获取下默认bucket的文件
            var buckets = await GetAllBucketsAsync().ConfigureAwait(false);

            // The match is an exact, case-sensitive comparison against the full suffixed name.
            // Only a miss creates the bucket, so later instances find it and skip creation.
            if (!buckets.Any(x => x.name == bucketName))
            {
                await CreateBucketAsync(bucketName).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// cos的设置
        /// </summary>
        public TencentCosOption CosOption => _cosOption;

        /// <summary>
        /// CosXmlserver
        /// </summary>
        public CosXml CosXmlServer => _cosXml;

        /// <summary>
        /// 获取文件的url路径
        /// </summary>
        public string GetFileUrl(string bucketName, string fileName)
        {
            // bucketName is used as given, with no AppId suffix step, so callers must pass the
            // full name. IsHttps selects the scheme. The bucket name and Region go into the host,
            // and fileName is appended to the path as is.
            return $"{(_cosOption.IsHttps ? "https://" : "http://")}" +
                $"{bucketName}.cos.{_cosOption.Region}.myqcloud.com/{fileName}";
        }
        /// <summary>
        /// 获取默认bucket的url路径
        /// </summary>
        public string GetDefaultBucketUrl()
        {
            var bucketName = _cosOption.DefaultBucket;
            // A null DefaultBucket skips the suffix step and leaves the bucket part of the host
            // empty. Otherwise the name is normalized the same way as in the other methods, and no
            // trailing slash is added.
            if (bucketName != null && !bucketName.EndsWith("-" + _cosOption.AppId))
            {
                bucketName = bucketName + "-" + _cosOption.AppId;
            }
            return $"{(_cosOption.IsHttps ? "https://" : "http://")}" +
                $"{bucketName}.cos.{_cosOption.Region}.myqcloud.com";
        }

        /// <summary>
        /// 新建Bucket(存储桶)
        /// </summary>
        /// <param name="bucketName">请注意只传入开发者名字作为参数，Tx的extension后缀不用填写</param>
        public PutBucketResult CreateBucket(string bucketName)
        {
            try
            {
                if (!bucketName.EndsWith("-" + _cosOption.AppId))
                {
                    bucketName = bucketName + "-" + _cosOption.AppId;
                }
                // Unlike InitBucket, this does not check whether the bucket already exists. It
                // sends the create request directly for the full name.
                PutBucketRequest request = new PutBucketRequest(bucketName);
                //设置签名
                request.SetSign(TimeUtils.GetCurrentTime(COSXML.Utils.TimeUnit.SECONDS), _cosOption.SignDurationSecond);

                // PutBucket runs synchronously. The service result, or a CosClientException or
                // CosServerException, comes straight back to the caller.
                return (_cosXml.PutBucket(request));

            }
            catch (CosClientException clientEx)
            {
                //CLIENT的异常
                // request exception, client exception  
                throw clientEx;
            }
            catch (CosServerException serverEx)
            {
                //服务端的异常
                // request exception, server exception  
                throw serverEx;
            }
        }

        /// <summary>
        /// 拿到所有目录(bucket)，获取service信息。
        /// </summary>
        public List<Bucket> GetAllBuckets()
        {
            try
            {

                // Each request is signed from the current second for SignDurationSecond seconds,
                // the same window length the credential provider uses.
                GetServiceRequest request = new GetServiceRequest();

                //设置签名
                request.SetSign(TimeUtils.GetCurrentTime(COSXML.Utils.TimeUnit.SECONDS), _cosOption.SignDurationSecond);
                // 执行请求
                GetServiceResult result = _cosXml.GetService(request);
                // The service's bucket list is returned directly. InitBucket compares each entry's
                // name against the suffixed name.
                return result.listAllMyBuckets.buckets;
            }
            catch (CosClientException clientEx)
            {
                //CLIENT的异常
                // request exception, client exception  
                throw clientEx;
            }
            catch (CosServerException serverEx)
            {
                //服务端的异常
                // request exception, server exception  
                throw serverEx;
            }
        }

        /// <summary>
        /// 上传文件(指定文件名)bytes
        /// </summary>
        /// <param name="fileName">指定文件名 </param>
        /// <param name="fileBytes">文件(bytes)</param>
        /// <param name="progressCallback">进度回调函数</param>
        /// <param name="bucketName">请注意只传入开发者名字作为参数，Tx的extension后缀不用填写,因为腾讯存在文件夹概念，结尾的"/"会被识别为文件夹</param>
        /// <param name="requestHeaders">可设置请求头信息</param>
        public (PutObjectResult reslut, string fileUrl) UploadFile(string fileName, byte[] fileBytes,
            OnProgressCallback progressCallback = null, string bucketName = null, Dictionary<string, string> requestHeaders = null)
        {
            try
            {

                //文件夹必须 以"/"结尾
                //这是简单上传文件方式:putObject，复杂些见 https://cloud.tencent.com/document/product/436/10199
                if (bucketName == null)
                {
                    // When bucketName is omitted, DefaultBucket must be set. If both are null,
                    // EndsWith is called on null and throws NullReferenceException.
                    bucketName = _cosOption.DefaultBucket;
                }
                if (!bucketName.EndsWith("-" + _cosOption.AppId))
                {
                    bucketName = bucketName + "-" + _cosOption.AppId;
                }
                // fileName becomes the object key inside the full bucket, and the whole byte array
                // is the request body.
                PutObjectRequest request = new PutObjectRequest(bucketName, fileName, fileBytes);

                //设置请求头信息
                if (requestHeaders != null && requestHeaders.Any())
                {
                    // Each header is applied in the dictionary's enumeration order. A null or
                    // empty dictionary adds nothing.
                    foreach (var item in requestHeaders)
                    {
                        request.SetRequestHeader(item.Key, item.Value);
                    }
                }

                //设置签名
                request.SetSign(TimeUtils.GetCurrentTime(COSXML.Utils.TimeUnit.SECONDS), _cosOption.SignDurationSecond);
                // The callback is attached only when given, and the client invokes it while
                // PutObject is sending.
                if (progressCallback != null)
                {
                    //设置进度回调
                    request.SetCosProgressCallback(progressCallback);
                }
                // The call returns only after the upload has finished, so the URL below refers to
                // an object that has been written.
                PutObjectResult result = _cosXml.PutObject(request);
                // The URL is built from the full bucket name and the key. It shows where the
                // object lives, not whether the object can be read publicly.
                var uploadedUrl = GetFileUrl(bucketName, fileName);
                return (result, uploadedUrl);
            }
            catch (CosClientException clientEx)
            {
                //CLIENT的异常
                //request exception, client exception  
                throw clientEx;
            }
            catch (CosServerException serverEx)
            {
                //服务端异常 
                // request exception, server exception  
                throw serverEx;
            }
        }

        /// <summary>
        /// 上传文件(指定文件名)本地地址
        /// </summary>
        /// <param name="fileName">指定文件名 </param>
        /// <param name="fileSrc">文件本地地址</param>
        /// <param name="progressCallback">进度回调函数</param>
        /// <param name="bucketName">请注意只传入开发者名字作为参数，Tx的extension后缀不用填写,因为腾讯存在文件夹概念，结尾的"/"会被识别为文件夹</param>
        /// <param name="requestHeaders">可设置请求头信息</param>
        public (PutObjectResult reslut, string fileUrl) UploadFile(string fileName, string fileSrc,
            OnProgressCallback progressCallback = null, string bucketName = null, Dictionary<string, string> requestHeaders = null)
        {
            try
            {
                //文件夹必须 以"/"结尾
                //这是简单上传文件方式:putObject，复杂些见 https://cloud.tencent.com/document/product/436/10199
                if (bucketName == null)
                {
                    bucketName = _cosOption.DefaultBucket;
                }
                if (!bucketName.EndsWith("-" + _cosOption.AppId))
                {
                    bucketName = bucketName + "-" + _cosOption.AppId;
                }
                // The steps match the byte overload, except that the request takes its body from
                // the local path fileSrc.
                PutObjectRequest request = new PutObjectRequest(bucketName, fileName, fileSrc);

                //设置请求头信息
                if (requestHeaders != null && requestHeaders.Any())
                {
                    foreach (var item in requestHeaders)
                    {
                        request.SetRequestHeader(item.Key, item.Value);
                    }
                }

                //设置签名
                request.SetSign(TimeUtils.GetCurrentTime(COSXML.Utils.TimeUnit.SECONDS), _cosOption.SignDurationSecond);

                if (progressCallback != null)
                {
                    //设置进度回调
                    request.SetCosProgressCallback(progressCallback);
                }
                // As in the byte overload, the tuple pairs the service result with the object URL
                // built from the same bucket and key.
                PutObjectResult result = _cosXml.PutObject(request);
                var uploadedUrl = GetFileUrl(bucketName, fileName);
                return (result, uploadedUrl);
            }
            catch (CosClientException clientEx)
            {
                //CLIENT的异常
                //request exception, client exception  
                throw clientEx;
            }
            catch (CosServerException serverEx)
            {
                //服务端异常 
                // request exception, server exception  
                throw serverEx;
            }
        }

        /// <summary>
        /// 获取目录列表
        /// </summary>
        /// <param name="prefix">目录前缀</param>
        /// <param name="bucketName">请注意只传入开发者名字作为参数，Tx的extension后缀不用填写,因为腾讯存在文件夹概念，结尾的"/"会被识别为文件夹</param>
        public GetBucketResult GetFileList(string prefix = null, string bucketName = null)
        {
            try
            {
                if (bucketName == null)
                {
                    bucketName = _cosOption.DefaultBucket;
                }
                if (!bucketName.EndsWith("-" + _cosOption.AppId))
                {
                    bucketName = bucketName + "-" + _cosOption.AppId;
                }

                // The listing is built for the full bucket name; the same null DefaultBucket rule
                // applies.
                GetBucketRequest request = new GetBucketRequest(bucketName);

                //设置签名
                request.SetSign(TimeUtils.GetCurrentTime(COSXML.Utils.TimeUnit.SECONDS), _cosOption.SignDurationSecond);

                //设置前缀
                if (!string.IsNullOrWhiteSpace(prefix))
                {
                    request.SetPrefix(prefix);
                }

                // Only one GetBucket call is made, and no further pages are requested here.
                GetBucketResult result = _cosXml.GetBucket(request);
                return result;

            }
            catch (CosClientException clientEx)
            {
                //CLIENT的异常
                //request exception, client exception  
                throw clientEx;
            }
            catch (CosServerException serverEx)
            {
                //服务端异常 
                // request exception, server exception  
                throw serverEx;
            }
        }


        /// <summary>
        /// 下载文件
        /// </summary>
        /// <param name="saveDir">文件保存的文件夹</param>
        /// <param name="saveFileName">文件保存的名字</param>
        /// <param name="progressCallback">进度回调函数</param>
        /// <param name="bucketName">请注意只传入开发者名字作为参数，Tx的extension后缀不用填写,因为腾讯存在文件夹概念，结尾的"/"会被识别为文件夹</param>
        public GetObjectResult DownloadFileObject(string fileName, string saveDir, string saveFileName,
            OnProgressCallback progressCallback = null, string bucketName = null)
        {
            try
            {
                if (bucketName == null)
                {
                    bucketName = _cosOption.DefaultBucket;
                }
                if (!bucketName.EndsWith("-" + _cosOption.AppId))
                {
                    bucketName = bucketName + "-" + _cosOption.AppId;
                }

                // The object is written to saveDir under saveFileName instead of being returned in
                // memory. fileName is the key inside the bucket.
                GetObjectRequest request = new GetObjectRequest(bucketName, fileName, saveDir, saveFileName);

                //设置签名
                request.SetSign(TimeUtils.GetCurrentTime(COSXML.Utils.TimeUnit.SECONDS), _cosOption.SignDurationSecond);

                if (progressCallback != null)
                {
                    //获取下载进度
                    request.SetCosProgressCallback(progressCallback);
                }
                // The file on disk is complete once GetObject returns, and the result describes
                // the response.
                GetObjectResult result = _cosXml.GetObject(request);
                return result;

            }
            catch (CosClientException clientEx)
            {
                //CLIENT的异常
                //request exception, client exception  
                throw clientEx;
            }
            catch (CosServerException serverEx)
            {
                //服务端异常 
                // request exception, server exception  
                throw serverEx;
            }
        }

        /// <summary>
        /// 删除文件
        /// </summary>
        /// <param name="fileName">文件名字</param>
        /// <param name="bucketName">请注意只传入开发者名字作为参数，Tx的extension后缀不用填写,因为腾讯存在文件夹概念，结尾的"/"会被识别为文件夹</param>
        public DeleteObjectResult DeleteFile(string fileName, string bucketName = null)
        {
            try
            {
                if (bucketName == null)
                {
                    bucketName = _cosOption.DefaultBucket;
                }
                if (!bucketName.EndsWith("-" + _cosOption.AppId))
                {
                    bucketName = bucketName + "-" + _cosOption.AppId;
                }

                // One key is removed per request. No prefix or folder expansion happens here.
                DeleteObjectRequest request = new DeleteObjectRequest(bucketName, fileName);
                //设置签名SetSign
                request.SetSign(TimeUtils.GetCurrentTime(COSXML.Utils.TimeUnit.SECONDS), _cosOption.SignDurationSecond);

                return _cosXml.DeleteObject(request);
            }
            catch (CosClientException clientEx)
            {
                //CLIENT的异常
                //request exception, client exception  
                throw clientEx;
            }
            catch (CosServerException serverEx)
            {
                //服务端异常 
                // request exception, server exception  
                throw serverEx;
            }
        }

        /// <summary>
        /// 新建Bucket(存储桶)
        /// </summary>
        /// <param name="bucketName">请注意只传入开发者名字作为参数，Tx的extension后缀不用填写</param>
        public Task<PutBucketResult> CreateBucketAsync(string bucketName)
        {
            try
            {
                // Normalization runs on the caller's thread before Task.Run. A null name therefore
                // throws from this call itself, while failures of the request come back through
                // the returned task.
                if (!bucketName.EndsWith("-" + _cosOption.AppId))
                {
                    bucketName = bucketName + "-" + _cosOption.AppId;
                }

                // The lambda captures the normalized bucketName. The request is built and signed
                // when the pool thread runs it, so the signing window starts at that moment.
                return Task.Run(() =>
                {
                    PutBucketRequest request = new PutBucketRequest(bucketName);
                    //设置签名
                    request.SetSign(TimeUtils.GetCurrentTime(COSXML.Utils.TimeUnit.SECONDS), _cosOption.SignDurationSecond);
                    return _cosXml.PutBucket(request);
                });
            }
            catch (CosClientException clientEx)
            {
                //CLIENT的异常
                // request exception, client exception  
                throw clientEx;
            }
            catch (CosServerException serverEx)
            {
                //服务端的异常
                // request exception, server exception  
                throw serverEx;
            }
        }

        /// <summary>
        /// 拿到所有目录(bucket)，获取service信息。
        /// </summary>
        public Task<List<Bucket>> GetAllBucketsAsync()
        {
            try
            {
                // InitBucket awaits this from the constructor. The blocking GetService call runs
                // on a pool thread, and the bucket list is the task's result.
                return Task.Run(() =>
                {
                    GetServiceRequest request = new GetServiceRequest();
                    //设置签名
                    request.SetSign(TimeUtils.GetCurrentTime(COSXML.Utils.TimeUnit.SECONDS), _cosOption.SignDurationSecond);

                    // 执行请求
                    GetServiceResult result = _cosXml.GetService(request);

                    return result.listAllMyBuckets.buckets;
                });
            }
            catch (CosClientException clientEx)
            {
                //CLIENT的异常
                // request exception, client exception  
                throw clientEx;
            }
            catch (CosServerException serverEx)
            {
                //服务端的异常
                // request exception, server exception  
                throw serverEx;
            }
        }

        /// <summary>
        /// 上传文件(指定文件名)bytes
        /// </summary>
        /// <param name="fileName">指定文件名 </param>
        /// <param name="fileBytes">文件(bytes)</param>
        /// <param name="progressCallback">进度回调函数</param>
        /// <param name="bucketName">请注意只传入开发者名字作为参数，Tx的extension后缀不用填写,因为腾讯存在文件夹概念，结尾的"/"会被识别为文件夹</param>
        /// <param name="requestHeaders">可设置请求头信息</param>
        public Task<(PutObjectResult reslut, string fileUrl)> UploadFileAsync(string fileName, byte[] fileBytes,
            OnProgressCallback progressCallback = null, string bucketName = null, Dictionary<string, string> requestHeaders = null)
        {
            try
            {

                //文件夹必须 以"/"结尾
                //这是简单上传文件方式:putObject，复杂些见 https://cloud.tencent.com/document/product/436/10199
                if (bucketName == null)
                {
                    bucketName = _cosOption.DefaultBucket;
                }
                // Same rule as the sync overloads. With both bucketName and DefaultBucket null,
                // this throws at the call, before any task is created.
                if (!bucketName.EndsWith("-" + _cosOption.AppId))
                {
                    bucketName = bucketName + "-" + _cosOption.AppId;
                }
                // Request building, signing, upload and URL construction all run inside the task.
                // Exceptions from the upload are stored in the task and rethrown when it is
                // awaited.
                return Task.Run(() =>
                {
                    PutObjectRequest request = new PutObjectRequest(bucketName, fileName, fileBytes);

                    //设置请求头信息
                    if (requestHeaders != null && requestHeaders.Any())
                    {
                        foreach (var item in requestHeaders)
                        {
                            request.SetRequestHeader(item.Key, item.Value);
                        }
                    }
                    //设置签名
                    request.SetSign(TimeUtils.GetCurrentTime(COSXML.Utils.TimeUnit.SECONDS), _cosOption.SignDurationSecond);

                    if (progressCallback != null)
                    {
                        //设置进度回调
                        request.SetCosProgressCallback(progressCallback);
                    }
                    PutObjectResult result = _cosXml.PutObject(request);
                    var uploadedUrl = GetFileUrl(bucketName, fileName);
                    // The tuple becomes the task result once PutObject has returned, so awaiting
                    // the task waits for the whole upload.
                    return (result, uploadedUrl);
                });
            }
            catch (CosClientException clientEx)
            {
                //CLIENT的异常
                //request exception, client exception  
                throw clientEx;
            }
            catch (CosServerException serverEx)
            {
                //服务端异常 
                // request exception, server exception  
                throw serverEx;
            }
        }

        /// <summary>
        /// 上传文件(指定文件名)本地地址
        /// </summary>
        /// <param name="fileName">指定文件名 </param>
        /// <param name="fileSrc">文件本地地址</param>
        /// <param name="progressCallback">进度回调函数</param>
        /// <param name="bucketName">请注意只传入开发者名字作为参数，Tx的extension后缀不用填写,因为腾讯存在文件夹概念，结尾的"/"会被识别为文件夹</param>
        /// <param name="requestHeaders">可设置请求头信息</param>
        public Task<(PutObjectResult reslut, string fileUrl)> UploadFileAsync(string fileName, string fileSrc,
            OnProgressCallback progressCallback = null, string bucketName = null, Dictionary<string, string> requestHeaders = null)
        {
            try
            {
                //文件夹必须 以"/"结尾
                //这是简单上传文件方式:putObject，复杂些见 https://cloud.tencent.com/document/product/436/10199
                if (bucketName == null)
                {
                    bucketName = _cosOption.DefaultBucket;
                }
                if (!bucketName.EndsWith("-" + _cosOption.AppId))
                {
                    bucketName = bucketName + "-" + _cosOption.AppId;
                }
                // The same as the byte version, except that the request reads fileSrc on the pool
                // thread when the task runs.
                return Task.Run(() =>
                {
                    PutObjectRequest request = new PutObjectRequest(bucketName, fileName, fileSrc);

                    //设置请求头信息
                    if (requestHeaders != null && requestHeaders.Any())
                    {
                        foreach (var item in requestHeaders)
                        {
                            request.SetRequestHeader(item.Key, item.Value);
                        }
                    }

                    //设置签名
                    request.SetSign(TimeUtils.GetCurrentTime(COSXML.Utils.TimeUnit.SECONDS), _cosOption.SignDurationSecond);

                    if (progressCallback != null)
                    {
                        //设置进度回调
                        request.SetCosProgressCallback(progressCallback);
                    }
                    PutObjectResult result = _cosXml.PutObject(request);
                    var uploadedUrl = GetFileUrl(bucketName, fileName);
                    return (result, uploadedUrl);
                });
            }
            catch (CosClientException clientEx)
            {
                //CLIENT的异常
                //request exception, client exception  
                throw clientEx;
            }
            catch (CosServerException serverEx)
            {
                //服务端异常 
                // request exception, server exception  
                throw serverEx;
            }
        }

        /// <summary>
        /// 获取目录列表
        /// </summary>
        /// <param name="prefix">目录前缀</param>
        /// <param name="bucketName">请注意只传入开发者名字作为参数，Tx的extension后缀不用填写,因为腾讯存在文件夹概念，结尾的"/"会被识别为文件夹</param>
        public Task<GetBucketResult> GetFileListAsync(string prefix = null, string bucketName = null)
        {
            try
            {
                if (bucketName == null)
                {
                    bucketName = _cosOption.DefaultBucket;
                }
                if (!bucketName.EndsWith("-" + _cosOption.AppId))
                {
                    bucketName = bucketName + "-" + _cosOption.AppId;
                }

                // The prefix is captured as passed. A blank prefix means no filter, as in
                // GetFileList.
                return Task.Run(() =>
                {
                    GetBucketRequest request = new GetBucketRequest(bucketName);
                    //设置签名
                    request.SetSign(TimeUtils.GetCurrentTime(COSXML.Utils.TimeUnit.SECONDS), _cosOption.SignDurationSecond);

                    //设置前缀
                    if (!string.IsNullOrWhiteSpace(prefix))
                    {
                        request.SetPrefix(prefix);
                    }

                    // As in GetFileList, one call is made and its result is the task result.
                    GetBucketResult result = _cosXml.GetBucket(request);
                    return result;
                });
            }
            catch (CosClientException clientEx)
            {
                //CLIENT的异常
                //request exception, client exception  
                throw clientEx;
            }
            catch (CosServerException serverEx)
            {
                //服务端异常 
                // request exception, server exception  
                throw serverEx;
            }
        }

        /// <summary>
        /// 下载文件
        /// </summary>
        /// <param name="saveDir">文件保存的文件夹</param>
        /// <param name="saveFileName">文件保存的名字</param>
        /// <param name="progressCallback">进度回调函数</param>
        /// <param name="bucketName">请注意只传入开发者名字作为参数，Tx的extension后缀不用填写,因为腾讯存在文件夹概念，结尾的"/"会被识别为文件夹</param>
        public Task<GetObjectResult> DownloadFileObjectAsync(string fileName, string saveDir, string saveFileName,
            OnProgressCallback progressCallback = null, string bucketName = null)
        {
            try
            {
                if (bucketName == null)
                {
                    bucketName = _cosOption.DefaultBucket;
                }
                if (!bucketName.EndsWith("-" + _cosOption.AppId))
                {
                    bucketName = bucketName + "-" + _cosOption.AppId;
                }

                // The local file is written on the pool thread. Callers must await the task before
                // opening saveDir/saveFileName.
                return Task.Run(() =>
                {
                    GetObjectRequest request = new GetObjectRequest(bucketName, fileName, saveDir, saveFileName);
                    //设置签名
                    request.SetSign(TimeUtils.GetCurrentTime(COSXML.Utils.TimeUnit.SECONDS), _cosOption.SignDurationSecond);
                    if (progressCallback != null)
                    {
                        //获取下载进度
                        request.SetCosProgressCallback(progressCallback);
                    }
                    GetObjectResult result = _cosXml.GetObject(request);
                    return result;
                });
            }
            catch (CosClientException clientEx)
            {
                //CLIENT的异常
                //request exception, client exception  
                throw clientEx;
            }
            catch (CosServerException serverEx)
            {
                //服务端异常 
                // request exception, server exception  
                throw serverEx;
            }
        }

        /// <summary>
        /// 删除文件
        /// </summary>
        /// <param name="fileName">文件名字,如果删除文件夹的话，只能一起删除文件夹下的所有文件</param>
        /// <param name="bucketName">请注意只传入开发者名字作为参数，Tx的extension后缀不用填写,因为腾讯存在文件夹概念，结尾的"/"会被识别为文件夹</param>
        public Task<DeleteObjectResult> DeleteFileAsync(string fileName, string bucketName = null)
        {
            try
            {
                if (bucketName == null)
                {
                    bucketName = _cosOption.DefaultBucket;
                }
                if (!bucketName.EndsWith("-" + _cosOption.AppId))
                {
                    bucketName = bucketName + "-" + _cosOption.AppId;
                }
                // The bucket name is normalized before the task starts. The delete request is
                // built, signed and sent inside it.
                return Task.Run(() =>
                {
                    DeleteObjectRequest request = new DeleteObjectRequest(bucketName, fileName);
                    //设置签名SetSign
                    request.SetSign(TimeUtils.GetCurrentTime(COSXML.Utils.TimeUnit.SECONDS), _cosOption.SignDurationSecond);
                    return _cosXml.DeleteObject(request);
                });
            }
            catch (CosClientException clientEx)
            {
                //CLIENT的异常
                //request exception, client exception  
                throw clientEx;
            }
            catch (CosServerException serverEx)
            {
                //服务端异常 
                // request exception, server exception  
                throw serverEx;
            }
        }
    }
}
