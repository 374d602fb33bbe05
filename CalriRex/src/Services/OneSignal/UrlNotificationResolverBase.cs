/*
 * Gives notification resolvers that carry a URL shared readers for the payload's url and can_mute
 * entries. Each reader returns a default when its entry is absent.
 */
namespace CalriRex.Services.OneSignal
{
    using System;
    using System.Collections.Generic;
    using CalriRex.Models;

    public abstract class UrlNotificationResolverBase : INotificationResolver
    {
        public abstract NotificationModelBase Resolve(string message, Dictionary<string, object> additionalData, bool isAppInForeground);

        protected bool GetCanMute(Dictionary<string, object> additionalData)
        {
            bool canMute = false;
            if (additionalData.ContainsKey("can_mute"))
            {
                // Any value whose text is "true" in any letter case counts, such as a boolean true
                // (text "True") or the string "TRUE"; anything else gives false.
                canMute = additionalData["can_mute"].ToString().ToLowerInvariant() == "true";
            }
            return canMute;
        }

        protected string GetNotificationUrl(Dictionary<string, object> additionalData)
        {
            // Defaults to an empty string, not null, when the payload has no url.
            string url = string.Empty;
            if (additionalData.ContainsKey("url"))
            {
                url = additionalData["url"].ToString();
            }
            return url;
        }
    }
}
