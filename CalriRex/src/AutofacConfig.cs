/*
 * Builds the app's object graph on an Autofac ContainerBuilder: core services, push-notification
 * plumbing, command objects, pages with their view models, and the bridge request dispatcher.
 * RegisterDependencies is the only entry point. It runs the four private groups and then passes
 * the same builder to BridgeLoader's own configuration. Most registrations are factory lambdas
 * that run only at resolve time, so one group may resolve types that a later group registers.
 * Several interfaces resolved here, such as IAppSettings, IFileService, ICookieService and
 * INavigationService, have no registration in this class, so resolving succeeds only if some other
 * registration on this builder supplies them.
 */
using Autofac;
using CalriRex.CommandHandlers;
using CalriRex.Data.Services;
using CalriRex.Models;
using CalriRex.Services;
using CalriRex.Services.OneSignal;
using CalriRex.ViewModels;
using CalriRex.Views;
using Xamarin.Forms;

namespace CalriRex
{
    public static class AutofacConfig
    {
        public static void RegisterDependencies(ContainerBuilder builder)
        {
            // The order of these four calls does not affect resolution, because lambdas run only
            // at resolve time. For example, RegisterServices resolves OpenNotificationUrlCommand,
            // which RegisterCommands registers afterwards.
            RegisterServices(builder);
            RegisterCommands(builder);
            RegisterPages(builder);
            RegisterBridgeCommandHandlers(builder);

            // Bridge types go into this same builder, so they share one container with the types
            // above. Under Autofac's default, if it registers a service type already registered
            // here, the later registration wins.
            BridgeLoader.BridgeAutofacConfig.RegisterDependencies(builder);
        }

