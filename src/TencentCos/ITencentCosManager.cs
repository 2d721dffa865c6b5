using COSXML;
using COSXML.Callback;
using COSXML.Model.Bucket;
using COSXML.Model.Object;
using COSXML.Model.Tag.ListAllMyBuckets;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace DORVILIO.UTILS.TencentCos
{
    /// <summary>
    /// Tencent COS wrapper. Almost every operation comes as a synchronous and an async pair, and
    /// the two members of a pair must be kept in step. CosXmlServer exposes the underlying SDK
    /// client for calls this interface lacks. Most methods take fileName first and an optional
    /// bucketName last, but GetFileUrl takes bucketName first, so positional calls must follow that
    /// order. The two UploadFile overloads, and the two UploadFileAsync overloads, differ only in
    /// the second argument: byte[] for content, string for a local path. A bare null there is
    /// ambiguous and will not compile, and a string argument always selects the path overload. The
    /// uploads return a tuple whose element names, reslut and fileUrl, are what callers use to
    /// reach each value. Optional parameter defaults are compiled into each call site, and calls
    /// through this interface use these defaults rather than an implementation's. Changing a
    /// default therefore needs callers to be recompiled, and adding a member breaks every
    /// implementation.
    /// </summary>
    public interface ITencentCosManager
    {
        /// <summary>
        /// CosXmlServer
        /// </summary>
        CosXml CosXmlServer { get; }

        /// <summary>
        /// cos服务
        /// </summary>
        TencentCosOption CosOption { get; }

        /// <summary>
        /// 同步：创建存储桶
        /// </summary>
        /// <param name="bucketName"></param>
        /// <returns></returns>
        PutBucketResult CreateBucket(string bucketName);

        /// <summary>
        /// 异步：创建存储桶
        /// </summary>
        /// <param name="bucketName"></param>
        /// <returns></returns>
        Task<PutBucketResult> CreateBucketAsync(string bucketName);

        /// <summary>
        /// 同步：删除文件
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="bucketName"></param>
        /// <returns></returns>
        DeleteObjectResult DeleteFile(string fileName, string bucketName = null);

        /// <summary>
        /// 异步：删除文件
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="bucketName"></param>
        /// <returns></returns>
        Task<DeleteObjectResult> DeleteFileAsync(string fileName, string bucketName = null);

        /// <summary>
        /// 同步：下载文件
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="saveDir"></param>
        /// <param name="saveFileName"></param>
        /// <param name="progressCallback"></param>
        /// <param name="bucketName"></param>
        /// <returns></returns>
        GetObjectResult DownloadFileObject(string fileName, string saveDir, string saveFileName,
            OnProgressCallback progressCallback = null, string bucketName = null);

        /// <summary>
        /// 异步：下载文件
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="saveDir"></param>
        /// <param name="saveFileName"></param>
        /// <param name="progressCallback"></param>
        /// <param name="bucketName"></param>
        /// <returns></returns>
        Task<GetObjectResult> DownloadFileObjectAsync(string fileName, string saveDir, string saveFileName,
            OnProgressCallback progressCallback = null, string bucketName = null);

        /// <summary>
        /// 同步：获取存储桶
        /// </summary>
        /// <param name="prefix"></param>
        /// <param name="bucketName"></param>
        /// <returns></returns>
        GetBucketResult GetFileList(string prefix = null, string bucketName = null);

        /// <summary>
        /// 异步：获取存储桶
        /// </summary>
        /// <param name="prefix"></param>
        /// <param name="bucketName"></param>
        /// <returns></returns>
        Task<GetBucketResult> GetFileListAsync(string prefix = null, string bucketName = null);

        /// <summary>
        /// 同步：获取所有存储桶
        /// </summary>
        /// <returns></returns>
        List<Bucket> GetAllBuckets();

        /// <summary>
        /// 异步：获取所有存储桶
        /// </summary>
        /// <returns></returns>
        Task<List<Bucket>> GetAllBucketsAsync();

        /// <summary>
        /// 获取默认
        /// </summary>
        /// <returns></returns>
        string GetDefaultBucketUrl();

        /// <summary>
        /// 获取文件链接
        /// </summary>
        /// <param name="bucketName"></param>
        /// <param name="fileName"></param>
        /// <returns></returns>
        string GetFileUrl(string bucketName, string fileName);

        /// <summary>
        /// 同步：上传文件
        /// </summary>
        /// <param name="fileName">传到腾讯云上的文件名</param>
        /// <param name="fileBytes">文件流</param>
        /// <param name="progressCallback">进度回调</param>
        /// <param name="bucketName">存储桶名字</param>
        /// <param name="requestHeaders"></param>
        /// <returns></returns>
        (PutObjectResult reslut, string fileUrl) UploadFile(string fileName, byte[] fileBytes,
            OnProgressCallback progressCallback = null, string bucketName = null, Dictionary<string, string> requestHeaders = null);

        /// <summary>
        /// 同步：上传文件
        /// </summary>
        /// <param name="fileName">传到腾讯云上的文件名</param>
        /// <param name="fileSrc">传到腾讯云上的文件路径</param>
        /// <param name="progressCallback">进度回调</param>
        /// <param name="bucketName">存储桶名字</param>
        /// <param name="requestHeaders"></param>
        /// <returns></returns>
        (PutObjectResult reslut, string fileUrl) UploadFile(string fileName, string fileSrc, OnProgressCallback progressCallback = null,
            string bucketName = null, Dictionary<string, string> requestHeaders = null);

        /// <summary>
        /// 异步：上传文件
        /// </summary>
        /// <param name="fileName">传到腾讯云上的文件名</param>
        /// <param name="fileBytes">文件流</param>
        /// <param name="progressCallback">进度回调</param>
        /// <param name="bucketName">存储桶名字</param>
        /// <param name="requestHeaders"></param>
        /// <returns></returns>
        Task<(PutObjectResult reslut, string fileUrl)> UploadFileAsync(string fileName, byte[] fileBytes,
            OnProgressCallback progressCallback = null, string bucketName = null, Dictionary<string, string> requestHeaders = null);

        /// <summary>
        /// 异步：上传文件
        /// </summary>
        /// <param name="fileName">传到腾讯云上的文件名</param>
        /// <param name="fileSrc">传到腾讯云上的文件路径</param>
        /// <param name="progressCallback">进度回调</param>
        /// <param name="bucketName">存储桶名字</param>
        /// <param name="requestHeaders"></param>
        /// <returns></returns>
        Task<(PutObjectResult reslut, string fileUrl)> UploadFileAsync(string fileName, string fileSrc,
            OnProgressCallback progressCallback = null, string bucketName = null, Dictionary<string, string> requestHeaders = null);
    }
}
