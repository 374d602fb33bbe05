namespace CalriRex.Messages
{
    /// <summary>
    /// Message carrying the URL of a successful web view navigation.
    /// </summary>
    public class OnWebViewNavigationSuccessMessage
    {
        public string Url { get; set; }
    }
}
