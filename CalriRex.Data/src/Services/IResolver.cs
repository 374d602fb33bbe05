using System;

namespace CalriRex.Data.Services
{
    /// <summary>
    /// Hands out services; a type it does not hold resolves to null.
    /// </summary>
    public interface IResolver
    {
        T Resolve<T>() where T : class;

        object Resolve(Type type);
    }
}
