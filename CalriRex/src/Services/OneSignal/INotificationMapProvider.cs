/*
 * CreateMap registers a resolver for a notification type, and Map turns raw message data into a
 * notification model.
 */
using System.Collections.Generic;
using CalriRex.Models;

namespace CalriRex.Services.OneSignal
{
    public interface INotificationMapProvider
    {
        void CreateMap(NotificationType type, INotificationResolver resolver);

        NotificationModelBase Map(string message, Dictionary<string, object> additionalData, bool isAppInForeground);
    }
}
