using System;
using System.Diagnostics;

namespace TTTFSPluginServer
{
    /// <summary>
    /// Base for loggers that write to TFS. The public entry points filter and prepare messages, and
    /// subclasses decide only where the text is stored.
    /// </summary>
    public abstract class CTTTFSAbstractLogger : ITTTFSLogger
    {
        /// <summary>
        /// Logs the given message in TFS.  Concreate implementations specifically log to the Message table or Tracepoint table.
        /// </summary>
        /// <param name="message">The message content to log.</param>
        /// <param name="errorCode">The error code associated with the message.</param>
        /// <param name="logEntryType">The log entry type.</param>
        protected abstract void LogMessageToTFS(string message, int errorCode, EventLogEntryType logEntryType);

        /// <summary>
        /// Logs the given message and exception in TFS.  Concreate implementations specifically log to the Message table or Tracepoint table.
        /// </summary>
        /// <param name="message">A descriptive message to explain the exception.</param>
        /// <param name="unexpectedException">The exception that occurred.</param>
        /// <param name="errorCode">The error code associated with the message.</param>
        /// <param name="logEntryType">The log entry type.</param>
        protected abstract void LogExceptionToTFS(string message, Exception unexpectedException, int errorCode, EventLogEntryType logEntryType);

        #region ITTTFSLogger Members
        /// <summary>
        /// Logs the given message in TFS, using the given error code and log entry type to log the message.
        /// </summary>
        /// <param name="message">The message content to log.</param>
        /// <param name="errorCode">The error code associated with the message.</param>
        /// <param name="logEntryType">The log entry type.</param>
        public void LogMessage( string message, int errorCode, EventLogEntryType logEntryType )
        {
            // Null or empty messages are dropped silently. This lets callers pass the default
            // empty text when there is nothing to report.
            if ( !string.IsNullOrEmpty( message ) )
            {
                this.LogMessageToTFS( message, errorCode, logEntryType );
            }
        }

        /// <summary>
        /// Logs an exception that was not explicitly thrown and was unexpected in TFS.
        /// </summary>
        /// <param name="unexpectedException">The exception that occurred.</param>
        /// <param name="errorCode">The error code associated with the message.</param>
        /// <param name="logEntryType">The log entry type.</param>
        public void LogUnknownException( Exception unexpectedException, int errorCode, EventLogEntryType logEntryType )
        {
            string message = string.Empty;
            if ( unexpectedException != null )
            {
                // A null exception is still forwarded to LogExceptionToTFS, so implementations
                // must accept a null exception argument.
                message = Resources.ErrorMessage_ErrorOccurred;
            }
            else
            {
                message = Resources.ErrorMessage_NullException;
            }

            LogExceptionToTFS( message, unexpectedException, errorCode, logEntryType );
        }

        /// <summary>
        /// Logs a TT-specific exception that was thrown as a result of a configuration error.
        /// </summary>
        /// <param name="configException">The exception that occurred.</param>
        /// <param name="errorCode">The error code associated with the message.</param>
        public void LogKnownException( Configuration.CTTTFSConfigurationLoadException configException, int errorCode )
        {
            // As this is a configuration error, the username is not available, thus the empty string in the pass to LogTTExceptionCommon.
            this.LogTTExceptionCommon( configException, string.Empty, errorCode );
        }

        /// <summary>
        /// Logs a TT-specific exception that was thrown as a result of communication errors.
        /// </summary>
        /// <param name="communicationException">The exception that occurred.</param>
        /// <param name="username">The username of the user that encountered the exception.</param>
        /// <param name="errorCode">The error code associated with the message.</param>
        public void LogKnownException( CTTTFSCommunicationException communicationException, string username, int errorCode )
        {
            this.LogTTExceptionCommon( communicationException, username, errorCode );
        }

        /// <summary>
        /// Logs a TT-specific exception that was thrown as a result of a check-in error.
        /// </summary>
        /// <param name="checkinException">The exception that occurred.</param>
        /// <param name="username">The username of the user that encountered the exception.</param>
        /// <param name="errorCode">The error code associated with the message.</param>
        public void LogKnownException( CTTTFSCheckinException checkinException, string username, int errorCode )
        {
            this.LogTTExceptionCommon( checkinException, username, errorCode );
        }
        #endregion

        /// <summary>
        /// Shared path for all known exceptions. A null exception is logged at Error level with a
        /// generic message rather than throwing.
        /// </summary>
        private void LogTTExceptionCommon( CTTTFSAbstractException exception, string username, int errorCode )
        {
            string logMessage = string.Empty;
            EventLogEntryType logLevel = EventLogEntryType.Error;
            if ( exception != null )
            {
                logMessage = exception.CreateLogMessage( username );
                // The severity comes from the exception itself. For example, check-in exceptions
                // built with two strings log as Information, not Error.
                logLevel = exception.LogLevel;
            }
            else
            {
                logMessage = Resources.ErrorMessage_NullException;
            }
            LogExceptionToTFS( logMessage, exception, errorCode, logLevel );
        }
    }
}
