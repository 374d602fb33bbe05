/*
 * V1 loader that reports interface version 1.0 and accepts only URLs whose scheme matches the
 * bridge's protocol.
 */
using CalriRex.Bridge.Core.Models;
using CalriRex.Bridge.Core.Services;
using CalriRex.Data;
using CalriRex.Data.Services;
using System;


namespace CalriRex.Bridge.V1
{
    public class BridgeLoader
    : BridgeLoaderBase
    {
        private IMessagingService _messagingService;

        public override Version InterfaceVersion => new Version("1.0");

        public BridgeLoader(IResolverFactory resolverFactory, IMessagingService messagingService)
            : base(resolverFactory)
        {
            _messagingService = messagingService;
        }

        public override bool ShouldHandleRequest(string url)
        {
            // Resolves the bridge on each call, so Load must have installed the resolver first;
            // new Uri throws UriFormatException for a malformed url.
            var protocol = BridgeResolver.Resolve<INativeWebBridge>().Protocol;

            var uri = new Uri(url);

            if (uri.Scheme == protocol)
            {
                return true;
            }

            return false;
        }
    }
}
