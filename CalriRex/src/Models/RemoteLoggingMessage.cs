/*
 * Remote log request body holding a device string and the message text.
 */
namespace CalriRex.Models
{
    public class RemoteLoggingMessage
    {
        public string Device { get; set; }
        public string Message { get; set; }
    }
}
