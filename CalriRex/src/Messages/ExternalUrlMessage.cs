/*
 * Message carrying a URL and a flag marking it as external.
 */
namespace CalriRex.Messages
{
    public class ExternalUrlMessage
    {
        public bool IsExternal { get; set; }

        public string Url { get; set; }
    }
}
