namespace TTTFSPluginServer.Configuration
{
    using System;
    using System.Configuration;

    /// <summary>
    /// This class represents configuration data and can be used during the TTTFS checkin process.
    /// </summary>
    public class CTTTFSConfigurationMap
    {
        private KeyValueConfigurationCollection m_ConfigCollection;

        /// <summary>
        /// Constructs the configuration map by storing away the collection.
        /// </summary>
        /// <param name="configCollection">The configuration collection to use as the internal configuration dictionary.</param>
        public CTTTFSConfigurationMap(KeyValueConfigurationCollection configCollection)
        {
            if (configCollection == null)
            {
                throw new ArgumentNullException("configCollection");
            }

            m_ConfigCollection = configCollection;
        }

        /// <summary>
        /// Queries the configuration collection to see if the provided key exists.
        /// </summary>
        /// <param name="key">The key to check for.</param>
        /// <returns>TRUE if the key is a valid key in the configuration collection.</returns>
        public bool Contains(string key)
        {
            // The indexer yields null for an absent key instead of throwing, which is what this
            // test relies on.
            var containsValue = !(m_ConfigCollection[key] == null);

            return containsValue;
        }

        /// <summary>
        /// Gets the configuration file value for the provided key.  An exception is thrown if the value cannot be retrieved.
        /// </summary>
        /// <param name="key">The key value to query for.</param>
        /// <returns>The value in the configuration file that corresponds with the provided key.</returns>
        public string GetConfigValue(string key)
        {
            string value = null;

            try
            {
                // An absent key gives a null element, so .Value throws and the key-missing message
                // is raised below.
                value = m_ConfigCollection[key].Value;
            }
            catch (Exception)
            {
                // All exceptions are caught here in order to handle any instance where the passed in key is not
                // able to provide a config value, and to raise a more informative error message instead.
                var formattedKeyMessage = string.Format(Resources.ErrorMessage_MissingConfigKeyFormat, key, Resources.ConfigFilename);

                throw new CTTTFSConfigurationLoadException(formattedKeyMessage);
            }

            // A present key with an empty value gets a different message from a missing key.
            if (string.IsNullOrEmpty(value))
            {
                var formattedMessage = string.Format(Resources.ErrorMessage_MissingConfigValueFormat, key, Resources.ConfigFilename);
                throw new CTTTFSConfigurationLoadException(formattedMessage);
            }

            return value;
        }

        /// <summary>
        /// Tries to get the configuration file value for the provided key.
        /// </summary>
        /// <param name="key">The key value to query for.</param>
        /// <param name="value">The value found for the key, or an empty string.</param>
        /// <returns>TRUE if the value could be retrieved.</returns>
        public bool TryGetConfigValue(string key, out string value)
        {
            bool keyFound = false;

            value = string.Empty;

            try
            {
                // A present key with an empty value still counts as found and returns an empty
                // string.
                value = m_ConfigCollection[key].Value;
                keyFound = true;
            }
            catch (Exception)
            {
                // In this case we do want to swallow any exceptions and simply return false.
                // no logging is necessary as it is expected that the key could possibly be absent.
            }

            return keyFound;
        }
    }
}
