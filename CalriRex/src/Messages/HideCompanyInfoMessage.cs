/*
 * Empty marker message broadcast by HideCompanyInfoCommand; its type is the signal.
 */
namespace CalriRex.Messages
{
    public class HideCompanyInfoMessage
    {
    }
}
