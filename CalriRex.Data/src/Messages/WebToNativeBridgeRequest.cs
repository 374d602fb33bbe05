/*
 * Holds a single URL string and, lacking BridgeRequestBase, no Model.
 */
namespace CalriRex.Data.Messages
{
    public class WebToNativeBridgeRequest
    {
        public string Url { get; set; }
    }
}