        private static void RegisterServices(ContainerBuilder builder)
        {
            // RegisterType registrations let Autofac choose the constructor by reflection.
            // SingleInstance gives every consumer one shared object for the container's lifetime.
            builder.RegisterType<LoggingService>().As<ILoggingService>().SingleInstance();
            // RemoteLogger is registered only as its concrete class, so consumers must ask for
            // RemoteLogger itself rather than an interface.
            builder.Register(c => new RemoteLogger(c.Resolve<IAppSettings>(), c.Resolve<IRestClient>())).SingleInstance();
            builder.RegisterType<PlatformIndependentDevice>().As<IPlatformIndependentDevice>().SingleInstance();
            builder.RegisterType<InsightsReportingService>().As<IErrorReportingService>().SingleInstance();

            builder.RegisterType<MessagingService>().As<IMessagingService>().SingleInstance();
            builder.RegisterType<JsonService>().As<IJsonService>().SingleInstance();
            builder.Register(c => new HttpUtilityService(c.Resolve<IJsonService>())).As<IHttpUtilityService>().SingleInstance();
            // Because RestClient is a singleton, the Repository and RemoteLogger lambdas both
            // receive the same client.
            builder.Register(c => new RestClient(c.Resolve<IMessagingService>(), c.Resolve<IJsonService>(), c.Resolve<IErrorReportingService>())).As<IRestClient>().SingleInstance();

            // Repository depends on the concrete OfflineCache and MemoryCache classes, which the
            // next two lines register under their own class names.
            builder.Register(c => new Repository(c.Resolve<IMessagingService>(), c.Resolve<IAppSettings>(), c.Resolve<IRestClient>(), c.Resolve<OfflineCache>(), c.Resolve<MemoryCache>())).As<IRepository>().SingleInstance();
            builder.Register(c => new OfflineCache(c.Resolve<IFileService>(), c.Resolve<IJsonService>())).As<OfflineCache>().SingleInstance();
            builder.Register(c => new MemoryCache(c.Resolve<IJsonService>())).As<MemoryCache>().SingleInstance();
            builder.Register(c => new AuthenticationService(c.Resolve<ICookieService>())).As<IAuthenticationService>().SingleInstance();
            builder.Register(c => new ApplicationStatusService(c.Resolve<IMessagingService>())).As<IApplicationStatusService>().SingleInstance();
            builder.RegisterType<TimeoutService>().As<ITimeoutService>().SingleInstance();

            // The provider is filled once with seven NotificationType-to-resolver pairs.
            // SingleInstance means the mapping is built on first resolve and then reused.
            builder.Register(c =>
            {
                var provider = new NotificationMapProvider();
                provider.CreateMap(NotificationType.AUCTION, new AuctionNotificationResolver());
                provider.CreateMap(NotificationType.LOT, new LotNotificationResolver());
                provider.CreateMap(NotificationType.CATALOG, new CatalogNotificationResolver());
                provider.CreateMap(NotificationType.LIVE_CATALOG, new LiveCatalogNotificationResolver());
                provider.CreateMap(NotificationType.WEBCAST, new WebcastNotificationResolver());
                provider.CreateMap(NotificationType.CUSTOM, new CustomUrlNotificationResolver());
                provider.CreateMap(NotificationType.MESSAGE, new MessageNotificationResolver());
                return provider;
            }).As<INotificationMapProvider>().SingleInstance();

            // Each handler takes the Command property of the singleton OpenNotificationUrlCommand,
            // so all six URL-opening handlers share one command object. Handlers are registered
            // only as their concrete classes, which is how the registry lambda below resolves
            // them.
            builder.Register(c => new AuctionNotificationHandler(
                c.Resolve<IPlatformIndependentDevice>(),
                c.Resolve<IAppSettings>(),
                c.Resolve<IMessagingService>(),
                c.Resolve<IApplicationStatusService>(),
                c.Resolve<INavigationService>(),
                c.Resolve<CommandHandlers.OpenNotificationUrlCommand>().Command)).SingleInstance();
            builder.Register(c => new LotNotificationHandler(
                c.Resolve<IPlatformIndependentDevice>(),
                c.Resolve<IAppSettings>(),
                c.Resolve<IMessagingService>(),
                c.Resolve<IApplicationStatusService>(),
                c.Resolve<INavigationService>(),
                c.Resolve<CommandHandlers.OpenNotificationUrlCommand>().Command)).SingleInstance();
            builder.Register(c => new CatalogNotificationHandler(
                c.Resolve<IPlatformIndependentDevice>(),
                c.Resolve<IAppSettings>(),
                c.Resolve<IMessagingService>(),
                c.Resolve<IApplicationStatusService>(),
                c.Resolve<INavigationService>(),
                c.Resolve<CommandHandlers.OpenNotificationUrlCommand>().Command)).SingleInstance();
            builder.Register(c => new LiveCatalogNotificationHandler(
                c.Resolve<IPlatformIndependentDevice>(),
                c.Resolve<IAppSettings>(),
                c.Resolve<IMessagingService>(),
                c.Resolve<IApplicationStatusService>(),
                c.Resolve<INavigationService>(),
                c.Resolve<CommandHandlers.OpenNotificationUrlCommand>().Command)).SingleInstance();
            builder.Register(c => new WebcastNotificationHandler(
                c.Resolve<IPlatformIndependentDevice>(),
                c.Resolve<IAppSettings>(),
                c.Resolve<IMessagingService>(),
                c.Resolve<IApplicationStatusService>(),
                c.Resolve<INavigationService>(),
                c.Resolve<CommandHandlers.OpenNotificationUrlCommand>().Command)).SingleInstance();
            builder.Register(c => new CustomUrlNotificationHandler(
                c.Resolve<IPlatformIndependentDevice>(),
                c.Resolve<IAppSettings>(),
                c.Resolve<IMessagingService>(),
                c.Resolve<IApplicationStatusService>(),
                c.Resolve<INavigationService>(),
                c.Resolve<CommandHandlers.OpenNotificationUrlCommand>().Command)).SingleInstance();
            // Unlike the other six handlers, this one takes only the device and navigation
            // services and no URL command.
            builder.Register(c => new MessageNotificationHandler(
                c.Resolve<IPlatformIndependentDevice>(),
                c.Resolve<INavigationService>())).SingleInstance();

            // Each of the seven handler singletons is resolved and added to the registry once, on
            // the registry's first resolve.
            builder.Register(c =>
            {
                var registry = new NotificationHandlerRegistry();
                registry.RegisterHandler(c.Resolve<AuctionNotificationHandler>());
                registry.RegisterHandler(c.Resolve<LotNotificationHandler>());
                registry.RegisterHandler(c.Resolve<CatalogNotificationHandler>());
                registry.RegisterHandler(c.Resolve<LiveCatalogNotificationHandler>());
                registry.RegisterHandler(c.Resolve<WebcastNotificationHandler>());
                registry.RegisterHandler(c.Resolve<CustomUrlNotificationHandler>());
                registry.RegisterHandler(c.Resolve<MessageNotificationHandler>());
                return registry;
            }).As<INotificationHandlerRegistry>().SingleInstance();

            // The dispatcher reaches handlers only through the registry interface, so it gets the
            // populated singleton built above.
            builder.Register(c => new NotificationDispatcher(c.Resolve<INotificationHandlerRegistry>())).As<INotificationDispatcher>().SingleInstance();
        }

