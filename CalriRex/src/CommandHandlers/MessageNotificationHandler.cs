/*
 * Handles plain MESSAGE notifications. When the app is in the foreground, it shows the title and
 * text in an alert with a Close button, scheduled on the main thread. It returns true once it
 * accepts the notification, whether or not an alert was shown.
 */
using CalriRex.Data.Services;
using CalriRex.Messages;
using CalriRex.Models;
using CalriRex.Services;

namespace CalriRex.CommandHandlers
{
    public class MessageNotificationHandler : INotificationHandler
    {
        private IPlatformIndependentDevice _device;
        private INavigationService _navigationService;

        public MessageNotificationHandler(IPlatformIndependentDevice device, INavigationService navigationService)
        {
            _device = device;
            _navigationService = navigationService;
        }

        public bool HandleNotification(NotificationModelBase notification)
        {
            if (!ShouldHandleNotification(notification))
            {
                return false;
            }

            // A MESSAGE type on a model that is not a MessageNotificationModel is rejected as
            // unhandled.
            var model = notification as MessageNotificationModel;
            if (model == null)
            {
                return false;
            }

            // In the background nothing is displayed here, yet the notification still counts as
            // handled.
            if (notification.IsAppInForeground)
            {
                // The alert is scheduled and not awaited, so true is returned before the user
                // closes it.
                _device.BeginInvokeOnMainThread(async () =>
                {
                    await _navigationService.DisplayAlert(notification.Title, notification.Message, "Close");
                });
            }

            return true;
        }

        public bool ShouldHandleNotification(NotificationModelBase notification)
        {
            return notification.Type == NotificationType.MESSAGE;
        }
    }
}
