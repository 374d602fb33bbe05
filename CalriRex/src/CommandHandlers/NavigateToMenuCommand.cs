/*
 * Parameterless command that only broadcasts a WebNavigationShowMenuMessage for subscribers to act
 * on.
 */
using CalriRex.Data.Services;
using CalriRex.Messages;
using Xamarin.Forms;

namespace CalriRex.CommandHandlers
{
    public class NavigateToMenuCommand : CommandBase
    {
        public NavigateToMenuCommand(IMessagingService messagingService)
        {
            Command = new Command(() =>
            {
                messagingService.Send(new WebNavigationShowMenuMessage());
            });
        }
    }
}
