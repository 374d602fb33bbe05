/*
 * Shared flow for notifications that carry a URL. HandleNotification first asks the subclass's
 * ShouldHandleNotification, then requires a UrlNotificationModelBase. In the background it opens
 * the URL at once; in the foreground it shows an action sheet on the main thread and acts on the
 * user's choice. Opening goes through OpenUrl, which passes the injected command a
 * NOTIFICATION-typed NavigateToUrlMessage carrying the handler's loading and error texts.
 * Subclasses change that wording by overriding the three virtual text properties.
 */
using CalriRex.Data.Services;
using CalriRex.Messages;
using CalriRex.Models;
using CalriRex.Services;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;

namespace CalriRex.CommandHandlers
{
    public abstract class UrlNotificationHandlerBase : INotificationHandler
    {
        private IPlatformIndependentDevice _device;
        private IAppSettings _appSettings;
        private IMessagingService _messagingService;
        private IApplicationStatusService _applicationStatusService;
        private INavigationService _navigationService;
        private ICommand _openNotificationUrlCommand;

        /// <summary>
        /// Type filter each subclass supplies; it is checked before any cast, logging or UI.
        /// </summary>
        public abstract bool ShouldHandleNotification(NotificationModelBase notification);

        public UrlNotificationHandlerBase(IPlatformIndependentDevice device, IAppSettings appSettings, IMessagingService messagingService, IApplicationStatusService applicationStatusService, INavigationService navigationService, ICommand openNotificationUrlCommand)
        {
            _device = device;
            _appSettings = appSettings;

            _messagingService = messagingService;
            _applicationStatusService = applicationStatusService;
            _navigationService = navigationService;
            _openNotificationUrlCommand = openNotificationUrlCommand;
        }

        /// <summary>
        /// Label of the Open choice in the foreground action sheet; the next two texts become the
        /// message's LoadingText and ErrorText.
        /// </summary>
        public virtual string NotificationActionText { get { return "Open Notification"; } }

        public virtual string NotificationLoadingText { get { return "Opening Notification..."; } }

        public virtual string NotificationErrorText { get { return "Could not open notification."; } }

        /// <summary>
        /// Returns true once a notification is accepted. In the foreground the user's choice is
        /// applied later, after this has already returned. False means a wrong type or a model
        /// without the URL base class.
        /// </summary>
        public virtual bool HandleNotification(NotificationModelBase notification)
        {
            if (!ShouldHandleNotification(notification))
            {
                return false;
            }

            // A matching type on a model that is not a UrlNotificationModelBase is treated as
            // unhandled.
            var model = notification as UrlNotificationModelBase;
            if (model == null)
            {
                return false;
            }

            var logger = Resolver.Resolve<ILoggingService>();
            logger.Debug("Handling URL notification...");

            if (notification.IsAppInForeground)
            {
                // Since we are already in foreground, present a dialog for user choice.
                _device.BeginInvokeOnMainThread(async () =>
                {
                    // Open is always listed, and the two mute choices are added only when CanMute
                    // is set, giving one or three entries besides Dismiss.
                    var actions = new List<KeyValuePair<string, NotificationAction>>
                    {
                        new KeyValuePair<string, NotificationAction>(NotificationActionText, NotificationAction.Open)
                    };

                    if (notification.CanMute)
                    {
                        actions.Add(new KeyValuePair<string, NotificationAction>("Mute 15 mins", NotificationAction.MuteShort));
                        actions.Add(new KeyValuePair<string, NotificationAction>("Mute 2 hours", NotificationAction.MuteLong));
                    }

                    var result = await _navigationService.DisplayActionSheet<NotificationAction>(
                        notification.Message,
                        new KeyValuePair<string, NotificationAction>("Dismiss", NotificationAction.Dismiss),
                        null,
                        actions.ToArray());

                    // Dismiss, or any value without a case here, does nothing.
                    switch (result)
                    {
                        case NotificationAction.Open:
                            OpenUrl(model.Url);
                            break;
                        // Mute choices only broadcast a MuteNotificationMessage with the short or
                        // long type, and the URL is not opened.
                        case NotificationAction.MuteShort:
                            _messagingService.Send(new MuteNotificationMessage
                            {
                                MuteNotificationType = Models.MuteNotificationType.MUTE_SHORT
                            });
                            break;
                        case NotificationAction.MuteLong:
                            _messagingService.Send(new MuteNotificationMessage
                            {
                                MuteNotificationType = Models.MuteNotificationType.MUTE_LONG
                            });
                            break;
                    }
                });
            }
            else
            {
                // Load the URL now.
                OpenUrl(model.Url);
            }

            return true;
        }

        /// <summary>
        /// Packs the URL with this handler's texts and passes it to the injected command. For
        /// example, the catalog handler sends LoadingText Opening Catalog... and ErrorText Could
        /// not open catalog.
        /// </summary>
        private void OpenUrl(string url)
        {
            _openNotificationUrlCommand.Execute(new NavigateToUrlMessage
            {
                Url = url,
                UrlType = UrlType.NOTIFICATION,
                LoadingText = NotificationLoadingText,
                ErrorText = NotificationErrorText
            });
        }
    }
}
