/*
 * Message carrying a menu URL for web navigation to its subscribers.
 */
namespace CalriRex.Messages
{
    public class WebNavigationMenuUrlMessage
    {
        public string Url { get; set; }
    }
}
