/*
 * Handles live-catalog notifications with the URL-notification flow of its base class. It supplies
 * live-catalog wording for the action-sheet button, the loading text and the error text, and
 * accepts only notifications whose Type is LIVE_CATALOG.
 */
using CalriRex.Data.Services;
using CalriRex.Models;
using CalriRex.Services;
using System.Windows.Input;

namespace CalriRex.CommandHandlers
{
    public class LiveCatalogNotificationHandler : UrlNotificationHandlerBase
    {
        public LiveCatalogNotificationHandler(IPlatformIndependentDevice device, IAppSettings appSettings, IMessagingService messagingService, IApplicationStatusService applicationStatusService, INavigationService navigationService, ICommand openNotificationUrlCommand)
            : base(device, appSettings, messagingService, applicationStatusService, navigationService, openNotificationUrlCommand)
        {
        }

        public override string NotificationActionText { get { return "Open Live Catalog"; } }

        public override string NotificationLoadingText { get { return "Opening Live Catalog..."; } }

        public override string NotificationErrorText { get { return "Could not open live catalog."; } }

        public override bool ShouldHandleNotification(NotificationModelBase notification)
        {
            // A false result here makes the base HandleNotification return false before any dialog
            // or navigation.
            return notification.Type == NotificationType.LIVE_CATALOG;
        }
    }
}
