// Stand-in for Android's WebView (Mono.Android): a browser with no drawing and no script engine.
// Pages are fetched over HTTP off the main thread, with cookies; the client hears of each page on
// the main thread, and scripts evaluated in the page are printed.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Android.Content;
using Android.OS;

namespace Android.Webkit
{
    /// <summary>
    /// Mimics Android's WebView without drawing or a script engine: each navigation raises
    /// OnPageStarted, fetches the page off the main thread with CookieManager's cookies, then posts
    /// Finish to the main looper, where a generation counter drops any load that a later load or
    /// StopLoading replaced.
    /// </summary>
    public enum ClientError
    {
        Unknown = -1,
        Connect = -6
    }

    public interface IValueCallback
    {
        void OnReceiveValue(object value);
    }

    public class WebViewClient
    {
        /// <summary>
        /// Asked before a navigation that the page starts; true keeps the page from loading it.
        /// </summary>
        public virtual bool ShouldOverrideUrlLoading(WebView view, string url)
        {
            return false;
        }

        public virtual void OnPageStarted(WebView view, string url)
        {
        }

        public virtual void OnPageFinished(WebView view, string url)
        {
        }

        public virtual void OnReceivedError(WebView view, ClientError errorCode, string description, string failingUrl)
        {
        }
    }

    public class WebView
    {
        private static readonly HttpClient Http = new HttpClient(new HttpClientHandler { UseCookies = false });

        private readonly List<string> _history = new List<string>();
        private WebViewClient _client = new WebViewClient();
        private int _generation;

        public WebView(Context context)
        {
        }

        public string Url { get; private set; }

        public void SetWebViewClient(WebViewClient client)
        {
            _client = client;
        }

        public void LoadUrl(string url)
        {
            Navigate(url, true);
        }

        public void Reload()
        {
            if (Url != null)
            {
                Navigate(Url, false);
            }
        }

        public bool CanGoBack()
        {
            return _history.Count > 1;
        }

        public void GoBack()
        {
            if (!CanGoBack())
            {
                return;
            }
            _history.RemoveAt(_history.Count - 1);
            Navigate(_history.Last(), false);
        }

        public void StopLoading()
        {
            _generation++;
        }

        public void EvaluateJavascript(string script, IValueCallback resultCallback)
        {
            // Unlike Android, which runs the script and later hands its result to the callback on
            // the main thread, this stub only prints the script and calls back at once with null.
            Console.WriteLine("[web] evaluate: {0}", script.Trim());
            resultCallback?.OnReceiveValue(null);
        }

        /// <summary>
        /// The host's or a test's call: a link followed inside the page, which the client may take.
        /// </summary>
        public void FollowLink(string url)
        {
            Console.WriteLine("[web] link {0}", url);
            if (!_client.ShouldOverrideUrlLoading(this, url))
            {
                LoadUrl(url);
            }
        }

        private void Navigate(string url, bool addToHistory)
        {
            var generation = ++_generation;
            Url = url;
            Console.WriteLine("[web] loading {0}", url);
            _client.OnPageStarted(this, url);
            if (generation != _generation)
            {
                return;
            }

            var main = new Handler(Looper.MainLooper);
            if (url == "about:blank")
            {
                main.Post(() => Finish(generation, url, null, addToHistory));
                return;
            }

            var cookies = CookieManager.Instance.GetCookie(url);
            Task.Run(async () =>
            {
                string error = null;
                try
                {
                    using (var request = new HttpRequestMessage(HttpMethod.Get, url))
                    {
                        if (cookies != null)
                        {
                            request.Headers.Add("Cookie", cookies);
                        }
                        using (var response = await Http.SendAsync(request))
                        {
                            IEnumerable<string> setCookies;
                            if (response.Headers.TryGetValues("Set-Cookie", out setCookies))
                            {
                                foreach (var cookie in setCookies)
                                {
                                    CookieManager.Instance.SetCookie(url, cookie);
                                }
                            }
                            await response.Content.ReadAsStringAsync();
                        }
                    }
                }
                catch (Exception e)
                {
                    error = e.Message;
                }
                main.Post(() => Finish(generation, url, error, addToHistory));
            });
        }

        private void Finish(int generation, string url, string error, bool addToHistory)
        {
            // A later load or a stop replaces this one, as in a browser.
            if (generation != _generation)
            {
                return;
            }
            if (error != null)
            {
                Console.WriteLine("[web] error {0}: {1}", url, error);
                // Every failure is reported as ClientError.Connect in this stub, whereas Android
                // passes a code that matches the kind of error.
                _client.OnReceivedError(this, ClientError.Connect, error, url);
            }
            else if (addToHistory && _history.LastOrDefault() != url)
            {
                _history.Add(url);
            }
            Console.WriteLine("[web] finished {0}", url);
            _client.OnPageFinished(this, url);
        }
    }

    public class CookieManager
    {
        private readonly CookieContainer _cookies = new CookieContainer();

        public static CookieManager Instance { get; } = new CookieManager();

        public void SetCookie(string url, string value)
        {
            _cookies.SetCookies(new Uri(url), value);
        }

        /// <summary>
        /// The cookies sent with a request to the URL, as one header value, or null.
        /// </summary>
        public string GetCookie(string url)
        {
            var header = _cookies.GetCookieHeader(new Uri(url));
            return string.IsNullOrEmpty(header) ? null : header;
        }
    }
}
