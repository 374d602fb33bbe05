/*
 * Registers with Autofac one shared V1 bridge loader and one shared bridge factory. The factory is
 * built lazily on first resolve, and that loader is put into it. Since the factory lambda resolves
 * the loader from the same container, both registrations must be in the builder before the factory
 * is first resolved.
 */
using Autofac;
using CalriRex.Data.Services;
namespace CalriRex.BridgeLoader
{
    public static class BridgeAutofacConfig
    {
        public static void RegisterDependencies(ContainerBuilder builder)
        {
            RegisterBridgeVersions(builder);
            RegisterBridgeFactory(builder);
        }

        private static void RegisterBridgeVersions(ContainerBuilder builder)
        {
            // The loader gets a new resolver factory and the container's IMessagingService.
            // SingleInstance means the factory and any other consumer share this one loader.
            builder.Register(c => new Bridge.V1.BridgeLoader(
                new Bridge.V1.BridgeInterfaceAutofacResolverFactory(),
                c.Resolve<IMessagingService>())).SingleInstance();
        }

        private static void RegisterBridgeLoaders(IComponentContext c, IBridgeFactory bridgeFactory)
        {
            bridgeFactory.RegisterBridgeLoader(c.Resolve<Bridge.V1.BridgeLoader>());
        }

        private static void RegisterBridgeFactory(ContainerBuilder builder)
        {
            builder.Register<IBridgeFactory>(c =>
               {
                   IBridgeFactory bridgeFactory = new BridgeFactory();
                   // The factory tries loaders in the order they are added here, so this order
                   // decides priority.
                   RegisterBridgeLoaders(c, bridgeFactory);
                   return bridgeFactory;
               }).As<IBridgeFactory>().SingleInstance();
        }
    }
}
