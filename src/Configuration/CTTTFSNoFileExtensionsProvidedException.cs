namespace TTTFSPluginServer.Configuration
{
    using System;

    /// <summary>
    /// This exception is thrown when no file extensions are provided in the configuration file.
    /// </summary>
    public class CTTTFSNoFileExtensionsProvidedException : CTTTFSConfigurationLoadException
    {
        /// <summary>
        /// Creates a new exception object that takes no parameters.
        /// </summary>
        public CTTTFSNoFileExtensionsProvidedException()
            : base(string.Format(Resources.ErrorMessage_NoExtensionsProvidedFormat, Resources.ConfigFilename))
        {
        }

        /// <summary>
        /// Creates a new exception that saves away an inner exception that has triggered this particular exception to be thrown.
        /// </summary>
        /// <param name="innerException">The exception to save away.  This may be null.</param>
        public CTTTFSNoFileExtensionsProvidedException(Exception innerException)
            : base(string.Format(Resources.ErrorMessage_NoExtensionsProvidedFormat, Resources.ConfigFilename), innerException)
        {
        }
    }
}
