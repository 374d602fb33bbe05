/*
 * Actions a user may pick on a notification, including two mute lengths.
 */
namespace CalriRex.Models
{
    public enum NotificationAction
    {
        Dismiss,
        Open,
        Settings,
        MuteShort,
        MuteLong
    }
}
