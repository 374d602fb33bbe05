/*
 * Tests drive a simulated Android device through the app's web view: resolving the native bridge,
 * the version check, launch, dashboard tiles, toolbar buttons, pages on other hosts, failed loads,
 * loading timeouts and bridge links. Device is static and shared by all tests, so each test first
 * calls Reset or Launch and then acts through Device.Run. Results are observed by taking a Mark,
 * then reading output since it or polling with WaitFor and WaitForOutput. Two nested helpers build
 * on the real TimeoutService: one exposes its pending work, the other shortens its delays.
 */
using System;
using System.Linq;
using System.Threading;
using System.Windows.Input;
using Android.App;
using CalriRex.Bridge;
using CalriRex.Bridge.Core.Services;
using CalriRex.BridgeLoader;
using CalriRex.CommandHandlers;
using CalriRex.Data.Services;
using CalriRex.Droid.Core;
using CalriRex.Droid.Core.Services;
using CalriRex.Messages;
using CalriRex.Models;
using CalriRex.Services;
using CalriRex.ViewModels;
using CalriRex.Views;
using Xamarin.Forms;
using Xunit;

namespace CalriRex.Tests
{
    public class WebViewTests
    {
        /// <summary>
        /// Read fresh on each access; the cast throws if the navigation root is not showing a
        /// WebViewPageViewModel.
        /// </summary>
        private static WebViewPageViewModel WebViewModel
        {
            get { return (WebViewPageViewModel)Device.Navigation.RootPage.ViewModel; }
        }

        private static HomePageViewModel Home
        {
            get { return (HomePageViewModel)Device.Navigation.StartPage.ViewModel; }
        }

        [Fact]
        public void ValidVersionLoadsTheBridgeAndAnOldAppIsSentToTheStore()
        {
            Device.Reset();
            Assert.NotNull(BridgeResolver.Resolve<INativeWebBridge>());
            Assert.True(Resolver.Resolve<IBridgeFactory>().ShouldHandleRequest("cyledex://device/CompanyInfo/Show?Id=1"));

            // A minimum of 9.0 makes the running app too old, so validation should take the
            // upgrade path; the finally block puts back 0.9 for other tests that read the same
            // server data.
            Device.Server.Data["Version"]["MinAndroid"] = "9.0";
            try
            {
                var settings = new AndroidAppSettings(Resolver.Resolve<IApplicationService>());
                // The upgrade command is passed in as the action validation runs when the version
                // is too low.
                var validate = new ValidateVersionCommand(settings, Resolver.Resolve<IBridgeFactory>(), Resolver.Resolve<UpgradeAppCommand>().Command);
                // The mark is taken just before the command runs, so the output read afterwards
                // holds only what this command produced.
                var mark = Device.Mark();

                Device.Run(() => validate.Command.Execute(null));

                // Returns once the store intent is logged; the update alert is then checked in the
                // same output.
                var output = Device.WaitForOutput(mark, "[intent] android.intent.action.VIEW https://store.example.com/cyledex");
                Assert.Contains("[alert] App Update Required: A required update is available from the app store. Tap Ok to visit the app store. [Ok]", output);
            }
            finally
            {
                Device.Server.Data["Version"]["MinAndroid"] = "0.9";
            }
        }

        [Fact]
        public void LaunchUrlOpensBehindALoadingPageAndGetsTheBridgeScripts()
        {
            Device.Launch();
            var launch = Device.OutputSince(0);

            // IndexOf gives -1 when text is absent, which fails the ordering check; the launch
            // output is passed as the assert message so a failure shows it.
            var loading = launch.IndexOf("[screen] UrlLoadingPage: Loading CyleDex...");
            var finished = launch.IndexOf("[web] finished http://localhost/");
            var scripts = launch.IndexOf("[web] evaluate: // The page's side of the bridge");
            Assert.True(loading >= 0 && finished > loading && scripts > finished, launch);
            Assert.Contains("NativeBridge.CompanyInfo = {", launch);
            // Searching only after the finished entry checks that the web view page appears after
            // the page has loaded.
            Assert.Contains("[screen] WebViewPage", launch.Substring(finished));
        }

