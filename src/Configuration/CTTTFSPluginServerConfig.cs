/*
 * Loads the plugin's app settings from the configuration file tied to the calling assembly's
 * location, then builds the provider settings and the checkin options from them. A failure to open
 * the file, or a file with no settings, raises CTTTFSConfigurationLoadException; errors from
 * either builder pass out of the constructor unchanged.
 */
namespace TTTFSPluginServer.Configuration
{
    using System;
    using System.Configuration;

    /// <summary>
    /// This class holds configuration used while connecting to an external client plugin to handle checkins with the provider.
    /// </summary>
    public class CTTTFSPluginServerConfig
    {
        /// <summary>
        /// Constructs the plugin server configuration data.
        /// </summary>
        public CTTTFSPluginServerConfig()
        {
            System.Configuration.Configuration config = null;
            try
            {
                // CodeBase is a URI string, so it is turned into a local path before being given
                // to OpenExeConfiguration.
                var configLocation = new Uri(System.Reflection.Assembly.GetCallingAssembly().CodeBase).LocalPath;
                config = ConfigurationManager.OpenExeConfiguration(configLocation);
            }
            catch (Exception)
            {
                var formattedMessage = string.Format(Resources.ErrorMessage_CouldNotLoadConfigFile, Resources.ConfigFilename);
                throw new CTTTFSConfigurationLoadException(formattedMessage);
            }

            // An empty settings collection gets the same could-not-load message as an unreadable
            // file, rather than a later missing-key error.
            if (config.AppSettings.Settings.Count < 1)
            {
                var formattedMessage = string.Format(Resources.ErrorMessage_CouldNotLoadConfigFile, Resources.ConfigFilename);
                throw new CTTTFSConfigurationLoadException(formattedMessage);
            }

            CTTTFSConfigurationMap configCollection = new CTTTFSConfigurationMap(config.AppSettings.Settings);
            // Provider settings are built first, so a bad provider key or URL is reported before
            // any checkin option error.
            InitializeProviderConfiguration(configCollection);
            InitializeCheckinOptions(configCollection);
        }

        /// <summary>
        /// Gets the provider configuration.
        /// </summary>
        public ITTTFSExternalProviderConfig ProviderConfig { get; private set; }

        /// <summary>
        /// Gets the checkin options.
        /// </summary>
        public ITTTFSCheckinOptions CheckinOptions { get; private set; }

        private void InitializeProviderConfiguration(CTTTFSConfigurationMap configMap)
        {
            ProviderConfig = new CTTTFSExternalProviderConfig(configMap);
        }

        private void InitializeCheckinOptions(CTTTFSConfigurationMap configMap)
        {
            CheckinOptions = new CTTTFSCheckinOptions(configMap);
        }
    }
}
