/*
 * Tests how UeditorService reads ueditor.json from the directory given as BaseUrl. SetOption sets
 * shared static state, so each test calls it first with its own temp directory. The tests check
 * caching, JSONP-style wrapping of the text, rejection of a bad callback name, and empty text for
 * a missing file.
 */
using DORVILIO.UTILS.Ueditor;
using System;
using System.IO;
using System.Threading.Tasks;
using Xunit;

namespace DORVILIO.UTILS.Tests
{
    public class UeditorServiceTests
    {
        private static string ConfigDir(string json)
        {
            var dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
            // A null argument leaves the directory with no ueditor.json, for the missing-file
            // case.
            if (json != null)
            {
                File.WriteAllText(Path.Combine(dir, "ueditor.json"), json);
            }
            return dir;
        }

        [Fact]
        public async Task ConfigurationIsReadCachedAndWrapped()
        {
            var dir = ConfigDir("{\"imageUrl\":\"/up\"}");
            UeditorService.SetOption(new UeditorOption { BaseUrl = dir });

            var first = UeditorService.GetUeditorConfiguration();
            File.WriteAllText(Path.Combine(dir, "ueditor.json"), "{\"imageUrl\":\"/changed\"}");

            // The space after the colon shows that the JSON is written out again in indented form
            // rather than returned as read.
            Assert.Contains("\"imageUrl\": \"/up\"", first);
            // The file was changed after the first read, yet the text still holds "/up", so the
            // first result is cached.
            Assert.Equal(first, UeditorService.GetUeditorConfiguration());
            // A callback wraps the cached text as "app.cb(" + json + ")"; a dotted name is
            // accepted.
            Assert.Equal("app.cb(" + first + ")", UeditorService.GetUeditorConfiguration("app.cb"));
            Assert.Equal("app.cb(" + first + ")", await UeditorService.GetUeditorConfigurationAsync("app.cb"));
        }

        [Fact]
        public void CallbackOutsideIdentifierPathsIsRefused()
        {
            UeditorService.SetOption(new UeditorOption { BaseUrl = ConfigDir("{}") });

            // "alert(1)//" is not a dotted identifier, so it is refused with ArgumentException.
            Assert.Throws<ArgumentException>(() => UeditorService.GetUeditorConfiguration("alert(1)//"));
        }

        [Fact]
        public async Task MissingFileGivesEmptyText()
        {
            UeditorService.SetOption(new UeditorOption { BaseUrl = ConfigDir(null) });

            // With no file, both forms return an empty string instead of throwing.
            Assert.Equal(string.Empty, UeditorService.GetUeditorConfiguration());
            Assert.Equal(string.Empty, await UeditorService.GetUeditorConfigurationAsync());
        }
    }
}
