/*
 * Empty marker message; its type alone requests going back in the web view.
 */
namespace CalriRex.Messages
{
    public class WebViewGoBackMessage
    {
    }
}
