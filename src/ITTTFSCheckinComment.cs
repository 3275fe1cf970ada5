/*
 * Comment text plus the item identifiers handed to the attachment base payload.
 */
using System;
using System.Collections.Generic;


namespace TTTFSPluginServer
{
    public interface ITTTFSCheckinComment
    {
        String MessageText { get; }
        IEnumerable<CTTCoreItemIdentifier> CoreItemIdentifiers { get; }
    }
}
