/*
 * Outcome of Create; ErrorText is filled only when Success is false.
 */
namespace CalriRex.BridgeLoader
{
    public class CreateBridgeResult
    {
        public bool Success { get; set; }
        public string ErrorText { get; set; }
    }
}
