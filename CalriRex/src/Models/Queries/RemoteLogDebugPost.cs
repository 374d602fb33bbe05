/*
 * POST of a RemoteLoggingMessage body to the fixed debug log path.
 */
namespace CalriRex.Models.Queries
{
    public class RemoteLogDebugPost : HttpPostBase<RemoteLoggingMessage>
    {
        public override string Query
        {
            get { return "api/log/debug/"; }
        }
    }
}
