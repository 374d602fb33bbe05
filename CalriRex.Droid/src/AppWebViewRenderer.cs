using Android.Content;
using CalriRex.Data.Services;
using CalriRex.Droid;
using CalriRex.Messages;
using CalriRex.Views;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(AppWebView), typeof(AppWebViewRenderer))]

namespace CalriRex.Droid
{
    /// <summary>
    /// Connects AppWebView to Android's web view: reports that the web view appeared, reloads it on
    /// request, and lets AppWebView take the requests that the page starts.
    /// </summary>
    public class AppWebViewRenderer : WebViewRenderer
    {
        public AppWebViewRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<WebView> e)
        {
            base.OnElementChanged(e);

            var messagingService = Resolver.Resolve<IMessagingService>();
            if (e.OldElement != null)
            {
                messagingService.Unsubscribe<WebViewRefreshMessage>(this);
            }
            if (e.NewElement != null)
            {
                messagingService.Subscribe<WebViewRefreshMessage>(this, message => Control.Reload());
                messagingService.Send(new OnWebViewAppearedMessage());
            }
        }

        protected override FormsWebViewClient GetWebViewClient()
        {
            return new AppWebViewClient(this);
        }

        private class AppWebViewClient : FormsWebViewClient
        {
            private AppWebViewRenderer _renderer;

            public AppWebViewClient(AppWebViewRenderer renderer) : base(renderer)
            {
                _renderer = renderer;
            }

            private AppWebView Element
            {
                get { return _renderer.Element as AppWebView; }
            }

            /// <summary>
            /// AppWebView answers false for a request it takes itself, and the page does not load it.
            /// </summary>
            public override bool ShouldOverrideUrlLoading(Android.Webkit.WebView view, string url)
            {
                if (Element != null && !Element.HandleWebRequest(url))
                {
                    return true;
                }
                return base.ShouldOverrideUrlLoading(view, url);
            }

            public override void OnPageFinished(Android.Webkit.WebView view, string url)
            {
                base.OnPageFinished(view, url);
                Element?.UpdateCanGoBack(view.CanGoBack());
            }
        }
    }
}
