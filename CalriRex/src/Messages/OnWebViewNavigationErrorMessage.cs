namespace CalriRex.Messages
{
    /// <summary>
    /// Message pairing a URL with error text for a failed web view navigation.
    /// </summary>
    public class OnWebViewNavigationErrorMessage
    {
        public string Url { get; set; }

        public string ErrorText { get; set; }
    }
}
