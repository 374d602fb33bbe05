/*
 * Parameterless command that only broadcasts a HideCompanyInfoMessage; subscribers decide what
 * hiding means.
 */
using CalriRex.Data.Services;
using CalriRex.Messages;

namespace CalriRex.CommandHandlers
{
    public class HideCompanyInfoCommand : CommandBase
    {
        public HideCompanyInfoCommand(IMessagingService messagingService)
        {
            Command = new Xamarin.Forms.Command(() =>
            {
                messagingService.Send(new HideCompanyInfoMessage());
            });
        }
    }
}
