/*
 * Read-only view of one check-in that CTTTFSAttachmentPayload reads to fill its fields and file
 * list.
 */
using System;
using System.Collections.Generic;

namespace TTTFSPluginServer
{
    public interface ITTTFSCheckin
    {
        string Author { get; }
        ITTTFSCheckinComment Comment { get; }
        string CollectionName { get; }
        Guid CollectionGuid { get; }
        int ChangeSetID { get; }
        IEnumerable<ITTTFSSubmittedItem> SubmittedItems { get; }
    }
}
