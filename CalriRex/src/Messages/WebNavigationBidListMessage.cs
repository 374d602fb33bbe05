/*
 * Empty marker message sent by the bid-list command after a valid version check.
 */
namespace CalriRex.Messages
{
    public class WebNavigationBidListMessage
    {
    }
}
