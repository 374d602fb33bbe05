/*
 * Query with the fixed relative path for native app version data.
 */
namespace CalriRex.Models.Queries
{
    public class VersionHttpQuery : HttpQueryBase
    {
        public override string Query
        {
            get { return "api/v1/nativeapp/version"; }
        }
    }
}
