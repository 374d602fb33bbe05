/*
 * Notification base that adds the URL which UrlNotificationHandlerBase opens.
 */
namespace CalriRex.Models
{
    public abstract class UrlNotificationModelBase : NotificationModelBase
    {
        public string Url { get; set; }
    }
}
