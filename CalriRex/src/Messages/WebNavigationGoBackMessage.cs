/*
 * Empty marker message that NavigateGoBackCommand broadcasts; its type is the signal.
 */
namespace CalriRex.Messages
{
    public class WebNavigationGoBackMessage
    {
    }
}
