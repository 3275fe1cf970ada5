namespace TTTFSPluginServer.Configuration
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// This class encapsulates all of the required options needed during the TFS checkin process.
    /// </summary>
    public class CTTTFSCheckinOptions : ITTTFSCheckinOptions
    {
        /// <summary>
        /// Stays null when checkin is allowed on errors, because the extension key is then never
        /// read.
        /// </summary>
        private List<string> m_RequiredAttachmentFileExtensions;

        /// <summary>
        /// Constructs the checkin options object.
        /// </summary>
        /// <param name="configMap">The configuration map.</param>
        public CTTTFSCheckinOptions(CTTTFSConfigurationMap configMap)
        {
            // The three tags are required; a missing or empty value throws before any other option
            // is read.
            IssueTag = GetTagValue(Resources.ConfigKey_IssueTag, configMap);
            TestCaseTag = GetTagValue(Resources.ConfigKey_TestCaseTag, configMap);
            RequirementTag = GetTagValue(Resources.ConfigKey_RequirementTag, configMap);

            // Must run before the extension list, which is only loaded when this flag is false.
            InitializeAllowCheckinIfErrors(configMap);
            InitializeRequiredAttachmentFileExtensions(configMap, AllowCheckinIfErrors);
        }

        /// <summary>
        /// Gets the issue tag value.
        /// </summary>
        public string IssueTag { get; private set; }

        /// <summary>
        /// Gets the test case tag value.
        /// </summary>
        public string TestCaseTag { get; private set; }

        /// <summary>
        /// Gets the requirement tag value.
        /// </summary>
        public string RequirementTag { get; private set; }

        /// <summary>
        /// Gets the "allow checkin when errors occur" value.
        /// </summary>
        public bool AllowCheckinIfErrors { get; private set; }

        /// <summary>
        /// Determines if an item with the given extension requires an attachment at checkin time.  This is checked against
        /// the list provided by the configuration in order to see if the item truly requires an attachment.
        /// </summary>
        /// <param name="extension">The extension to check.  Must begin with a '.' like so ".rb".</param>
        /// <returns>TRUE if the provided item with the given extension requires an attachment at checkin time.</returns>
        public bool IsAttachmentRequiredForExtension(string extension)
        {
            // When checkin is allowed on errors, no extension ever requires an attachment.
            var isAttachmentRequired = !AllowCheckinIfErrors;

            if (isAttachmentRequired && m_RequiredAttachmentFileExtensions != null)
            {
                // Configured entries are compared with a leading period, so "rb" and ".rb" match
                // the same entry.
                var extensionToCheck = NormalizeExtensionPeriodText(extension);

                // A ".*" entry in the configured list makes every extension require an attachment.
                isAttachmentRequired = IsAttachmentRequiredForNormalizedExtension(extensionToCheck) || IsAttachmentRequiredForAllFileExtensions();
            }

            // With the flag false and a null list, this returns true for every extension.
            return isAttachmentRequired;
        }

        private string NormalizeExtensionPeriodText(string extension)
        {
            string extensionToSearchFor = extension;

            // Throws on a null extension; an empty extension becomes "." and matches only a "."
            // entry.
            if (!extension.StartsWith("."))
            {
                extensionToSearchFor = string.Format(".{0}", extension);
            }

            return extensionToSearchFor;
        }

        private bool IsAttachmentRequiredForAllFileExtensions()
        {
            return IsAttachmentRequiredForNormalizedExtension(".*");
        }

        private bool IsAttachmentRequiredForNormalizedExtension(string normalizedExtension)
        {
            // Case is ignored, so ".RB" matches a configured ".rb".
            var foundExtension = m_RequiredAttachmentFileExtensions.Find((string extensionToCheck) => { return string.Compare(normalizedExtension, extensionToCheck, ignoreCase: true) == 0; });
            var isAttachmentRequired = foundExtension != null;

            return isAttachmentRequired;
        }

        private string GetTagValue(string tagConfigKey, CTTTFSConfigurationMap configMap)
        {
            var tagValue = configMap.GetConfigValue(tagConfigKey);

            if (!IsTagValueValid(tagValue))
            {
                var errorMessage = string.Format(Resources.ErrorMessage_MissingConfigValueFormat, tagConfigKey, Resources.ConfigFilename);
                throw new CTTTFSConfigurationLoadException(errorMessage);
            }

            return tagValue;
        }

        private bool IsTagValueValid(string tagValue)
        {
            var isTagValid = !string.IsNullOrEmpty(tagValue);

            return isTagValid;
        }

        private void InitializeAllowCheckinIfErrors(CTTTFSConfigurationMap configMap)
        {
            var configKeyAllowCheckin = Resources.ConfigKey_AllowCheckinIfErrors;
            var configValueAllowCheckinString = configMap.GetConfigValue(configKeyAllowCheckin);
            var configValueAllowCheckin = false;
            // Only "true" or "false" in any letter case parse; any other text throws rather than
            // falling back to false.
            var configKeyParsed = bool.TryParse(configValueAllowCheckinString, out configValueAllowCheckin);

            if (configKeyParsed)
            {
                this.AllowCheckinIfErrors = configValueAllowCheckin;
            }
            else
            {
                var formattedMessage = string.Format(Resources.ErrorMessage_MissingConfigValueFormat, configKeyAllowCheckin, Resources.ConfigFilename);
                throw new CTTTFSConfigurationLoadException(formattedMessage);
            }
        }

        private void InitializeRequiredAttachmentFileExtensions(CTTTFSConfigurationMap configMap, bool allowCheckinIfErrors)
        {
            string configKey = Resources.ConfigKey_RequiredAttachmentFileExtensions;
            string extensionString = string.Empty;

            // The extension key is mandatory only when checkin is denied on errors; otherwise it
            // is ignored even if present.
            if (!allowCheckinIfErrors && configMap.TryGetConfigValue(configKey, out extensionString))
            {
                InitializeExtensionListFromString(extensionString);
            }
            else if (!allowCheckinIfErrors)
            {
                var formattedMessage = string.Format(Resources.ErrorMessage_MissingConfigKeyFormat, configKey, Resources.ConfigFilename);
                throw new CTTTFSConfigurationLoadException(formattedMessage);
            }
        }

        private void InitializeExtensionListFromString(string configValue)
        {
            try
            {
                CTTTFSFileExtensionParser parser = new CTTTFSFileExtensionParser(configValue);

                m_RequiredAttachmentFileExtensions = parser.ParseFileExtensions();
            }
            catch (CTTTFSInvalidFileExtensionException)
            {
                // If it is already an invalid exception about bad config, just let it fly on through.
                throw;
            }
            catch (Exception exception)
            {
                // The file extension parser was unable to load anything from the config key value.  Throw an error.
                throw new CTTTFSNoFileExtensionsProvidedException(exception);
            }
        }
    }
}