        [Fact]
        public void DashboardTilesOpenTheirPagesBehindALoadingPage()
        {
            Device.Launch();
            // Each tile pairs a command with the URL it should end on; the last one sends the
            // account message directly because it is not a property of the home view model.
            var tiles = new[]
            {
                Tuple.Create(Home.NavigateToAuctions, "http://localhost:80/auctions/current"),
                Tuple.Create(Home.NavigateToBidList, "http://localhost:80/account/currentbids"),
                Tuple.Create(Home.NavigateToWatchList, "http://localhost/account/watchlist"),
                Tuple.Create<ICommand, string>(new Command(() => Resolver.Resolve<IMessagingService>().Send(new WebNavigationAccountMessage())), "http://localhost:80/account/edit")
            };
            foreach (var tile in tiles)
            {
                // Resetting per tile gives each tile the same starting state and a mark that
                // covers only its own output.
                Device.Reset();
                var mark = Device.Mark();

                Device.Run(() => tile.Item1.Execute(null));

                // A null modal means the loading page has been dismissed after the target URL
                // loaded.
                Device.WaitFor(() => Device.Navigation.CurrentUrl == tile.Item2 && Device.Navigation.CurrentModal == null);
                Assert.Contains("[screen] UrlLoadingPage: Loading...", Device.OutputSince(mark));
            }
        }

        [Fact]
        public void ToolbarGoesBackRefreshesAndOpensHomeWatchListAndMenu()
        {
            Device.Reset();
            // The view model is captured once and its commands are reused after navigation moves
            // away from the web view.
            var toolbar = WebViewModel;
            Device.Run(() => Device.Browser.FollowLink("http://localhost/auctions/current"));
            Device.WaitFor(() => Device.Navigation.CurrentUrl == "http://localhost/auctions/current");

            // Going back from the auctions page returns to the root URL.
            Device.Run(() => toolbar.NavigateGoBack.Execute(null));
            Device.WaitFor(() => Device.Navigation.CurrentUrl == "http://localhost/");

            var mark = Device.Mark();
            Device.Run(() => toolbar.NavigateRefresh.Execute(null));
            var output = Device.WaitForOutput(mark, "[web] finished http://localhost/");
            Assert.Contains("[screen] UrlLoadingPage: Loading...", output);
            Device.WaitFor(() => Device.Navigation.CurrentModal == null);

            Device.Run(() => toolbar.NavigateToHome.Execute(null));
            Device.WaitFor(() => Device.VisiblePage is HomePage);

            // Reset is needed because the home page is now visible; the captured toolbar is still
            // used afterwards.
            Device.Reset();
            Device.Run(() => toolbar.NavigateToWatchList.Execute(null));
            Device.WaitFor(() => Device.Navigation.CurrentUrl == "http://localhost/account/watchlist");

            Device.Run(() => toolbar.NavigateToMenu.Execute(null));
            Device.WaitFor(() => Device.VisiblePage is MenuPage);
        }

        [Fact]
        public void PageOnAnotherHostOffersTheWayBack()
        {
            Device.Reset();
            var viewModel = WebViewModel;

            Device.Run(() => Device.Browser.FollowLink("http://127.0.0.1/auctions/current"));
            Device.WaitFor(() => viewModel.IsBrowsingExternal);
            Assert.Equal("Return to CyleDex", viewModel.ReturnLabel);

            // The banner is found by layout position: the root content Grid, its second child
            // Grid, then its only StackLayout; Single throws if the layout changes.
            var banner = Device.Run(() => ((Grid)((Grid)Device.Navigation.RootPage.Content).Children[1]).Children.OfType<StackLayout>().Single());
            Device.Tap(banner);

            Device.WaitFor(() => Device.Navigation.CurrentUrl == "http://localhost/" && !viewModel.IsBrowsingExternal);
        }

