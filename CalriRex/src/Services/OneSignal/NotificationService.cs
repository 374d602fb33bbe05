/*
 * Connects push notifications to the rest of the app. Opened notifications are mapped to models
 * and dispatched, mute requests become a duration posted through the repository, and notification
 * clicks are reported to the push service's API. The constructor subscribes to
 * MuteNotificationMessage, so mute requests sent on the messaging service reach OnActionTaken
 * without a direct call. AppId and UserId are read at the moment a click or mute is sent, so they
 * must be set before then.
 */
namespace CalriRex.Services.OneSignal
{
    using System;
    using System.Collections.Generic;
    using CalriRex.Models;
    using CalriRex.Data.Services;
    using CalriRex.Messages;
    using System.Threading.Tasks;
    using CalriRex.Models.Queries;
    
    public class NotificationService : INotificationService
    {
        #region Fields

        private INotificationMapProvider _notificationMapProvider;
        private INotificationDispatcher _notificationDispatcher;
        private IMessagingService _messagingService;
        private IRestClient _restClient;

        /// <summary>
        /// Passed unchanged as the mute duration by OnActionTaken.
        /// </summary>
        public const int SHORT_MUTE_DURATION = 15;
        public const int LONG_MUTE_DURATION = 120;
        #endregion

        #region Public Properties

        public virtual string AppId { get; set; }
        public virtual string UserId { get; set; }
        public readonly string ONE_SIGNAL_API_BASE_URL = "https://onesignal.com";

        #endregion

        #region Constructor

        public NotificationService(INotificationMapProvider notificationMapProvider, INotificationDispatcher notificationDispatcher, IMessagingService messagingService, IRestClient restClient)
        {
            _notificationMapProvider = notificationMapProvider;
            _notificationDispatcher = notificationDispatcher;
            _messagingService = messagingService;
            _restClient = restClient;

            SubscribeToMessages();
        }

        #endregion

        #region Private Methods

        private void SubscribeToMessages()
        {
            // The enum value's name is passed as the action id, which matches the names
            // OnActionTaken compares against.
            _messagingService.Subscribe<MuteNotificationMessage>(this, async (message) =>
                {
                    await OnActionTaken(message.MuteNotificationType.ToString());
                });
        }
        #endregion

        #region INotificationService implementation

        public void OnNotificationOpened(string message, Dictionary<string, object> additionalData, bool isAppInForeground)
        {
            Resolver.Resolve<ILoggingService>().Debug("NotificationService: OnNotificationOpened...");

            // Note: isAppInForeground param used to denote if this notification was opened when app was in foreground or background.
            var model = _notificationMapProvider.Map(message, additionalData, isAppInForeground);
            // The model may be null when the payload has no type or no registered resolver; it is
            // passed on as is.
            _notificationDispatcher.Dispatch(model);
        }

        public async Task OnActionTaken(string actionId)
        {
            // Action ids are compared with the mute enum names. "MUTE_SHORT" gives 15, "MUTE_LONG"
            // gives 120, and any other id leaves 0, so nothing is posted.
            int duration = 0;
            if (actionId == MuteNotificationType.MUTE_SHORT.ToString())
            {
                duration = SHORT_MUTE_DURATION;
            }
            else if (actionId == MuteNotificationType.MUTE_LONG.ToString())
            {
                duration = LONG_MUTE_DURATION;
            }

            // Post the Result
            try
            {
                if (duration > 0)
                {
                    // UserId is sent as the device id. A failed post throws RepositoryException,
                    // and the catch below discards it along with any other exception.
                    await Resolver.Resolve<IRepository>().PostMuteNotificationsAsync(this.UserId, duration);
                }
            }
            catch (Exception)
            {
                // Do nothing...
            }
        }

        public async void RegisterNotificationClick(string notificationId)
        {
            // Reports the notification as opened for this app and user; the HTTP result is not
            // inspected.
            await _restClient.Post<NotificationClickModel, HttpResultModel>(new NotificationClickPost()
                {
                    BaseAddress = ONE_SIGNAL_API_BASE_URL,
                    NotificationId = notificationId,
                    Model = new NotificationClickModel()
                    {
                        app_id = this.AppId,
                        player_id = this.UserId,
                        opened = true
                    }
                });
        }
        #endregion
    }
}
