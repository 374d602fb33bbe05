/*
 * Common notification data. Each subclass fixes Type, and handlers compare it before acting; the
 * flags decide between dialog and direct open and whether mute choices appear.
 */
namespace CalriRex.Models
{
    public abstract class NotificationModelBase
    {
        public abstract NotificationType Type { get; }

        public bool IsAppInForeground { get; set; }

        public bool CanMute { get; set; }

        public string Title { get; set; }

        public string Message { get; set; }
    }
}
