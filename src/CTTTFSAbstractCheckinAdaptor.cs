namespace TTTFSPluginServer
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using Microsoft.TeamFoundation.VersionControl.Server;
    using TTTFSPluginServer.Configuration;

    /// <summary>
    /// This is the base abstract class that supports the ITTTFSCheckin interface.
    /// </summary>
    public class CTTTFSAbstractCheckinAdaptor : ITTTFSCheckin
    {
        /// <summary>
        /// The checkin notification adaptor this checkin was built from.
        /// </summary>
        protected readonly CTTTFSAbstractCheckinNotificationAdaptor m_CheckinNotification;

        /// <summary>
        /// Stores away the changeset of the checkin.
        /// </summary>
        protected Changeset m_CheckinChanges;

        /// <summary>
        /// Constructs the checkin adaptor using the notification object.
        /// </summary>
        /// <param name="notification">The notification adaptor to store away </param>
        /// <param name="checkinOptions">The checkin options used to parse the checkin comment.</param>
        /// <exception cref="ArgumentNullException">An exception is raised if the given notification object is NULL.</exception>
        public CTTTFSAbstractCheckinAdaptor(CTTTFSAbstractCheckinNotificationAdaptor notification, ITTTFSCheckinOptions checkinOptions)
        {
            if (notification == null)
            {
                throw new ArgumentNullException("notification");
            }

            if (checkinOptions == null)
            {
                throw new ArgumentNullException("checkinOptions");
            }

            m_CheckinNotification = notification;
            // The comment is parsed once, when the adaptor is built.
            Comment = new CTTTFSCheckinComment(notification.Comment, checkinOptions);
        }

        /// <summary>
        /// Gets the author for this checkin.
        /// </summary>
        public string Author
        {
            get
            {
                return m_CheckinNotification.Username;
            }
        }

        /// <summary>
        /// Gets the checkin comment.
        /// </summary>
        public ITTTFSCheckinComment Comment { get; protected set; }

        /// <summary>
        /// Gets the TFS collection name for this checkin.
        /// </summary>
        public string CollectionName { get; protected set; }

        /// <summary>
        /// Gets the TFS collection guid for this checkin.
        /// </summary>
        public Guid CollectionGuid { get; protected set; }

        /// <summary>
        /// Gets the checkin ID.
        /// </summary>
        public int ChangeSetID
        {
            get
            {
                // Throws until a subclass assigns m_CheckinChanges.
                return m_CheckinChanges.ChangesetId;
            }
        }

        /// <summary>
        /// Gets the enumeration of submitted items.
        /// </summary>
        public IEnumerable<ITTTFSSubmittedItem> SubmittedItems
        {
            get
            {
                // Deferred: each enumeration reads the changeset again and builds new adaptor
                // objects.
                foreach (var change in m_CheckinChanges.Changes)
                {
                    var submittedFile = new CTTTFSSubmittedItemAdaptor(change, CollectionGuid);
                    yield return submittedFile;
                }
            }
        }
    }
}
