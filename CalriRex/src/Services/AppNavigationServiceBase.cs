/*
 * Turns app-wide messages into page navigation and alerts. URL requests send an OpenUrlMessage for
 * the web view and put a UrlLoadingPage up as the top modal over the root page; the web view's
 * success or error messages take it down again. A launch-status state machine is shared by the
 * launch, notification, open-url, web-view-appeared and success handlers, and lets the launch URL
 * be opened only from the app-start state. Most UI work is queued onto the main thread through the
 * device service, while flags such as the error state and CurrentUrl are updated on the calling
 * thread.
 */
using CalriRex.Data.Services;
using CalriRex.Messages;
using CalriRex.Models;
using CalriRex.ViewModels;
using CalriRex.Views;
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using Xamarin.Forms;

namespace CalriRex.Services
{
    public abstract class AppNavigationServiceBase : NavigationServiceBase
    {
        private IMessagingService _messagingService;
        private IFeedbackService _feedbackService;
        private IPlatformIndependentDevice _device;
        protected IAppSettings _appSettings;
        /// <summary>
        /// Executed with a null parameter by OnWebViewAppearedHandler, and only while the launch
        /// status is still APP_START.
        /// </summary>
        private ICommand _openLaunchUrlCommand;

        public override bool CanGoBack
        {
            // Back is refused only when HomePage is current and the last web navigation failed;
            // because the error flag starts true, HomePage cannot go back until some page has
            // loaded successfully.
            get { return !(MainPage.CurrentPage is HomePage) || !_webNavigationError; }
        }

        /**
         * True if the most recent WebNavigation request ended in an error.  A subsequent request may
         * either succeed (set to false) or fail (keep set to true).
         */
        private bool _webNavigationError = true;

        public AppNavigationServiceBase(IPlatformIndependentDevice device,
            IAppSettings appSettings,
            IMessagingService messagingService,
            IFeedbackService feedbackService,
            ICommand openLaunchUrlCommand)
        {
            _messagingService = messagingService;
            _feedbackService = feedbackService;
            _device = device;
            _appSettings = appSettings;
            _openLaunchUrlCommand = openLaunchUrlCommand;
            // Handlers are registered from the base constructor, so a message may reach them
            // before a derived class's constructor body has run.
            SubscribeToMessages();
        }

        private void SubscribeToMessages()
        {
            _messagingService.Subscribe<NavigateToUrlMessage>(this, NavigateToUrlHandler);
            _messagingService.Subscribe<OpenUrlMessage>(this, OpenUrlHandler);

            _messagingService.Subscribe<WebNavigationGoBackMessage>(this, WebNavigationGoBackHandler);
            _messagingService.Subscribe<WebNavigationRefreshMessage>(this, WebNavigationRefreshHandler);
            _messagingService.Subscribe<WebNavigationHomeMessage>(this, WebNavigationHomeHandler);
            _messagingService.Subscribe<WebNavigationAuctionsMessage>(this, WebNavigationAuctionsHandler);
            _messagingService.Subscribe<WebNavigationAccountMessage>(this, WebNavigationAccountHandler);
            _messagingService.Subscribe<WebNavigationWatchListMessage>(this, WebNavigationWatchListHandler);
            _messagingService.Subscribe<WebNavigationBidListMessage>(this, WebNavigationBidListHandler);
            _messagingService.Subscribe<WebNavigationShowMenuMessage>(this, WebNavigationMenuHandler);
            _messagingService.Subscribe<WebNavigationHideMenuMessage>(this, WebNavigationHideMenuHandler);
            _messagingService.Subscribe<WebNavigationMenuUrlMessage>(this, WebNavigationMenuUrlHandler);
            _messagingService.Subscribe<ShowLoadingScreenMessage>(this, ShowLoadingScreenHandler);
            _messagingService.Subscribe<OnWebViewAppearedMessage>(this, OnWebViewAppearedHandler);
            _messagingService.Subscribe<OnWebViewNavigationSuccessMessage>(this, OnWebViewNavigationSuccessHandler);
            _messagingService.Subscribe<OnWebViewNavigationErrorMessage>(this, OnWebViewNavigationErrorHandler);
            _messagingService.Subscribe<LaunchAppStoreMessage>(this, LaunchAppStoreHandler);
            _messagingService.Subscribe<ShowCompanyInfoMessage>(this, ShowCompanyInfoHandler);
            _messagingService.Subscribe<HideCompanyInfoMessage>(this, HideCompanyInfoHandler);
            _messagingService.Subscribe<ShowErrorDialogMessage>(this, ShowErrorDialogHandler);
            _messagingService.Subscribe<ShowNetworkErrorDialogMessage>(this, ShowNetworkErrorDialogHandler);
        }

