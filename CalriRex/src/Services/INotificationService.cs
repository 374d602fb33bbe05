/*
 * Receives push events: an opened notification arrives as message text, an extra-data dictionary
 * and a foreground flag, while action IDs are processed asynchronously.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CalriRex.Services
{
    public interface INotificationService
    {
        string AppId { get; set; }
        string UserId { get; set; }

        void OnNotificationOpened(string message, Dictionary<string, object> additionalData, bool isAppInForeground);
        Task OnActionTaken(string actionId);
        void RegisterNotificationClick(string notificationId);
    }
}
