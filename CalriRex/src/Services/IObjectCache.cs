using System.Threading.Tasks;

namespace CalriRex.Services
{
    /// <summary>
    /// Cache service for storing and retrieving objects
    /// </summary>
    public interface IObjectCache
    {
        /// <summary>
        /// Gets a object for specified request (typically a URL)
        /// </summary>
        /// <typeparam name="TModel">The object type to return</typeparam>
        /// <param name="request">The request or URL for lookup purposes</param>
        /// <returns>Object or null</returns>
        Task<TModel> GetObjectAsync<TModel>(string request) where TModel : class;

        /// <summary>
        /// Stores objects with a lookup by request
        /// </summary>
        /// <typeparam name="TModel">The type of object</typeparam>
        /// <param name="request">The request or URL for lookup purposes</param>
        /// <param name="model">The object to store</param>
        /// <returns>Task</returns>
        Task PutObjectAsync<TModel>(string request, TModel model) where TModel : class;
    }
}
