/*
 * Sends the app's debug and info messages to Android's log under one tag; the format overloads
 * build the text with string.Format and pass it to the plain overloads.
 */
using Android.Util;
using CalriRex.Data.Services;
using CalriRex.Services;

namespace CalriRex.Droid.Core.Services
{
    /// <summary>
    /// Writes the app's log to Android's log; adds itself to the logging service when created.
    /// </summary>
    public class AndroidConsoleLogger : ILogger
    {
        private const string TAG = "CalriRex";

        public AndroidConsoleLogger()
        {
            // Resolver.SetResolver must have run before this logger is built, since the
            // constructor registers it at once.
            Resolver.Resolve<ILoggingService>().RegisterLogger(this);
        }

        public void Debug(string message)
        {
            Log.Debug(TAG, message);
        }

        public void Debug(string format, params object[] args)
        {
            Debug(string.Format(format, args));
        }

        public void Info(string message)
        {
            Log.Info(TAG, message);
        }

        public void Info(string format, params object[] args)
        {
            Info(string.Format(format, args));
        }
    }
}
