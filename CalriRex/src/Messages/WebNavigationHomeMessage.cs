/*
 * Empty marker message that NavigateToHomeCommand broadcasts; its type is the signal.
 */
namespace CalriRex.Messages
{
    public class WebNavigationHomeMessage
    {
    }
}
