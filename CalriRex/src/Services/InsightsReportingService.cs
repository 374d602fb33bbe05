/*
 * Forwards exceptions, optionally with extra data, to Xamarin Insights. Only ErrorSeverity.ERROR
 * maps to the Insights Error level; every other severity, including the default WARNING, is sent
 * as Warning.
 */
using CalriRex.Data.Services;
using CalriRex.Models;
using Xamarin;

namespace CalriRex.Services
{
  public class InsightsReportingService : IErrorReportingService
  {
    public void Report(System.Exception e, ErrorSeverity severity = ErrorSeverity.WARNING)
    {
      Insights.Report(e, ToInsightsSeverity(severity));
    }

    public void Report(System.Exception e, System.Collections.IDictionary data, ErrorSeverity severity = ErrorSeverity.WARNING)
    {
      Insights.Report(e, data, ToInsightsSeverity(severity));
    }

    private Insights.Severity ToInsightsSeverity(ErrorSeverity severity)
    {
      return (severity == ErrorSeverity.ERROR) ? Insights.Severity.Error : Insights.Severity.Warning;
    }
  }
}
