/*
 * Handles CUSTOM-type URL notifications with the base class flow. It overrides none of the text
 * properties, so users see the generic Open Notification wording.
 */
using CalriRex.Data.Services;
using CalriRex.Models;
using CalriRex.Services;
using System.Windows.Input;

namespace CalriRex.CommandHandlers
{
    public class CustomUrlNotificationHandler : UrlNotificationHandlerBase
    {
        public CustomUrlNotificationHandler(IPlatformIndependentDevice device, IAppSettings appSettings, IMessagingService messagingService, IApplicationStatusService applicationStatusService, INavigationService navigationService, ICommand openNotificationUrlCommand)
            : base(device, appSettings, messagingService, applicationStatusService, navigationService, openNotificationUrlCommand)
        {
        }

        /// <summary>
        /// Any other type makes the base HandleNotification return false untouched.
        /// </summary>
        public override bool ShouldHandleNotification(NotificationModelBase notification)
        {
            return notification.Type == NotificationType.CUSTOM;
        }
    }
}
