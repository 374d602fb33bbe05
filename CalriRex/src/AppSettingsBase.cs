/*
 * Shares settings logic across platforms, while subclasses supply the launch URL, versions,
 * company, menu and device values. The base caches the launch URL and the repository's version
 * info. From these it derives external-link checks, the server version and whether the installed
 * version meets the minimum. The repository is resolved on first use and reused after that.
 */
using System;
using System.Threading.Tasks;
using CalriRex.Data.Services;
using CalriRex.Models;
using CalriRex.Services;

namespace CalriRex
{
    public abstract class AppSettingsBase : IAppSettings
    {
        IRepository _repository;
        protected IRepository Repository
        {
            get
            {
                // The repository is resolved on first access rather than in the constructor, and
                // the same instance is returned on every later access.
                if (_repository == null)
                    _repository = Resolver.Resolve<IRepository>();
                return _repository;
            }
        }

        string _launchUrl;
        VersionModel _versionCache;

        protected abstract string LaunchUrl { get; }
        protected abstract string ApplicationPackageName { get; }

        public abstract int GetCompanyId();
        public abstract Task<CompanyModel> GetCompanyAsync();
        public abstract Task<MenuModel> GetDefaultMenuAsync();

        public abstract string GetDeviceName();

        public abstract string GetDisplayName();

        public abstract string GetUserAgent();

        /// <returns>The application version.</returns>
        public abstract Version GetApplicationVersion();

        public abstract Task<Version> GetMinimumApplicationVersion();

        public abstract Task<string> GetStoreUrl();

        /// <summary>
        /// Whether remote logging is enabled or not.
        /// </summary>
        /// <returns><c>true</c>, if remote logging enabled was ised, <c>false</c> otherwise.</returns>
        public abstract bool IsRemoteLoggingEnabled();

        public string GetLaunchUrl()
        {
            // A null or whitespace value is not cached, so LaunchUrl is read again on every call
            // until it yields text.
            if (String.IsNullOrWhiteSpace(_launchUrl))
                _launchUrl = LaunchUrl;
            return _launchUrl;
        }

        /// <returns><c>true</c>, if link external was ised, <c>false</c> otherwise.</returns>
        /// <param name="url">URL.</param>
        public bool IsLinkExternal(string url)
        {
            Uri launchUri;
            // If the launch URL isn't absolute, there is no host to compare against, so every link
            // counts as internal.
            if (!Uri.TryCreate(GetLaunchUrl(), UriKind.Absolute, out launchUri))
                return false;

            Uri linkUri;
            if (!Uri.TryCreate(url, UriKind.RelativeOrAbsolute, out linkUri))
                return false;

            // Relative URLs carry no host of their own and are treated as internal.
            if (!linkUri.IsAbsoluteUri)
                return false;

            if (linkUri.AbsoluteUri == "about:blank")
                return false;

            if (linkUri.AbsoluteUri.StartsWith("data:text", StringComparison.OrdinalIgnoreCase))
                return false;

            // Only hosts are compared, so scheme and port differences are ignored. A link on
            // another subdomain of the launch host counts as external.
            return linkUri.Host != launchUri.Host;
        }

        /// <summary>
        /// Gets the server get application version.
        /// </summary>
        /// <returns>The server get application version.</returns>
        public async Task<Version> GetServerVersion()
        {
            var info = await GetVersionInfo();
            // With no version info, the result is 0.0, which is lower than any real version.
            if (info == null)
                return new Version(0, 0);
            
            // info.Server is parsed as a dotted version string such as "2.4.1".
            return new Version(info.Server);
        }

        public async Task<bool> IsVersionValid()
        {
            var current = GetApplicationVersion();
            var valid = await GetMinimumApplicationVersion();

            // Components are compared numerically, so 1.10 ≥ 1.9. Undefined components count as
            // lower than zero, so version 1.2 fails a 1.2.0 minimum.
            return current >= valid;
        }

        /// <summary>
        /// Gets the version info.
        /// </summary>
        /// <returns>The version info.</returns>
        protected async Task<VersionModel> GetVersionInfo()
        {
            if (_versionCache != null)
                return _versionCache;

            // If the repository returns null, nothing is cached, and the next call asks it again.
            _versionCache = await Repository.GetVersionInfoAsync();
            return _versionCache;
        }
    }
}
