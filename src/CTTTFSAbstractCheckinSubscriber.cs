namespace TTTFSPluginServer
{
    using System;
    using System.Diagnostics;
    using System.Collections.Generic;
    using Microsoft.TeamFoundation.Common;
    using Microsoft.TeamFoundation.Framework.Server;
    using Microsoft.TeamFoundation.VersionControl.Server;
    using TTTFSPluginServer.Configuration;

    /// <summary>
    /// This class contains all of the common logic for checkin subscriber handling.  It was implemented to make testing simpler and
    /// to add reusability to all future integrations.
    /// </summary>
    public abstract class CTTTFSAbstractCheckinSubscriber
    {
        /// <summary>
        /// The plugin configuration.
        /// </summary>
        CTTTFSPluginServerConfig m_Config;

        /// <summary>
        /// Constructs the abstract base checkin subscriber.
        /// </summary>
        public CTTTFSAbstractCheckinSubscriber()
        {
            // Calls the abstract BuildLogger from the constructor, so subclass constructors have
            // not run yet when it executes.
            InitializeConfiguration();
        }

        /// <summary>
        /// This method builds the custom logger for each subclass of this type.
        /// </summary>
        /// <returns>A new platform specific logger.</returns>
        protected abstract CTTTFSAbstractLogger BuildLogger();

        #region Subscriber member stubs

        /// <summary>
        /// Gets the name of this custom checkin subscriber.
        /// </summary>
        public string Name
        {
            get
            {
                return "CTTTFSAbstractCheckinSubscriber";
            }
        }

        /// <summary>
        /// This method gets the priority of this subscriber in relation to checkins.
        /// </summary>
        public SubscriberPriority Priority
        {
            get
            {
                return SubscriberPriority.High;
            }
        }

        /// <summary>
        /// This method returns an array of relevant checkin notification types that TFS should be sending to this checkin subscriber.
        /// </summary>
        /// <returns>An array of type objects.  Should only contain a single type, the CheckinNotification class itself.</returns>
        public Type[] SubscribedTypes()
        {
            return new Type[] 
            {
                typeof(CheckinNotification)
            };
        }

        #endregion Subscriber member stubs

        /// <summary>
        /// This method performs the bulk of the checkin logic to make it as testable as possible.
        /// </summary>
        /// <param name="adaptorFactory">The factory used to build the TFS API adaptors.</param>
        /// <param name="notificationType">The notification type to use when determining if an relevant event has been detected.</param>
        /// <param name="notificationEventArgs">The notification arguments object, which should be casted into a concrete object</param>
        /// <param name="statusCode">An out parameter of the status code that should be sent while dealing with this notification.</param>
        /// <param name="statusMessage">An out parameter of the status message that should be sent while dealing with this notification.</param>
        /// <param name="properties">An out parameter of the properties that should be sent while dealing with this notification.</param>
        /// <returns>An ajusted event notification status to send in more datails back to the caling entity.</returns>
        protected EventNotificationStatus ProcessEventLogic(CTTTFSAbstractAdaptorFactory adaptorFactory, NotificationType notificationType, object notificationEventArgs, 
                                                            out int statusCode, out string statusMessage, out ExceptionPropertyCollection properties)
        {
            statusCode = 0;
            statusMessage = string.Empty;
            properties = null;

            // Any failure escaping the try block leaves the checkin permitted.
            var eventStatus = EventNotificationStatus.ActionPermitted;
            var pluginLogger = BuildLogger();

            try
            {
                // Other notification types or argument objects are permitted without being
                // inspected.
                if (IsRelevantNotification(notificationType, notificationEventArgs))
                {
                    var checkinNotification = adaptorFactory.BuildNotificationAdaptor(notificationEventArgs as CheckinNotification);
                    // Extensions are gathered before the configuration check so the error handler
                    // has them even when loading failed.
                    var fileExtensions = GetFileExtensionsForSubmittedItems(checkinNotification.SubmittedItems, pluginLogger);
                    var exceptionHandler = new CTTTFSErrorHandler(checkinNotification.Username, fileExtensions, pluginLogger);

                    // Double check to see if the plugin is in fact properly initialized.  It could be the case that the plugin
                    // was not able to load that initial configuration and cannot continue on with its functionality.
                    if (IsConfigurationInitialized())
                    {
                        exceptionHandler.CheckinOptions = m_Config.CheckinOptions;
                        HandleNotification(adaptorFactory, checkinNotification, notificationType, exceptionHandler);
                    }
                    else
                    {
                        exceptionHandler.HandleInitializationFailure();
                    }

                    properties = null;

                    // Finally retrieve all error information from the exception handler.
                    statusCode = exceptionHandler.GetStatusInformation(out statusMessage);

                    // Only the error handler decides denial; a successful run with no recorded
                    // errors permits the checkin.
                    eventStatus = exceptionHandler.ShouldDenyCheckin ? EventNotificationStatus.ActionDenied : EventNotificationStatus.ActionPermitted;
                }
            }
            catch (Exception exception)
            {
                // We should lastly log the unknown exception.  This will be an error for all unknown exceptions
                // that we do not know about.
                pluginLogger.LogUnknownException(exception, (int)CTTTFSErrorHandler.StatusCode.UnhandledException, EventLogEntryType.Error);
            }

            return eventStatus;
        }

        private HashSet<string> GetFileExtensionsForSubmittedItems(IEnumerable<string> submittedItems, ITTTFSLogger logger)
        {
            // When in doubt, always return a new empty hash set to simply work with during file extension checking.
            HashSet<string> fileExtensions = null;

            try
            {
                var fileExtensionParser = new CTTTFSSubmittedItemsFileExtensionParser(submittedItems);
                fileExtensions = fileExtensionParser.ParseFileExtensions();
            }
            catch (Exception exception)
            {
                // Logged under event id 7, and processing goes on with no extensions.
                logger.LogUnknownException(exception, (int)CTTTFSErrorHandler.StatusCode.FailedToInitializeSubmittedItemExtensions, EventLogEntryType.Error);
                fileExtensions = new HashSet<string>();
            }

            return fileExtensions;
        }

        private void HandleNotification(CTTTFSAbstractAdaptorFactory adaptorFactory, CTTTFSAbstractCheckinNotificationAdaptor checkinNotification, NotificationType notificationType, CTTTFSErrorHandler errorHandler)
        {
            try
            {
                // Before commit the tagged items are only checked; after commit the checkin is
                // recorded against them.
                if (notificationType == NotificationType.DecisionPoint)
                {
                    // The comment is parsed here directly, because no checkin adaptor is built at
                    // the decision point.
                    var comment = new CTTTFSCheckinComment(checkinNotification.Comment, m_Config.CheckinOptions);
                    PerformVerifyAttachments(comment.CoreItemIdentifiers, errorHandler);
                }
                else
                {
                    var checkin = adaptorFactory.BuildCheckinAdaptor(checkinNotification, m_Config.CheckinOptions);

                    PerformAttachToTestTrack(checkin, errorHandler);
                }
            }
            catch (CTTTFSCheckinException exception)
            {
                // Every catch passes the exception on to the error handler, so none of them leave
                // this method.
                errorHandler.HandleException(exception);
            }
            catch (CTTTFSCouldNotReachCGIException exception)
            {
                errorHandler.HandleException(exception);
            }
            catch (CTTTFSCommunicationException exception)
            {
                errorHandler.HandleException(exception);
            }
            catch (Exception exception)
            {
                errorHandler.HandleException(exception);
            }
        }

        private void InitializeConfiguration()
        {
            var logger = BuildLogger();

            try
            {
                m_Config = new CTTTFSPluginServerConfig();
            }
            catch (CTTTFSConfigurationLoadException configException)
            {
                // Configuration problems are logged under event id 6, other failures under event
                // id 1; either way m_Config stays null.
                logger.LogKnownException(configException, (int)CTTTFSErrorHandler.StatusCode.ConfigurationError);
            }
            catch (Exception exception)
            {
                logger.LogUnknownException(exception, (int)CTTTFSErrorHandler.StatusCode.UnknownException, EventLogEntryType.Error);
            }
        }

        private bool IsRelevantNotification(NotificationType notificationType, object notificationEventArgs)
        {
            var isRelevant = (notificationType == NotificationType.Notification) || (notificationType == NotificationType.DecisionPoint);

            // A DecisionPoint or Notification carrying some other argument type is ignored.
            isRelevant = isRelevant && (notificationEventArgs is CheckinNotification);

            return isRelevant;
        }

        private bool IsConfigurationInitialized()
        {
            return m_Config != null;
        }

        private void PerformVerifyAttachments(IEnumerable<CTTCoreItemIdentifier> identifiers, CTTTFSErrorHandler errorHandler)
        {
            var requestForResponse = new CTTTFSVerifyAttachmentRequest(identifiers, m_Config.ProviderConfig);
            var response = requestForResponse.Send();

            errorHandler.HandleRequestResponse(response);
        }

        private void PerformAttachToTestTrack(ITTTFSCheckin checkin, CTTTFSErrorHandler errorHandler)
        {
            var requestForResponse = new CTTTFSAttachToTestTrackRequest(checkin, m_Config.ProviderConfig);
            var response = requestForResponse.Send();

            errorHandler.HandleRequestResponse(response);
        }
    }
}
