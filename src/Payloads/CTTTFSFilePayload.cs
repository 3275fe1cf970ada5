/*
 * Item payload for a file that adds the collection guid and changeset id, both as strings, and the
 * path. The base constructor dereferences submittedFile before this body runs, so a null argument
 * fails there.
 */
using Newtonsoft.Json;

namespace TTTFSPluginServer.Payloads
{
    public class CTTTFSFilePayload : CTTTFSItemPayload
    {
        public CTTTFSFilePayload(ITTTFSSubmittedItem submittedFile) : base(submittedFile)
        {
            pcguid = submittedFile.CollectionGuid.ToString();
            path = submittedFile.Path;
            cs = submittedFile.ChangeSetID.ToString();
        }

        // If file operation, the collection guid
        public string pcguid { get; private set; }
        public string path { get; private set; }
        public string cs { get; private set; }
    }
}
