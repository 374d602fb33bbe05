// Stand-in for the Android build of Xamarin.Forms (Mono.Android): the activity that loads the Forms
// application, shows its pages on this device's screen, asks the user's answers to dialogs on the
// console, and renders web views with the browser stand-in.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using Android.Content;
using Android.OS;
using Xamarin.Forms.Internals;
using AWebView = Android.Webkit.WebView;

namespace Xamarin.Forms.Platform.Android
{
    /// <summary>
    /// Stands in for the Android platform of Xamarin.Forms: the activity passes lifecycle and
    /// back-button events to the Forms application, and Screen tracks the visible page, updating on
    /// each push, pop or modal change, laying it out at the device's scaled size and printing its
    /// texts. Dialogs sent through MessagingCenter are printed and answered from the console, and
    /// web views get a WebViewRenderer whose FormsWebViewClient turns the browser's page events
    /// into the element's Navigating and Navigated events.
    /// </summary>
    public interface IVisualElementRenderer : IRegisterable
    {
        VisualElement Element { get; }

        void SetElement(VisualElement element);
    }

    public class ElementChangedEventArgs<TElement> : EventArgs where TElement : Element
    {
        public ElementChangedEventArgs(TElement oldElement, TElement newElement)
        {
            OldElement = oldElement;
            NewElement = newElement;
        }

        public TElement NewElement { get; private set; }

        public TElement OldElement { get; private set; }
    }

    public static class Platform
    {
        private static readonly ConditionalWeakTable<VisualElement, IVisualElementRenderer> Renderers = new ConditionalWeakTable<VisualElement, IVisualElementRenderer>();

        public static IVisualElementRenderer GetRenderer(VisualElement element)
        {
            IVisualElementRenderer renderer;
            return Renderers.TryGetValue(element, out renderer) ? renderer : null;
        }

        internal static void CreateRenderer(VisualElement element, Context context)
        {
            if (GetRenderer(element) != null)
            {
                return;
            }
            var renderer = Registrar.Registered.GetHandlerForObject<IVisualElementRenderer>(element, context);
            element.IsPlatformEnabled = true;
            Renderers.Add(element, renderer);
            renderer.SetElement(element);
        }
    }

    public class FormsAppCompatActivity : global::Android.App.Activity
    {
        private Screen _screen;
        private Xamarin.Forms.Application _application;
        private bool _started;
        private bool _paused;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        protected void LoadApplication(Xamarin.Forms.Application application)
        {
            _application = application;
            Xamarin.Forms.Application.SetCurrentApplication(application);
            _screen = new Screen(this, application);
        }

        protected override void OnStart()
        {
            base.OnStart();
            if (!_started)
            {
                _started = true;
                _application?.SendStart();
            }
        }

        protected override void OnResume()
        {
            base.OnResume();
            if (_paused)
            {
                _paused = false;
                _application?.SendResume();
            }
        }

        protected override void OnPause()
        {
            base.OnPause();
            _paused = true;
            _application?.SendSleep();
        }

        public override void OnBackPressed()
        {
            if (_screen == null || !_screen.SendBackButtonPressed())
            {
                base.OnBackPressed();
            }
        }
    }

    /// <summary>
    /// The device's screen: the visible page is the top modal page, else the main page, through
    /// navigation pages to their current page. It is laid out at the screen size, told it appears
    /// and disappears, and printed with its texts.
    /// </summary>
    internal class Screen
    {
        private static readonly object DialogSubscriber = new object();
        private static readonly BlockingCollection<Action<string>> PendingAnswers = new BlockingCollection<Action<string>>();
        private static Thread _answerReader;

        private readonly Context _context;
        private readonly Application _application;
        private Page _visible;

        public Screen(Context context, Application application)
        {
            _context = context;
            _application = application;
            SubscribeToDialogs();

            var main = application.MainPage;
            main.IsPlatformEnabled = true;
            application.ModalPushed += (s, e) => ShowVisiblePage();
            application.ModalPopped += (s, e) => ShowVisiblePage();
            var navigation = main as NavigationPage;
            if (navigation != null)
            {
                navigation.Pushed += (s, e) => { CreateRenderers(e.Page); ShowVisiblePage(); };
                navigation.Popped += (s, e) => ShowVisiblePage();
                navigation.PoppedToRoot += (s, e) => ShowVisiblePage();
            }
            foreach (var page in main.Navigation.NavigationStack.DefaultIfEmpty(main))
            {
                CreateRenderers(page);
            }
            ShowVisiblePage();
        }

        public bool SendBackButtonPressed()
        {
            var modal = _application.MainPage.Navigation.ModalStack.LastOrDefault();
            if (modal == null)
            {
                return _application.MainPage.SendBackButtonPressed();
            }
            if (!modal.SendBackButtonPressed())
            {
                _application.MainPage.Navigation.PopModalAsync();
            }
            return true;
        }

