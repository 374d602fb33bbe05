/*
 * Per-company app configuration covering naming, user agent, company and menu lookups, launch URL,
 * external-link rules, version checks and the remote logging switch.
 */
using System;
using System.Threading.Tasks;
using CalriRex.Models;
using Xamarin.Forms;

namespace CalriRex
{
    /// <summary>
    /// Interface for customizing the application for different companies
    /// </summary>
    public interface IAppSettings
    {
		string GetDeviceName();
		string GetDisplayName();
		string GetUserAgent();

        // Companies / Menu
        int GetCompanyId();
        Task<CompanyModel> GetCompanyAsync();

        Task<MenuModel> GetDefaultMenuAsync();

	    string GetLaunchUrl();
		bool IsLinkExternal(string url);

        // Version Validation
        Version GetApplicationVersion();
        Task<Version> GetMinimumApplicationVersion();
        Task<Version> GetServerVersion();
        /// <summary>
        /// ValidateVersionCommand awaits this; it creates the bridge when the result is true and
        /// runs the upgrade command when it is false.
        /// </summary>
        Task<bool> IsVersionValid();
        Task<string> GetStoreUrl();

        bool IsRemoteLoggingEnabled();
    }
}
