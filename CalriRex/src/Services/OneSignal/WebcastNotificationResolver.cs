/*
 * Builds a WebcastNotificationModel from an incoming notification. It reads the URL and the mute
 * permission from the extra data through base-class helpers, then copies in the message text and
 * whether the app was in the foreground.
 */
using CalriRex.Models;
using System.Collections.Generic;

namespace CalriRex.Services.OneSignal
{
    public class WebcastNotificationResolver : UrlNotificationResolverBase
    {
        public override NotificationModelBase Resolve(string message, Dictionary<string, object> additionalData, bool isAppInForeground)
        {
            var url = GetNotificationUrl(additionalData);
            var canMute = GetCanMute(additionalData);

            return new WebcastNotificationModel()
            {
                IsAppInForeground = isAppInForeground,
                CanMute = canMute,
                Message = message,
                Url = url
            };
        }
    }
}
