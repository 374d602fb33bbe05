using System;
using System.Windows.Input;
using CalriRex.Data.Services;
using CalriRex.Services;
using Xamarin.Forms;

namespace CalriRex.Droid.Core.Services
{
    public class AndroidNavigationService : NavigationServiceBase
    {
        private IApplicationService _applicationService;

        public AndroidNavigationService(IPlatformIndependentDevice device, IAppSettings appSettings, IApplicationService applicationService, IMessagingService messagingService, IFeedbackService feedbackService, ICommand openLaunchUrlCommand)
            : base(device, appSettings, messagingService, feedbackService, openLaunchUrlCommand)
        {
            _applicationService = applicationService;
        }

        /// <summary>
        /// Opens the store page that the server names for this app.
        /// </summary>
        protected override async void LaunchAppStore()
        {
            var storeUrl = await _appSettings.GetStoreUrl();
            if (!string.IsNullOrWhiteSpace(storeUrl))
            {
                Device.OpenUri(new Uri(storeUrl));
            }
        }
    }
}
