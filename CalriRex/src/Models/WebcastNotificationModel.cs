/*
 * URL notification model whose Type is always WEBCAST, whatever data it holds.
 */
namespace CalriRex.Models
{
    public class WebcastNotificationModel : UrlNotificationModelBase
    {
        public override NotificationType Type { get { return NotificationType.WEBCAST; } }
    }
}
