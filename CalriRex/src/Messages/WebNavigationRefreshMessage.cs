/*
 * Empty marker message that NavigateRefreshCommand broadcasts; its type is the signal.
 */
namespace CalriRex.Messages
{
    public class WebNavigationRefreshMessage
    {
    }
}
