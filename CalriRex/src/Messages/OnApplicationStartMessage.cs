/*
 * Empty marker message; its type alone carries the application-start signal.
 */
namespace CalriRex.Messages
{
    public class OnApplicationStartMessage
    {
    }
}
