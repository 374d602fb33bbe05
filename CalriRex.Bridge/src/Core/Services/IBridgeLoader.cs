using CalriRex.Data.Services;
using System;

namespace CalriRex.Bridge.Core.Services
{
    /// <summary>
    /// One loader per interface version. The host picks a loader by version, filters URLs with
    /// ShouldHandleRequest and calls Load once.
    /// </summary>
    public interface IBridgeLoader
    {
        /// <summary>
        /// Gets the version of the Bridge Interface
        /// </summary>
        Version InterfaceVersion { get; }

        /// <summary>
        /// Determines whether this bridge loader supports the interface version
        /// </summary>
        /// <param name="version"></param>
        /// <returns></returns>
        bool SupportsInterfaceVersion(Version version);

        /// <summary>
        /// Filter function as to whether the request should be passed onto the Bridge
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        bool ShouldHandleRequest(string url);

        /// <summary>
        /// Builds the application for the Bridge Interface
        /// </summary>
        void Load();
    }
}
