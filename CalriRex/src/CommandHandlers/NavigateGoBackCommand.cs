/*
 * Parameterless command that only broadcasts a WebNavigationGoBackMessage for subscribers to act
 * on.
 */
using CalriRex.Data.Services;
using CalriRex.Messages;
using Xamarin.Forms;

namespace CalriRex.CommandHandlers
{
    public class NavigateGoBackCommand : CommandBase
    {
        public NavigateGoBackCommand(IMessagingService messagingService)
        {
            Command = new Command(() =>
            {
                messagingService.Send(new WebNavigationGoBackMessage());
            });
        }
    }
}
