// Stand-in for the Android device (Mono.Android): the OS parts the app calls, plus the main thread
// that the host runs. Only what the project uses is here.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;

namespace Android.OS
{
    /// <summary>
    /// Key-value data as Android hands it to the app; values keep the type they were stored with.
    /// </summary>
    public class Bundle
    {
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        public void PutString(string key, string value)
        {
            _values[key] = value;
        }

        public void PutInt(string key, int value)
        {
            _values[key] = value;
        }

        /// <summary>
        /// Null for a missing key or a value that is not a string, as on Android.
        /// </summary>
        public string GetString(string key)
        {
            object value;
            return _values.TryGetValue(key, out value) ? value as string : null;
        }

        public int GetInt(string key, int defaultValue)
        {
            object value;
            return _values.TryGetValue(key, out value) && value is int ? (int)value : defaultValue;
        }
    }

    /// <summary>
    /// The main thread's message loop: activity callbacks and everything posted to the main thread
    /// run here one at a time, and async code started here continues here.
    /// </summary>
    public sealed class Looper
    {
        private readonly BlockingCollection<Action> _queue = new BlockingCollection<Action>();
        private int _busy;

        public Thread Thread { get; private set; }

        public static Looper MainLooper { get; private set; }

        public static void PrepareMainLooper()
        {
            MainLooper = new Looper { Thread = Thread.CurrentThread };
            SynchronizationContext.SetSynchronizationContext(new LooperSynchronizationContext(MainLooper));
        }

        /// <summary>
        /// Runs the main looper on the calling thread until the process ends. An exception that
        /// escapes a message is printed as Android prints a crash, and the loop goes on.
        /// </summary>
        public static void Loop()
        {
            foreach (var action in MainLooper._queue.GetConsumingEnumerable())
            {
                try
                {
                    action();
                }
                catch (Exception e)
                {
                    Android.Util.Log.Error("AndroidRuntime", "FATAL EXCEPTION: main " + e);
                    FatalExceptions.Enqueue(e);
                }
                finally
                {
                    Interlocked.Decrement(ref MainLooper._busy);
                }
            }
        }

        /// <summary>
        /// Exceptions that escaped the main thread's messages.
        /// </summary>
        public static readonly ConcurrentQueue<Exception> FatalExceptions = new ConcurrentQueue<Exception>();

        public bool IsCurrentThread
        {
            get { return Thread == Thread.CurrentThread; }
        }

        /// <summary>
        /// True when no message is queued or running.
        /// </summary>
        public bool IsIdle
        {
            get { return Volatile.Read(ref _busy) == 0; }
        }

        internal void Post(Action action)
        {
            Interlocked.Increment(ref _busy);
            _queue.Add(action);
        }
    }

    public class Handler
    {
        private readonly Looper _looper;

        public Handler(Looper looper)
        {
            _looper = looper;
        }

        public bool Post(Action action)
        {
            _looper.Post(action);
            return true;
        }
    }

    internal class LooperSynchronizationContext : SynchronizationContext
    {
        private readonly Looper _looper;

        public LooperSynchronizationContext(Looper looper)
        {
            _looper = looper;
        }

        public override void Post(SendOrPostCallback d, object state)
        {
            _looper.Post(() => d(state));
        }

        public override void Send(SendOrPostCallback d, object state)
        {
            if (_looper.IsCurrentThread)
            {
                d(state);
                return;
            }
            using (var done = new ManualResetEventSlim())
            {
                _looper.Post(() => { try { d(state); } finally { done.Set(); } });
                done.Wait();
            }
        }

        public override SynchronizationContext CreateCopy()
        {
            return this;
        }
    }

    public class Vibrator
    {
        public bool HasVibrator
        {
            get { return true; }
        }

        public void Vibrate(long milliseconds)
        {
            Console.WriteLine("[vibrate] {0} ms", milliseconds);
        }
    }
}

namespace Android.Util
{
    /// <summary>
    /// Prints like logcat: level/tag: message.
    /// </summary>
    public static class Log
    {
        public static int Debug(string tag, string message)
        {
            return Write("D", tag, message);
        }

        public static int Info(string tag, string message)
        {
            return Write("I", tag, message);
        }

        public static int Error(string tag, string message)
        {
            return Write("E", tag, message);
        }

        private static int Write(string level, string tag, string message)
        {
            Console.WriteLine("{0}/{1}: {2}", level, tag, message);
            return 0;
        }
    }
}

namespace Android.Runtime
{
    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
    public class GeneratedEnumAttribute : Attribute
    {
    }
}

namespace Android.Views
{
    public enum WindowFeatures
    {
        ActionBar = 8
    }

    public class Window
    {
        public bool RequestFeature(WindowFeatures featureId)
        {
            return true;
        }
    }
}
