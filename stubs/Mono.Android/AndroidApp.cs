// Stand-in for the Android device (Mono.Android): the installed package read from the app's
// AndroidManifest.xml, contexts, activities, receivers, intents, and the host's Instrumentation.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Xml.Linq;
using Android.Content;
using Android.Content.PM;
using Android.OS;

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Icon { get; set; }
        public bool MainLauncher { get; set; }
        public string Theme { get; set; }
        public ConfigChanges ConfigurationChanges { get; set; }
        public LaunchMode LaunchMode { get; set; }
        public string Name { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class BroadcastReceiverAttribute : Attribute
    {
        public string Name { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class IntentFilterAttribute : Attribute
    {
        public IntentFilterAttribute(string[] actions)
        {
            Actions = actions;
        }

        public string[] Actions { get; private set; }
    }

    /// <summary>
    /// The installed application; its context is the one the package's services use.
    /// </summary>
    public class Application : Context
    {
        private static readonly Lazy<Application> _instance = new Lazy<Application>(() => new Application());

        public static Context Context
        {
            get { return _instance.Value; }
        }

        internal static Application Instance
        {
            get { return _instance.Value; }
        }
    }

    public class Activity : Context
    {
        public Android.Views.Window Window { get; } = new Android.Views.Window();

        public Application Application
        {
            get { return Application.Instance; }
        }

        /// <summary>
        /// This stub ignores the resource id; Android's SetTheme sets the activity's theme.
        /// </summary>
        public virtual void SetTheme(int resId)
        {
        }

        protected virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        protected virtual void OnStart()
        {
        }

        protected virtual void OnResume()
        {
        }

        protected virtual void OnPause()
        {
        }

        /// <summary>
        /// This stub only prints a line; Android's default OnBackPressed finishes the activity.
        /// </summary>
        public virtual void OnBackPressed()
        {
            Console.WriteLine("[activity] {0} finished", GetType().Name);
        }

        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, [Android.Runtime.GeneratedEnum] Permission[] grantResults)
        {
        }

        internal void PerformCreate(Bundle savedInstanceState) { OnCreate(savedInstanceState); }
        internal void PerformStart() { OnStart(); }
        internal void PerformResume() { OnResume(); }
        internal void PerformPause() { OnPause(); }
    }

    /// <summary>
    /// The host's side: the main thread, the activity lifecycle, broadcasts, and the intents the
    /// app started.
    /// </summary>
    public class Instrumentation
    {
        /// <summary>
        /// Intents the app asked the system to start, in order.
        /// </summary>
        public static readonly ConcurrentQueue<Intent> StartedIntents = new ConcurrentQueue<Intent>();

        /// <summary>
        /// Runs the main looper on a thread of its own, for a host whose own thread does other work.
        /// </summary>
        public static void StartMainLooperThread()
        {
            if (Looper.MainLooper != null)
            {
                return;
            }
            using (var ready = new ManualResetEventSlim())
            {
                var thread = new Thread(() =>
                {
                    Looper.PrepareMainLooper();
                    ready.Set();
                    Looper.Loop();
                }) { IsBackground = true, Name = "main" };
                thread.Start();
                ready.Wait();
            }
        }

        /// <summary>
        /// Runs the action on the main thread and waits for it; its exception is rethrown here.
        /// </summary>
        public void RunOnMainSync(Action action)
        {
            Exception error = null;
            using (var done = new ManualResetEventSlim())
            {
                new Handler(Looper.MainLooper).Post(() =>
                {
                    try { action(); }
                    catch (Exception e) { error = e; }
                    finally { done.Set(); }
                });
                done.Wait();
            }
            if (error != null)
            {
                throw new AggregateException(error);
            }
        }

        public void WaitForIdleSync()
        {
            while (!Looper.MainLooper.IsIdle)
            {
                Thread.Sleep(10);
            }
        }

        /// <summary>
        /// Launches an activity as Android does: created, started, resumed, on the main thread.
        /// </summary>
        public T StartActivitySync<T>() where T : Activity, new()
        {
            T activity = null;
            RunOnMainSync(() => activity = new T());
            CallActivityOnCreate(activity, null);
            CallActivityOnStart(activity);
            CallActivityOnResume(activity);
            return activity;
        }

        public void CallActivityOnCreate(Activity activity, Bundle savedInstanceState)
        {
            RunOnMainSync(() => activity.PerformCreate(savedInstanceState));
        }

        public void CallActivityOnStart(Activity activity)
        {
            RunOnMainSync(activity.PerformStart);
        }

        public void CallActivityOnResume(Activity activity)
        {
            RunOnMainSync(activity.PerformResume);
        }

        public void CallActivityOnPause(Activity activity)
        {
            RunOnMainSync(activity.PerformPause);
        }

        public void SendKeyBack(Activity activity)
        {
            RunOnMainSync(activity.OnBackPressed);
        }

        /// <summary>
        /// Delivers a broadcast to a receiver on the main thread, as Android does.
        /// </summary>
        public void SendBroadcast(BroadcastReceiver receiver, Intent intent)
        {
            RunOnMainSync(() => receiver.OnReceive(Application.Context, intent));
        }
    }
}

namespace Android.Content
{
    public abstract class BroadcastReceiver
    {
        public abstract void OnReceive(Context context, Intent intent);
    }

    public class Intent
    {
        public const string ActionView = "android.intent.action.VIEW";

        /// <summary>
        /// This stub keeps only int extras; Android's Intent holds extras of many types.
        /// </summary>
        private readonly Bundle _extras = new Bundle();

        public Intent(string action)
        {
            Action = action;
        }

        public Intent(string action, string dataString) : this(action)
        {
            DataString = dataString;
        }

        public string Action { get; private set; }

        public string DataString { get; private set; }

        public Intent PutExtra(string name, int value)
        {
            _extras.PutInt(name, value);
            return this;
        }

        public int GetIntExtra(string name, int defaultValue)
        {
            return _extras.GetInt(name, defaultValue);
        }
    }

    public class Context
    {
        public const string VibratorService = "vibrator";

        private static readonly Lazy<PackageManager> _packageManager = new Lazy<PackageManager>(() => new PackageManager(Manifest.Load()));
        private static readonly Vibrator _vibrator = new Vibrator();

        public Context ApplicationContext
        {
            get { return Android.App.Application.Context; }
        }

        public PackageManager PackageManager
        {
            get { return _packageManager.Value; }
        }

        public string PackageName
        {
            get { return PackageManager.Manifest.Package; }
        }

        public Android.Content.Res.Resources Resources { get; } = new Android.Content.Res.Resources();

        public object GetSystemService(string name)
        {
            // Any name but the vibrator gives null in this stub, unlike Android, which returns a
            // manager for each of its system service names.
            return name == VibratorService ? _vibrator : null;
        }

        public void StartActivity(Intent intent)
        {
            // This stub only prints and records the intent; Android starts a matching activity, or
            // throws when none can handle it.
            Console.WriteLine("[intent] {0} {1}", intent.Action, intent.DataString);
            Android.App.Instrumentation.StartedIntents.Enqueue(intent);
        }
    }

    /// <summary>
    /// The app's AndroidManifest.xml, which the build puts beside the app's assemblies.
    /// </summary>
    internal class Manifest
    {
        private static readonly XNamespace AndroidNs = "http://schemas.android.com/apk/res/android";

        public string Package { get; private set; }
        public string VersionName { get; private set; }
        public string Label { get; private set; }
        public Bundle MetaData { get; } = new Bundle();

        public static Manifest Load()
        {
            var document = XDocument.Load(Path.Combine(AppContext.BaseDirectory, "AndroidManifest.xml"));
            var root = document.Root;
            var application = root.Element("application");
            var manifest = new Manifest
            {
                Package = (string)root.Attribute("package"),
                VersionName = (string)root.Attribute(AndroidNs + "versionName"),
                Label = (string)application.Attribute(AndroidNs + "label")
            };
            foreach (var item in application.Elements("meta-data"))
            {
                var name = (string)item.Attribute(AndroidNs + "name");
                var value = (string)item.Attribute(AndroidNs + "value");
                int number;
                // As Android types meta-data: a whole number is an int; "str:" keeps it a string.
                if (int.TryParse(value, out number))
                {
                    manifest.MetaData.PutInt(name, number);
                }
                else
                {
                    // This stub keeps every other value as a string, true and 1.5 included;
                    // Android stores those as a boolean and a float.
                    manifest.MetaData.PutString(name, value);
                }
            }
            return manifest;
        }
    }
}

namespace Android.Content.PM
{
    [Flags]
    public enum ConfigChanges
    {
        Orientation = 128,
        ScreenSize = 1024
    }

    public enum LaunchMode
    {
        Multiple,
        SingleTop
    }

    public enum Permission
    {
        Denied = -1,
        Granted = 0
    }

    [Flags]
    public enum PackageInfoFlags
    {
        MetaData = 128
    }

    public class ApplicationInfo
    {
        public Bundle MetaData { get; internal set; }

        internal string Label { get; set; }
    }

    public class PackageInfo
    {
        public string VersionName { get; internal set; }
    }

    public class PackageManager
    {
        public const string FeatureTelephony = "android.hardware.telephony";

        internal PackageManager(Manifest manifest)
        {
            Manifest = manifest;
        }

        internal Manifest Manifest { get; private set; }

        public ApplicationInfo GetApplicationInfo(string packageName, PackageInfoFlags flags)
        {
            CheckPackage(packageName);
            return new ApplicationInfo
            {
                Label = Manifest.Label,
                MetaData = (flags & PackageInfoFlags.MetaData) != 0 ? Manifest.MetaData : null
            };
        }

        public PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags)
        {
            CheckPackage(packageName);
            return new PackageInfo { VersionName = Manifest.VersionName };
        }

        public string GetApplicationLabel(ApplicationInfo info)
        {
            // This stub returns the label attribute as written in the manifest; Android resolves a
            // string resource reference there to its text.
            return info.Label;
        }

        /// <summary>
        /// This device is a phone.
        /// </summary>
        public bool HasSystemFeature(string name)
        {
            // Any other feature name gives false in this stub; Android reports the features the
            // device actually has.
            return name == FeatureTelephony;
        }

        private void CheckPackage(string packageName)
        {
            if (packageName != Manifest.Package)
            {
                throw new NameNotFoundException(packageName);
            }
        }

        public class NameNotFoundException : Exception
        {
            public NameNotFoundException(string name) : base(name)
            {
            }
        }
    }
}

