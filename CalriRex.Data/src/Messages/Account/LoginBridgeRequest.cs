/*
 * Marks a login request; its only data is the inherited Model.
 */
namespace CalriRex.Data.Messages.Account
{
    public class LoginBridgeRequest : BridgeRequestBase
    {
    }
}
