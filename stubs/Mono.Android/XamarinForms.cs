// Stand-in for the Android builds of Xamarin.Forms and Xamarin.Essentials (Mono.Android): Forms.Init
// with this device's platform services, the activity that loads the Forms application and shows
// its pages, and the web view renderer. What the screen shows is printed.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;
using AWebView = Android.Webkit.WebView;

[assembly: ExportRenderer(typeof(WebView), typeof(WebViewRenderer))]

namespace Xamarin.Forms
{
    /// <summary>
    /// Stands in for Forms.Init and the Android platform services: Init stores the activity as the
    /// context that OpenUriAction starts intents with, and only on its first call installs these
    /// services, device info and dependencies and registers the renderers exported with
    /// ExportRenderer, while main-thread work is posted through a handler on the main looper.
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class ExportRendererAttribute : HandlerAttribute
    {
        public ExportRendererAttribute(Type handler, Type target) : base(handler, target)
        {
        }
    }

    public static class Forms
    {
        public static bool IsInitialized { get; private set; }

        internal static Context Context { get; private set; }

        public static void Init(Context activity, Bundle bundle)
        {
            Context = activity;
            if (IsInitialized)
            {
                return;
            }
            Device.PlatformServices = new AndroidPlatformServices();
            Device.Info = new AndroidDeviceInfo();
            Device.SetIdiom(TargetIdiom.Phone);
            DependencyService.Register<ISystemResourcesProvider, SystemResourcesProvider>();
            DependencyService.Register<IDeserializer, Deserializer>();
            Registrar.RegisterAll(new[] { typeof(ExportRendererAttribute) });
            IsInitialized = true;
        }
    }

    internal class AndroidPlatformServices : IPlatformServices
    {
        private static readonly HttpClient Http = new HttpClient();

        public bool IsInvokeRequired
        {
            get { return !Looper.MainLooper.IsCurrentThread; }
        }

        public OSAppTheme RequestedTheme
        {
            // Fixed at Light in this stub, while Forms on Android reports the theme from the
            // device's night-mode setting.
            get { return OSAppTheme.Light; }
        }

        public string RuntimePlatform
        {
            get { return Device.Android; }
        }

        public void BeginInvokeOnMainThread(Action action)
        {
            new Handler(Looper.MainLooper).Post(action);
        }

        public Ticker CreateTicker()
        {
            return new AndroidTicker();
        }

        public Assembly[] GetAssemblies()
        {
            return AppDomain.CurrentDomain.GetAssemblies();
        }

        public string GetHash(string input)
        {
            return GetMD5Hash(input);
        }

        public string GetMD5Hash(string input)
        {
            using (var md5 = MD5.Create())
            {
                return string.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes(input)).Select(b => b.ToString("x2")));
            }
        }

        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Small: return 12;
                case NamedSize.Medium: return 18;
                case NamedSize.Large: return 22;
                case NamedSize.Title: return 24;
                default: return 14;
            }
        }

        public Color GetNamedColor(string name)
        {
            return Color.Default;
        }

        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
        {
            return Http.GetStreamAsync(uri);
        }

        public IIsolatedStorageFile GetUserStoreForApplication()
        {
            // Throws in this stub, whereas Forms on Android returns the app's isolated storage.
            throw new NotSupportedException();
        }

        /// <summary>
        /// Starts a view intent for the address, as Android does.
        /// </summary>
        public void OpenUriAction(Uri uri)
        {
            Forms.Context.StartActivity(new Intent(Intent.ActionView, uri.OriginalString));
        }

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            timer = new Timer(_ => BeginInvokeOnMainThread(() =>
            {
                if (!callback())
                {
                    timer.Dispose();
                }
            }), null, interval, interval);
        }

        public void QuitApplication()
        {
            Console.WriteLine("[activity] quit");
        }

        /// <summary>
        /// No drawing here: a view asks for a fixed size, a label for its text at about 8 by 20 per
        /// character and line.
        /// </summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint)
        {
            var label = view as Label;
            var width = label == null ? 40 : Math.Min(widthConstraint, 8 * (label.Text ?? string.Empty).Length);
            return new SizeRequest(new Size(width, 20));
        }
    }

    /// <summary>
    /// No frames are drawn, so the system reports animations off and they reach their end at once.
    /// </summary>
    internal class AndroidTicker : Ticker
    {
        public override bool SystemEnabled
        {
            get { return false; }
        }

        protected override void EnableTimer()
        {
        }

        protected override void DisableTimer()
        {
        }
    }

    /// <summary>
    /// A phone screen of 360 by 640 at three pixels a point.
    /// </summary>
    internal class AndroidDeviceInfo : DeviceInfo
    {
        public override Size PixelScreenSize
        {
            get { return new Size(1080, 1920); }
        }

        public override Size ScaledScreenSize
        {
            get { return new Size(360, 640); }
        }

        public override double ScalingFactor
        {
            get { return 3; }
        }
    }

    internal class SystemResourcesProvider : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources()
        {
            return new ResourceDictionary();
        }
    }

    /// <summary>
    /// Application.Properties are kept in memory only.
    /// </summary>
    internal class Deserializer : IDeserializer
    {
        private IDictionary<string, object> _properties = new Dictionary<string, object>();

        public Task<IDictionary<string, object>> DeserializePropertiesAsync()
        {
            return Task.FromResult(_properties);
        }

        public Task SerializePropertiesAsync(IDictionary<string, object> properties)
        {
            _properties = new Dictionary<string, object>(properties);
            return Task.CompletedTask;
        }
    }
}

namespace Xamarin.Essentials
{
    public static class Platform
    {
        /// <summary>
        /// Empty in this stub, whereas Xamarin.Essentials keeps the activity and registers for its
        /// lifecycle.
        /// </summary>
        public static void Init(Activity activity, Bundle bundle)
        {
        }

        public static void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
        {
        }
    }
}
