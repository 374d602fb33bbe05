namespace CalriRex.Data.Services
{
    public interface IHttpUtilityService
    {
        /// <summary>
        /// Turns a URL query such as "?Id=5&amp;name=a%20b" into a JSON object of its decoded names
        /// and values.
        /// </summary>
        string UrlQueryToJson(string query);
    }
}
