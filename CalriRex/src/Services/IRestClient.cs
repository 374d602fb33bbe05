using System.Threading.Tasks;
using CalriRex.Models;

namespace CalriRex.Services
{
    /// <summary>
    /// Client used for making http requests to CyleDex api
    /// </summary>
    public interface IRestClient
    {
        /// <summary>
        /// Create a get query for http
        /// </summary>
        /// <typeparam name="TResult">The result from the get request</typeparam>
        /// <param name="query">Query containing values used for request</param>
        /// <returns>Response from server</returns>
        Task<HttpQueryResponse<TResult>> Get<TResult>(HttpQueryBase query) where TResult : class;

        /// <summary>
        /// Create a post request
        /// </summary>
        /// <typeparam name="TModel">The content type for the post parameters</typeparam>
        /// <typeparam name="TResult">The result type from the post request</typeparam>
        /// <param name="request">Request parameters and content</param>
        /// <returns>Response from server</returns>
        Task<HttpQueryResponse<TResult>> Post<TModel, TResult>(HttpPostBase<TModel> request) where TModel : class where TResult : class;
    }
}
