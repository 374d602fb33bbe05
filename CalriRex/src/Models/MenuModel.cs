/*
 * Menu contents: a sequence of menu items and a sequence of menu groups.
 */
using System.Collections.Generic;

namespace CalriRex.Models
{
    public class MenuModel
    {
        public IEnumerable<MenuItem> MenuItems { get; set; }

        public IEnumerable<MenuGroup> MenuGroups { get; set; }
    }
}
