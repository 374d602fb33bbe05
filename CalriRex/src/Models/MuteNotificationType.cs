namespace CalriRex.Models
{
    /// <summary>
    /// Indicates the duration of muting notifications
    /// </summary>
    public enum MuteNotificationType
    {
        /// <summary>
        /// The short and long mute durations.
        /// </summary>
        MUTE_SHORT,
        MUTE_LONG
    }
}
