/*
 * Holds one script as text; it does not derive from BridgeRequestBase, so it has no Model.
 */
namespace CalriRex.Data.Messages
{
    public class EvaluateJavascriptBridgeRequest
    {
        public string Javascript { get; set; }
    }
}
