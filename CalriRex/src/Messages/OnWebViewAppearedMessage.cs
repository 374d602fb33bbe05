/*
 * Empty marker message; its type alone signals that the web view appeared.
 */
namespace CalriRex.Messages
{
    public class OnWebViewAppearedMessage
    {
    }
}
