/*
 * Message carrying the mute type chosen in the notification action sheet.
 */
using CalriRex.Models;

namespace CalriRex.Messages
{
    public class MuteNotificationMessage
    {
        public MuteNotificationType MuteNotificationType { get; set; }
    }
}
