/*
 * Ordered handler list: registering appends, so handlers are tried in registration order and
 * duplicates are kept.
 */
using System.Collections.Generic;
using CalriRex.CommandHandlers;
using CalriRex.Models;

namespace CalriRex.Services
{
    public class NotificationHandlerRegistry : List<INotificationHandler>, INotificationHandlerRegistry
    {
        public void RegisterHandler(INotificationHandler notificationHandler) {
            Add(notificationHandler);
        }
    }
}
