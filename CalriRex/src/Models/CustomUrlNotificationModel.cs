/*
 * URL notification model whose Type is always CUSTOM, the type CustomUrlNotificationHandler
 * accepts.
 */
namespace CalriRex.Models
{
    public class CustomUrlNotificationModel : UrlNotificationModelBase
    {
        public override NotificationType Type { get { return NotificationType.CUSTOM; } }
    }
}