        private void WebNavigationMenuUrlHandler(WebNavigationMenuUrlMessage message)
        {
            UriBuilder url = new UriBuilder(message.Url);

            // Port has to be -1 if the port number is the default for the scheme for the uri to be equal.
            if (url.Port == 80 || url.Port == 443) url.Port = -1;

            _messagingService.Send(new OpenUrlMessage { Url = url.ToString() });
            _feedbackService.TriggerHaptic();
            // The loading page gets the fixed label "MenuUrl" as its Url rather than the real
            // address.
            ShowUrlLoadingPage("MenuUrl", "Loading...", "Navigation timed out.");
        }

        private void WebNavigationHideMenuHandler(WebNavigationHideMenuMessage message)
        {
            // Only a MenuPage on top is popped; any other modal, such as the loading page, is left
            // in place.
            _device.BeginInvokeOnMainThread(async () =>
            {
                if (CurrentModal is MenuPage)
                    await MainPage.Navigation.PopModalAsync(false);
            });
        }

        private void WebNavigationMenuHandler(WebNavigationShowMenuMessage message)
        {
            _device.BeginInvokeOnMainThread(async () =>
            {
                // Whatever modal is on top is popped first, so the menu replaces it rather than
                // stacking over it.
                if (CurrentModal != null)
                    await MainPage.Navigation.PopModalAsync(false);

                MenuPage page = Resolver.Resolve<MenuPage>();

                await MainPage.Navigation.PushModalAsync(page, false);
            });
        }

        private void ShowLoadingScreenHandler(ShowLoadingScreenMessage message)
        {
            ShowUrlLoadingPage("Loading", "Loading...", "Navigation timed out.");
        }

        private void WebNavigationGoBackHandler(WebNavigationGoBackMessage message)
        {
            // Going back shows no loading page, unlike refresh and the shortcut handlers.
            _messagingService.Send(new WebViewGoBackMessage());
            _feedbackService.TriggerHaptic();
        }

        private void WebNavigationRefreshHandler(WebNavigationRefreshMessage message)
        {
            _messagingService.Send(new WebViewRefreshMessage());
            _feedbackService.TriggerHaptic();
            ShowUrlLoadingPage("Refresh", "Loading...", "Navigation timed out.");
        }

        private void WebNavigationHomeHandler(WebNavigationHomeMessage message)
        {
            _feedbackService.TriggerHaptic();
            // Unlike most handlers, this runs on the calling thread without main-thread dispatch,
            // does not await the push, and pushes HomePage even if it is already current.
            MainPage.Navigation.PushAsync(Resolver.Resolve<HomePage>());
        }

        private void WebNavigationAuctionsHandler(WebNavigationAuctionsMessage message)
        {
            UriBuilder url = new UriBuilder(_appSettings.GetLaunchUrl());
            // Setting Path replaces only the path: a launch URL whose path is /start ends up with
            // path /auctions/current, keeping its scheme, host, port and query.
            url.Path = "/auctions/current";
            Resolver.Resolve<ILoggingService>().Debug("WebNavigationAuctionsHandler: Open url {0}", url.ToString());
            _messagingService.Send(new OpenUrlMessage { Url = url.ToString() });
            _feedbackService.TriggerHaptic();
            // Here the loading page is given the full URL, whereas the other shortcut handlers
            // pass a label.
            ShowUrlLoadingPage(url.ToString(), "Loading...", "Navigation timed out.");
        }

        private void WebNavigationAccountHandler(WebNavigationAccountMessage message)
        {
            UriBuilder url = new UriBuilder(_appSettings.GetLaunchUrl());
            url.Path = "/account/edit";
            _messagingService.Send(new OpenUrlMessage { Url = url.ToString() });
            _feedbackService.TriggerHaptic();
            ShowUrlLoadingPage("Account", "Loading...", "Navigation timed out.");
        }

        private void WebNavigationWatchListHandler(WebNavigationWatchListMessage message)
        {
            UriBuilder url = new UriBuilder(_appSettings.GetLaunchUrl());
            url.Path = "/account/watchlist";

            // Port has to be -1 if the port number is the default for the scheme for the uri to be equal.
            if (url.Port == 80 || url.Port == 443) url.Port = -1;

            _messagingService.Send(new OpenUrlMessage { Url = url.ToString() });
            _feedbackService.TriggerHaptic();
            ShowUrlLoadingPage("WatchList", "Loading...", "Navigation timed out.");
        }

