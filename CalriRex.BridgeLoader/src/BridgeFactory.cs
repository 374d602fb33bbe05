/*
 * Keeps an ordered list of bridge loaders and tracks one current loader. Create parses a version
 * string, picks the first registered loader that supports it, and calls Load only when that loader
 * differs from the current one. ShouldHandleRequest delegates to the current loader, so it returns
 * false until a Create call has succeeded.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using CalriRex.Bridge.Core.Services;

namespace CalriRex.BridgeLoader
{
    public class BridgeFactory : IBridgeFactory
    {
        private List<IBridgeLoader> _bridgeLoaderRegistry;
        private IBridgeLoader CurrentBridgeLoader { get; set; }

        public bool ShouldHandleRequest(string url)
        {
            if (CurrentBridgeLoader == null) return false;
            return CurrentBridgeLoader.ShouldHandleRequest(url);
        }

        public BridgeFactory()
        {
            _bridgeLoaderRegistry = new List<IBridgeLoader>();
        }

        public void RegisterBridgeLoader(IBridgeLoader bridgeLoader)
        {
            _bridgeLoaderRegistry.Add(bridgeLoader);
        }

        /// <summary>
        /// Selects a bridge loader compatible with the requested version and loads it if it is not already current.
        /// </summary>
        public CreateBridgeResult Create(string version)
        {
            Version interfaceVersion;
            // Version.TryParse needs at least major.minor: "1" fails and "1.2" parses, so a bare
            // major number gives the invalid-version result.
            if(!Version.TryParse(version, out interfaceVersion))
            {
                var errorText = $"Invalid bridge version: {version}";
                return new CreateBridgeResult { Success = false, ErrorText = errorText };
            }

            var bridgeLoader = GetCompatibleBridgeLoader(interfaceVersion);
            if (bridgeLoader == null)
            {
                var errorText = "Application is out of date. Please update to the latest version.";
                return new CreateBridgeResult { Success = false, ErrorText = errorText };
            }

            // This is a reference comparison. If one loader supports both "1.0" and "1.1", calling
            // Create with each runs Load only once.
            if (CurrentBridgeLoader != bridgeLoader)
            {
                CurrentBridgeLoader = bridgeLoader;
                CurrentBridgeLoader.Load();
            }

            return new CreateBridgeResult { Success = true };
        }

        public void OnPageStarted(string url)
        {
        }

        private IBridgeLoader GetCompatibleBridgeLoader(Version interfaceVersion)
        {
            // The first match wins, so overlapping loaders resolve by registration order.
            foreach(var bridgeLoader in _bridgeLoaderRegistry)
            {
                if (bridgeLoader.SupportsInterfaceVersion(interfaceVersion))
                    return bridgeLoader;
            }

            return null;
        }
    }
}
