/*
 * Fetches app data from the server through the REST client and falls back to cached or built-in
 * data when a request fails. Successful results are stored in an offline cache keyed by the
 * request URI, and the menu is also held in a memory cache under a fixed key. When a version or
 * company request fails, the messaging service is asked to show a network error dialog before the
 * fallback is tried. Every request targets the base address worked out once in the constructor
 * from the launch URL.
 */
namespace CalriRex.Services
{
    using System;
    using System.Linq;
    using System.Threading.Tasks;

    using CalriRex.Data.Services;
    using CalriRex.Models;
    using CalriRex.Models.Queries;
    using CalriRex.Messages;

    public class Repository : IRepository
    {
        #region Fields

        private IMessagingService _messagingService;
        private IAppSettings _appSettings;
        private IRestClient _restClient;
        private IObjectCache _offlineCache;
        private IObjectCache _memoryCache;
        private string _restBaseAddress;
        #endregion

        #region Constructors

        public Repository(IMessagingService messagingService, IAppSettings appSettings, IRestClient restClient, IObjectCache offlineCache, IObjectCache memoryCache)
        {
            _messagingService = messagingService;
            _appSettings = appSettings;
            _restClient = restClient;
            _offlineCache = offlineCache;
            _memoryCache = memoryCache;
            // Computed once, so later changes to the launch URL are not seen by this instance.
            _restBaseAddress = GetBaseAddress(appSettings);
        }
        #endregion

        #region Private Methods

        private static string GetBaseAddress(IAppSettings appSettings)
        {
            Uri uri = new Uri(appSettings.GetLaunchUrl());
            UriBuilder builder = new UriBuilder();
            builder.Scheme = uri.Scheme;
            builder.Host = uri.Host;
            return builder.Uri.ToString();
        }
        #endregion

        #region IRepository Implementation

        /// <summary>
        /// Get version info from the server
        /// </summary>
        public async Task<VersionModel> GetVersionInfoAsync()
        {
            VersionModel version = null;
            HttpQueryResponse<VersionModel> response = await _restClient.Get<VersionModel>(new VersionHttpQuery() { BaseAddress = _restBaseAddress });
            if (response.Success)
            {
                version = response.Result;

                // Cache it for offline mode
                Task.Run(() => _offlineCache.PutObjectAsync<VersionModel>(response.Request.ToString(), version));
            } 
            else 
            {
                _messagingService.Send<ShowNetworkErrorDialogMessage>(new ShowNetworkErrorDialogMessage() { Message = "Please verify your internet connection. You will have limited functionality in offline mode."});

                try
                {
                    // Attempt to retrieve cached versions
                    version = await _offlineCache.GetObjectAsync<VersionModel>(response.Request.ToString());
                }
                catch (CacheMissException)
                {
                    // Do nothing, allow app to load with no version
                }
            }
            return version;
        }

        /// <summary>
        /// Get Company Info from the server
        /// </summary>
        public async Task<CompanyModel> GetCompanyAsync(int companyId)
        {
            CompanyModel company = null;
            HttpQueryResponse<CompanyModel> response = await _restClient.Get<CompanyModel>(new CompanyInfoQuery() { BaseAddress = _restBaseAddress, CompanyId = companyId });
            if (response.Success)
            {
                company = response.Result;

                // Cache it for offline mode
                Task.Run(() => _offlineCache.PutObjectAsync<CompanyModel>(response.Request.ToString(), company));
            }
            else
            {
                _messagingService.Send<ShowNetworkErrorDialogMessage>(new ShowNetworkErrorDialogMessage() { Message = "Please verify your internet connection. You will have limited functionality in offline mode."});

                // Falls back first to the company cached under this companyId's request URI, then
                // to the company from app settings.
                try
                {
                    // Attempt to retrieve cached version
                    company = await _offlineCache.GetObjectAsync<CompanyModel>(response.Request.ToString());
                }
                catch (CacheMissException)
                {
                    // If cannot find cached company fail back to the default company
                    company = await _appSettings.GetCompanyAsync();
                }
            }
            return company;
        }

        public async Task<HttpResultModel> PostMuteNotificationsAsync(string deviceId, int duration)
        {
            HttpQueryResponse<HttpResultModel> response = await _restClient.Post<MuteNotificationModel, HttpResultModel>(new MuteNotificationPost() { BaseAddress = _restBaseAddress, Model = new MuteNotificationModel() { DeviceID = deviceId, Duration = duration } });
            // A failure throws RepositoryException carrying the response's error text instead of
            // returning a failed result, so callers must catch it.
            if (!response.Success)
            {
                throw new RepositoryException(response.ErrorText);
            }

            return response.Result;
        }

        public async Task<MenuModel> GetMenuItemsAsync()
        {
            MenuModel menu;

            // Always use mem cache if available
            try
            {
                // Served from memory without a network call whenever the fixed key is present.
                menu = await _memoryCache.GetObjectAsync<MenuModel>("mem://MainMenu");
                return menu;
            } 
            catch (CacheMissException)
            {
                // do nothing... continue
            }

            HttpQueryResponse<MenuModel> response = await _restClient.Get<MenuModel>(new MenuItemsQuery() { BaseAddress = _restBaseAddress });
            if (response.Success)
            {
                // Both cache writes are awaited before returning, unlike in the version and
                // company methods.
                menu = response.Result;

                // Cache the menu in memory cache
                await _memoryCache.PutObjectAsync<MenuModel>("mem://MainMenu", menu);

                // Cache it for offline mode
                await _offlineCache.PutObjectAsync<MenuModel>(response.Request.ToString(), menu);

                return menu;
            }
            // Menus from the offline cache or the defaults are not written to the memory cache, so
            // the next call tries the network again. No error dialog is sent on this path.
            try
            {
                // Attempt to retrieve cached menu
                menu = await _offlineCache.GetObjectAsync<MenuModel>(response.Request.ToString());
                return menu;
            }
            catch (CacheMissException)
            {
                 // Load default menu
                menu = await _appSettings.GetDefaultMenuAsync();
                return menu; 
            }
        }
        #endregion
    }
}
