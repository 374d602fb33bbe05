/*
 * Builds a notification model from message text, extra data and the foreground flag.
 */
using System.Collections.Generic;
using CalriRex.Models;

namespace CalriRex.Services.OneSignal
{
    public interface INotificationResolver
    {
        NotificationModelBase Resolve(string message, Dictionary<string, object> additionalData, bool isAppInForeground);
    }
}
