using System;

namespace TTTFSPluginServer
{
    /// <summary>
    /// An exception that occurs while communicating to the TestTrack CGI.
    /// </summary>
    public class CTTTFSCommunicationException : CTTTFSAbstractException
    {
        /// <summary>
        /// Creates a new communication exception to log an unexpected exception.
        /// </summary>
        /// <param name="message">The message to display to the user.</param>
        /// <param name="innerException">An exception that provides additional information.</param>
        /// <exception cref="System.ArgumentNullException">message is null.</exception>
        public CTTTFSCommunicationException( string message, Exception innerException ) :
            base(message, innerException)
        {
            // Communication failures are always logged as errors.
            this.LogLevel = System.Diagnostics.EventLogEntryType.Error;
        }

        /// <summary>
        /// Creates a new communication exception.
        /// </summary>
        /// <param name="message">The message to display to the user.</param>
        /// <param name="logErrorMessageFormat">A format string where {0} is replaced with a prefix describing which user encountered the error.</param>
        /// <param name="logLevel">The severity of the error occurring.</param>
        /// <param name="innerException">An exception that provides additional information.</param>
        /// <exception cref="System.ArgumentNullException">message is null. logErrorMessageFormat is null.</exception>
        public CTTTFSCommunicationException( string message, string logErrorMessageFormat, System.Diagnostics.EventLogEntryType logLevel, Exception innerException ) :
            base( message, logErrorMessageFormat, logLevel, innerException )
        {
        }
    }
}
