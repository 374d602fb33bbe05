/*
 * A message type that carries no data, so its type alone is the signal.
 */
namespace CalriRex.Data.Messages
{
    public class InjectJavascriptMessage
    {
    }
}
