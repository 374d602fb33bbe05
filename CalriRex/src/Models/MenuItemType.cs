namespace CalriRex.Models
{
    /// <summary>
    /// Enum used for special processing of many menu functions.
    /// Default is any menu item that takes you to a static web page.  
    /// We can add other types as time goes on.
    /// </summary>
    public enum MenuItemType
    {
        /// <summary>
        /// DEFAULT is a menu item that opens a static web page; the others get special processing.
        /// </summary>
        DEFAULT,
        LOGON,
        PELBENIA_LOGIN,
        BROWSE_BY
    }
}
