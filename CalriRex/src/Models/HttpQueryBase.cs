/*
 * Base for HTTP requests: a relative Query path that subclasses supply, plus a settable base
 * address.
 */
namespace CalriRex.Models
{
    public abstract class HttpQueryBase
    {
        public abstract string Query { get; }

        public string BaseAddress { get; set; }
    }
}
