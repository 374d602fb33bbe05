/*
 * Implements IJsonService by passing each call to Newtonsoft.Json's JsonConvert with its default
 * settings.
 */
using System;
using Newtonsoft.Json;

namespace CalriRex.Data.Services
{
    public class JsonService : IJsonService
    {
        public string SerializeObject(object value)
        {
            // A null value serializes to the text null.
            return JsonConvert.SerializeObject(value);
        }

        public T DeserializeObject<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json);
        }

        public object DeserializeObject(string json, Type type)
        {
            return JsonConvert.DeserializeObject(json, type);
        }
    }
}
