// Stand-in for the Xamarin.Insights SDK, which no registry here serves: only the members that
// InsightsReportingService calls; each report is written to standard error.
using System;
using System.Collections;

namespace Xamarin
{
    public static class Insights
    {
        public enum Severity
        {
            Warning,
            Error
        }

        public static void Report(Exception exception, Severity severity)
        {
            Report(exception, null, severity);
        }

        public static void Report(Exception exception, IDictionary data, Severity severity)
        {
            Console.Error.WriteLine("Insights {0}: {1}", severity, exception);
            if (data != null)
            {
                foreach (DictionaryEntry entry in data)
                {
                    Console.Error.WriteLine("  {0} = {1}", entry.Key, entry.Value);
                }
            }
        }
    }
}
