/*
 * Contract for registering versioned bridge loaders, loading one by version, and routing URLs to
 * it.
 */
using CalriRex.Bridge.Core.Services;
namespace CalriRex.BridgeLoader
{
    public interface IBridgeFactory
    {
        bool ShouldHandleRequest(string url);
        void RegisterBridgeLoader(IBridgeLoader bridgeLoader);
        CreateBridgeResult Create(string version);
        void OnPageStarted(string url);
    }
}
