namespace TTTFSPluginServer
{
    using System;
    using System.IO;
    using System.Net;
    using Microsoft.TeamFoundation.VersionControl.Server;
    using TTTFSPluginServer.Configuration;

    /// <summary>
    /// This class defines the communication with the client-side external provider plugin.
    /// </summary>
    public abstract class CTTTFSAbstractAttachmentRequest
    {
        private ITTTFSExternalProviderConfig m_ProviderConfig;
        private HttpWebRequest m_Request;

        /// <summary>
        /// Constructs an attachment request with the given configuration.
        /// </summary>
        /// <param name="providerConfig">The configuration to use when communicating with client plugin.</param>
        public CTTTFSAbstractAttachmentRequest(ITTTFSExternalProviderConfig providerConfig)
        {
            if (providerConfig == null)
            {
                throw new ArgumentNullException("providerConfig");
            }

            m_ProviderConfig = providerConfig;
        }

        /// <summary>
        /// This method sends a request to the client side plugin.
        /// </summary>
        public CTTTFSAttachmentResponse Send()
        {
            WebResponse sentResponse = null;

            try
            {
                CreateRequest();
                // Any failure in building, writing or sending, including an HTTP error status,
                // comes out as CTTTFSCouldNotReachCGIException.
                sentResponse = m_Request.GetResponse();
            }
            catch (Exception exception)
            {
                throw new CTTTFSCouldNotReachCGIException(exception);
            }
            finally
            {
                // Cleared even on failure so the next Send builds a fresh request.
                m_Request = null;
            }

            var responseWrapper = new CTTTFSAttachmentResponse(sentResponse);

            return responseWrapper;
        }

        /// <summary>
        /// This method creates the string URI for the final request.
        /// </summary>
        protected abstract Uri CreateRequestUri();

        /// <summary>
        /// This method formats the information into a JSON string.
        /// </summary>
        protected abstract string CreateJson();

        /// <summary>
        /// Gets the provider configuration in this request.
        /// </summary>
        protected ITTTFSExternalProviderConfig ProviderConfig
        {
            get
            {
                return m_ProviderConfig;
            }
        }

        private void CreateRequest()
        {
            var uri = CreateRequestUri();

            m_Request = (HttpWebRequest)WebRequest.Create(uri);

            // Headers must be set before the request stream is opened, since they cannot change
            // afterwards.
            SetupHeaders();
            AddCheckinJson(m_Request.GetRequestStream());
        }

        private void SetupHeaders()
        {
            m_Request.ContentType = "application/json";
            m_Request.Method = "POST";
        }

        private void AddCheckinJson(Stream jsonStream)
        {
            var json = CreateJson();

            using (var requestStream = new StreamWriter(jsonStream))
            {
                requestStream.Write(json);
                requestStream.Flush();
                requestStream.Close();
            }
        }
    }
}
