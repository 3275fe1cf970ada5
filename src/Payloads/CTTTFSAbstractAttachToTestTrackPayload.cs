using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using TTTFSPluginServer.Configuration;

namespace TTTFSPluginServer.Payloads
{
    /// <summary>
    /// An abstract attachment payload.
    /// </summary>
    public abstract class CTTTFSAbstractAttachToTestTrackPayload
    {
        /// <summary>
        /// Constructors an abstract attachment payload.
        /// </summary>
        /// <param name="providerConfig">The provider settings to use to build the payload.</param>
        /// <exception cref="System.ArgumentNullException">providerConfig is null.</exception>
        public CTTTFSAbstractAttachToTestTrackPayload( ITTTFSExternalProviderConfig providerConfig )
        {
            if ( providerConfig == null )
            {
                throw new ArgumentNullException( "providerConfig" );
            }

            // Only the key is kept. The serialized JSON always carries providerKey and an
            // attachmentList, which may be empty.
            this.providerKey = providerConfig.ProviderKey;
            this.attachmentList = new List<CTTTFSAttachmentBasePayload>();
        }

        /// <summary>
        /// The unique provider key to map the provider to a plug-in host configuration.
        /// </summary>
        public string providerKey { get; private set; }

        /// <summary>
        /// A list of attachments to attach.
        /// </summary>
        public List<CTTTFSAttachmentBasePayload> attachmentList { get; private set; }

        /// <summary>
        /// Exports the JSON string representation of this payload.
        /// </summary>
        /// <returns>The JSON string.</returns>
        public string ToJsonString()
        {
            // Serializes the runtime type, so subclass properties are included, and property names
            // are sent exactly as written in lowercase.
            string jsonString = JsonConvert.SerializeObject( this );
            return jsonString;
        }
    }
}
