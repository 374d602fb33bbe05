/*
 * Adds the Android store launch to NavigationServiceBase, opening the URL that app settings supply
 * through Xamarin.Forms' Device.OpenUri; the other dependencies go to the base.
 */
using System;
using System.Windows.Input;
using CalriRex.Data.Services;
using CalriRex.Services;
using Xamarin.Forms;

namespace CalriRex.Droid.Core.Services
{
    public class AndroidNavigationService : NavigationServiceBase
    {
        public AndroidNavigationService(IPlatformIndependentDevice device, IAppSettings appSettings, IApplicationService applicationService, IMessagingService messagingService, IFeedbackService feedbackService, ICommand openLaunchUrlCommand)
            : base(device, appSettings, messagingService, feedbackService, openLaunchUrlCommand)
        {
        }

        /// <summary>
        /// Opens the store page that the server names for this app.
        /// </summary>
        protected override async void LaunchAppStore()
        {
            // As async void, this cannot be awaited by its caller, and an exception after the
            // await is raised on the synchronization context.
            var storeUrl = await _appSettings.GetStoreUrl();
            if (!string.IsNullOrWhiteSpace(storeUrl))
            {
                // new Uri throws UriFormatException for text that is not an absolute URI.
                Device.OpenUri(new Uri(storeUrl));
            }
        }
    }
}