        /// <summary>
        /// Each command class is registered as itself. Consumers resolve the class and pass on its
        /// Command property, and since every command here is a singleton, all consumers share that
        /// Command object.
        /// </summary>
        private static void RegisterCommands(ContainerBuilder builder)
        {
            // ValidateVersionCommand, the three list navigation commands and the two URL commands
            // all receive the same UpgradeAppCommand.Command.
            builder.Register(c => new ValidateVersionCommand(c.Resolve<IAppSettings>(), c.Resolve<BridgeLoader.IBridgeFactory>(), c.Resolve<UpgradeAppCommand>().Command)).SingleInstance();
            builder.Register(c => new NavigateGoBackCommand(c.Resolve<IMessagingService>())).SingleInstance();
            builder.Register(c => new NavigateRefreshCommand(c.Resolve<IMessagingService>())).SingleInstance();
            builder.Register(c => new NavigateToHomeCommand(c.Resolve<IMessagingService>())).SingleInstance();
            builder.Register(c => new NavigateToAuctionsCommand(c.Resolve<IMessagingService>(), c.Resolve<IAppSettings>(), c.Resolve<UpgradeAppCommand>().Command)).SingleInstance();
            builder.Register(c => new NavigateToWatchListCommand(c.Resolve<IMessagingService>(), c.Resolve<IAppSettings>(), c.Resolve<UpgradeAppCommand>().Command)).SingleInstance();
            builder.Register(c => new NavigateToBidListCommand(c.Resolve<IMessagingService>(), c.Resolve<IAppSettings>(), c.Resolve<UpgradeAppCommand>().Command)).SingleInstance();
            builder.Register(c => new NavigateToMenuCommand(c.Resolve<IMessagingService>())).SingleInstance();
            builder.Register(c => new NavigateHideMenuCommand(c.Resolve<IMessagingService>())).SingleInstance();
            // This resolves the dispatcher built in RegisterBridgeCommandHandlers, so login
            // navigation goes through the bridge request routing rather than IMessagingService.
            builder.Register(c => new NavigateToLoginCommand(c.Resolve<IBridgeRequestDispatcher>())).SingleInstance();
            builder.Register(c => new UpgradeAppCommand(c.Resolve<IMessagingService>())).SingleInstance();
            builder.Register(c => new OpenLaunchUrlCommand(c.Resolve<IMessagingService>(), c.Resolve<IAppSettings>(), c.Resolve<BridgeLoader.IBridgeFactory>(), c.Resolve<UpgradeAppCommand>().Command)).SingleInstance();
            builder.Register(c => new OpenNotificationUrlCommand(c.Resolve<IMessagingService>(), c.Resolve<IAppSettings>(), c.Resolve<BridgeLoader.IBridgeFactory>(), c.Resolve<UpgradeAppCommand>().Command)).SingleInstance();
            builder.Register(c => new ShowCompanyInfoCommand(c.Resolve<IRepository>(), c.Resolve<IMessagingService>())).SingleInstance();
            builder.Register(c => new HideCompanyInfoCommand(c.Resolve<IMessagingService>())).SingleInstance();
            // This is built with no dependencies, which is why it uses a plain parameterless
            // constructor call.
            builder.Register(c => new CallCompanyCommand()).SingleInstance();
            // Registered by type, so Autofac picks and fills EmailCompanyCommand's constructor by
            // reflection.
            builder.RegisterType<EmailCompanyCommand>().SingleInstance();
        }

