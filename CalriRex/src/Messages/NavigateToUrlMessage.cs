/*
 * Navigation request holding the target URL, its UrlType (such as LAUNCH or NOTIFICATION), and the
 * texts to show while loading and on failure.
 */
using CalriRex.Models;

namespace CalriRex.Messages
{
    public class NavigateToUrlMessage
    {
        public string Url { get; set; }

        public UrlType UrlType { get; set; }

        public string LoadingText { get; set; }

        public string ErrorText { get; set; }

        public NavigateToUrlMessage()
        {
        }
    }
}