namespace Android.Content.Res
{
    public class Resources
    {
        /// <summary>
        /// Opens Resources/raw/&lt;name&gt;.* beside the app, the name being that of the Resource.Raw
        /// field that holds the id.
        /// </summary>
        public Stream OpenRawResource(int id)
        {
            var name = AppDomain.CurrentDomain.GetAssemblies()
                .SelectMany(SafeTypes)
                .Where(t => t.Name == "Raw" && t.DeclaringType != null && t.DeclaringType.Name == "Resource")
                .SelectMany(t => t.GetFields(BindingFlags.Public | BindingFlags.Static))
                .Where(f => f.FieldType == typeof(int) && (int)f.GetValue(null) == id)
                .Select(f => f.Name)
                .FirstOrDefault();
            var folder = Path.Combine(AppContext.BaseDirectory, "Resources", "raw");
            var file = name == null ? null : Directory.GetFiles(folder, name + ".*").FirstOrDefault();
            if (file == null)
            {
                throw new NotFoundException("Resource ID #0x" + id.ToString("x"));
            }
            return File.OpenRead(file);
        }

        private static Type[] SafeTypes(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException)
            {
                return new Type[0];
            }
        }

        public class NotFoundException : Exception
        {
            public NotFoundException(string message) : base(message)
            {
            }
        }
    }
}
