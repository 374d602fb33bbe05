/*
 * Menu group holding display text paired with a MenuItemType value.
 */
namespace CalriRex.Models
{
    public class MenuGroup
    {
        public string Text { get; set; }
        public MenuItemType MenuItemType { get; set; }
    }
}
