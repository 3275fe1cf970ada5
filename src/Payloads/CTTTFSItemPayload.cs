/*
 * Serializable entry for one changed item, holding its name and the resource text for its change
 * type.
 */
using Newtonsoft.Json;


namespace TTTFSPluginServer.Payloads
{
    public class CTTTFSItemPayload
    {
        public CTTTFSItemPayload(ITTTFSSubmittedItem submittedItem)
        {
            fileName = submittedItem.ItemName;
            changeType = ConvertTTChangeTypeToText(submittedItem.TTChangeType);
        }

        public string fileName { get; private set; }
        // File/folder added, removed, modified
        public string changeType { get; private set; }

        /// <summary>
        /// Maps the enum to resource strings. The result starts as the Modified text, and the
        /// default label shares the Modified case, so any value other than Added or Removed yields
        /// the Modified text. For example, (TTExternalProviderChangeType)7 gives the Modified text.
        /// </summary>
        private string ConvertTTChangeTypeToText(TTExternalProviderChangeType changeType)
        {
            string result = Resources.ChangeTypeText_Modified;

            switch (changeType)
            {
                case TTExternalProviderChangeType.Added:
                    result = Resources.ChangeTypeText_Added;
                    break;
                case TTExternalProviderChangeType.Removed:
                    result = Resources.ChangeTypeText_Removed;
                    break;
                default:
                case TTExternalProviderChangeType.Modified:
                    result = Resources.ChangeTypeText_Modified;
                    break;
            }

            return result;
        }
    }
}
