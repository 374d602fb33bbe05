/*
 * Notification without a URL whose Type is always MESSAGE, the type MessageNotificationHandler
 * accepts.
 */
namespace CalriRex.Models
{
    public class MessageNotificationModel : NotificationModelBase
    {
        public override NotificationType Type { get { return NotificationType.MESSAGE; } }
    }
}
