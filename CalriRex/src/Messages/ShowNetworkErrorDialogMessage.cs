/*
 * Network-error dialog message with text and a flag to ignore the alert interval.
 */
namespace CalriRex.Messages
{
    public class ShowNetworkErrorDialogMessage
    {
        public string Message { get; set; }

        public bool IgnoreAlertInterval { get; set; }
    }
}
