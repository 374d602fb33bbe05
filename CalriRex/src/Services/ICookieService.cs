/*
 * Cookie store keyed by name, where SetCookie takes an expiry in days that defaults to zero.
 */
using System.Collections.Generic;

namespace CalriRex.Services
{
    public interface ICookieService
    {
        Dictionary<string, string> Cookies { get; }
        string GetCookie(string key);
        void SetCookie(string key, string value, int expiresDays = 0);
    }
}
