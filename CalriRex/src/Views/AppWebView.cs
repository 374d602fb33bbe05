/*
 * A Xamarin.Forms web view that keeps a two-way bindable WebLocation string in step with the page
 * actually loaded. It also relays navigation results, back requests and JavaScript bridge traffic
 * through the app messaging service. Setting WebLocation runs OnWebLocationChanged, which loads
 * the URL. Each completed navigation calls OnNavigationSuccess or OnNavigationError, and these
 * write back to WebLocation only after updating _webLocation, so the echoed change is recognised
 * and does not reload. HandleWebRequest decides per URL whether the page loads or the URL is
 * diverted to the bridge.
 */
using System;
using CalriRex.Data.Services;
using CalriRex.Messages;
using CalriRex.Services;
using Xamarin.Forms;

namespace CalriRex.Views
{
    public class AppWebView : WebView
    {
        public static readonly BindableProperty WebLocationProperty = BindableProperty.Create(
            "WebLocation",
            typeof(string),
            typeof(AppWebView),
            default(string),
            defaultBindingMode: BindingMode.TwoWay,
            propertyChanged: 
                (bindable, oldValue, newValue) => (bindable as AppWebView).OnWebLocationChanged((string)oldValue, (string)newValue)
            );

        public virtual string WebLocation
        {
            get { return (string)GetValue(WebLocationProperty); }
            set { SetValue(WebLocationProperty, value); }
        }

        /// <summary>
        /// Last location this view recorded itself; incoming WebLocation values equal to it are
        /// treated as echoes of its own writes rather than new requests.
        /// </summary>
        private string _webLocation;
        /// <summary>
        /// Extra permission to go back, set through UpdateCanGoBack and OR'd with the platform
        /// CanGoBack; a navigation error clears it.
        /// </summary>
        private bool _fixedCanGoBack = false;
        public bool FixedCanGoBack { get { return _fixedCanGoBack; } }

        private IMessagingService _messagingService;

        public AppWebView()
        {
            _messagingService = Resolver.Resolve<IMessagingService>();
            // Navigation results and message subscriptions are wired once per instance, with this
            // instance as the subscriber key.
            this.Navigated += OnNavigated;
            SubscribeToMessages();
        }

        private void SubscribeToMessages()
        {
            _messagingService.Subscribe<WebViewGoBackMessage>(this, message => HandleGoBack());

            _messagingService.Subscribe<Data.Messages.EvaluateJavascriptBridgeRequest>(this, message => {
                this.Eval(message.Javascript);
            });
        }

        private void OnNavigated(object sender, WebNavigatedEventArgs e)
        {
            var logger = Resolver.Resolve<ILoggingService>();
            logger.Info("WebView navigation completed: {0}", e.Result);

            if (e.Result == WebNavigationResult.Success)
            {
                OnNavigationSuccess(e.Url);
            }
            else
            {
                OnNavigationError(e.Url, e.Result.ToString());
            }
        }

        public void UpdateCanGoBack(bool canGoBack)
        {
            _fixedCanGoBack = canGoBack;
        }

        private void HandleGoBack()
        {
            var logger = Resolver.Resolve<ILoggingService>();
            logger.Debug("AppWebView: HandleGoBack");

            // When neither flag allows going back, a home-navigation message is sent so the
            // request is still handled.
            if (FixedCanGoBack || this.CanGoBack)
            {
                this.GoBack();
            }
            else
            {
                _messagingService.Send(new WebNavigationHomeMessage());
            }
        }

        public void OnNavigationSuccess(string url)
        {
            var logger = Resolver.Resolve<ILoggingService>();
            logger.Debug("AppWebView+OnNavigationSuccess: {0}", url);

            var appSettings = Resolver.Resolve<IAppSettings>();

            _messagingService.Send(new ExternalUrlMessage
                {
                    IsExternal = appSettings.IsLinkExternal(url),
                    Url = url
                });

            _messagingService.Send(new OnWebViewNavigationSuccessMessage { Url = url });

            _messagingService.Send(new Data.Messages.InjectJavascriptMessage());
            // _webLocation must be set before WebLocation: for a load of page A, the property
            // callback then receives A, finds it equal to _webLocation and returns instead of
            // reloading A.
            _webLocation = url;
            this.WebLocation = url;
        }

        public void OnNavigationError(string url, string reason)
        {
            var logger = Resolver.Resolve<ILoggingService>();
            logger.Debug("AppWebView+OnNavigationError: {0}", url);

            _messagingService.Send(new OnWebViewNavigationErrorMessage
            {
                Url = url,
                ErrorText = string.Format("Please verify your internet connection and try again.\n\nError: {0}", reason)
            });

            // Same ordering for null, so the callback returns early and Source is left as it was,
            // allowing a later retry.
            _webLocation = null;
            this.WebLocation = null;
            _fixedCanGoBack = false;

        }

        public virtual void OnWebLocationChanged(string oldValue, string newValue)
        {
            if (_webLocation == newValue)
            {
                var log = Resolver.Resolve<ILoggingService>();
                log.Debug("AppWebView+OnWebLocationChanged: _webLocation not changed {0}", _webLocation);
                return;
            }

            // The first location creates the source; _webLocation stays unchanged until that
            // navigation reports success.
            if (this.Source == null)
            {
                var log = Resolver.Resolve<ILoggingService>();
                log.Debug("AppWebView+OnWebLocationChanged: Initializing Source to {0}", newValue);
                this.Source = new UrlWebViewSource { Url = newValue };
                return;
            }

            if (newValue == null)
            {
                var log = Resolver.Resolve<ILoggingService>();
                log.Debug("AppWebView+OnWebLocationChanged: setting to null");

                this.Source = null;
                _webLocation = null;
                return;
            }

            _webLocation = newValue;


            // The existing source object is reused and only its Url is changed.
            var currentUrlSource = this.Source as UrlWebViewSource;
            // Assigning an unchanged Url would not reload. For example, after an error on A,
            // _webLocation is null; setting WebLocation to A again passes the checks above, so the
            // Url goes to about:blank and then back to A, forcing a retry.
            if (currentUrlSource.Url == newValue)
            {
                var log = Resolver.Resolve<ILoggingService>();
                log.Debug("AppWebView+OnWebLocationChanged: setting location to about:blank to force refresh");
                currentUrlSource.Url = @"about:blank";
            }

            var logger = Resolver.Resolve<ILoggingService>();
            logger.Debug("AppWebView+OnWebLocationChanged: {0}", newValue);

            currentUrlSource.Url = newValue;
        }

        /// <summary>
        /// Posts the bridge message on the main thread and returns false, so the URL is not loaded
        /// as a page.
        /// </summary>
        private bool HandleBridgeRequest(string url)
        {
            Device.BeginInvokeOnMainThread(() =>
                {
                    _messagingService.Send(new Data.Messages.WebToNativeBridgeRequest { Url = url });
                }
            );

            return false;
        }

        public bool ShouldHandleRequest(string url)
        {
            var bridgeFactory = Resolver.Resolve<BridgeLoader.IBridgeFactory>();
            return bridgeFactory.ShouldHandleRequest(url);
        }

        /// <summary>
        /// Returns true to let the web view load the URL; bridge URLs are dispatched instead and
        /// yield false.
        /// </summary>
        public virtual bool HandleWebRequest(string url)
        {
            if (ShouldHandleRequest(url))
            {
                return HandleBridgeRequest(url);
            }

            return true;
        }
    }
}
