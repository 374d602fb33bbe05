/*
 * URL notification model whose Type is always AUCTION, whatever data it holds.
 */
namespace CalriRex.Models
{
    public class AuctionNotificationModel : UrlNotificationModelBase
    {
        public override NotificationType Type { get { return NotificationType.AUCTION; } }
    }
}
