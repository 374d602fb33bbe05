/*
 * Routes an opened notification's payload to a resolver chosen by the payload's type entry.
 * Resolvers are registered once per NotificationType under the lower-cased enum name. Map looks up
 * the payload's type the same way, so matching ignores letter case. Map logs and returns null when
 * the payload has no type or no resolver is registered for it.
 */
namespace CalriRex.Services.OneSignal
{
    using System;
    using System.Collections.Generic;
    using CalriRex.Models;
    using CalriRex.Data.Services;

    public class NotificationMapProvider : INotificationMapProvider 
    {
        #region Fields

        /// <summary>
        /// Keyed by lower-cased type names and filled only through CreateMap.
        /// </summary>
        Dictionary<string, INotificationResolver> _notificationResolvers;

        #endregion

        #region Constructor

        public NotificationMapProvider()
        {
            _notificationResolvers = new Dictionary<string, INotificationResolver>();
        }
        #endregion

        #region INotificationMapProvider implementation

        public void CreateMap(NotificationType type, INotificationResolver resolver)
        {
            string key = type.ToString().ToLower();
            // The first resolver registered for a type is kept; later calls for the same type
            // return without replacing it.
            if (_notificationResolvers.ContainsKey(key))
            {
                return;
            }
            _notificationResolvers[key] = resolver;
        }

        public NotificationModelBase Map(string message, Dictionary<string, object> additionalData, bool isAppInForeground)
        {
            // Checked before any lookup, so resolvers reached through Map always receive a
            // non-null payload that has a type entry.
            if (additionalData == null || !additionalData.ContainsKey("type"))
            {
                Resolver.Resolve<ILoggingService>().Debug("ERROR: Notification payload does not contain type property");
                return null;
            }

            var notificationResolver = GetResolver(additionalData["type"].ToString());
            if (notificationResolver == null)
            {
                Resolver.Resolve<ILoggingService>().Debug("ERROR: Notification model resolver not found for type {0}", additionalData["type"].ToString());
                return null;
            }

            Resolver.Resolve<ILoggingService>().Debug("Mapping notification data to model for type {0}", additionalData["type"].ToString());
            return notificationResolver.Resolve(message, additionalData, isAppInForeground);
        }
        #endregion

        #region Private Methods

        private INotificationResolver GetResolver(string type)
        {
            // Lower-cased to match CreateMap's keys: a payload type "LOT" and an enum name "Lot"
            // both give "lot".
            var key = type.ToLower();
            if (!_notificationResolvers.ContainsKey(key))
            {
                return null;
            }
            return _notificationResolvers[key];
        }
        #endregion

    }
}
