/*
 * Sends a MuteNotificationModel body to the fixed mute path, replacing the inherited POST method
 * with PUT.
 */
namespace CalriRex.Models.Queries
{
    public class MuteNotificationPost : HttpPostBase<MuteNotificationModel>
    {
        public override System.Net.Http.HttpMethod Method
        {
            get { return System.Net.Http.HttpMethod.Put; }
        }

        public override string Query { get { return "api/v1/pushnotifications/mute/"; } }
    }
}
