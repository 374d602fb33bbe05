/*
 * URL notification model whose Type is always CATALOG, the type CatalogNotificationHandler
 * accepts.
 */
namespace CalriRex.Models
{
    public class CatalogNotificationModel : UrlNotificationModelBase
    {
        public override NotificationType Type { get { return NotificationType.CATALOG; } }
    }
}
