/*
 * Menu entry holding text, a target URL, an item type, and whether it requires authentication.
 */
namespace CalriRex.Models
{
    public class MenuItem
    {
        public string Text { get; set; }
        public string Url { get; set; }
        public MenuItemType MenuItemType { get; set; }
        public bool RequiresAuthentication { get; set; }
    }
}