        private void WebNavigationBidListHandler(WebNavigationBidListMessage message)
        {
            UriBuilder url = new UriBuilder(_appSettings.GetLaunchUrl());
            url.Path = "/account/currentbids";
            _messagingService.Send(new OpenUrlMessage { Url = url.ToString() });
            _feedbackService.TriggerHaptic();
            ShowUrlLoadingPage("BidList", "Loading...", "Navigation timed out.");
        }

        private void NavigateToUrlHandler(NavigateToUrlMessage message)
        {
            // The comparison ignores case across the whole string, path included; if either URL is
            // null the message is never treated as a repeat.
            if (CurrentUrl != null && message.Url != null && message.Url.ToLower() == CurrentUrl.ToLower())
                return; // don't navigate to the same url more than once

            // UrlType values other than LAUNCH and NOTIFICATION are ignored.
            switch (message.UrlType)
            {
                case UrlType.LAUNCH: OpenLaunchUrl(message); break;
                case UrlType.NOTIFICATION: OpenNotificationUrl(message); break;
            }
        }

        private void OpenUrlHandler(OpenUrlMessage message)
        {
            // Any OpenUrlMessage reaching this handler, whatever its source, moves a fresh start
            // out of APP_START, so a later launch request or web-view appearance will not open the
            // launch URL again.
            if (_launchStatus == LaunchStatus.APP_START)
                _launchStatus = LaunchStatus.OPENING_LAUNCH_URL; // in case the webview is recreated
        }

        /// <summary>
        /// APP_START is the first member and therefore the field's initial value.
        /// </summary>
        enum LaunchStatus { APP_START, OPENING_LAUNCH_URL, OPENING_NOTIFICATION_URL, SUCCEEDED, FAILED }
        LaunchStatus _launchStatus;
        /**
         * Tracks the status of the launch url.
         */

        private void OpenLaunchUrl(NavigateToUrlMessage message)
        {
            if (_launchStatus != LaunchStatus.APP_START) return; // only handle the launch url if this if this is the first attempt since app start.

            // The status changes before sending, so a second launch request arriving while this
            // one loads is rejected by the guard above.
            _launchStatus = LaunchStatus.OPENING_LAUNCH_URL;
            _messagingService.Send(new OpenUrlMessage { Url = message.Url });
            ShowUrlLoadingPage(message.Url, message.LoadingText, message.ErrorText);
        }


        private void OpenNotificationUrl(NavigateToUrlMessage message)
        {
            // Notification URLs open from any state, even while the launch URL is still loading,
            // and take over the status so that a success is recorded for them.
            _launchStatus = LaunchStatus.OPENING_NOTIFICATION_URL;
            _messagingService.Send(new OpenUrlMessage { Url = message.Url });
            ShowUrlLoadingPage(message.Url, message.LoadingText, message.ErrorText);
        }

        private void ShowUrlLoadingPage(string url, string loadingText, string errorText)
        {
            _device.BeginInvokeOnMainThread(async () =>
            {
                // When opening a notification during navigation, or restarting the webview, we don't want a full page of back stack.
                await MainPage.Navigation.PopToRootAsync(false);

                UrlLoadingPage loadingPage = Resolver.Resolve<UrlLoadingPage>();

                // The model is assigned before the push, so the page already holds its URL and
                // texts when it is shown.
                loadingPage.ViewModel.Model = new UrlLoadingModel()
                {
                    Url = url,
                    LoadingText = loadingText,
                    ErrorText = errorText
                };

                // The current top modal, such as the menu or an earlier loading page, is popped so
                // the new loading page replaces it.
                if (CurrentModal != null)
                    await MainPage.Navigation.PopModalAsync(false);

                await MainPage.Navigation.PushModalAsync(loadingPage, false);
            });
        }

        private void ShowCompanyInfoHandler(ShowCompanyInfoMessage message)
        {
            _device.BeginInvokeOnMainThread(async () =>
            {
                if (CurrentModal != null)
                    await MainPage.Navigation.PopModalAsync(false);

                CompanyInfoPage page = Resolver.Resolve<CompanyInfoPage>();
                // The message's model is attached before pushing; this modal is animated, unlike
                // the menu and loading pages.
                page.ViewModel.Model = message.Model;

                await MainPage.Navigation.PushModalAsync(page, true);
            });
        }

