/*
 * Loads a company by Id from the repository and broadcasts it in a ShowCompanyInfoMessage. A
 * repository failure is shown as an alert instead.
 */
using CalriRex.Data.Models;
using CalriRex.Data.Services;
using CalriRex.Messages;
using CalriRex.Services;
using System;
using Xamarin.Forms;

namespace CalriRex.CommandHandlers
{
    public class ShowCompanyInfoCommand : CommandBase
    {
        public ShowCompanyInfoCommand(IRepository repository, IMessagingService messagingService)
        {
            Command = new Command<object>(async model =>
            {
                var companyInfo = model as CompanyInfoShowModel;
                // A null argument, a non-CompanyInfoShowModel argument, or an Id of 0 returns
                // without a lookup or message.
                if (companyInfo == null || companyInfo.Id == 0)
                {
                    return;
                }

                try
                {
                    var result = await repository.GetCompanyAsync(companyInfo.Id);

                    messagingService.Send(new ShowCompanyInfoMessage
                    {
                        Model = result
                    });
                }
                catch (RepositoryException ex)
                {
                    // Only a RepositoryException becomes an alert, showing its message text, and
                    // no ShowCompanyInfoMessage is sent.
                    await Resolver.Resolve<INavigationService>().DisplayAlert("Company Info", ex.Message, "Ok");
                }
            });
        }
    }
}
