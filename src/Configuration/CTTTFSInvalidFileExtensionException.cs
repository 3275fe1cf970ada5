namespace TTTFSPluginServer.Configuration
{
    using System;

    /// <summary>
    /// This configuration exception is thrown when an extension provided in the configuration file is not found to be valid.
    /// </summary>
    public class CTTTFSInvalidFileExtensionException : CTTTFSConfigurationLoadException
    {
        /// <summary>
        /// Creates a new exception object that takes no parameters.
        /// </summary>
        public CTTTFSInvalidFileExtensionException()
            : base(string.Format(Resources.ErrorMessage_InvalidConfigFileExtensionsFormat, Resources.ConfigFilename))
        {
        }

        /// <summary>
        /// Creates a new exception that saves away an inner exception that has triggered this particular exception to be thrown.
        /// </summary>
        /// <param name="innerException">The exception to save away.  This may be null.</param>
        public CTTTFSInvalidFileExtensionException(Exception innerException)
            : base(string.Format(Resources.ErrorMessage_InvalidConfigFileExtensionsFormat, Resources.ConfigFilename), innerException)
        {
        }
    }
}
