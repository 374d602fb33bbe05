/*
 * URL notification model whose Type is always LIVE_CATALOG, the type
 * LiveCatalogNotificationHandler accepts.
 */
namespace CalriRex.Models
{
    public class LiveCatalogNotificationModel : UrlNotificationModelBase
    {
        public override NotificationType Type { get { return NotificationType.LIVE_CATALOG; } }
    }
}