        private static void RegisterPages(ContainerBuilder builder)
        {
            // HomePage is a singleton, so although both layout pages are registered per
            // dependency, this lambda runs once and HomePage keeps a single instance of each.
            // HomePage gets the view-model type, not an instance.
            builder.Register(c => new HomePage(typeof(HomePageViewModel), c.Resolve<HomePagePhone>(), c.Resolve<HomePagePhoneLandscape>())).SingleInstance();
            builder.RegisterType<HomePagePhone>().InstancePerDependency();
            builder.RegisterType<HomePagePhoneLandscape>().InstancePerDependency();
            // This view model is InstancePerDependency, so each resolve creates a new instance.
            // The commands it receives are still the shared singletons.
            builder.Register(c => new HomePageViewModel(
                c.Resolve<IAppSettings>(),
                c.Resolve<IAppTheme>(),
                c.Resolve<INavigationService>(),
                c.Resolve<ValidateVersionCommand>().Command,
                c.Resolve<NavigateToAuctionsCommand>().Command,
                c.Resolve<NavigateToWatchListCommand>().Command,
                c.Resolve<NavigateToBidListCommand>().Command,
                c.Resolve<ShowCompanyInfoCommand>().Command)).InstancePerDependency();

            // Both the menu page and its view model are singletons, so one menu instance and its
            // state last for the container's lifetime.
            builder.Register(c => new MenuPage(typeof(MenuPageViewModel))).SingleInstance();
            builder.Register(c => new MenuPageViewModel(
                c.Resolve<IAppSettings>(),
                c.Resolve<IRepository>(),
                c.Resolve<IAppTheme>(),
                c.Resolve<IMessagingService>(),
                c.Resolve<IAuthenticationService>(),
                c.Resolve<NavigateHideMenuCommand>().Command,
                c.Resolve<NavigateToLoginCommand>().Command)).SingleInstance();

            // Each resolve of WebViewPage or its view model makes a fresh object. Services such as
            // IRepository and ICookieService inside it remain shared singletons.
            builder.Register(c => new WebViewPage(typeof(WebViewPageViewModel))).InstancePerDependency();
            builder.Register(c => new WebViewPageViewModel(
                c.Resolve<IRepository>(),
                c.Resolve<IAppSettings>(),
                c.Resolve<IAppTheme>(),
                c.Resolve<ILoggingService>(),
                c.Resolve<IMessagingService>(),
                c.Resolve<INotificationService>(),
                c.Resolve<ICookieService>(),
                c.Resolve<NavigateGoBackCommand>().Command,
                c.Resolve<NavigateRefreshCommand>().Command,
                c.Resolve<NavigateToHomeCommand>().Command,
                c.Resolve<NavigateToWatchListCommand>().Command,
                c.Resolve<NavigateToMenuCommand>().Command)).InstancePerDependency();

            // The view model takes ITimeoutService, registered as a singleton above, so every
            // loading page shares one timeout service.
            builder.Register(c => new UrlLoadingPage(typeof(UrlLoadingPageViewModel))).InstancePerDependency();
            builder.Register(c => new UrlLoadingPageViewModel(
                c.Resolve<IMessagingService>(),
                c.Resolve<ITimeoutService>())).InstancePerDependency();

            // CompanyInfoPageViewModel uses the hide, call and email commands, while
            // ShowCompanyInfoCommand is the one given to the home page and the bridge dispatcher.
            builder.Register(c => new CompanyInfoPage(typeof(CompanyInfoPageViewModel))).InstancePerDependency();
            builder.Register(c => new CompanyInfoPageViewModel(
                c.Resolve<IDeviceCapabilities>(),
                c.Resolve<HideCompanyInfoCommand>().Command,
                c.Resolve<CallCompanyCommand>().Command,
                c.Resolve<EmailCompanyCommand>().Command)).InstancePerDependency();
        }

        /// <summary>
        /// Bridge requests are routed by message type. Currently only CompanyInfoShowBridgeRequest
        /// is mapped, and it goes to ShowCompanyInfoCommand's Command.
        /// </summary>
        private static void RegisterBridgeCommandHandlers(ContainerBuilder builder)
        {
            builder.Register(c =>
            {
                // The dispatcher is a singleton, so NavigateToLoginCommand and any other
                // IBridgeRequestDispatcher consumer get this same instance with its handler
                // already registered.
                var commandHandler = new BridgeRequestDispatcher();
                commandHandler.RegisterCommandHandler<Data.Messages.CompanyInfoShowBridgeRequest>(
                    c.Resolve<ShowCompanyInfoCommand>().Command);
                return commandHandler;
            }).As<IBridgeRequestDispatcher>().SingleInstance();
        }
    }
}
