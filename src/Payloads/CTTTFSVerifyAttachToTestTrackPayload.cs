/*
 * Verification request that carries only item identifiers. The base stores the provider config,
 * and the constructor adds one base attachment built from the identifiers, with no check-in data.
 */
using System.Collections.Generic;
using TTTFSPluginServer.Configuration;

namespace TTTFSPluginServer.Payloads
{
    public class CTTTFSVerifyAttachToTestTrackPayload : CTTTFSAbstractAttachToTestTrackPayload
    {
        public CTTTFSVerifyAttachToTestTrackPayload(IEnumerable<CTTCoreItemIdentifier> identifiers, ITTTFSExternalProviderConfig providerConfig) : base(providerConfig)
        {
            attachmentList.Add(new CTTTFSAttachmentBasePayload(identifiers));
        }
    }
}
