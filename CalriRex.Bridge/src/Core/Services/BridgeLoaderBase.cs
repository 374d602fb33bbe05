/*
 * Base loader that installs a fresh resolver, then builds the bridge, and accepts interface
 * versions sharing its major number.
 */
using CalriRex.Data.Services;
using System;

namespace CalriRex.Bridge.Core.Services
{
    public abstract class BridgeLoaderBase
    : IBridgeLoader
    {
        protected IResolverFactory _resolverFactory;

        public abstract Version InterfaceVersion { get; }

        public BridgeLoaderBase(IResolverFactory resolverFactory)
        {
            _resolverFactory = resolverFactory;
        }

        public bool SupportsInterfaceVersion(Version version)
        {
            // Minor parts are ignored: with InterfaceVersion 1.0, 1.5 is supported and 2.0 is not.
            return version.Major == InterfaceVersion.Major;
        }

        public abstract bool ShouldHandleRequest(string url);

        /// <summary>
        /// Order matters: the bridge constructor resolves modules through BridgeResolver, which
        /// needs the resolver set first.
        /// </summary>
        public virtual void Load()
        {
            // First establish the resolver.
            BridgeResolver.SetResolver(_resolverFactory.Create());

            // instantiate the Native Web Bridge
            BridgeResolver.Resolve<INativeWebBridge>();
        }
    }
}