        [Fact]
        public void FailedPageBringsTheHomePageAndAnErrorAndTheLoadingPageTimesOut()
        {
            Device.Reset();
            var mark = Device.Mark();

            // A load from port 1 fails and should raise the connection alert and bring back the
            // home page.
            Device.Run(() => Device.Browser.FollowLink("http://localhost:1/"));

            Device.WaitForOutput(mark, "[alert] Error Loading Page: Please verify your internet connection and try again.");
            Device.WaitFor(() => Device.VisiblePage is HomePage);

            // A separate messaging service and shortened timeouts test the loading view model
            // without the device.
            var messaging = new MessagingService();
            var errors = new System.Collections.Concurrent.ConcurrentQueue<OnWebViewNavigationErrorMessage>();
            messaging.Subscribe<OnWebViewNavigationErrorMessage>(this, errors.Enqueue);
            var timeouts = new ShortTimeouts();
            var loading = new UrlLoadingPageViewModel(messaging, timeouts)
            {
                Model = new UrlLoadingModel { Url = "http://localhost/slow", LoadingText = "Loading...", ErrorText = "Navigation timed out." }
            };

            // Disappearing right after appearing cancels the timeout; the 300 ms sleep is well
            // past the 90 ms shortened delay, so no error may arrive.
            loading.OnAppearing();
            loading.OnDisappearing();
            Thread.Sleep(300);
            Assert.Empty(errors);

            loading.OnAppearing();
            Device.WaitFor(() => errors.Count == 1);
            // The view model asks for 90000 ms, which ShortTimeouts runs as 90 ms.
            Assert.Equal(90000, timeouts.Requested);
            Assert.Equal("http://localhost/slow", errors.Single().Url);
            Assert.Equal("Navigation timed out.", errors.Single().ErrorText);

            // Two thousand zero-length timeouts check that every one fires and that Pending drops
            // back to 0 once they have.
            var pending = new PendingTimeouts();
            var fired = new System.Collections.Concurrent.ConcurrentBag<int>();
            foreach (var i in Enumerable.Range(0, 2000))
            {
                // foreach gives each iteration its own i, so each callback adds its own index.
                pending.Start(0, () => fired.Add(i));
            }
            Device.WaitFor(() => fired.Count == 2000);
            Assert.Equal(0, pending.Pending);
        }

        [Fact]
        public void BridgeLinkIsAcknowledgedAndOpensTheCompanyWhileOtherLinksLoad()
        {
            Device.Reset();
            var mark = Device.Mark();

            // Links with the cyledex scheme are handled by the bridge rather than loaded in the
            // web view.
            Device.Run(() => Device.Browser.FollowLink("cyledex://device/CompanyInfo/Show?Id=1"));

            Device.WaitFor(() => Device.VisiblePage is CompanyInfoPage);
            Assert.Equal("Test Auctions", ((CompanyInfoPageViewModel)Device.VisiblePage.BindingContext).CompanyName);
            var output = Device.OutputSince(mark);
            Assert.Contains("[web] evaluate: NativeBridge.acknowledgeRequest();", output);
            Assert.DoesNotContain("[web] loading cyledex:", output);

            Device.Reset();
            // An ordinary http link must still load after a bridge request was handled.
            Device.Run(() => Device.Browser.FollowLink("http://localhost/account/currentbids"));
            Device.WaitFor(() => Device.Navigation.CurrentUrl == "http://localhost/account/currentbids");
        }

        private class PendingTimeouts : TimeoutService
        {
            public int Pending
            {
                // Counts the base service's timeout tasks and cancellation sources together; both
                // are read directly from TimeoutService fields.
                get { return _timeoutTasks.Count + _cancellationSources.Count; }
            }
        }

        /// <summary>
        /// The real timeout service, with each timeout a thousand times shorter.
        /// </summary>
        private class ShortTimeouts : ITimeoutService
        {
            private readonly TimeoutService _timeouts = new TimeoutService();

            /// <summary>
            /// Holds the delay from the most recent Start call, before it is shortened.
            /// </summary>
            public int Requested { get; private set; }

            public TimeoutHandle Start(int msTimeout, Action callback)
            {
                Requested = msTimeout;
                // Integer division: 90000 becomes 90, and any request under 1000 becomes 0.
                return _timeouts.Start(msTimeout / 1000, callback);
            }

            public void Cancel(TimeoutHandle handle)
            {
                // Handles come from the wrapped service, so cancelling is passed straight to it.
                _timeouts.Cancel(handle);
            }
        }
    }
}
