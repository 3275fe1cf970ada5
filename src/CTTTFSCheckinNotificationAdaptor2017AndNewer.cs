/*
 * Wraps a server check-in notification and its request context behind the abstract notification
 * adaptor. It exposes the changeset id, comment, owner display name and submitted items. The
 * constructor rejects a null for either argument and keeps both, and every property reads the
 * notification when it is accessed instead of caching a value.
 */
using System;
using System.Collections.Generic;
using Microsoft.TeamFoundation.Framework.Server;
using Microsoft.TeamFoundation.VersionControl.Server;

namespace TTTFSPluginServer
{
    public class CTTTFSCheckinNotificationAdaptor2017AndNewer : CTTTFSAbstractCheckinNotificationAdaptor
    {
        private CheckinNotification m_Notification;
        private IVssRequestContext m_Context;


        public CTTTFSCheckinNotificationAdaptor2017AndNewer(CheckinNotification notification, IVssRequestContext context)
        {
            if (notification == null)
            {
                throw new ArgumentNullException("notification");
            }
            else if (context == null)
            {
                throw new ArgumentNullException("context");
            }

            m_Notification = notification;
            m_Context = context;
        }


        /// <summary>
        /// Each read of this property calls GetSubmittedItems with the stored context again, so
        /// enumerating it twice makes the call twice.
        /// </summary>
        public override IEnumerable<string> SubmittedItems
        {
            get
            {
                return m_Notification.GetSubmittedItems(m_Context);
            }
        }

        public override String Username
        {
            get
            {
                return m_Notification.ChangesetOwner.DisplayName;
            }
        }

        /// <summary>
        /// The check-in adaptor passes this number to QueryChangeset to load the full changeset.
        /// </summary>
        public override int ChangesetID
        {
            get
            {
                return m_Notification.Changeset;
            }
        }

        public override string Comment
        {
            get
            {
                return m_Notification.Comment;
            }
        }
    }
}
