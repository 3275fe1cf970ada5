using System;
using System.Text;
using TTTFSPluginServer.Configuration;
using TTTFSPluginServer.Payloads;

namespace TTTFSPluginServer
{
    /// <summary>
    /// A request to attach to TestTrack.
    /// </summary>
    public class CTTTFSAttachToTestTrackRequest : CTTTFSAbstractAttachmentRequest
    {
        /// <summary>
        /// Never null. The constructor rejects null so that CreateJson can build the payload
        /// without checks.
        /// </summary>
        private ITTTFSCheckin m_Checkin;

        /// <summary>
        /// Constructs a request to attach to TestTrack.
        /// </summary>
        /// <param name="checkin">The checkin to attach.</param>
        /// <param name="providerConfig">The CGI configuration.</param>
        /// <exception cref="System.ArgumentNullException">checkin is null.</exception>
        public CTTTFSAttachToTestTrackRequest( ITTTFSCheckin checkin, ITTTFSExternalProviderConfig providerConfig ) :
            base( providerConfig )
        {
            if ( checkin == null )
            {
                throw new ArgumentNullException( "checkin" );
            }
            this.m_Checkin = checkin;
        }

        /// <summary>
        /// Creates the API endpoint Uri for attaching to TestTrack.
        /// </summary>
        /// <returns>The Uri.</returns>
        protected override Uri CreateRequestUri()
        {
            // The action is appended as a query string. This assumes the configured URL has no
            // query of its own, otherwise a second "?" would be added.
            StringBuilder uriBuilder = new StringBuilder( this.ProviderConfig.ProviderCGIURL.ToString() );

            uriBuilder.Append( "?action=AddAttachment" );

            Uri result = new Uri( uriBuilder.ToString() );
            return result;
        }

        /// <summary>
        /// Creates the JSON representation of the data to be sent in the POST data of the HTTP request.
        /// </summary>
        /// <returns>The JSON string.</returns>
        protected override string CreateJson()
        {
            // The payload is rebuilt from the check-in on every call, so it reflects the
            // check-in's state at send time.
            CTTTFSAttachToTestTrackPayload payload = new CTTTFSAttachToTestTrackPayload( this.m_Checkin, this.ProviderConfig );
            string result = payload.ToJsonString();
            return result;
        }
    }
}
