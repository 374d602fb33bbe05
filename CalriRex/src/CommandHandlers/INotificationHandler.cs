/*
 * Contract that lets a handler claim a notification by its type and then process it.
 */
using CalriRex.Models;

namespace CalriRex.CommandHandlers
{
    public interface INotificationHandler
    {
        bool ShouldHandleNotification(NotificationModelBase notification);
        bool HandleNotification(NotificationModelBase notification);
    }
}
