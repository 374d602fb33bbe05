/*
 * Enumerable set of notification handlers, which new handlers join through RegisterHandler.
 */
using System.Collections.Generic;
using CalriRex.CommandHandlers;

namespace CalriRex.Services
{
    public interface INotificationHandlerRegistry : IEnumerable<INotificationHandler>
    {
        void RegisterHandler(INotificationHandler notificationHandler);
    }
}
