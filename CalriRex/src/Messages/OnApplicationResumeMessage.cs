/*
 * Empty marker message; its type alone carries the application-resume signal.
 */
namespace CalriRex.Messages
{
    public class OnApplicationResumeMessage
    {
    }
}
