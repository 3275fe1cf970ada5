namespace TTTFSPluginServer.Configuration
{
    using System;

    /// <summary>
    /// This class holds the external provider configuration.
    /// </summary>
    public class CTTTFSExternalProviderConfig : ITTTFSExternalProviderConfig
    {
        /// <summary>
        /// Constructs the external client provider configuration using the given configuration collection.
        /// </summary>
        /// <param name="configMap">The configuration collection to pull data from.</param>
        /// <exception cref="ArgumentNullException">An exception is raised if the configuration map provided is NULL.</exception>
        /// <exception cref="CTTTFSConfigurationLoadException">An exception is raised if there is some problem with reading in the provider configuration.</exception>
        public CTTTFSExternalProviderConfig(CTTTFSConfigurationMap configMap)
        {
            if (configMap == null)
            {
                throw new ArgumentNullException("configMap");
            }

            // The key is checked first, so a missing key hides a bad URL.
            InitializeProviderKey(configMap);
            InitializeProviderCGIURL(configMap);
        }

        /// <summary>
        /// Gets the provider key.
        /// </summary>
        public string ProviderKey { get; private set; }

        /// <summary>
        /// Gets the provider CGI URL.
        /// </summary>
        public Uri ProviderCGIURL { get; private set; }

        private void InitializeProviderKey(CTTTFSConfigurationMap configMap)
        {
            string configKeyProviderKey = Resources.ConfigKey_ProviderKey;
            var configValueProviderKey = configMap.GetConfigValue(configKeyProviderKey);

            if (IsProviderKeyValid(configValueProviderKey))
            {
                ProviderKey = configValueProviderKey;
            }
            else
            {
                var formattedMessage = string.Format(Resources.ErrorMessage_MissingConfigValueFormat, configKeyProviderKey, Resources.ConfigFilename);
                throw new CTTTFSConfigurationLoadException(formattedMessage);
            }
        }

        private bool IsProviderKeyValid(string providerKey)
        {
            var isValid = !string.IsNullOrEmpty(providerKey);

            return isValid;
        }

        private void InitializeProviderCGIURL(CTTTFSConfigurationMap configMap)
        {
            string configKeyCGIURL = Resources.ConfigKey_TTExtProCGIURL;
            // Already throws for a missing or empty value, so the check below only rejects text
            // that is not an absolute URI.
            var configValueCGIURL = configMap.GetConfigValue(configKeyCGIURL);

            if (IsCGIURLValid(configValueCGIURL))
            {
                ProviderCGIURL = new Uri(configValueCGIURL);
            }
            else
            {
                var formattedMessage = string.Format(Resources.ErrorMessage_InvalidCGIURL, Resources.ConfigFilename);
                throw new CTTTFSConfigurationLoadException(formattedMessage);
            }
        }

        private bool IsCGIURLValid(string cgiURL)
        {
            var isValid = !string.IsNullOrEmpty(cgiURL);
            Uri parsedURL = null;
            // Relative paths fail here, so the URL must carry a scheme such as http.
            var canBeParsed = Uri.TryCreate(cgiURL, UriKind.Absolute, out parsedURL);

            // With an empty string TryCreate already fails; both checks have to pass.
            isValid = isValid ? canBeParsed : false;

            return isValid;
        }
    }
}
