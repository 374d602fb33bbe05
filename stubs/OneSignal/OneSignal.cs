// Stand-in for the OneSignal Xamarin SDK, which no registry here serves: the members MainActivity and
// NotificationActionReceiver call. The host or a test hands it push payloads; it calls the handlers
// that StartInit...EndInit registered. This device's player id is made once and kept.
using System;
using System.Collections.Generic;
using Com.OneSignal.Abstractions;

namespace Com.OneSignal.Abstractions
{
    public enum OSInFocusDisplayOption
    {
        None,
        InAppAlert,
        Notification
    }

    public class OSNotificationPayload
    {
        public string notificationID;
        public string body;
        public Dictionary<string, object> additionalData;
    }

    public class OSNotification
    {
        public bool shown;
        public OSNotificationPayload payload;
    }

    public class OSNotificationAction
    {
        public enum ActionType
        {
            Opened,
            ActionTaken
        }

        public ActionType type;
        public string actionID;
    }

    public class OSNotificationOpenedResult
    {
        public OSNotificationAction action;
        public OSNotification notification;
    }

    public delegate void NotificationReceived(OSNotification notification);

    public delegate void NotificationOpened(OSNotificationOpenedResult result);

    public delegate void IdsAvailableCallback(string playerID, string pushToken);
}

namespace Com.OneSignal
{
    public class OneSignal
    {
        private static readonly Lazy<string> PlayerId = new Lazy<string>(() => Guid.NewGuid().ToString());

        private NotificationReceived _received;
        private NotificationOpened _opened;

        public static OneSignal Current { get; } = new OneSignal();

        public string AppId { get; private set; }

        public Builder StartInit(string appId)
        {
            return new Builder(this, appId);
        }

        public void IdsAvailable(IdsAvailableCallback callback)
        {
            // The callback runs at once with a random id made on first use and a token built from
            // that id; the OneSignal SDK reports the player id and push token it gets when the
            // device registers.
            callback(PlayerId.Value, "push-token-" + PlayerId.Value);
        }

        /// <summary>
        /// The host's or a test's call: a push arrived; shown tells whether it was displayed.
        /// </summary>
        public void NotificationReceived(string body, Dictionary<string, object> additionalData, string notificationId, bool shown)
        {
            _received?.Invoke(Notification(body, additionalData, notificationId, shown));
        }

        /// <summary>
        /// The host's or a test's call: the user tapped a push, or one of its buttons when actionId
        /// is given.
        /// </summary>
        public void NotificationOpened(string body, Dictionary<string, object> additionalData, string notificationId, bool shown, string actionId = null)
        {
            _opened?.Invoke(new OSNotificationOpenedResult
            {
                action = new OSNotificationAction
                {
                    type = actionId == null ? OSNotificationAction.ActionType.Opened : OSNotificationAction.ActionType.ActionTaken,
                    actionID = actionId
                },
                notification = Notification(body, additionalData, notificationId, shown)
            });
        }

        private static OSNotification Notification(string body, Dictionary<string, object> additionalData, string notificationId, bool shown)
        {
            return new OSNotification
            {
                shown = shown,
                payload = new OSNotificationPayload { body = body, additionalData = additionalData, notificationID = notificationId }
            };
        }

        public class Builder
        {
            private readonly OneSignal _oneSignal;
            private readonly string _appId;
            private NotificationReceived _received;
            private NotificationOpened _opened;

            internal Builder(OneSignal oneSignal, string appId)
            {
                _oneSignal = oneSignal;
                _appId = appId;
            }

            /// <summary>
            /// The option is ignored in this stub; in the OneSignal SDK it sets how a notification
            /// that arrives while the app is in focus is displayed.
            /// </summary>
            public Builder InFocusDisplaying(OSInFocusDisplayOption option)
            {
                return this;
            }

            public Builder HandleNotificationReceived(NotificationReceived handler)
            {
                _received = handler;
                return this;
            }

            public Builder HandleNotificationOpened(NotificationOpened handler)
            {
                _opened = handler;
                return this;
            }

            public void EndInit()
            {
                _oneSignal.AppId = _appId;
                _oneSignal._received = _received;
                _oneSignal._opened = _opened;
            }
        }
    }
}

namespace Com.OneSignal.Android
{
    public static class OneSignal
    {
        public static void CancelNotification(int id)
        {
            // This stub only writes a line; the OneSignal SDK removes the shown Android
            // notification with this id.
            Console.WriteLine("[notification] {0} cancelled", id);
        }
    }
}
