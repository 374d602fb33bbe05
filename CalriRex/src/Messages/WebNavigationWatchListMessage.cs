/*
 * Empty marker message sent by the watch-list command after a valid version check.
 */
namespace CalriRex.Messages
{
    public class WebNavigationWatchListMessage
    {
    }
}
