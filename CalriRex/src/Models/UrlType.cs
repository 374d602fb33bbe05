namespace CalriRex.Models
{
    /// <summary>
    /// Indicates the type of url being opened
    /// </summary>
    public enum UrlType
    {
        /// <summary>
        /// Whether a URL is opened at launch or from a notification.
        /// </summary>
        LAUNCH,
        NOTIFICATION
    }
}
