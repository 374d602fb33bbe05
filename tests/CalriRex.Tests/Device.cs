/*
 * Launches the app once per test run and lets tests drive it from the main thread and read what it
 * prints. The first use of Activity runs Start, which points HOME at a fresh temp folder, puts
 * Output and Answers in place of console output and input, starts the backend and the main looper,
 * and waits for the launch URL with no modal. After that, tests pair Mark with WaitForOutput to
 * read only what appeared after a point, queue dialog replies through Answer, and poll with
 * WaitFor. Every read of app state runs through Host.RunOnMainSync.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using Android.App;
using Backend;
using CalriRex.Data.Services;
using CalriRex.Droid;
using CalriRex.Services;
using CalriRex.Views;
using Xamarin.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CalriRex.Tests
{
    /// <summary>
    /// The app launched once through MainActivity on the stand-in host, against the server stand-in
    /// with the tests' own data; HOME is a fresh folder. What the host prints is kept in Output.
    /// </summary>
    public static class Device
    {
        public static readonly string Home = Directory.CreateTempSubdirectory("calrirex-home").FullName;
        public static readonly Instrumentation Host = new Instrumentation();
        /// <summary>
        /// Lazy runs Start only once, on the first read of Activity, however many test classes call
        /// Launch.
        /// </summary>
        private static readonly Lazy<MainActivity> _activity = new Lazy<MainActivity>(Start);
        /// <summary>
        /// Wraps the console that is current when the class is first used, so prints still reach it
        /// as well as the buffer.
        /// </summary>
        private static readonly Output _output = new Output(Console.Out);
        private static readonly Answers _answers = new Answers();

        public static BackendServer Server { get; private set; }

        public static MainActivity Activity
        {
            get { return _activity.Value; }
        }

        public static void Launch()
        {
            _ = Activity;
        }

        public static INavigationService Navigation
        {
            get { return Resolver.Resolve<INavigationService>(); }
        }

        private static MainActivity Start()
        {
            // HOME is set before anything starts, so files the app writes under it, such as
            // Documents/NotificationSettings.json, land in the temp folder.
            Environment.SetEnvironmentVariable("HOME", Home);
            // The console is replaced before the server and activity start, so nothing they print
            // is missing from the buffer.
            Console.SetOut(_output);
            Console.SetIn(_answers);
            StartServer();
            Instrumentation.StartMainLooperThread();
            var activity = Host.StartActivitySync<MainActivity>();
            // Start returns only once the web view sits on the launch URL with no modal page on
            // top.
            WaitFor(() => Navigation.CurrentUrl == "http://localhost/" && Navigation.CurrentModal == null);
            return activity;
        }

        public static void StartServer()
        {
            // Only the first start passes testdata.json. A restart passes null for the file and
            // hands the previous server's Data over as the third argument instead.
            var data = Server == null ? Path.Combine(AppContext.BaseDirectory, "testdata.json") : null;
            // Result blocks the caller until StartAsync's task completes.
            Server = BackendServer.StartAsync("http://localhost:80", data, Server?.Data).Result;
        }

        public static void StopServer()
        {
            Server.StopAsync().Wait();
        }

        /// <summary>
        /// Runs on the main thread and waits; the app is launched first.
        /// </summary>
        public static T Run<T>(Func<T> action)
        {
            // Reading Activity launches the app if no test has done so yet.
            _ = Activity;
            T result = default(T);
            // The result is captured in a local because RunOnMainSync takes a delegate with no
            // return value; the call returns only after action has run on the main thread.
            Host.RunOnMainSync(() => result = action());
            return result;
        }

        public static void Run(Action action)
        {
            Run(() => { action(); return 0; });
        }

        /// <summary>
        /// Waits until the condition, read on the main thread, holds.
        /// </summary>
        public static void WaitFor(Func<bool> condition, int seconds = 15)
        {
            var end = DateTime.UtcNow.AddSeconds(seconds);
            while (true)
            {
                var holds = false;
                Host.RunOnMainSync(() => holds = condition());
                if (holds)
                {
                    return;
                }
                // The condition is polled every 20 ms. On timeout the message shows the last 3000
                // characters of output, or all of it when there is less. For example, with 5000
                // characters printed it shows the text from index 2000.
                Assert.True(DateTime.UtcNow < end, "Timed out waiting; output:\n" + _output.Since(Math.Max(0, _output.Length - 3000)));
                Thread.Sleep(20);
            }
        }

        /// <summary>
        /// The place in the output from which WaitForOutput looks.
        /// </summary>
        public static int Mark()
        {
            _ = Activity;
            // A mark is a character offset into the buffered output, so Since ignores everything
            // printed before it.
            return _output.Length;
        }

        public static string WaitForOutput(int mark, string text, int seconds = 15)
        {
            // Returns all output since the mark, which may run past the text that was awaited.
            WaitFor(() => _output.Since(mark).Contains(text), seconds);
            return _output.Since(mark);
        }

        public static string OutputSince(int mark)
        {
            return _output.Since(mark);
        }

        /// <summary>
        /// The user's answer to the next dialog, once every dialog shown so far has its answer.
        /// </summary>
        public static void Answer(string line)
        {
            WaitFor(() =>
            {
                var lines = _output.Since(0).Split('\n');
                // Each [alert] or [sheet] line is one dialog shown, and each [answer] line is one
                // reply read. The line is queued only when the two counts are equal, so a dialog
                // still waiting cannot take it. For example, two sheets and one answer keep the
                // wait going until the second reply is read.
                return lines.Count(l => l.StartsWith("[alert]") || l.StartsWith("[sheet]")) == lines.Count(l => l.StartsWith("[answer]"));
            });
            _answers.Lines.Add(line);
        }

        public static Page VisiblePage
        {
            get
            {
                var main = Navigation.MainPage;
                // The top modal page takes precedence over the main page, and nested
                // NavigationPages are unwrapped down to the page actually showing.
                Page page = main.Navigation.ModalStack.LastOrDefault() ?? main;
                while (page is NavigationPage)
                {
                    page = ((NavigationPage)page).CurrentPage;
                }
                return page;
            }
        }

        public static AppWebView WebView
        {
            // The cast throws InvalidCastException if the root page is not a WebViewPage.
            get { return ((WebViewPage)Navigation.RootPage).FindByName<AppWebView>("AppWebView"); }
        }

        public static Android.Webkit.WebView Browser
        {
            // Goes from the Forms view to its Android renderer to reach the native WebView it
            // wraps.
            get { return ((Xamarin.Forms.Platform.Android.WebViewRenderer)Xamarin.Forms.Platform.Android.Platform.GetRenderer(WebView)).Control; }
        }

        /// <summary>
        /// Back to the launch page with nothing on top, as after the launch.
        /// </summary>
        public static void Reset()
        {
            Launch();
            WaitFor(() =>
            {
                var navigation = Navigation.MainPage.Navigation;
                // Each poll pops one modal without animation and reports done once the stack is
                // empty, so several modals are cleared over several polls.
                if (navigation.ModalStack.Count > 0)
                {
                    navigation.PopModalAsync(false);
                }
                return navigation.ModalStack.Count == 0;
            });
            // Pops the pages pushed on the main page back to its root.
            Run(() => Navigation.MainPage.PopToRootAsync(false));
            // The mark is taken before the load, so the finished line from this load, and not an
            // earlier one, ends the wait.
            var mark = Mark();
            Run(() => Browser.LoadUrl("http://localhost/"));
            WaitForOutput(mark, "[web] finished http://localhost/");
            WaitFor(() => Navigation.CurrentUrl == "http://localhost/" && Navigation.CurrentModal == null);
        }

        /// <summary>
        /// What the platform does for a tap: the gesture's command with its parameter, or its event.
        /// </summary>
        public static void Tap(View view)
        {
            Run(() =>
            {
                // First throws if the view has no TapGestureRecognizer.
                var gesture = view.GestureRecognizers.OfType<TapGestureRecognizer>().First();
                // When a command is set it takes precedence; otherwise the recognizer's Tapped
                // handlers run.
                if (gesture.Command != null)
                {
                    gesture.Command.Execute(gesture.CommandParameter);
                }
                else
                {
                    gesture.SendTapped(view);
                }
            });
        }

        /// <summary>
        /// Copies everything written to the console into a buffer that tests search, while still
        /// echoing it to the console it wraps.
        /// </summary>
        private class Output : TextWriter
        {
            private readonly TextWriter _console;
            private readonly StringBuilder _text = new StringBuilder();

            public Output(TextWriter console)
            {
                _console = console;
            }

            public override Encoding Encoding
            {
                get { return Encoding.UTF8; }
            }

            public int Length
            {
                // The lock is needed because the app prints from other threads while tests read
                // the buffer.
                get { lock (_text) { return _text.Length; } }
            }

            public string Since(int mark)
            {
                lock (_text)
                {
                    // Returns the text from mark to the end; a mark past the current length makes
                    // ToString throw ArgumentOutOfRangeException.
                    return _text.ToString(mark, _text.Length - mark);
                }
            }

            public override void Write(char value)
            {
                lock (_text)
                {
                    _text.Append(value);
                }
                _console.Write(value);
            }

            public override void Write(string value)
            {
                lock (_text)
                {
                    _text.Append(value);
                }
                _console.Write(value);
            }
        }

        /// <summary>
        /// Standard input for the dialogs: the answers the tests give, else the cancel button.
        /// </summary>
        private class Answers : TextReader
        {
            /// <summary>
            /// Tests add lines here, and ReadLine takes them in the order they were added.
            /// </summary>
            public readonly BlockingCollection<string> Lines = new BlockingCollection<string>();

            public override string ReadLine()
            {
                string line;
                // Waits up to 200 ms for a queued answer. With none queued it returns an empty
                // string rather than null, so a read never waits longer than that.
                return Lines.TryTake(out line, 200) ? line : string.Empty;
            }
        }
    }
}
