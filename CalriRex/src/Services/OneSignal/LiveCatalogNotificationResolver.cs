/*
 * Creates a LiveCatalogNotificationModel from an opened notification. The url and can_mute entries
 * are read from the payload by the base class helpers, and the message and the foreground flag are
 * passed through unchanged.
 */
namespace CalriRex.Services.OneSignal
{
    using System.Collections.Generic;

    using CalriRex.Models;

    public class LiveCatalogNotificationResolver : UrlNotificationResolverBase
    {
        public override NotificationModelBase Resolve(string message, Dictionary<string, object> additionalData, bool isAppInForeground)
        {
            var url = GetNotificationUrl(additionalData);
            var canMute = GetCanMute(additionalData);

            return new LiveCatalogNotificationModel()
            {
                IsAppInForeground = isAppInForeground,
                CanMute = canMute,
                Message = message,
                Url = url
            };
        }
    }
}
