namespace CalriRex.Models
{
    /// <summary>
    /// Indicates where the notification was sent from
    /// </summary>
    public enum NotificationSource
    {
        /// <summary>
        /// Where a notification was sent from.
        /// </summary>
        AUCTIONEER,
        OUT_BIT,
        CLOSING_SOON
    }
}
