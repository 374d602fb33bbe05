/*
 * URL notification model whose Type is always LOT, whatever data it holds.
 */
namespace CalriRex.Models
{
    public class LotNotificationModel : UrlNotificationModelBase
    {
        public override NotificationType Type { get { return NotificationType.LOT; } }
    }
}
