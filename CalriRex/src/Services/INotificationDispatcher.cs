/*
 * Takes a notification model for handling and returns a bool outcome.
 */
using CalriRex.Models;

namespace CalriRex.Services
{
    public interface INotificationDispatcher
    {
        bool Dispatch(NotificationModelBase notification);
    }
}
