/*
 * PUT request with a NotificationClickModel body, sent to a path ending in NotificationId; for
 * example, abc gives api/v1/notifications/abc.
 */
namespace CalriRex.Models.Queries
{
    public class NotificationClickPost : HttpPostBase<NotificationClickModel>
    {
        public string NotificationId { get; set; }

        public override System.Net.Http.HttpMethod Method
        {
            get { return System.Net.Http.HttpMethod.Put; }
        }

        public override string Query { get { return "api/v1/notifications/" + NotificationId; } }
    }
}
