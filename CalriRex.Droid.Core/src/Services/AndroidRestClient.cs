/*
 * Adds nothing to RestClient; its constructor only hands the three dependencies to the base.
 */
using CalriRex.Data.Services;
using CalriRex.Services;

namespace CalriRex.Droid.Core.Services
{
    public class AndroidRestClient : RestClient
    {
        public AndroidRestClient(IMessagingService messagingService, IJsonService jsonService, IErrorReportingService errorReportingService)
            : base(messagingService, jsonService, errorReportingService)
        {
        }
    }
}
