/*
 * Builds a MessageNotificationModel that carries only the message text and the foreground flag.
 * Muting is always reported as not allowed, whatever the payload says.
 */
namespace CalriRex.Services.OneSignal
{
    using System.Collections.Generic;

    using CalriRex.Models;

    public class MessageNotificationResolver : INotificationResolver
    {
        public NotificationModelBase Resolve(string message, Dictionary<string, object> additionalData, bool isAppInForeground)
        {
            // Note: parameter additionalData ignored for now here...

            return new MessageNotificationModel()
            {
                IsAppInForeground = isAppInForeground,
                CanMute = false,
                Message = message,
            };
        }
    }
}
