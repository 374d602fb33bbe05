/*
 * Query with the fixed relative path for the native app menu.
 */
namespace CalriRex.Models.Queries
{
    public class MenuItemsQuery : HttpQueryBase
    {
        public override string Query { get { return "api/v1/nativeapp/menu"; } }
    }
}
