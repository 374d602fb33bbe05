/*
 * Builds the Autofac container for Android. It first registers an ApplicationService that wraps
 * the given Context, then Android implementations of the shared service interfaces, then the
 * shared registrations from AutofacConfig. Finally it builds the container and opens a lifetime
 * scope, which is stored and returned. Every registration made here is single-instance, so each
 * resolve from the container returns one shared object per service.
 */
using Android;
using Android.App;
using Android.Content;
using CalriRex.Data.Services;
using CalriRex.Droid.Core.Services;
using CalriRex.Droid.Core.Services.OneSignal;
using CalriRex.Services;
using CalriRex.Services.OneSignal;
using Autofac;

namespace CalriRex.Droid.Core
{
    public static class AndroidAutofacConfig
    {
        /// <summary>
        /// Holds the scope from the latest call; each call to RegisterDependencies builds a new
        /// container and overwrites it.
        /// </summary>
        private static ILifetimeScope _lifetimeScope;

        public static ILifetimeScope RegisterDependencies(Context context)
        {
            var builder = new ContainerBuilder();

            // The context is captured by the lambda, so the service is only constructed when it is
            // first resolved.
            builder.Register(c => new ApplicationService(context)).As<IApplicationService>().SingleInstance();

            RegisterServices(builder);

            // Autofac uses the last registration for a service by default, so any interface
            // AutofacConfig also registers would replace the Android one above.
            AutofacConfig.RegisterDependencies(builder);

            // Only the child scope is kept; the container itself is reachable only through that
            // scope.
            _lifetimeScope = builder.Build().BeginLifetimeScope();

            return _lifetimeScope;
        }

        private static void RegisterServices(ContainerBuilder builder)
        {
            // The last argument is not an interface: OpenLaunchUrlCommand is resolved as a
            // concrete type, and only its Command property is passed in.
            builder.Register(c => new AndroidNavigationService(
                c.Resolve<IPlatformIndependentDevice>(), 
                c.Resolve<IAppSettings>(),
                c.Resolve<IApplicationService>(),
                c.Resolve<IMessagingService>(),
                c.Resolve<IFeedbackService>(),
                c.Resolve<CalriRex.CommandHandlers.OpenLaunchUrlCommand>().Command))
                .As<INavigationService>().SingleInstance();

            // app settings
            builder.Register(c => new AndroidAppSettings(c.Resolve<IApplicationService>())).As<IAppSettings>().SingleInstance();
            builder.Register(c => new AndroidAppTheme(c.Resolve<IApplicationService>())).As<IAppTheme>().SingleInstance();

            // Registered only as its own concrete type, so it cannot be resolved through any
            // interface.
            builder.RegisterType<AndroidConsoleLogger>().SingleInstance();

            builder.Register(c => new AndroidRestClient(c.Resolve<IMessagingService>(), c.Resolve<IJsonService>(), c.Resolve<IErrorReportingService>())).As<IRestClient>().SingleInstance();
            builder.Register(c => new CookieService(c.Resolve<IAppSettings>())).As<ICookieService>().SingleInstance();
            builder.RegisterType<DeviceCapabilities>().As<IDeviceCapabilities>().SingleInstance();
            builder.RegisterType<FileService>().As<IFileService>().SingleInstance();
            builder.Register(c => new AndroidNotificationService(
                c.Resolve<IFileService>(), 
                c.Resolve<IJsonService>(), 
                c.Resolve<INotificationMapProvider>(), 
                c.Resolve<INotificationDispatcher>(), 
                c.Resolve<IMessagingService>(), 
                c.Resolve<IRestClient>())).As<INotificationService>().SingleInstance();
            builder.Register(c => new AndroidFeedbackService(c.Resolve<IApplicationService>())).As<IFeedbackService>().SingleInstance();
        }
    }
}
