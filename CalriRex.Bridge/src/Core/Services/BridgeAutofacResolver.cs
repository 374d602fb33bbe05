/*
 * Resolver over a given Autofac lifetime scope, stored in the base's LifetimeScope.
 */
using Autofac;
using CalriRex.Data.Services;

namespace CalriRex.Bridge.Core.Services
{
    public class BridgeAutofacResolver
    : AutofacResolverBase
    {
        public BridgeAutofacResolver(ILifetimeScope lifetimeScope)
        {
            LifetimeScope = lifetimeScope;
        }
    }
}
