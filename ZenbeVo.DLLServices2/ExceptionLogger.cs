using System;
using System.Diagnostics;

using ZenbeVo.ConsoleAppAids;

namespace ZenbeVo.ApplicationHelpers
{
    /// <summary>
    /// Records reports of exceptions in the event log under the program's name, and holds the
    /// colors in which the program shows its error messages.
    /// </summary>
    public class ExceptionLogger
    {
        #region Enumerations

        public enum StackTraceDisposition
        {
            /// <summary>
            /// Append the stack trace to each report.
            /// </summary>
            Capture,
            /// <summary>
            /// Report only the type, method and message of the exception.
            /// </summary>
            DoNotCapture
        }

        public enum RecordinEventLog
        {
            No,
            Yes
        }

        #endregion // Enumerations

        private string _strEventSource;

        internal ExceptionLogger(string pstrEventSource)
        {
            _strEventSource = pstrEventSource;
            ErrorMessageColors = new MessageInColor(Console.ForegroundColor, Console.BackgroundColor);
        }

        public StackTraceDisposition AppStackTraceDisposition { get; set; }

        public RecordinEventLog EventLoggingState { get; set; }

        public MessageInColor ErrorMessageColors { get; set; }

        /// <summary>
        /// Record a report of the exception in the Application event log, when logging is on.
        /// </summary>
        /// <param name="pexc">
        /// The exception to report.
        /// </param>
        /// <param name="pstrMethodName">
        /// The name of the method that caught it.
        /// </param>
        public void ReportException(Exception pexc, string pstrMethodName)
        {
            if (EventLoggingState == RecordinEventLog.Yes)
            {   //  Compose the report, with the stack trace only if it is captured.
                string strReport = string.Format(DLLServices2.Properties.Resources.MSG_EXCEPTION_REPORT, pexc.GetType().FullName, pstrMethodName, pexc.Message);
                if (AppStackTraceDisposition == StackTraceDisposition.Capture)
                {
                    strReport += Environment.NewLine + pexc.StackTrace;
                }
                if (!EventLog.SourceExists(_strEventSource))
                {   //  The program's name becomes an event source on its first report.
                    EventLog.CreateEventSource(_strEventSource, "Application");
                }
                EventLog.WriteEntry(_strEventSource, strReport, EventLogEntryType.Error);
            }
        }
    }
}
