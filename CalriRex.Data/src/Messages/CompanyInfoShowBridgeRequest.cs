/*
 * Marks a request to show company information, carried in the inherited Model.
 */
namespace CalriRex.Data.Messages
{
    public class CompanyInfoShowBridgeRequest : BridgeRequestBase
    {
    }
}
