/*
 * Generic outcome of an HTTP query: the request URI, success and user-canceled flags, status code,
 * error text and a typed result.
 */
using System;

namespace CalriRex.Models
{
    public class HttpQueryResponse<TResult>
    {
        public Uri Request { get; set; }

        public bool Success { get; set; }

        public bool UserCanceled { get; set; }

        public int StatusCode { get; set; }

        public string ErrorText { get; set; }

        public TResult Result { get; set; }
    }
}
