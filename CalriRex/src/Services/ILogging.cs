/*
 * Two logging contracts: ILogger is a single sink, while ILoggingService accepts sinks through
 * RegisterLogger and offers the same Debug and Info overloads, both plain and
 * format-with-arguments.
 */
using CalriRex.Models;

namespace CalriRex.Services
{
    public interface ILogger
    {
        void Debug(string message);
        void Debug(string format, params object[] args);
        void Info(string message);
        void Info(string format, params object[] args);
    }

    public interface ILoggingService
    {
        void RegisterLogger(ILogger logger);

        void Debug(string message);
        void Debug(string format, params object[] args);
        void Info(string message);
        void Info(string format, params object[] args);
    }
  
}
