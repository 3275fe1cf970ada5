using System;
using System.Collections.Generic;
using System.Text;
using TTTFSPluginServer.Configuration;
using TTTFSPluginServer.Payloads;

namespace TTTFSPluginServer
{
    /// <summary>
    /// Verifies that an identifier exists prior to attaching.
    /// </summary>
    public class CTTTFSVerifyAttachmentRequest : CTTTFSAbstractAttachmentRequest
    {
        private IEnumerable<CTTCoreItemIdentifier> m_Identifiers;

        /// <summary>
        /// Constructs a request to verify attaching to TestTrack.
        /// </summary>
        /// <param name="identifiers">The identifiers of the items to verify.</param>
        /// <param name="providerConfig">The CGI configuration.</param>
        public CTTTFSVerifyAttachmentRequest(IEnumerable<CTTCoreItemIdentifier> identifiers, ITTTFSExternalProviderConfig providerConfig ) : base(providerConfig)
        {
            // A null value is not checked here. It is passed to the payload when CreateJson runs.
            this.m_Identifiers = identifiers;
        }

        /// <summary>
        /// Creates the API endpoint Uri for verifying the attachment in TestTrack.
        /// </summary>
        /// <returns>The Uri.</returns>
        protected override Uri CreateRequestUri()
        {
            StringBuilder uriBuilder = new StringBuilder( this.ProviderConfig.ProviderCGIURL.ToString() );

            // Same URL building as the attach request, but with the VerifyAttachment action, which
            // is sent before attaching.
            uriBuilder.Append( "?action=VerifyAttachment" );

            Uri result = new Uri( uriBuilder.ToString() );
            return result;
        }

        /// <summary>
        /// Creates the JSON representation of the data to be sent in the POST data of the HTTP request.
        /// </summary>
        /// <returns>The JSON string.</returns>
        protected override string CreateJson()
        {
            CTTTFSVerifyAttachToTestTrackPayload payload = new CTTTFSVerifyAttachToTestTrackPayload( this.m_Identifiers, this.ProviderConfig );
            string result = payload.ToJsonString();
            return result;
        }
    }
}
