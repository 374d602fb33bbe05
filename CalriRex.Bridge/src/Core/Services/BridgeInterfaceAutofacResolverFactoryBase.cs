/*
 * Builds resolvers over Autofac scopes, disposing the currently installed resolver's scope before
 * returning a new one.
 */
using Autofac;
using CalriRex.Data.Services;

namespace CalriRex.Bridge.Core.Services
{
    public abstract class BridgeInterfaceAutofacResolverFactoryBase
    : IResolverFactory
    {
        public abstract IResolver Create();

        public virtual IResolver Create(ILifetimeScope lifetimeScope)
        {
            var resolver = BridgeResolver.GetResolver() as BridgeAutofacResolver;

            if (resolver != null)
            {
                // Only scopes held by a BridgeAutofacResolver are disposed; other resolver kinds
                // are left alone.
                resolver.LifetimeScope.Dispose();
            }

            return new BridgeAutofacResolver(lifetimeScope);
        }
    }
}
