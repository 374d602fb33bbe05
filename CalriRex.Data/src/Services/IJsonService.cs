/*
 * Converts objects to JSON text and back, to a generic or runtime type.
 */
using System;

namespace CalriRex.Data.Services
{
    public interface IJsonService
    {
        string SerializeObject(object value);

        T DeserializeObject<T>(string json);

        object DeserializeObject(string json, Type type);
    }
}
