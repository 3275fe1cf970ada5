using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace TTTFSPluginServer.Payloads
{
    // This is used to deserialize/serialize to json
    /// <summary>
    /// Represents the error payload of a TestTrack CGI response.
    /// </summary>
    public class CTTAttachmentResponseErrorPayload
    {
        #region Payload Interface
        /// <summary>
        /// Constructs a empty error payload.
        /// </summary>
        public CTTAttachmentResponseErrorPayload()
        {
            this.ErrorCode = TTExternalProviderCGIErrorCodes.NoError;
            // A default payload means success with no details. Only errorCode is required from the
            // server.
            this.ErrorMessage = null;
            this.ErrorList = null;
            this.ErrorObject = null;
        }

        /// <summary>
        /// De-serializes a JSON string representation of the error payload.
        /// </summary>
        /// <param name="json">A JSON string repersentation of the error payload</param>
        /// <returns>The deserialized error payload.</returns>
        public static CTTAttachmentResponseErrorPayload DeserializeFromJsonString( string json )
        {
            // A missing errorCode makes Newtonsoft throw. The response constructor wraps that
            // failure as a communication error.
            CTTAttachmentResponseErrorPayload result = JsonConvert.DeserializeObject<CTTAttachmentResponseErrorPayload>( json );
            return result;
        }

        /// <summary>
        /// The TestTrack CGI error code in the response.
        /// </summary>
        [JsonProperty(PropertyName = "errorCode", Required=Required.Always)]
        public TTExternalProviderCGIErrorCodes ErrorCode { get; set; }

        /// <summary>
        /// The error message returned by the TestTrack CGI.
        /// </summary>
        [JsonProperty(PropertyName = "errorMessage")]
        public string ErrorMessage { get; set; }

        /// <summary>
        /// The string representation of the generic error object.
        /// </summary>
        [JsonIgnore]
        public string ErrorObjectJsonString
        {
            get
            {
                string result = null;
                // Returns null rather than an empty string when the server sent no errorJSON.
                if ( this.ErrorObject != null )
                {
                    result = this.ErrorObject.ToString();
                }
                return result;
            }
        }
        #endregion

        #region Internal Implementation

        /// <summary>
        /// The list of child errors under the error object (arbitrary) key.
        /// </summary>
        [JsonProperty( PropertyName = "errorList" )]
        public List<CTTAttachmentResponseErrorPayload> ErrorList { get; set; }

        /// <summary>
        /// Any additional error information. 
        /// </summary>
        [JsonProperty( PropertyName = "errorJSON", NullValueHandling = NullValueHandling.Ignore )]
        private JObject ErrorObject { get; set; }
        #endregion
    }
}
