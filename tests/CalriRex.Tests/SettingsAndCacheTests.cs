/*
 * Checks the app's settings service and its two caches against the launched app and the backend
 * data. The settings test reads values that the Android settings derive from the manifest and from
 * the server's Version entry. The cache test compares an in-memory cache with a file-backed one,
 * including many concurrent puts and a storage that throws on every read and write.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using CalriRex.Data.Services;
using CalriRex.Droid.Core;
using CalriRex.Droid.Core.Services;
using CalriRex.Models;
using CalriRex.Services;
using Xunit;

namespace CalriRex.Tests
{
    public class SettingsAndCacheTests
    {
        public SettingsAndCacheTests()
        {
            Device.Launch();
        }

        [Fact]
        public void OnlyLinksToAnotherHostAreExternal()
        {
            var settings = Resolver.Resolve<IAppSettings>();

            Assert.False(settings.IsLinkExternal("/account/watchlist"));
            Assert.False(settings.IsLinkExternal("https://localhost:8443/auctions"));
            Assert.False(settings.IsLinkExternal("about:blank"));
            Assert.False(settings.IsLinkExternal("data:text/html,hello"));
            Assert.True(settings.IsLinkExternal("http://127.0.0.1/"));
        }

        [Fact]
        public async Task AndroidSettingsComeFromTheManifestAndTheServer()
        {
            var settings = Resolver.Resolve<IAppSettings>();
            Assert.Equal(1, settings.GetCompanyId());
            Assert.Equal(new Version(1, 0, 0), settings.GetApplicationVersion());
            Assert.Equal("CyleDex", settings.GetDisplayName());
            Assert.Equal("com.bridetor.mobile.cyledex/Android/1.0.0", settings.GetUserAgent());
            // The minimum version comes from the server's Version entry.
            Assert.Equal(new Version(0, 9), await settings.GetMinimumApplicationVersion());

            var version = Device.Server.Data["Version"];
            // With Version set to null, a freshly built settings object falls back to 0.0, an
            // empty store url and a valid version. The finally block restores the entry for later
            // tests.
            Device.Server.Data["Version"] = null;
            try
            {
                var withoutVersion = new AndroidAppSettings(Resolver.Resolve<IApplicationService>());
                Assert.Equal(new Version(0, 0), await withoutVersion.GetMinimumApplicationVersion());
                Assert.Equal(string.Empty, await withoutVersion.GetStoreUrl());
                Assert.True(await withoutVersion.IsVersionValid());
            }
            finally
            {
                Device.Server.Data["Version"] = version;
            }
        }

        [Fact]
        public async Task CachesMissUntilPutAndTheOfflineCacheOutlivesItsInstance()
        {
            var json = new JsonService();
            // A fresh GUID key keeps the disk cache from finding an entry left by an earlier run.
            var key = "test://" + Guid.NewGuid();
            var memory = new MemoryCache(json);
            var offline = new OfflineCache(new FileService(), json);

            await Assert.ThrowsAsync<CacheMissException>(() => memory.GetObjectAsync<CompanyModel>(key));
            await Assert.ThrowsAsync<CacheMissException>(() => offline.GetObjectAsync<CompanyModel>(key));
            await memory.PutObjectAsync(key, new CompanyModel { Name = "In memory" });
            await offline.PutObjectAsync(key, new CompanyModel { Name = "On disk" });

            Assert.Equal("In memory", (await memory.GetObjectAsync<CompanyModel>(key)).Name);
            // A second OfflineCache reads what the first wrote, so its data lives outside the
            // instance; a second MemoryCache does not see the first one's entry.
            Assert.Equal("On disk", (await new OfflineCache(new FileService(), json).GetObjectAsync<CompanyModel>(key)).Name);
            await Assert.ThrowsAsync<CacheMissException>(() => new MemoryCache(json).GetObjectAsync<CompanyModel>(key));

            // 20000 concurrent puts under distinct keys, each read back with its own id, check
            // that concurrent writes lose no entry.
            await Task.WhenAll(Enumerable.Range(0, 20000).Select(i => memory.PutObjectAsync(key + i, new CompanyModel { Id = i })));
            foreach (var i in Enumerable.Range(0, 20000))
            {
                Assert.Equal(i, (await memory.GetObjectAsync<CompanyModel>(key + i)).Id);
            }

            var broken = new OfflineCache(new BrokenDisk(), json);
            // The caches pass the IOException through, and the five-second WaitAsync makes a hang
            // fail the test instead of blocking it.
            await Assert.ThrowsAsync<IOException>(() => broken.GetObjectAsync<CompanyModel>(key)).WaitAsync(TimeSpan.FromSeconds(5));
            await Assert.ThrowsAsync<IOException>(() => broken.PutObjectAsync(key, new CompanyModel())).WaitAsync(TimeSpan.FromSeconds(5));
            // After those failures, the working offline cache must still read its entry within the
            // timeout.
            Assert.Equal("On disk", (await offline.GetObjectAsync<CompanyModel>(key).WaitAsync(TimeSpan.FromSeconds(5))).Name);
        }

        /// <summary>
        /// Storage whose cache file is there but cannot be read or written.
        /// </summary>
        private class BrokenDisk : IFileService
        {
            /// <summary>
            /// Exists answers true, so the tests reach the read and write paths instead of a cache
            /// miss.
            /// </summary>
            public bool Exists(string filename, bool useUserStorage = true) { return true; }
            public Task<bool> ExistsAsync(string filename, bool useUserStorage = true) { return Task.FromResult(true); }
            public Task WriteTextAsync(string filename, string text, bool useUserStorage = true) { throw new IOException(filename); }
            public string ReadText(string filename, bool useUserStorage = true) { throw new IOException(filename); }
            public Task<string> ReadTextAsync(string filename, bool useUserStorage = true) { throw new IOException(filename); }
            public Stream OpenReadFileStream(string filename, bool useUserStorage = true) { throw new IOException(filename); }
        }
    }
}
