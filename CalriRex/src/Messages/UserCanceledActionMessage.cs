/*
 * Empty marker message; its type alone signals that the user canceled an action.
 */
namespace CalriRex.Messages
{
    public class UserCanceledActionMessage
    {
    }
}
