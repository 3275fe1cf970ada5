/*
 * Attach request built from one check-in: the base stores the provider config and the constructor
 * adds one attachment payload.
 */
using System;
using TTTFSPluginServer.Configuration;

namespace TTTFSPluginServer.Payloads
{
    public class CTTTFSAttachToTestTrackPayload : CTTTFSAbstractAttachToTestTrackPayload
    {
        /// <summary>
        /// The base constructor runs before the null check below, so providerConfig is handled
        /// first.
        /// </summary>
        public CTTTFSAttachToTestTrackPayload(ITTTFSCheckin checkin, ITTTFSExternalProviderConfig providerConfig) : base (providerConfig)
        {
            if (checkin == null)
            {
                throw new ArgumentNullException("checkin");
            }
            // checkin guaranteed as not null b/c of above argument
            attachmentList.Add(new CTTTFSAttachmentPayload(checkin));
        }
    }
}
