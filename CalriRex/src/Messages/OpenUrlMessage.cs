namespace CalriRex.Messages
{
    /// <summary>
    /// Message carrying a single URL to be opened by its subscribers.
    /// </summary>
    public class OpenUrlMessage
    {
        public string Url { get; set; }
    }
}
