/*
 * Cache entry holding a request string with its content and content type, plus last-access and
 * expiry times.
 */
using System;

namespace CalriRex.Models
{
    public class CachedObject
    {
        public string Request { get; set; }
        public DateTime LastAccessed { get; set; }
        public DateTime Expires { get; set; }
        public string ContentType { get; set; }
        public string Content { get; set; }
    }
}
