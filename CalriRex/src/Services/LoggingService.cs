/*
 * Fans each Debug and Info call out to every logger registered so far, in registration order; with
 * no loggers registered the calls do nothing.
 */
using CalriRex.Data.Services;
using System.Collections.Generic;

namespace CalriRex.Services
{
  public class LoggingService : ILoggingService
  {
    private List<ILogger> _loggerRegistry;

    public LoggingService()
    {
      _loggerRegistry = new List<ILogger>();
    }

    public void RegisterLogger(ILogger logger)
    {
      // Duplicates are not filtered, so a logger registered twice receives each message twice.
      _loggerRegistry.Add(logger);
    }

    public void Debug(string message)
    {
      foreach (ILogger logger in _loggerRegistry)
      {
        logger.Debug(message);
      }
    }

    /// <summary>
    /// Passes format and args through unformatted, leaving the formatting to each logger.
    /// </summary>
    public void Debug(string format, params object[] args)
    {
      foreach (ILogger logger in _loggerRegistry)
      {
        logger.Debug(format, args);
      }
    }

    public void Info(string message)
    {
      foreach (ILogger logger in _loggerRegistry)
      {
        logger.Info(message);
      }
    }

    public void Info(string format, params object[] args)
    {
      foreach (ILogger logger in _loggerRegistry)
      {
        logger.Info(format, args);
      }
    }
  }
}