        private void CreateRenderers(Element element)
        {
            // Forms on Android creates a renderer for every visual element; this stub creates them
            // only for web views, and other views get no renderer.
            if (element is WebView)
            {
                Platform.CreateRenderer((VisualElement)element, _context);
            }
            foreach (var child in ((IElementController)element).LogicalChildren)
            {
                CreateRenderers(child);
            }
        }

        private void ShowVisiblePage()
        {
            Page page = _application.MainPage.Navigation.ModalStack.LastOrDefault() ?? _application.MainPage;
            while (page is NavigationPage)
            {
                page = ((NavigationPage)page).CurrentPage;
            }
            if (page == _visible)
            {
                return;
            }

            var previous = _visible;
            _visible = page;
            previous?.SendDisappearing();
            EnablePlatform(page);
            page.Layout(new Rectangle(Point.Zero, Device.Info.ScaledScreenSize));
            Console.WriteLine("[screen] {0}: {1}", page.GetType().Name, string.Join(" | ", Texts(page)));
            page.SendAppearing();
        }

        /// <summary>
        /// Each view of the page has its renderer on Android, so each is laid out with the page.
        /// </summary>
        private static void EnablePlatform(Element element)
        {
            var visual = element as VisualElement;
            if (visual != null)
            {
                visual.IsPlatformEnabled = true;
            }
            foreach (var child in ((IElementController)element).LogicalChildren)
            {
                EnablePlatform(child);
            }
        }

        private static IEnumerable<string> Texts(Element element)
        {
            var visual = element as VisualElement;
            if (visual != null && !visual.IsVisible)
            {
                yield break;
            }
            var label = element as Label;
            if (label != null && !string.IsNullOrWhiteSpace(label.Text))
            {
                yield return label.Text;
            }
            var list = element as ListView;
            if (list != null)
            {
                WatchList(list);
                foreach (var text in ListTexts(list))
                {
                    yield return text;
                }
            }
            foreach (var child in ((IElementController)element).LogicalChildren)
            {
                foreach (var text in Texts(child))
                {
                    yield return text;
                }
            }
        }

        /// <summary>
        /// A list's rows are made from its templates, as Android makes them when the list is drawn.
        /// </summary>
        private static IEnumerable<string> ListTexts(ListView list)
        {
            var items = ((ITemplatedItemsView<Cell>)list).TemplatedItems;
            var groups = list.IsGroupingEnabled
                ? Enumerable.Range(0, items.Count).Select(i => items.GetGroup(i))
                : new[] { items };
            foreach (var group in groups)
            {
                var cells = list.IsGroupingEnabled ? new[] { group.HeaderContent }.Concat(group.Cast<Cell>()) : group.Cast<Cell>();
                foreach (var cell in cells.OfType<ViewCell>())
                {
                    foreach (var text in Texts(cell.View))
                    {
                        yield return text;
                    }
                }
            }
        }

        private static readonly ConditionalWeakTable<ListView, object> WatchedLists = new ConditionalWeakTable<ListView, object>();

        /// <summary>
        /// A list shown on the screen is printed again when its items change.
        /// </summary>
        private static void WatchList(ListView list)
        {
            var items = list.ItemsSource as INotifyCollectionChanged;
            object watched;
            if (items == null || WatchedLists.TryGetValue(list, out watched))
            {
                return;
            }
            WatchedLists.Add(list, items);
            items.CollectionChanged += (s, e) => Console.WriteLine("[list] {0}", string.Join(" | ", ListTexts(list)));
        }

        private static void SubscribeToDialogs()
        {
            if (_answerReader != null)
            {
                return;
            }
            // Forms on Android shows alerts and action sheets as dialogs on the screen; this stub
            // prints each one and queues its resolver, and one background thread reads a console
            // line per queued dialog in arrival order and posts the result to the main looper.
            MessagingCenter.Subscribe<Page, AlertArguments>(DialogSubscriber, Page.AlertSignalName, (page, args) =>
            {
                Console.WriteLine("[alert] {0}: {1} [{2}]{3}", args.Title, args.Message, args.Cancel, args.Accept == null ? "" : " [" + args.Accept + "]");
                PendingAnswers.Add(answer => args.SetResult(args.Accept != null && Matches(answer, args.Accept)));
            });
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(DialogSubscriber, Page.ActionSheetSignalName, (page, args) =>
            {
                var buttons = args.Buttons.Concat(new[] { args.Destruction }).Where(b => b != null).ToList();
                Console.WriteLine("[sheet] {0}: {1} [{2}]", args.Title, string.Join(" ", buttons.Select(b => "[" + b + "]")), args.Cancel);
                PendingAnswers.Add(answer => args.SetResult(buttons.FirstOrDefault(b => Matches(answer, b)) ?? args.Cancel));
            });

            // The user answers each dialog in turn with one line; an empty line or the end of input
            // is the cancel button.
            _answerReader = new Thread(() =>
            {
                foreach (var resolve in PendingAnswers.GetConsumingEnumerable())
                {
                    var answer = Console.In.ReadLine();
                    Console.WriteLine("[answer] {0}", answer);
                    new Handler(Looper.MainLooper).Post(() => resolve(answer));
                }
            }) { IsBackground = true, Name = "dialogs" };
            _answerReader.Start();
        }

