using System;
using System.IO;
using System.Net;
using TTTFSPluginServer.Payloads;

namespace TTTFSPluginServer
{
    /// <summary>
    /// A response from attaching to TestTrack.
    /// </summary>
    public class CTTTFSAttachmentResponse
    {
        /// <summary>
        /// Set only by the constructor. The Newtonsoft errorCode property is marked
        /// Required.Always, so a body without it fails in the constructor rather than later here.
        /// </summary>
        private CTTAttachmentResponseErrorPayload m_PayloadData;

        /// <summary>
        /// Constructs a CTTTFSAttachmentResponse.
        /// </summary>
        /// <param name="response">The raw WebResponse received.</param>
        /// <exception cref="System.ArgumentNullException">response is null.</exception>
        /// <exception cref="TTTFSPluginServer.CTTTFSCommunicationException">An error occurred while parsing the response.</exception>
        public CTTTFSAttachmentResponse( WebResponse response )
        {
            if ( response == null )
            {
                throw new ArgumentNullException( "response" );
            }

            // Any read or deserialization failure, including a missing errorCode, is turned into a
            // communication exception so callers handle a single type.
            try
            {
                using ( StreamReader sr = new StreamReader( response.GetResponseStream() ) )
                {
                    string rawResponseText = sr.ReadToEnd();
                    // DeserializeObject can return null for a body such as "null". In that case
                    // the property getters below would dereference null.
                    this.m_PayloadData = CTTAttachmentResponseErrorPayload.DeserializeFromJsonString( rawResponseText );
                }
            }
            catch (Exception deserializeException)
            {
                throw new CTTTFSCommunicationException( Resources.ErrorMessage_CouldNotParseCGIResponse, Resources.ErrorMessage_CouldNotParseCGIResponseForUserFormat, System.Diagnostics.EventLogEntryType.Error, deserializeException );
            }
        }

        /// <summary>
        /// Determines if this response was successful, and determines how to build the corresponding error messages to log and display.
        /// </summary>
        public bool WasSuccessful
        {
            get { return ( this.m_PayloadData.ErrorCode == TTExternalProviderCGIErrorCodes.NoError ); }
        }

        /// <summary>
        /// The error message to continue back to the user.
        /// </summary>
        public string UserErrorMessage
        {
            get
            {
                string errorMessageResult = string.Empty;

                // MinorErrors responses carry a list of child errors, which are formatted by a
                // builder. All other codes use the top-level message as is.
                if ( !this.DoesResponseHaveMinorErrors() )
                {
                    errorMessageResult = this.GetNormalPayloadErrorMessage();
                }
                else
                {
                    // minor errors
                    CTTMinorErrorMessageBuilder builder = new CTTMinorErrorMessageBuilder( this.m_PayloadData );
                    errorMessageResult = builder.CreateErrorMessage();
                }
                return errorMessageResult;
            }
        }

        private bool DoesResponseHaveMinorErrors()
        {
            bool result = ( this.m_PayloadData.ErrorCode == TTExternalProviderCGIErrorCodes.MinorErrors );
            return result;
        }

        private string GetNormalPayloadErrorMessage()
        {
            string result = this.m_PayloadData.ErrorMessage;
            return result;
        }

        /// <summary>
        /// Creates an error message to log.
        /// </summary>
        /// <param name="username">The username of the user that encountered the error to prepend to the error.</param>
        /// <returns>The error message to continue back to the user.</returns>
        public string CreateLogMessage( string username )
        {
            string errorMessageResult = string.Empty;

            if ( !this.DoesResponseHaveMinorErrors() )
            {
                errorMessageResult = this.GetNormalPayloadErrorMessage();
            }
            else
            {
                // minor errors
                CTTMinorErrorLogMessageBuilder builder = new CTTMinorErrorLogMessageBuilder( this.m_PayloadData );
                errorMessageResult = builder.CreateErrorMessage();
            }

            string logMessage = this.GetErrorMessageWithLogPrefix( errorMessageResult, username );

            return logMessage;
        }

        private string GetErrorMessageWithLogPrefix( string cgiErrors, string username )
        {
            // The result has the user prefix on the first line and the CGI error text after a line
            // break.
            System.Text.StringBuilder logBuilder = new System.Text.StringBuilder( this.GetLogPrefix( username ) );
            logBuilder.AppendLine();
            logBuilder.Append( cgiErrors );
            return logBuilder.ToString();
        }

        private string GetLogPrefix( string username )
        {
            string logPrefix = string.Empty;

            // The prefix wording differs between a partial failure (minor errors) and an outright
            // CGI error.
            if ( this.DoesResponseHaveMinorErrors() )
            {
                logPrefix = string.Format( Resources.ErrorMessage_CannotAttachChangeSetForUserFormat, username );
            }
            else
            {
                logPrefix = string.Format( Resources.ErrorMessage_CGIReturnedErrorForUser, username );
            }

            return logPrefix;
        }
    }
}
