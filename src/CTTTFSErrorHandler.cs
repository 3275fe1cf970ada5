using System;
using System.Collections.Generic;
using TTTFSPluginServer.Configuration;

namespace TTTFSPluginServer
{
    ///<summary>
    /// Handles different types of exceptions that can occur in the plug-in.
    ///</summary>
    public class CTTTFSErrorHandler
    {
        /// <summary>
        /// Identifies a specific status of the handler.
        /// </summary>
        public enum StatusCode
        {
            /// <summary>
            /// No error occurred.
            /// </summary>
            NoError = 0,
            /// <summary>
            /// An unexpected error occured.
            /// </summary>
            UnknownException = 1,
            /// <summary>
            /// A communication error occurred.
            /// </summary>
            CommunicationException = 2,
            /// <summary>
            /// A CGI error occurred.
            /// </summary>
            CGIError = 3,
            /// <summary>
            /// A check-in error occurred.
            /// </summary>
            CheckinException = 4,
            /// <summary>
            /// The plugin failed to initialize.
            /// </summary>
            InitializationFailed = 5,
            /// <summary>
            /// A configuration error occurred.
            /// </summary>
            ConfigurationError = 6,
            /// <summary>
            /// Failed to initialize submitted item extensions.
            /// </summary>
            FailedToInitializeSubmittedItemExtensions = 7,
            /// <summary>
            /// Could not reach the TestTrack CGI.
            /// </summary>
            CouldNotReachCGI = 8,
            /// <summary>
            /// An unhandled exception occurred in the plugin.
            /// </summary>
            UnhandledException = 9
        }

        /// <summary>
        /// Records only the first error reported. Later updates are ignored so that the user sees
        /// the original cause.
        /// </summary>
        private class ErrorStatus
        {
            public ErrorStatus()
            {
                this.ClientStatusMessage = string.Empty;
                this.Status = StatusCode.NoError;
            }

            public string ClientStatusMessage
            {
                get;
                private set;
            }

            public StatusCode Status
            {
                get;
                private set;
            }

            public int StatusAsNumber
            {
                get { return (int)this.Status; }
            }

            public bool HasError
            {
                get { return ( this.Status != StatusCode.NoError ); }
            }

            /// <summary>
            /// These statuses deny the check-in even when AllowCheckinIfErrors is set.
            /// </summary>
            public bool HasErrorAlwaysPreventingCheckin
            {
                get
                {
                    bool hasCheckinBlockingError = ( ( this.Status == StatusCode.CouldNotReachCGI ) ||
                                                     ( this.Status == StatusCode.ConfigurationError ) ||
                                                     ( this.Status == StatusCode.InitializationFailed ) );
                    return hasCheckinBlockingError;
                }
            }

            public void Update( StatusCode statusCode, string clientStatusMessage )
            {
                // First write wins. Once any status other than NoError is set, further Update
                // calls do nothing.
                if ( ( this.Status == StatusCode.NoError ) &&
                        string.IsNullOrEmpty( this.ClientStatusMessage ) )
                {
                    this.Status = statusCode;
                    this.ClientStatusMessage = clientStatusMessage;
                }
            }
        }

        private HashSet<string> m_SubmittedItemFileExtensions;
        private string m_Username = string.Empty;
        private ErrorStatus m_Status = new ErrorStatus();

        /// <summary>
        /// Constructs an error handler.
        /// </summary>
        /// <param name="username">The user's name that is checking in.</param>
        /// <param name="submittedItemFileExtensions">The file extensions of items`being submitted.</param>
        /// <param name="logger">The logger to use to log errors.</param>
        public CTTTFSErrorHandler( string username, HashSet<string> submittedItemFileExtensions, ITTTFSLogger logger )
        {
            this.m_Username = username;
            this.m_SubmittedItemFileExtensions = submittedItemFileExtensions;
            this.Logger = logger;
        }

        /// <summary>
        /// Determines if checkin should be denied by the plugin or allowed to continue.
        /// </summary>
        public bool ShouldDenyCheckin
        {
            get { 
                // Missing check-in options always deny the check-in.
                bool shouldDeny = ( this.DoesErrorPreventCheckin() || !this.HasCheckinOptions() );
                return shouldDeny;
            }
        }

        /// <summary>
        /// The logger to use to log errors.
        /// </summary>
        public ITTTFSLogger Logger { get; set; }

        /// <summary>
        /// The configuration options to use to determine how errors should be handled.
        /// </summary>
        public ITTTFSCheckinOptions CheckinOptions { get; set; }

        /// <summary>
        /// Handles when the plugin fails to initialize.
        /// </summary>
        public void HandleInitializationFailure()
        {
            this.m_Status.Update( StatusCode.InitializationFailed, Resources.ErrorMessage_CannotInitializePlugin );
        }

        /// <summary>
        /// Handles when an unspecific exception is thrown.
        /// </summary>
        /// <param name="genericException">The exception to handle.</param>
        public void HandleException( Exception genericException )
        {
            if ( this.HaveLogger() )
            {
                this.Logger.LogUnknownException( genericException, (int)StatusCode.UnknownException, System.Diagnostics.EventLogEntryType.Error );
            }

            if( genericException != null )
            {
                this.m_Status.Update( StatusCode.UnknownException, Resources.ErrorMessage_UnknownException );
            }
            else
            {
                this.m_Status.Update( StatusCode.UnknownException, Resources.ErrorMessage_ExceptionOccurred );
            }
        }