        private static bool Matches(string answer, string button)
        {
            return answer != null && string.Equals(answer.Trim(), button, StringComparison.OrdinalIgnoreCase);
        }
    }

    public class WebViewRenderer : IVisualElementRenderer, IWebViewDelegate
    {
        public WebViewRenderer(Context context)
        {
            Context = context;
        }

        protected Context Context { get; private set; }

        public WebView Element { get; private set; }

        VisualElement IVisualElementRenderer.Element
        {
            get { return Element; }
        }

        public AWebView Control { get; private set; }

        public IWebViewController ElementController
        {
            get { return Element; }
        }

        public void SetElement(VisualElement element)
        {
            var oldElement = Element;
            Element = (WebView)element;
            OnElementChanged(new ElementChangedEventArgs<WebView>(oldElement, Element));
        }

        protected virtual void OnElementChanged(ElementChangedEventArgs<WebView> e)
        {
            if (Control == null)
            {
                Control = new AWebView(Context);
                Control.SetWebViewClient(GetWebViewClient());
            }
            if (e.OldElement != null)
            {
                e.OldElement.PropertyChanged -= OnElementPropertyChanged;
                ((IWebViewController)e.OldElement).EvalRequested -= OnEvalRequested;
                ((IWebViewController)e.OldElement).GoBackRequested -= OnGoBackRequested;
                ((IWebViewController)e.OldElement).ReloadRequested -= OnReloadRequested;
            }
            if (e.NewElement != null)
            {
                // Forms on Android also handles go-forward and evaluate-with-result requests; this
                // stub subscribes only to eval, go-back and reload.
                e.NewElement.PropertyChanged += OnElementPropertyChanged;
                ((IWebViewController)e.NewElement).EvalRequested += OnEvalRequested;
                ((IWebViewController)e.NewElement).GoBackRequested += OnGoBackRequested;
                ((IWebViewController)e.NewElement).ReloadRequested += OnReloadRequested;
                Load();
            }
        }

        protected virtual FormsWebViewClient GetWebViewClient()
        {
            return new FormsWebViewClient(this);
        }

        protected virtual void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == WebView.SourceProperty.PropertyName)
            {
                Load();
            }
        }

        public void LoadUrl(string url)
        {
            Control.LoadUrl(url);
        }

        public void LoadHtml(string html, string baseUrl)
        {
            // Only prints here, whereas Forms on Android loads the HTML into the browser at the
            // base address.
            Console.WriteLine("[web] html page at {0}", baseUrl);
        }

        internal void UpdateCanGoBackForward()
        {
            // Forms on Android also sets CanGoForward from the browser; this stub updates only
            // CanGoBack.
            ElementController.CanGoBack = Control.CanGoBack();
        }

        private void Load()
        {
            Element.Source?.Load(this);
            UpdateCanGoBackForward();
        }

        private void OnEvalRequested(object sender, EvalRequested e)
        {
            Control.EvaluateJavascript(e.Script, null);
        }

        private void OnGoBackRequested(object sender, EventArgs e)
        {
            Control.GoBack();
        }

        private void OnReloadRequested(object sender, EventArgs e)
        {
            Control.Reload();
        }
    }

    public class FormsWebViewClient : global::Android.Webkit.WebViewClient
    {
        private readonly WebViewRenderer _renderer;
        private WebNavigationResult _navigationResult = WebNavigationResult.Success;

        public FormsWebViewClient(WebViewRenderer renderer)
        {
            _renderer = renderer;
        }

        /// <summary>
        /// The element hears of the navigation and may cancel it.
        /// </summary>
        public override bool ShouldOverrideUrlLoading(AWebView view, string url)
        {
            if (_renderer.Element == null)
            {
                return true;
            }
            var args = new WebNavigatingEventArgs(WebNavigationEvent.NewPage, new UrlWebViewSource { Url = url }, url);
            _renderer.ElementController.SendNavigating(args);
            return args.Cancel;
        }

        public override void OnPageStarted(AWebView view, string url)
        {
            _navigationResult = WebNavigationResult.Success;
        }

        public override void OnReceivedError(AWebView view, global::Android.Webkit.ClientError errorCode, string description, string failingUrl)
        {
            _navigationResult = WebNavigationResult.Failure;
        }

        public override void OnPageFinished(AWebView view, string url)
        {
            if (_renderer.Element == null)
            {
                return;
            }
            _renderer.ElementController.SendNavigated(new WebNavigatedEventArgs(WebNavigationEvent.NewPage, new UrlWebViewSource { Url = url }, url, _navigationResult));
            _renderer.UpdateCanGoBackForward();
        }
    }
}
