namespace TTTFSPluginServer
{
    using System;
    using System.Diagnostics;

    /// <summary>
    /// This class is the base class for all TTTFS exceptions.
    /// </summary>
    public abstract class CTTTFSAbstractException : Exception
    {
        /// <summary>
        /// The format takes the user name as argument {0} in CreateLogMessage.
        /// </summary>
        private string m_LogMessageFormat = string.Empty;

        /// <summary>
        /// Constructs the base CTTTFSException using the provided parameters.
        /// </summary>
        /// <param name="userErrorMessage">The user error message that would be appropriate to display to an end user.</param>
        /// <param name="logMessageFormat">The internal log message that would be appropriate to use when logging the occurence of this exception.</param>
        public CTTTFSAbstractException(string userErrorMessage, string logMessageFormat)
            : base(userErrorMessage)
        {
            m_LogMessageFormat = logMessageFormat;
            // Defaults to Information; subclasses raise it after construction through the
            // protected setter.
            LogLevel = EventLogEntryType.Information;
        }

        /// <summary>
        /// Construcst the base CTTTFSException using the provided parameters.
        /// </summary>
        /// <param name="userErrorMessage">The user error message that would be appropriate to display to an end user.</param>
        /// <param name="innerException">The inner exception instance that should be stored away in case it is useful.  This parameter is optional.</param>
        public CTTTFSAbstractException(string userErrorMessage, Exception innerException)
            : base(userErrorMessage, innerException)
        {
            // An empty format makes CreateLogMessage return an empty string.
            m_LogMessageFormat = string.Empty;
            LogLevel = EventLogEntryType.Information;
        }

        /// <summary>
        /// Constructs the base CTTTFSException using the provided parameters.
        /// </summary>
        /// <param name="userErrorMessage">The user error message that would be appropriate to display to an end user.</param>
        /// <param name="logMessageFormat">The internal log message that would be appropriate to use when logging the occurence of this exception.</param>
        /// <param name="logLevel">The log level for this error (the severity of the exception).</param>
        /// <param name="innerException">The inner exception instance that should be stored away in case it is useful.  This parameter is optional.</param>
        public CTTTFSAbstractException(string userErrorMessage, string logMessageFormat, EventLogEntryType logLevel, Exception innerException)
            : base(userErrorMessage, innerException)
        {
            m_LogMessageFormat = logMessageFormat;
            LogLevel = logLevel;
        }

        /// <summary>
        /// Gets or sets the log level (severity) that this exception is associated with.
        /// </summary>
        public EventLogEntryType LogLevel { get; protected set; }

        /// <summary>
        /// Creates the log message for this error using the given parameters.
        /// </summary>
        /// <param name="username">The user name to format into the log message.</param>
        /// <returns>The formatted string.</returns>
        public string CreateLogMessage(string username)
        {
            // Braces in the format must be valid placeholders, or string.Format throws a
            // FormatException here.
            var formattedMessage = string.Format(m_LogMessageFormat, username);

            return formattedMessage;
        }
    }
}
