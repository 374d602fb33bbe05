/*
 * Supplies Android-specific app settings on top of a shared base class. Identity values come from
 * the injected application service and its manifest metadata, the minimum version and store link
 * come from the base class's version info, and company and menu data come from JSON raw resources.
 * The company and menu resources are read and deserialized on first request and then cached in
 * fields, so later calls return the same instances without touching the resources again.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Android.Content;
using Android.OS;
using CalriRex;
using CalriRex.Data.Services;
using CalriRex.Droid.Core.Services;
using CalriRex.Models;

namespace CalriRex.Droid.Core
{
    public class AndroidAppSettings : AppSettingsBase
    {
        public AndroidAppSettings(IApplicationService applicationService) : base()
        {
            _applicationService = applicationService;
        }

        protected override string ApplicationPackageName => _applicationService.PackageName;

        protected override string LaunchUrl => _applicationService.MetaData.GetString(APP_LAUNCH_URL_KEY);

        public override string GetDeviceName()
        {
            return "Android";
        }

        public override string GetDisplayName()
        {
            return _applicationService.DisplayName;
        }

        public override string GetUserAgent()
        {
            // For example, a package name of "pkg" and a version name of "2.1" give
            // "pkg/Android/2.1".
            return $"{ApplicationPackageName}/Android/{this.GetApplicationVersion()}";
        }

        public override Version GetApplicationVersion()
        {
            // Version(string) needs at least two numeric components, so a version name such as
            // "2.1" parses while "2" throws.
            return new Version(_applicationService.VersionName);
        }

        public override async Task<Version> GetMinimumApplicationVersion()
        {
            var version = await base.GetVersionInfo();

            // With no version info the minimum becomes 0.0, which any installed version meets;
            // otherwise MinAndroid is parsed with the same Version rules as above.
            return version == null
                ? new Version(0, 0)
                : new Version(version.MinAndroid);
        }

        public override async Task<string> GetStoreUrl()
        {
            var version = await base.GetVersionInfo();

            return version == null ? string.Empty : version.AndroidStoreUrl;
        }

        public override bool IsRemoteLoggingEnabled()
        {
            return false;
        }

        public override int GetCompanyId()
        {
            // Falls back to 0 when the metadata has no company_id entry.
            return _applicationService.MetaData.GetInt(COMPANY_ID_KEY, 0);
        }

        public override async Task<CompanyModel> GetCompanyAsync()
        {
            // The cache only counts a non-null result, so if deserialization yields null the
            // resource is read again on the next call.
            if (_company != null)
                return _company;

            // Both the resource stream and its reader are disposed before the cached model is
            // returned.
            using (var s = _applicationService.ApplicationContext.Resources.OpenRawResource(Resource.Raw.companyInfo))
            using (var sr = new System.IO.StreamReader(s))
            {
                var result = await sr.ReadToEndAsync();

                _company = Resolver.Resolve<IJsonService>().DeserializeObject<CompanyModel>(result);
            }
            return _company;
        }

        public override async Task<MenuModel> GetDefaultMenuAsync()
        {
            if (_menu != null)
                return _menu;

            using (var s = _applicationService.ApplicationContext.Resources.OpenRawResource(Resource.Raw.menu))
            using (var sr = new StreamReader(s))
            {
                var result = await sr.ReadToEndAsync();

                _menu = Resolver.Resolve<IJsonService>().DeserializeObject<MenuModel>(result);
            }

            return _menu;
        }

        /// <summary>
        /// Assigned once in the constructor; every platform value in this class is read through it.
        /// </summary>
        IApplicationService _applicationService;

        private static readonly string APP_LAUNCH_URL_KEY = "app_launch_url";

        private static readonly string COMPANY_ID_KEY = "company_id";

        /// <summary>
        /// Cache for GetCompanyAsync; null until the first load.
        /// </summary>
        CompanyModel _company;

        /// <summary>
        /// Cache for GetDefaultMenuAsync; null until the first load.
        /// </summary>
        MenuModel _menu;
    }
}
