/*
 * Parameterless command that asks the bridge dispatcher to send a LoginBridgeRequest with a null
 * payload.
 */
using CalriRex.Data.Messages.Account;
using CalriRex.Services;
using Xamarin.Forms;

namespace CalriRex.CommandHandlers
{
    public class NavigateToLoginCommand : CommandBase
    {
        public NavigateToLoginCommand(IBridgeRequestDispatcher bridge)
        {
            Command = new Command(() =>
            {
                bridge.Send<LoginBridgeRequest>(null);
            });
        }
    }
}
