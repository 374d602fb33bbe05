namespace CalriRex.Models
{
    /// <summary>
    /// Indicates the level of error
    /// </summary>
    public enum ErrorSeverity
    {
        /// <summary>
        /// WARNING is the default severity used when reporting errors.
        /// </summary>
        WARNING,
        ERROR,
    }
}
