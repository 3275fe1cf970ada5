/*
 * One changed file or folder. CTTTFSItemPayload reads its name and change type, and
 * CTTTFSFilePayload also reads the guid, path and changeset id.
 */
using System;
using Newtonsoft.Json;


namespace TTTFSPluginServer
{
    public interface ITTTFSSubmittedItem
    {
        string ItemName { get; }
        // File/folder added, removed, modified
        TTExternalProviderChangeType TTChangeType { get; }
        bool ItemIsFile { get; }


        Guid CollectionGuid { get; }
        string Path { get; }
        int ChangeSetID { get; }
    }
}
