/*
 * Empty marker message that NavigateToMenuCommand broadcasts; its type is the signal.
 */
namespace CalriRex.Messages
{
    public class WebNavigationShowMenuMessage
    {
    }
}