        private void HideCompanyInfoHandler(HideCompanyInfoMessage message)
        {
            // Runs on the calling thread and does not await the pop; nothing happens unless the
            // company info page is the top modal.
            if (CurrentModal is CompanyInfoPage)
            {
                MainPage.Navigation.PopModalAsync(true);
            }
        }

        private void OnWebViewAppearedHandler(OnWebViewAppearedMessage message)
        {
            // Once any URL has been opened, the web view can appear again without the launch
            // command being run.
            if (_launchStatus == LaunchStatus.APP_START)
                _openLaunchUrlCommand.Execute(null);
        }


        private void OnWebViewNavigationSuccessHandler(OnWebViewNavigationSuccessMessage message)
        {
            Resolver.Resolve<ILoggingService>().Info("OnWebViewNavigationSuccess: {0}", message.Url);
            // CurrentUrl feeds the duplicate check in NavigateToUrlHandler; both values are set at
            // once, before the queued UI work runs.
            CurrentUrl = message.Url;
            _webNavigationError = false;

            _device.BeginInvokeOnMainThread(() =>
            {
                // Only an in-flight request becomes SUCCEEDED; a success while still at APP_START
                // leaves it there, so the launch URL can still be opened later.
                if (_launchStatus == LaunchStatus.OPENING_LAUNCH_URL || _launchStatus == LaunchStatus.OPENING_NOTIFICATION_URL)
                    _launchStatus = LaunchStatus.SUCCEEDED;

                // The pop is not awaited, and other modals such as the menu stay open.
                if (CurrentModal is UrlLoadingPage)
                    MainPage.Navigation.PopModalAsync(true);
            });
        }

        private void OnWebViewNavigationErrorHandler(OnWebViewNavigationErrorMessage message)
        {
            // Set immediately so CanGoBack reflects the failure even before the dialog appears.
            _webNavigationError = true;

            _device.BeginInvokeOnMainThread(async () =>
            {
                if (CurrentModal is UrlLoadingPage)
                    await MainPage.Navigation.PopModalAsync(true);

                // HomePage is pushed only when it is not already current, avoiding a second copy
                // on the stack.
                if (!(MainPage.CurrentPage is HomePage))
                    await MainPage.Navigation.PushAsync(Resolver.Resolve<HomePage>(), false);

                // The launch status is left as it is, so a failed launch stays in
                // OPENING_LAUNCH_URL and later launch requests do not retry it.
                await MainPage.DisplayAlert("Error Loading Page", message.ErrorText, "Ok");
            });
        }

        /// <summary>
        /// async void: the store opens only after the awaited alert completes, and exceptions from
        /// either call do not reach the message sender.
        /// </summary>
        private async void LaunchAppStoreHandler(LaunchAppStoreMessage message)
        {
            await DisplayAlert(
                "App Update Required",
                "A required update is available from the app store. Tap Ok to visit the app store.",
                "Ok");
            LaunchAppStore();
        }

        private void ShowErrorDialogHandler(ShowErrorDialogMessage message)
        {
            _device.BeginInvokeOnMainThread(async () =>
            {
                // Title and body come straight from the message, with a fixed "Close" button.
                await DisplayAlert(message.Title, message.Message, "Close");
            });
        }

        /// <summary>
        /// MinValue lets the first network warning always pass the interval check.
        /// </summary>
        DateTime _lastNetworkWarning = DateTime.MinValue;
        /**
         * To throttle the display of network warnings to once every minute.
         * This can be unsuppressed by setting IgnoreAlertInterval in the message.
         */

        private void ShowNetworkErrorDialogHandler(ShowNetworkErrorDialogMessage message)
        {
            // Example: a warning shown at 0 s suppresses one arriving at 45 s (45 < 60), but one
            // at 61 s is shown and restarts the interval; with IgnoreAlertInterval set the check
            // is skipped, though the time is still recorded.
            if(!message.IgnoreAlertInterval && (DateTime.Now - _lastNetworkWarning).TotalSeconds < 60) return;

            // The time is recorded when the alert is queued, not when the user closes it.
            _lastNetworkWarning = DateTime.Now;

            _device.BeginInvokeOnMainThread(async () =>
            {
                await DisplayAlert("Network Error", message.Message, "Close");
            });
        }
    }
}
