/*
 * Parameterless command that only broadcasts a WebNavigationHideMenuMessage for subscribers to act
 * on.
 */
using CalriRex.Data.Services;
using CalriRex.Messages;
using Xamarin.Forms;

namespace CalriRex.CommandHandlers
{
    public class NavigateHideMenuCommand : CommandBase
    {
        public NavigateHideMenuCommand(IMessagingService messagingService)
        {
            Command = new Command(() =>
            {
                messagingService.Send(new WebNavigationHideMenuMessage());
            });
        }
    }
}
