/*
 * Keeps the base cache's entries in a JSON file. The dictionary is loaded from the file on the
 * first get or put, every put rewrites the whole file, and one static semaphore shared by all
 * instances serialises these reads and writes.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using CalriRex.Data.Services;
using CalriRex.Models;

namespace CalriRex.Services
{
    public class OfflineCache : MemoryCache
    {
		const string OFFLINE_CACHE_FILENAME = "OfflineCache.json";
        private IFileService _fileService;
		private static SemaphoreSlim fileLock = new SemaphoreSlim (1);

        public OfflineCache(IFileService fileService, IJsonService jsonService) : base(jsonService) {
			_fileService = fileService;
        }

		protected async override Task<string> GetCacheValueAsync(string key) {
			await fileLock.WaitAsync ();

			// The lock is released on every way out, a failed read or a miss included.
			try {
				if (_cacheRepository == null) {
					await ReadOfflineCacheAsync ();
				}

				// A miss throws CacheMissException instead of returning null.
				if (!_cacheRepository.ContainsKey (key)) {
					throw new CacheMissException (string.Format ("Object with key [{0}] not present in cache", key));
				}

				return _cacheRepository [key].Content;
			}
			finally {
				fileLock.Release ();
			}
		}

		protected async override Task PutCacheValueAsync(string key, string request, string type, string value) {
			await fileLock.WaitAsync ();

			try {
				if (_cacheRepository == null) {
					await ReadOfflineCacheAsync ();
				}

				// Overwrites any entry with the same key; entries stored here never expire, since
				// Expires is MaxValue.
				_cacheRepository[key] = new CachedObject
				{
					Request = request,
					LastAccessed = DateTime.Now,
					Expires = DateTime.MaxValue,
					ContentType = type,
					Content = value
				};

				// Each put writes the whole dictionary back to the file while still holding the
				// lock.
				await SaveOfflineCacheAsync ();
			}
			finally {
				fileLock.Release ();
			}
		}

		private async Task ReadOfflineCacheAsync() {
			bool exists = await _fileService.ExistsAsync(OFFLINE_CACHE_FILENAME, true);

			// A missing file starts an empty cache.
			if (!exists) {
				_cacheRepository = new Dictionary<string, CachedObject> ();
				return;
			}

			Resolver.Resolve<ILoggingService>().Debug ("Reading offline cache...");
			string jsonContent = await _fileService.ReadTextAsync (OFFLINE_CACHE_FILENAME, true);
			Resolver.Resolve<ILoggingService>().Debug ("Offline cache read");

			// Unreadable JSON is treated like a missing file: the exception is swallowed and the
			// null check below supplies an empty dictionary.
			try {
				_cacheRepository = _jsonService.DeserializeObject<Dictionary<string, CachedObject>> (jsonContent);
			}
			catch (Exception) {
			}

			if (_cacheRepository == null) {
				_cacheRepository = new Dictionary<string, CachedObject> ();
			}
		}

		private async Task SaveOfflineCacheAsync() {
			// Nothing is written while the dictionary is unloaded or empty.
			if (_cacheRepository == null || _cacheRepository.Keys.Count == 0) {
				return;
			}

			string jsonContent = _jsonService.SerializeObject (_cacheRepository);
			Resolver.Resolve<ILoggingService>().Debug ("Saving offline cache...");
			await _fileService.WriteTextAsync (OFFLINE_CACHE_FILENAME, jsonContent, true);
			Resolver.Resolve<ILoggingService>().Debug ("Offline cache saved");
		}
    }
}
