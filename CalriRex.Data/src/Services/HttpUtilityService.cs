/*
 * Parses a URL query into a dictionary, which the injected IJsonService writes as JSON.
 */
using System;
using System.Collections.Generic;

namespace CalriRex.Data.Services
{
    public class HttpUtilityService : IHttpUtilityService
    {
        private IJsonService _jsonService;

        public HttpUtilityService(IJsonService jsonService)
        {
            _jsonService = jsonService;
        }

        public string UrlQueryToJson(string query)
        {
            var values = new Dictionary<string, string>();
            // A null query gives an empty object; a leading ? and empty pieces such as && are
            // skipped.
            foreach (var pair in (query ?? string.Empty).TrimStart('?').Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var parts = pair.Split(new[] { '=' }, 2);
                // A repeated name keeps its last value, and a bare name maps to empty text:
                // ?a=1&a=2&b gives a=2 and an empty b.
                values[Decode(parts[0])] = parts.Length > 1 ? Decode(parts[1]) : string.Empty;
            }
            return _jsonService.SerializeObject(values);
        }

        private static string Decode(string value)
        {
            // Pluses become spaces before unescaping, so a%2Bb still keeps its plus.
            return Uri.UnescapeDataString(value.Replace('+', ' '));
        }
    }
}
