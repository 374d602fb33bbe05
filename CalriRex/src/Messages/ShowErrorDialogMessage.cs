/*
 * Message carrying a title and a text for an error dialog.
 */
namespace CalriRex.Messages
{
    public class ShowErrorDialogMessage
    {
        public string Title { get; set; }

        public string Message { get; set; }
    }
}
