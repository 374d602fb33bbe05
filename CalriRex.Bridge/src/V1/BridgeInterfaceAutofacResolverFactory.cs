/*
 * Creates a V1 resolver over a new scope from the V1 container, disposing the previously installed
 * resolver's scope.
 */
using Autofac;
using CalriRex.Bridge.Core.Services;
using CalriRex.Data.Services;


namespace CalriRex.Bridge.V1
{
    public class BridgeInterfaceAutofacResolverFactory
    : BridgeInterfaceAutofacResolverFactoryBase
    {
        public override IResolver Create()
        {
            var lifetimeScope = BridgeInterfaceAutofacConfig.GetLifetimeScope();
            return base.Create(lifetimeScope);
        }
    }
}
