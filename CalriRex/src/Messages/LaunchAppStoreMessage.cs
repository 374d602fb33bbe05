/*
 * Empty marker message broadcast by UpgradeAppCommand; its type is the signal.
 */
namespace CalriRex.Messages
{
    public class LaunchAppStoreMessage
    {
    }
}