        /// <summary>
        /// Handles when a check-in exception is thrown.
        /// </summary>
        /// <param name="checkinException">The exception to handle.</param>
        public void HandleException( CTTTFSCheckinException checkinException )
        {
            string userMessage = checkinException != null ? checkinException.Message : Resources.ErrorMessage_UnknownException;
            this.m_Status.Update( StatusCode.CheckinException, userMessage );

            if ( this.HaveLogger() )
            {
                this.Logger.LogKnownException( checkinException, m_Username, (int)StatusCode.CheckinException );
            }
        }

        /// <summary>
        /// Handles when the CGI is unreachable due to a communication error.
        /// </summary>
        /// <param name="cgiUnreachableException">The exception to handle.</param>
        public void HandleException( CTTTFSCouldNotReachCGIException cgiUnreachableException )
        {
            this.HandleCommunicationExceptionWithStatus( cgiUnreachableException, StatusCode.CouldNotReachCGI );
        }

        /// <summary>
        /// Handles when a communication exception occurs.
        /// </summary>
        /// <param name="communicationException">The exception to handle.</param>
        public void HandleException( CTTTFSCommunicationException communicationException )
        {
            this.HandleCommunicationExceptionWithStatus( communicationException, StatusCode.CommunicationException );
        }

        /// <summary>
        /// Handles when the check-in error handler receives the raw response.
        /// </summary>
        /// <param name="response">The raw response to process.</param>
        public void HandleRequestResponse( CTTTFSAttachmentResponse response )
        {
            string logMessage = string.Empty;
            int errorCode = 0;
            System.Diagnostics.EventLogEntryType logLevel = System.Diagnostics.EventLogEntryType.Error;

            // A successful response leaves logMessage empty. LogMessage then skips it, so nothing
            // is logged.
            if ( ( response != null ) && !response.WasSuccessful )
            {
                this.m_Status.Update( StatusCode.CGIError, response.UserErrorMessage );
                logMessage = response.CreateLogMessage( m_Username );
                // Rejections by the CGI are logged as Warning because the server answered.
                errorCode = (int)StatusCode.CGIError;
                logLevel = System.Diagnostics.EventLogEntryType.Warning;
            }
            else if ( response == null )
            {
                // If for some reason the response was invalid and not parsable.

                this.m_Status.Update( StatusCode.CGIError, Resources.ErrorMessage_CouldNotParseCGIResponse );
                logMessage = string.Format( Resources.ErrorMessage_CouldNotParseCGIResponseForUserFormat, m_Username );
                errorCode = (int)StatusCode.CGIError;
                logLevel = System.Diagnostics.EventLogEntryType.Error;
            }

            if ( this.HaveLogger() )
            {
                this.Logger.LogMessage( logMessage, errorCode, logLevel );
            }
        }

        /// <summary>
        /// Gets the error status information that occurred. 
        /// </summary>
        /// <param name="statusMessage">The error status message.</param>
        /// <returns>The error status code.</returns>
        public int GetStatusInformation( out string statusMessage )
        {
            statusMessage = this.m_Status.ClientStatusMessage;
            return this.m_Status.StatusAsNumber;
        }

        private void HandleCommunicationExceptionWithStatus( CTTTFSCommunicationException communicationException, StatusCode status )
        {
            string userMessage = ( communicationException != null ) ? communicationException.Message : Resources.ErrorMessage_UnknownException;
            this.m_Status.Update( status, userMessage );
            if ( this.HaveLogger() )
            {
                this.Logger.LogKnownException( communicationException, m_Username, (int)StatusCode.CommunicationException );
            }
        }

        private void HandleNullFileExtensionsForSubmittedItems()
        {
            this.m_Status.Update( StatusCode.FailedToInitializeSubmittedItemExtensions, Resources.ErrorMessage_ErrorOccurred );
        }

        private bool DoesErrorPreventCheckin()
        {
            // True when the error may be tolerated: errors are allowed, there is no error, or no
            // changed file needs an attachment. If none of these hold, the check-in is denied.
            bool allowDespiteCheckinError = ( this.AllowCheckinIfErrors() ||
                                              !this.m_Status.HasError ||
                                              !this.DoesCheckinContainRequiredAttachmentFileExtensions() );
            // Blocking statuses override tolerance. For example, AllowCheckinIfErrors=true with
            // CouldNotReachCGI still denies the check-in.
            bool preventCheckin = ( !allowDespiteCheckinError || this.m_Status.HasErrorAlwaysPreventingCheckin );
            return preventCheckin;
        }

        private bool DoesCheckinContainRequiredAttachmentFileExtensions()
        {
            bool checkinDoesHaveRequiredFileExtensions = false;
            // With no options or no extension set, nothing counts as requiring an attachment, so
            // ordinary errors become tolerated.
            if ( ( this.CheckinOptions != null ) && ( this.m_SubmittedItemFileExtensions != null ) )
            {
                foreach ( string itemExtension in this.m_SubmittedItemFileExtensions )
                {
                    // Stops at the first extension that requires an attachment. Without this break
                    // a later false result would overwrite the true one.
                    if ( checkinDoesHaveRequiredFileExtensions )
                    {
                        break;
                    }

                    checkinDoesHaveRequiredFileExtensions = this.CheckinOptions.IsAttachmentRequiredForExtension( itemExtension );
                }
            }

            return checkinDoesHaveRequiredFileExtensions;
        }

        private bool AllowCheckinIfErrors()
        {
            bool allowCheckIn = false;
            if ( this.HasCheckinOptions() )
            {
                allowCheckIn = this.CheckinOptions.AllowCheckinIfErrors;
            }
            return allowCheckIn;
        }

        private bool HaveLogger()
        {
            bool haveLogger = ( this.Logger != null );
            return haveLogger;
        }

        private bool HasCheckinOptions()
        {
            bool haveCheckinOptions = ( this.CheckinOptions != null );
            return haveCheckinOptions;
        }
    }
}
