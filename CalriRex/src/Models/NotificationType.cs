namespace CalriRex.Models
{
    /// <summary>
    /// Types of Notifications mobile app supports
    /// </summary>
    public enum NotificationType
    {
        /// <summary>
        /// Notification handlers pick out the notifications they handle by these values.
        /// </summary>
        MESSAGE,
        AUCTION,
        CATALOG,
        LOT,
        REGISTRATION,
        WEBCAST,
        LIVE_CATALOG,
        CUSTOM
    }
}
