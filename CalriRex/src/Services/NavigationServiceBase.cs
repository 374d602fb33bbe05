/*
 * Drives the app's Xamarin.Forms page stack from messages. The constructor subscribes handlers
 * that turn menu, toolbar and web-view events into OpenUrlMessage sends, modal pushes and pops,
 * and alerts. Every handler works through MainPage, a NavigationPage built once when RootPage is
 * set, so RootPage must be assigned before any handler touches the stack. A UrlLoadingPage modal
 * covers URL loads until a web-view success or error message removes it. A private launch status
 * tracks whether the first launch URL has been opened, and a flag records whether the last web
 * navigation failed, which feeds CanGoBack.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using CalriRex.Data.Services;
using CalriRex.Messages;
using CalriRex.Models;
using CalriRex.Views;
using Xamarin.Forms;

namespace CalriRex.Services
{
    public abstract class NavigationServiceBase: INavigationService
    {
        private IMessagingService _messagingService;
        private IFeedbackService _feedbackService;
        private IPlatformIndependentDevice _device;
		protected IAppSettings _appSettings;

        private NavigationPage _mainPage;
        private PageBase _rootPage;
        private PageBase _startPage;

        private ICommand _openLaunchUrlCommand;

		/// <summary>
		/// Starts true, so until a page loads successfully CanGoBack treats the web view as failed;
		/// success sets it false and an error sets it true again.
		/// </summary>
		private bool _webNavigationError = true;
		/// <summary>
		/// Time of the last network alert actually shown; MinValue lets the first alert through.
		/// </summary>
		private DateTime _lastNetworkWarning = DateTime.MinValue;

		public NavigationPage MainPage {
			get { return _mainPage; }
		}

		public PageBase RootPage {
            get { return _rootPage; }
            set
            {
                // Set once: later assignments are ignored, so MainPage keeps wrapping the first
                // root page.
                if (_rootPage != null)
                {
                    return;
                }
                _rootPage = value;
                _mainPage = new NavigationPage(_rootPage);
            }
		}

        public PageBase StartPage
        {
            get { return _startPage;}
			set
			{
				// Set once and ignores null; RootPage must already be set because the push goes
				// through MainPage, and a start page equal to the root page is not pushed.
				if (_startPage != null || value == null)
				{
					return;
				}

                _startPage = value;
                if (_startPage != _rootPage) {
                    MainPage.PushAsync(_startPage, false);
                }
			}
        }

        public Page CurrentModal
        {
            // Gives the top modal, or null when there is no MainPage, no modal, or the top modal
            // is a NavigationPage, so the pop checks below never remove a modal NavigationPage.
            get
            {
                if (MainPage == null)
                {
                    return null;
                }
                if (MainPage.Navigation.ModalStack.Count == 0)
                {
                    return null;
                }
                var currentPage = MainPage.Navigation.ModalStack.Last();
				if (currentPage is NavigationPage)
                {
                    return null;
                }
                return currentPage;
            }
        }

		public bool CanGoBack
		{
			// False only while HomePage is showing and the last web navigation failed or none has
			// succeeded yet.
			get { return !(MainPage.CurrentPage is HomePage) || !_webNavigationError; }
		}

		public string CurrentUrl { get; protected set; }

		public NavigationServiceBase(IPlatformIndependentDevice device, IAppSettings appSettings, IMessagingService messagingService, IFeedbackService feedbackService, ICommand openLaunchUrlCommand)
        {
            _messagingService = messagingService;
            _feedbackService = feedbackService;
            _device = device;
			_appSettings = appSettings;

            _openLaunchUrlCommand = openLaunchUrlCommand;

			SubscribeToMessages ();
		}

		/// <summary>
		/// Each message type maps to one handler; most URL-loading handlers also trigger haptic
		/// feedback and show the loading modal.
		/// </summary>
		void SubscribeToMessages ()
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

		void WebNavigationMenuUrlHandler (WebNavigationMenuUrlMessage message) {
			var urlBuilder = new UriBuilder(message.Url);
			// Port -1 makes the builder write the URL with no port, so a menu URL carrying :80 or
			// :443 is sent without it.
			if (urlBuilder.Port == 80 || urlBuilder.Port == 443)
			{
				urlBuilder.Port = -1;
			}

			_messagingService.Send (new OpenUrlMessage { Url = urlBuilder.ToString() });
			_feedbackService.TriggerHaptic ();

			ShowUrlLoadingPage ("MenuUrl", "Loading...", "Navigation timed out.");
		}

		void WebNavigationHideMenuHandler (WebNavigationHideMenuMessage message) {
			// Pops only when the menu is the top modal, so any other modal stays in place.
			_device.BeginInvokeOnMainThread (async () => {
				if (CurrentModal is MenuPage) {
					await MainPage.Navigation.PopModalAsync (false);
				}
			});
		}

		void WebNavigationMenuHandler (WebNavigationShowMenuMessage message) {
			_device.BeginInvokeOnMainThread (async () => {
				// Any other modal, such as the loading page, is replaced by the menu.
				if (CurrentModal != null) {
					await MainPage.Navigation.PopModalAsync (false);
				}

				var menuPage = Resolver.Resolve<MenuPage> ();

				await MainPage.Navigation.PushModalAsync (menuPage, false);
			});
		}

		void ShowLoadingScreenHandler (ShowLoadingScreenMessage message) {
			ShowUrlLoadingPage ("Loading", "Loading...", "Navigation timed out.");
		}

		void WebNavigationGoBackHandler (WebNavigationGoBackMessage message) {
			_messagingService.Send (new WebViewGoBackMessage());
			_feedbackService.TriggerHaptic ();
		}

		void WebNavigationRefreshHandler (WebNavigationRefreshMessage message) {
			_messagingService.Send (new WebViewRefreshMessage());
			_feedbackService.TriggerHaptic ();
			ShowUrlLoadingPage ("Refresh", "Loading...", "Navigation timed out.");
		}

		void WebNavigationHomeHandler (WebNavigationHomeMessage message) {
			_feedbackService.TriggerHaptic ();

			MainPage.Navigation.PushAsync(Resolver.Resolve<HomePage>());
		}

		void WebNavigationAuctionsHandler (WebNavigationAuctionsMessage message) {
			// Keeps the launch URL's scheme, host, port and query and swaps in a new path.
			var auctionsUrl = new UriBuilder (_appSettings.GetLaunchUrl());
			auctionsUrl.Path = "/auctions/current";

			Resolver.Resolve<ILoggingService>().Debug("WebNavigationAuctionsHandler: Open url {0}", auctionsUrl.ToString());
			_messagingService.Send (new OpenUrlMessage { Url = auctionsUrl.ToString() });
			_feedbackService.TriggerHaptic ();
			ShowUrlLoadingPage (auctionsUrl.ToString(), "Loading...", "Navigation timed out.");
		}

		void WebNavigationAccountHandler (WebNavigationAccountMessage message) {
			var accountUrl = new UriBuilder (_appSettings.GetLaunchUrl());
			accountUrl.Path = "/account/edit";

			_messagingService.Send (new OpenUrlMessage { Url = accountUrl.ToString() });
			_feedbackService.TriggerHaptic ();
			ShowUrlLoadingPage ("Account", "Loading...", "Navigation timed out.");
		}

		void WebNavigationWatchListHandler(WebNavigationWatchListMessage message) {
			var watchListUrl = new UriBuilder (_appSettings.GetLaunchUrl ());
			watchListUrl.Path = "/account/watchlist";
			// Unlike the auctions, account and bid list handlers, this one also drops default
			// ports before sending.
			if (watchListUrl.Port == 80 || watchListUrl.Port == 443)
			{
				watchListUrl.Port = -1;
			}

			_messagingService.Send (new OpenUrlMessage { Url = watchListUrl.ToString () });
			_feedbackService.TriggerHaptic ();
			ShowUrlLoadingPage ("WatchList", "Loading...", "Navigation timed out.");
		}
			
		void WebNavigationBidListHandler (WebNavigationBidListMessage message) {
			var bidListUrl = new UriBuilder (_appSettings.GetLaunchUrl ());
			bidListUrl.Path = "/account/currentbids";

			_messagingService.Send (new OpenUrlMessage { Url = bidListUrl.ToString () });
			_feedbackService.TriggerHaptic ();
			ShowUrlLoadingPage ("BidList", "Loading...", "Navigation timed out.");
		}

        private void NavigateToUrlHandler(NavigateToUrlMessage message)
        {
            // A request for the page already showing, compared case-insensitively, is ignored;
            // while CurrentUrl is null every request passes, and UrlType values other than LAUNCH
            // and NOTIFICATION do nothing.
            if (CurrentUrl != null && message.Url != null && message.Url.ToLower() == CurrentUrl.ToLower())
            {
                return;
            }

            switch (message.UrlType)
            {
                case UrlType.LAUNCH:
                    OpenLaunchUrl(message);              
                    break;
                case UrlType.NOTIFICATION:
                    OpenNotificationUrl(message);              
                    break;
            }
        }

        private void OpenUrlHandler(OpenUrlMessage message)
        {
            // Any OpenUrlMessage ends the AppStart phase, so OnWebViewAppeared and OpenLaunchUrl
            // stop opening the launch URL afterwards.
            if (_launchStatus == LaunchStatus.AppStart)
            {
				_launchStatus = LaunchStatus.OpeningLaunchUrl;
			}
        }

        /// <summary>
        /// Starts as AppStart, the enum's first member.
        /// </summary>
        private LaunchStatus _launchStatus;
        private void OpenLaunchUrl(NavigateToUrlMessage message) {
			// Only the first launch request is honoured; later ones find the status already past
			// AppStart.
			if (_launchStatus != LaunchStatus.AppStart)
			{
				return;
			}

			_launchStatus = LaunchStatus.OpeningLaunchUrl;
			_messagingService.Send(new OpenUrlMessage {Url = message.Url});
			ShowUrlLoadingPage (message.Url, message.LoadingText, message.ErrorText);
        }

        private void OpenNotificationUrl(NavigateToUrlMessage message) {
            // Notification URLs open whatever the current status, and this state lets a later
            // success mark the load Succeeded.
            _launchStatus = LaunchStatus.OpeningNotificationUrl;

			_messagingService.Send(new OpenUrlMessage {Url = message.Url});
			ShowUrlLoadingPage (message.Url, message.LoadingText, message.ErrorText);
        }

		private void ShowUrlLoadingPage(string url, string loadingText, string errorText)
		{
			// On the UI thread the pushed pages are popped first, then any modal CurrentModal
			// reports is removed, so the loading page goes on top of the root page.
			_device.BeginInvokeOnMainThread (async () => {
				await MainPage.Navigation.PopToRootAsync (false);

				var loadingPage = Resolver.Resolve<UrlLoadingPage>();
				loadingPage.ViewModel.Model = new UrlLoadingModel { Url = url, LoadingText = loadingText, ErrorText = errorText };

				if (CurrentModal != null) {
					await MainPage.Navigation.PopModalAsync (false);
				}

				await MainPage.Navigation.PushModalAsync (loadingPage, false);
			});            
		}

		private void ShowCompanyInfoHandler(ShowCompanyInfoMessage message) {
			_device.BeginInvokeOnMainThread (async () => {
				// Replaces any current modal, and unlike the other modals here the info page is
				// pushed animated.
				if (CurrentModal != null) {
					await MainPage.Navigation.PopModalAsync (false);
				}

				var companyInfoPage = Resolver.Resolve<CompanyInfoPage>();
				companyInfoPage.ViewModel.Model = message.Model;

				await MainPage.Navigation.PushModalAsync (companyInfoPage);
			});
		}

		private void HideCompanyInfoHandler(HideCompanyInfoMessage message) {
			// Pops only when the info page is the top modal.
			if (CurrentModal is CompanyInfoPage)
			{
				MainPage.Navigation.PopModalAsync();
			}
		}

		private void OnWebViewAppearedHandler(OnWebViewAppearedMessage message)
		{
			// The launch command runs only before any URL has been opened, so later appearances of
			// the web view do not reload the launch URL.
			if (_launchStatus == LaunchStatus.AppStart) {
				_openLaunchUrlCommand.Execute (null);
			}
		}

		private void OnWebViewNavigationSuccessHandler(OnWebViewNavigationSuccessMessage message) {
			Resolver.Resolve<ILoggingService>().Info("OnWebViewNavigationSuccess: {0}", message.Url);
			// Updated before the UI work is queued, so a NavigateToUrl for this address is ignored
			// from now on.
			CurrentUrl = message.Url;
			_webNavigationError = false;

			_device.BeginInvokeOnMainThread (() => {
				// Either opening state becomes Succeeded; AppStart is left as it is, and the
				// loading modal is then removed with animation.
				if (_launchStatus == LaunchStatus.OpeningLaunchUrl || _launchStatus == LaunchStatus.OpeningNotificationUrl) {
					_launchStatus = LaunchStatus.Succeeded;
				}
				if (CurrentModal is UrlLoadingPage) {
					MainPage.Navigation.PopModalAsync(true);
				}
			});
		}
		private void OnWebViewNavigationErrorHandler(OnWebViewNavigationErrorMessage message)
		{
			// The flag is set at once; the UI steps then run in order: remove the loading modal,
			// make sure HomePage is showing, then show the error text.
			_webNavigationError = true;

			_device.BeginInvokeOnMainThread (async () => {
				if (CurrentModal is UrlLoadingPage) {
					await MainPage.Navigation.PopModalAsync(true);
				}

				if (!(MainPage.CurrentPage is HomePage))
				{
					await MainPage.Navigation.PushAsync(Resolver.Resolve<HomePage>(), false);
				}

				await MainPage.DisplayAlert ("Error Loading Page", message.ErrorText, "Ok");
			});
		}

		private async void LaunchAppStoreHandler(LaunchAppStoreMessage message) {
			await DisplayAlert ("App Update Required", "A required update is available from the app store. Tap Ok to visit the app store.", "Ok");
			// The store opens only after the user dismisses the alert.
			LaunchAppStore ();
		}

		private void ShowErrorDialogHandler(ShowErrorDialogMessage message) {
			_device.BeginInvokeOnMainThread (async () => {
				await DisplayAlert (message.Title, message.Message, "Close");
			});
		}

		private void ShowNetworkErrorDialogHandler(ShowNetworkErrorDialogMessage message) {
			// Guard against frivolous alerts
			if (!message.IgnoreAlertInterval && (DateTime.Now - _lastNetworkWarning).TotalSeconds < 60) {
				return;
			}

			// Only shown alerts restart the 60-second window: after an alert at 0 s, one at 30 s
			// is dropped and one at 61 s is shown and becomes the new reference;
			// IgnoreAlertInterval skips the check but still moves the reference.
			_lastNetworkWarning = DateTime.Now;

			_device.BeginInvokeOnMainThread (async () => {
				await DisplayAlert ("Network Error", message.Message, "Close");
			});
		}

		/// <summary>
		/// Called by LaunchAppStoreHandler after the update alert; subclasses supply how the store
		/// is opened.
		/// </summary>
		protected abstract void LaunchAppStore();

		public Task DisplayAlert(string title, string message, string cancel) {
			return MainPage.DisplayAlert (title, message, cancel);
		}

		/// <summary>
		/// Maps the chosen title back to its value: a later button with the same title overwrites
		/// an earlier one, cancel and destruction override a button sharing their title, and a null
		/// result (dismissal) gives default(T), e.g. 0 for int.
		/// </summary>
		public async Task<T> DisplayActionSheet<T>(string title, KeyValuePair<string, T>? cancel, KeyValuePair<string, T>? destruction, params KeyValuePair<string, T>[] buttons) {
			var buttonDictionary = new System.Collections.Generic.Dictionary<string, T>();
			foreach (var kvp in buttons)
			{
				buttonDictionary[kvp.Key] = kvp.Value;
			}

			string cancelKey = null;
			if (cancel.HasValue)
			{
				cancelKey = cancel.Value.Key;
				buttonDictionary[cancelKey] = cancel.Value.Value;
			}

			string destructionKey = null;
			if (destruction.HasValue)
			{
				destructionKey = destruction.Value.Key;
				buttonDictionary[destructionKey] = destruction.Value.Value;
			}

			var key = await MainPage.DisplayActionSheet(title, cancelKey, destructionKey, buttons.Select(kvp => kvp.Key).ToArray());
			if (key == null)
			{
				return default(T);
			}

			return buttonDictionary[key];
		}

        /// <summary>
        /// Progress of the initial URL load; OpenLaunchUrl, OpenNotificationUrl, OpenUrlHandler and
        /// OnWebViewNavigationSuccessHandler move it between states.
        /// </summary>
        private enum LaunchStatus
        {
            AppStart,
            OpeningLaunchUrl,
            OpeningNotificationUrl,
            Succeeded,
            Failed
        }
    }
}
