/*
 * Command that asks app settings whether this app version is still valid. If it is, it broadcasts
 * a WebNavigationWatchListMessage; otherwise it runs the injected upgrade command with a null
 * argument.
 */
using CalriRex.Data.Services;
using CalriRex.Messages;
using System.Windows.Input;
using Xamarin.Forms;

namespace CalriRex.CommandHandlers
{
    public class NavigateToWatchListCommand : CommandBase
    {
        public NavigateToWatchListCommand(IMessagingService messagingService, IAppSettings appSettings, ICommand upgradeAppCommand)
        {
            Command = new Command(async () =>
            {
                var valid = await appSettings.IsVersionValid();

                if (valid)
                {
                    messagingService.Send(new WebNavigationWatchListMessage());
                }
                else
                {
                    upgradeAppCommand.Execute(null);
                }
            });
        }
    }
}
