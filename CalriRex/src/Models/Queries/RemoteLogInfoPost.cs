/*
 * POST of a RemoteLoggingMessage body to the fixed info log path.
 */
namespace CalriRex.Models.Queries
{
    public class RemoteLogInfoPost : HttpPostBase<RemoteLoggingMessage>
    {
        public override string Query
        {
            get { return "api/log/info/"; }
        }
    }
}
