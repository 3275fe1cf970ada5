using System;

namespace TTTFSPluginServer
{
    /// <summary>
    /// A TestTrack/TFS exception that occurs during the checkin process.
    /// </summary>
    public class CTTTFSCheckinException : CTTTFSAbstractException
    {
        /// <summary>
        /// Constructs a new CTTCheckinException.
        /// </summary>
        /// <param name="userErrorMessage">The message to display to the user.</param>
        /// <param name="logMessageFormat">A format string where {0} is replaced with a prefix describing which user encountered the error.</param>
        /// <exception cref="System.ArgumentNullException">userErrorMessage is null. logMessageFormat is null.</exception>
        public CTTTFSCheckinException( string userErrorMessage, string logMessageFormat ) :
            base( userErrorMessage, logMessageFormat )
        {
            // A missing or bad identifier is a user error, not a fault, so it is logged at
            // Information level by default.
            this.LogLevel = System.Diagnostics.EventLogEntryType.Information;
        }

        /// <summary>
        /// Constructs a new CTTCheckinException with an exception that caused it.
        /// </summary>
        /// <param name="userErrorMessage">The message to display to the user.</param>
        /// <param name="logMessageFormat">A format string where {0} is replaced with a prefix describing which user encountered the error.</param>
        /// <param name="logLevel">The severity of the error occurring.</param>
        /// <param name="innerException">The exception that caused this exception.</param>
        /// <exception cref="System.ArgumentNullException">userErrorMessage is null. logMessageFormat is null.</exception>
        public CTTTFSCheckinException( string userErrorMessage, string logMessageFormat, System.Diagnostics.EventLogEntryType logLevel, Exception innerException ) :
            base( userErrorMessage, logMessageFormat, logLevel, innerException )
        {
        }
    }
}
