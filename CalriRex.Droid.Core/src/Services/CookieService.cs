/*
 * Exposes the web view's cookies for the launch URL through Android's shared CookieManager,
 * parsing its Cookie header into a fresh dictionary on each read.
 */
using System;
using System.Collections.Generic;
using Android.Webkit;
using CalriRex.Services;

namespace CalriRex.Droid.Core.Services
{
    /// <summary>
    /// The web view's cookies for the launch URL.
    /// </summary>
    public class CookieService : ICookieService
    {
        private IAppSettings _appSettings;

        public CookieService(IAppSettings appSettings)
        {
            _appSettings = appSettings;
        }

        public Dictionary<string, string> Cookies
        {
            get
            {
                var cookies = new Dictionary<string, string>();
                // CookieManager gives null when there are no cookies, which becomes an empty
                // dictionary.
                var header = CookieManager.Instance.GetCookie(_appSettings.GetLaunchUrl()) ?? string.Empty;
                foreach (var cookie in header.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    var parts = cookie.Split(new[] { '=' }, 2);
                    // Each pair splits at its first =, so a=b=c maps a to b=c; both sides are
                    // trimmed, and a repeated name keeps its last value.
                    cookies[parts[0].Trim()] = parts.Length > 1 ? parts[1].Trim() : string.Empty;
                }
                return cookies;
            }
        }

        public string GetCookie(string key)
        {
            string value;
            // Reparses the full header on each call, and a missing key gives null.
            return Cookies.TryGetValue(key, out value) ? value : null;
        }

        public void SetCookie(string key, string value, int expiresDays = 0)
        {
            var cookie = string.Format("{0}={1}; path=/", key, value);
            // Zero or negative days leaves out expires, giving a session cookie; otherwise the UTC
            // date is written in RFC 1123 form.
            if (expiresDays > 0)
            {
                cookie += "; expires=" + DateTime.UtcNow.AddDays(expiresDays).ToString("R");
            }
            CookieManager.Instance.SetCookie(_appSettings.GetLaunchUrl(), cookie);
        }
    }
}
