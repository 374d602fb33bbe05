/*
 * Keeps serialized objects in a process-local dictionary keyed by a hash of the request string.
 * PutObjectAsync serializes the model to JSON and stores it under that key, and GetObjectAsync
 * hashes the same request, fetches the stored JSON and deserializes it. The dictionary is created
 * on the first write and entries are given no expiry. A read before any write, or a read of a
 * request that was never stored, surfaces CacheMissException through the returned task.
 */
using CalriRex.Data.Services;
using CalriRex.Services;
using CalriRex.Messages;
using CalriRex.Models;
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;
using PCLCrypto;

namespace CalriRex.Services
{
  public class MemoryCache : IObjectCache
  {
    protected IJsonService _jsonService;
    protected Dictionary<string, CachedObject> _cacheRepository;
    protected IHashAlgorithmProvider _hashFunction;
    private readonly object _cacheLock = new object();

    protected IHashAlgorithmProvider HashFunction
    {
      get
      {
        // The MD5 provider is opened on first use and reused for later keys.
        if (_hashFunction == null)
        {
          _hashFunction = PCLCrypto.WinRTCrypto.HashAlgorithmProvider.OpenAlgorithm(HashAlgorithm.Md5);
        }

        return _hashFunction;
      }
    }

    public MemoryCache(IJsonService jsonService)
    {
      _jsonService = jsonService;
    }

    public async Task<TModel> GetObjectAsync<TModel>(string request) where TModel : class
    {
      string key = GetCacheKey(request);
      string data = await GetCacheValueAsync(key);

      return _jsonService.DeserializeObject<TModel>(data);
    }

    public async Task PutObjectAsync<TModel>(string request, TModel model) where TModel : class
    {
      string key = GetCacheKey(request);
      string data = _jsonService.SerializeObject(model);

      await PutCacheValueAsync(key, request, "application/json", data);
    }

    protected virtual Task<string> GetCacheValueAsync(string key)
    {
      lock (_cacheLock)
      {
        // The dictionary stays null until the first put, so both cases count as a miss.
        if (_cacheRepository == null || !_cacheRepository.ContainsKey(key))
        {
          throw new CacheMissException(String.Format("Object with key [{0}] not present in cache", key));
        }

        return Task.FromResult(_cacheRepository[key].Content);
      }
    }

    protected virtual async Task PutCacheValueAsync(string key, string request, string type, string value)
    {
      // The dictionary is written on a pool thread while reads run on the caller's thread, so
      // both take the lock.
      await Task.Run(() => {
        lock (_cacheLock)
        {
          if (_cacheRepository == null)
          {
            _cacheRepository = new Dictionary<string, CachedObject>();
          }

          _cacheRepository[key] = new CachedObject()
          {
            Request = request,
            LastAccessed = DateTime.Now,
            Expires = DateTime.MaxValue,
            ContentType = type,
            Content = value
          };
        }
      });
    }

    /// <summary>
    /// Joins the parts with '+' and returns the Base64 of their MD5 digest. For example, "a" and
    /// "b" hash the string "a+b". Because the digest is 16 bytes, any input yields a 24-character
    /// key.
    /// </summary>
    protected virtual string GetCacheKey(params string[] args)
    {
      string key = String.Empty;

      for (int i = 0; i < args.Length; i++) {
        if (i > 0) {
          key += "+";
        }
        key += args[i];
      }

      return Convert.ToBase64String(HashFunction.HashData(Encoding.UTF8.GetBytes(key)));
    }
  }
}
