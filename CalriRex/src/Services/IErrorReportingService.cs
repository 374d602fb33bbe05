using System;
using System.Collections;
using CalriRex.Models;

namespace CalriRex.Services
{
    /// <summary>
    /// Provides a method for remote logging the exception/message and any supplemental data
    /// </summary>
    public interface IErrorReportingService
    {
        /// <summary>
        /// Sends the exception to remote logging
        /// </summary>
        /// <param name="e">The exception that should be logged</param>
        /// <param name="severity">Severity of the error message</param>
        void Report(Exception e, ErrorSeverity severity = ErrorSeverity.WARNING);

        /// <summary>
        /// Sends the exception to remote logging
        /// </summary>
        /// <param name="e">The exception that should be logged</param>
        /// <param name="data">Additional data to log</param>
        /// <param name="severity">Severity of the error message</param>
        void Report(Exception e, IDictionary data, ErrorSeverity severity = ErrorSeverity.WARNING);
    }
}
