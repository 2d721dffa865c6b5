/*
 * Tests TencentCosManager with a fresh bucket per test, so tests never share objects. A bucket can
 * be given by its short name or by the full form "<name>-<AppId>", or left out to use
 * DefaultBucket; the tests expect all three forms to reach the same bucket. Both the synchronous
 * and the async methods are covered. Separate tests cover CustomQCloudCredentialProvider on its
 * own: reuse and renewal of credentials, and its refusal of a null SecretId.
 */
using COSXML.CosException;
using DORVILIO.UTILS.TencentCos;
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Xunit;

namespace DORVILIO.UTILS.Tests
{
    public class TencentCosTests
    {
        private const string AppId = "1250000000";

        /// <summary>
        /// A manager on a bucket of its own, which its constructor has made.
        /// </summary>
        private static TencentCosManager Started(out string bucket)
        {
            // Format "N" gives 32 hex digits with no hyphens; the first 8 after "t" make a
            // 9-character lowercase name such as "t3f9a0c1b".
            bucket = "t" + Guid.NewGuid().ToString("N").Substring(0, 8);
            return new TencentCosManager(new TencentCosOption { AppId = AppId, SecretId = "id", SecretKey = "key", DefaultBucket = bucket });
        }

        private static string TempDir()
        {
            // Each call makes a new directory under the temp path, so downloads from different
            // tests never collide; nothing deletes it.
            return Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
        }

        [Fact]
        public void DefaultBucketTakesUploadListDownloadAndDelete()
        {
            var manager = Started(out var bucket);
            var content = new byte[] { 1, 2, 3, 4, 5 };
            long reported = 0;
            var dir = TempDir();

            // The callback keeps the latest completed count, which must reach 5 for the 5-byte
            // upload; the returned URL must match GetFileUrl on the full name "<bucket>-<AppId>".
            var (result, fileUrl) = manager.UploadFile("docs/a.bin", content, (completed, total) => reported = completed);
            // Listing with the prefix "docs/" must return exactly one object, or Single throws.
            var listed = manager.GetFileList("docs/").objects.Single();
            manager.DownloadFileObject("docs/a.bin", dir, "copy.bin");
            manager.DeleteFile("docs/a.bin");

            Assert.NotNull(result);
            Assert.Equal(manager.GetFileUrl(bucket + "-" + AppId, "docs/a.bin"), fileUrl);
            Assert.Equal(5, reported);
            Assert.Equal(("docs/a.bin", 5L), (listed.key, listed.size));
            Assert.Equal(content, File.ReadAllBytes(Path.Combine(dir, "copy.bin")));
            // After the delete, a listing with no prefix must be empty, so the bucket held only
            // the one upload.
            Assert.Empty(manager.GetFileList().objects);
        }

        [Fact]
        public async Task ShortAndFullNamesReachOneBucketThroughFileAndAsyncForms()
        {
            var manager = Started(out var bucket);
            var dir = TempDir();
            var source = Path.Combine(dir, "src.txt");
            File.WriteAllText(source, "hello");

            // The full name, the short name and the default bucket are used in turn, and all three
            // uploads must land in one bucket.
            manager.UploadFile("one.txt", source, bucketName: bucket + "-" + AppId);
            await manager.UploadFileAsync("two.txt", new byte[] { 7 }, bucketName: bucket);
            await manager.UploadFileAsync("three.txt", source);
            var keys = (await manager.GetFileListAsync(bucketName: bucket + "-" + AppId)).objects.Select(x => x.key);
            await manager.DownloadFileObjectAsync("one.txt", dir, "back.txt");
            await manager.DeleteFileAsync("two.txt", bucket);

            // The keys come back in alphabetical order, so "three.txt" lies between "one.txt" and
            // "two.txt".
            Assert.Equal(new[] { "one.txt", "three.txt", "two.txt" }, keys);
            Assert.Equal("hello", File.ReadAllText(Path.Combine(dir, "back.txt")));
            Assert.Equal(new[] { "one.txt", "three.txt" }, manager.GetFileList(bucketName: bucket).objects.Select(x => x.key));
        }

        [Fact]
        public async Task CreatingAnExistingBucketIsRefused()
        {
            var manager = Started(out var bucket);

            // The constructor already made this bucket, so creating it again throws
            // CosServerException, whether the short or the full name is used.
            Assert.Throws<CosServerException>(() => manager.CreateBucket(bucket));
            await Assert.ThrowsAsync<CosServerException>(() => manager.CreateBucketAsync(bucket + "-" + AppId));
        }

        [Fact]
        public void ProviderRefusesNullSecretIdAndRenewsPassedWindow()
        {
            // With a window of 600 the credentials stay current and are reused; with 0 the window
            // has already passed, so each call renews them.
            var provider = new CustomQCloudCredentialProvider("id", "key", 600);
            var passed = new CustomQCloudCredentialProvider("id", "key", 0);
            var first = passed.GetQCloudCredentials();

            Assert.False(provider.IsNeedUpdateNow());
            Assert.Same(provider.GetQCloudCredentials(), provider.GetQCloudCredentials());
            Assert.True(passed.IsNeedUpdateNow());
            Assert.NotSame(first, passed.GetQCloudCredentials());

            // SecretId is checked when credentials are requested, not only at construction, so
            // clearing it later makes the next call throw.
            provider.SecretId = null;
            Assert.Throws<CosClientException>(() => provider.GetQCloudCredentials());
        }

        [Fact]
        public void ManagerWithoutSecretIdThrowsFromItsConstructor()
        {
            // Leaving SecretId unset makes the constructor itself throw CosClientException.
            Assert.Throws<CosClientException>(() => new TencentCosManager(new TencentCosOption { AppId = AppId, SecretKey = "key", DefaultBucket = "nokey" }));
        }
    }
}
