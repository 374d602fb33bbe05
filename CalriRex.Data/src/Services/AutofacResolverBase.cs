using System;
using Autofac;

namespace CalriRex.Data.Services
{
    /// <summary>
    /// Resolves from an Autofac lifetime scope; unregistered types give null.
    /// </summary>
    public abstract class AutofacResolverBase : IResolver
    {
        public ILifetimeScope LifetimeScope { get; protected set; }

        public T Resolve<T>() where T : class
        {
            return LifetimeScope.ResolveOptional<T>();
        }

        public object Resolve(Type type)
        {
            return LifetimeScope.ResolveOptional(type);
        }
    }
}
