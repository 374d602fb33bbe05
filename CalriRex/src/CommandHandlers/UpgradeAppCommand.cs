/*
 * Parameterless command that only broadcasts a LaunchAppStoreMessage; the navigate commands run it
 * when the version check fails.
 */
using CalriRex.Data.Services;
using CalriRex.Messages;
using Xamarin.Forms;

namespace CalriRex.CommandHandlers
{
    public class UpgradeAppCommand : CommandBase
    {
        public UpgradeAppCommand(IMessagingService messagingService)
        {
            Command = new Command(() =>
            {
                messagingService.Send(new LaunchAppStoreMessage());
            });
        }
    }
}
