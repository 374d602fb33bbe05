/*
 * Handles catalog notifications through the URL-notification flow of its base class. It only
 * supplies catalog wording for the action-sheet button, the loading text and the error text, and
 * accepts notifications whose Type is CATALOG.
 */
using CalriRex.Data.Services;
using CalriRex.Models;
using CalriRex.Services;
using System.Windows.Input;

namespace CalriRex.CommandHandlers
{
    public class CatalogNotificationHandler : UrlNotificationHandlerBase
    {
        public CatalogNotificationHandler(IPlatformIndependentDevice device, IAppSettings appSettings, IMessagingService messagingService, IApplicationStatusService applicationStatusService, INavigationService navigationService, ICommand openNotificationUrlCommand)
            : base(device, appSettings, messagingService, applicationStatusService, navigationService, openNotificationUrlCommand)
        {
        }

        public override string NotificationActionText { get { return "Open Catalog"; } }

        public override string NotificationLoadingText { get { return "Opening Catalog..."; } }

        public override string NotificationErrorText { get { return "Could not open catalog."; } }

        public override bool ShouldHandleNotification(NotificationModelBase notification)
        {
            // The base HandleNotification calls this first, and any other type makes it return
            // false before any dialog or navigation.
            return notification.Type == NotificationType.CATALOG;
        }
    }
}
