/*
 * Query with a typed request body, Model. Method defaults to POST, and subclasses such as
 * MuteNotificationPost override it with PUT.
 */
namespace CalriRex.Models
{
    public abstract class HttpPostBase<TModel> : HttpQueryBase where TModel : class
    {
        public virtual System.Net.Http.HttpMethod Method
        {
            get { return System.Net.Http.HttpMethod.Post; }
        }

        public TModel Model { get; set; }
    }
}
