/*
 * Hands a notification to the registered handlers in registry order and stops at the first that
 * both accepts and handles it, returning true; a null notification or no taker gives false.
 */
using CalriRex.CommandHandlers;
using CalriRex.Data.Services;
using CalriRex.Models;

namespace CalriRex.Services
{
    public class NotificationDispatcher: INotificationDispatcher
    {
        private INotificationHandlerRegistry _notificationHandlerRegistry;

        public NotificationDispatcher(INotificationHandlerRegistry notificationHandlerRegistry)
        {
            _notificationHandlerRegistry = notificationHandlerRegistry;
        }

        public bool Dispatch(NotificationModelBase notification)
        {
            if (notification == null)
            {
                return false;
            }

            Resolver.Resolve<ILoggingService>().Debug("Dispatching notification...");
            foreach (var notificationHandler in _notificationHandlerRegistry)
            {
                // A handler that accepts but returns false from HandleNotification does not end
                // the loop; the next handler gets a turn.
                if (notificationHandler.ShouldHandleNotification(notification) && notificationHandler.HandleNotification(notification))
                {
                    return true;
                }
            }

            return false;
        }
    }
}
