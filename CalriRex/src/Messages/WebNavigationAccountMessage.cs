/*
 * Empty marker message; its type alone requests web navigation to the account page.
 */
namespace CalriRex.Messages
{
    public class WebNavigationAccountMessage
    {
    }
}
