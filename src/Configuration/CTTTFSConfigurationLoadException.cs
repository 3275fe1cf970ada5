namespace TTTFSPluginServer.Configuration
{
    using System;
    using System.Diagnostics;

    /// <summary>
    /// This class represents a failure occurring when loading configuration data.
    /// </summary>
    public class CTTTFSConfigurationLoadException : CTTTFSAbstractException
    {
        /// <summary>
        /// Consturcts a configuration load exception using the given error messages.
        /// </summary>
        /// <param name="message">The error message to use as the user and internal error messages.</param>
        public CTTTFSConfigurationLoadException(string message)
            : base(message, logMessageFormat: message)
        {
            // Set after the base constructor, which defaults the level to Information.
            LogLevel = EventLogEntryType.Error;
        }

        /// <summary>
        /// Constructs a configuration load exception using the given error message and error message format.
        /// </summary>
        /// <param name="message">The error message to use as the user error message.</param>
        /// <param name="innerException">The inner exception object to stash away in case it is useful to the caller.</param>
        public CTTTFSConfigurationLoadException(string message, Exception innerException)
            : base(message, logMessageFormat: message, logLevel: EventLogEntryType.Error, innerException: innerException)
        {
        }
    }
}
