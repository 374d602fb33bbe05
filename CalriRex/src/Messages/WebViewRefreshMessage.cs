/*
 * Empty marker message; its type alone requests a web view refresh.
 */
namespace CalriRex.Messages
{
    public class WebViewRefreshMessage
    {
    }
}
