/*
 * Empty marker message; its type alone requests the loading screen.
 */
namespace CalriRex.Messages
{
    public class ShowLoadingScreenMessage
    {
    }
}
