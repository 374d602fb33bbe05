/*
 * Parameterless command that only broadcasts a WebNavigationHomeMessage for subscribers to act on.
 */
using CalriRex.Data.Services;
using CalriRex.Messages;
using Xamarin.Forms;

namespace CalriRex.CommandHandlers
{
    public class NavigateToHomeCommand : CommandBase
    {
        public NavigateToHomeCommand(IMessagingService messagingService)
        {
            Command = new Command(() =>
            {
                messagingService.Send(new WebNavigationHomeMessage());
            });
        }
    }
}
