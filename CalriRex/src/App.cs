/*
 * Builds the app's services and pages through the resolver when constructed. It then makes the web
 * view page the navigation root and the home page the start page, and shows the navigation's main
 * page. Each lifecycle callback logs one info line and sends a matching start, sleep or resume
 * message through the messaging service.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using CalriRex.Data.Services;
using CalriRex.Services;
using CalriRex.Messages;
using CalriRex.Views;

namespace CalriRex
{
    public class App : Application
    {
        public App()
        {
            // main services
            Resolver.Resolve<IAppSettings>();
            // The resolved instances are discarded, so these calls matter only for what resolving
            // does.
            Resolver.Resolve<IApplicationStatusService>();

            Resolver.Resolve<IBridgeRequestDispatcher>();

            // remote logging service
            if (Resolver.Resolve<IAppSettings>().IsRemoteLoggingEnabled())
                Resolver.Resolve<RemoteLogger>();

            // pages
            Resolver.Resolve<MenuPage>();

            // set navigation root page
            var nav = Resolver.Resolve<INavigationService>();
            // Both pages are assigned before MainPage is read from the navigation service.
            nav.RootPage = Resolver.Resolve<WebViewPage>();
            nav.StartPage = Resolver.Resolve<HomePage>();
            MainPage = nav.MainPage;
        }

        protected override void OnStart()
        {
            Resolver.Resolve<ILoggingService>().Info("Application OnStart");
            // The message goes out only after the log line is written, and each lifecycle callback
            // follows this same order.
            Resolver.Resolve<IMessagingService>().Send(new OnApplicationStartMessage());
        }

        protected override void OnSleep()
        {
            Resolver.Resolve<ILoggingService>().Info("Application OnSleep");
            Resolver.Resolve<IMessagingService>().Send(new OnApplicationSleepMessage());
        }

        protected override void OnResume()
        {
            Resolver.Resolve<ILoggingService>().Info("Application OnResume");
            Resolver.Resolve<IMessagingService>().Send(new OnApplicationResumeMessage());
        }
    }
}
