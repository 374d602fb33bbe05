/*
 * Empty marker message that NavigateHideMenuCommand broadcasts; its type is the signal.
 */
namespace CalriRex.Messages
{
    public class WebNavigationHideMenuMessage
    {
    }
}
