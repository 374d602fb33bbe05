/*
 * Parameterless command that only broadcasts a WebNavigationRefreshMessage for subscribers to act
 * on.
 */
using CalriRex.Data.Services;
using CalriRex.Messages;
using Xamarin.Forms;

namespace CalriRex.CommandHandlers
{
    public class NavigateRefreshCommand : CommandBase
    {
        public NavigateRefreshCommand(IMessagingService messagingService)
        {
            Command = new Command(() =>
            {
                messagingService.Send(new WebNavigationRefreshMessage());
            });
        }
    }
}
