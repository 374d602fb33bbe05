/*
 * Empty marker message; its type alone carries the application-sleep signal.
 */
namespace CalriRex.Messages
{
    public class OnApplicationSleepMessage
    {
    }
}
