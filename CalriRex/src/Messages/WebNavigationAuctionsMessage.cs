/*
 * Empty marker message sent by the auctions command after a valid version check.
 */
namespace CalriRex.Messages
{
    public class WebNavigationAuctionsMessage
    {
    }
}
