namespace CalriRex.Models
{
    /// <summary>
    /// Contains values for possible device screen orientation.
    /// </summary>
    public enum ScreenOrientation
    {
        /// <summary>
        /// UNKNOWN is used when the orientation cannot be determined.
        /// </summary>
        UNKNOWN,
        PORTRAIT,
        LANDSCAPE
    }
}
