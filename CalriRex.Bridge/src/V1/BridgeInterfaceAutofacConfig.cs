/*
 * Builds one Autofac container for the V1 bridge on first use and hands out a new lifetime scope
 * from it on each call. Services and modules are registered per lifetime scope, so each scope gets
 * its own bundler, bridge and module instances, while the container itself is built once.
 */
using Autofac;
using CalriRex.Bridge.V1.Services;
using CalriRex.Data.Services;
using System.Reflection;


namespace CalriRex.Bridge.V1
{
    public static class BridgeInterfaceAutofacConfig
    {
        private static IContainer Container;

        /// <summary>
        /// Builds the container lazily; each call returns a new child scope, which the resolver
        /// factory base disposes when it installs a replacement.
        /// </summary>
        public static ILifetimeScope GetLifetimeScope()
        {
            if (Container == null)
            {
                RegisterDependencies();
            }

            return Container.BeginLifetimeScope();
        }

        private static void RegisterDependencies()
        {
            var builder = new ContainerBuilder();

            RegisterBridgeServices(builder);
            RegisterBridgeModules(builder);

            Container = builder.Build();
        }

        private static void RegisterBridgeServices(ContainerBuilder builder)
        {
            builder.RegisterType<BridgeJavascriptLoader>()
                .As<BridgeJavascriptLoader>()
                .InstancePerLifetimeScope();

            builder.Register(c =>
            {
                var javascriptLoader = c.Resolve<BridgeJavascriptLoader>();
                return new JavascriptBundler(javascriptLoader);
            })
            .As<IJavascriptBundler>()
            .InstancePerLifetimeScope();

            // Messaging, JSON and URL services come from the shared Resolver rather than this
            // container; the bundler comes from the same scope, and the module assembly is the one
            // holding INativeWebBridge.
            builder.Register(c => new Core.Services.NativeWebBridge(
                Resolver.Resolve<IMessagingService>(),
                Resolver.Resolve<IJsonService>(),
                Resolver.Resolve<IHttpUtilityService>(),
                c.Resolve<IJavascriptBundler>(),
                typeof(Core.Services.INativeWebBridge).GetTypeInfo().Assembly))
                .As<Core.Services.INativeWebBridge>()
                .InstancePerLifetimeScope();
        }

        private static void RegisterBridgeModules(ContainerBuilder builder)
        {
            // Modules are registered as their concrete types, which is how NativeWebBridge
            // resolves them after scanning.
            builder.RegisterType<CalriRex.Bridge.V1.Modules.Logger>()
                .As<CalriRex.Bridge.V1.Modules.Logger>()
                .InstancePerLifetimeScope();

            builder.RegisterType<CalriRex.Bridge.V1.Modules.CompanyInfo>()
                .As<CalriRex.Bridge.V1.Modules.CompanyInfo>()
                .InstancePerLifetimeScope();

            builder.RegisterType<CalriRex.Bridge.V1.Modules.Account>()
                .As<CalriRex.Bridge.V1.Modules.Account>()
                .InstancePerLifetimeScope();
        }
    }
}
