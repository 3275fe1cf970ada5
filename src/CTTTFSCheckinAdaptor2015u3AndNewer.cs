/*
 * Loads the changeset named by a check-in notification and records the collection's name and
 * instance id from the request context. All of this work happens in the constructor. It runs after
 * the base constructor has stored the notification and the options, and GetChangeset reads that
 * stored base field m_CheckinNotification.
 */
using System;
using Microsoft.TeamFoundation.Framework.Server;
using Microsoft.TeamFoundation.VersionControl.Server;
using TTTFSPluginServer.Configuration;

namespace TTTFSPluginServer
{
    public class CTTTFSCheckinAdaptor2015u3AndNewer : CTTTFSAbstractCheckinAdaptor
    {
        public CTTTFSCheckinAdaptor2015u3AndNewer(CTTTFSAbstractCheckinNotificationAdaptor notification, ITTTFSCheckinOptions checkinOptions, IVssRequestContext requestContext) : base(notification, checkinOptions)
        {
            // The context is checked before any service lookup because each of the three following
            // lines dereferences it.
            if (requestContext == null)
            {
                throw new ArgumentNullException("context");
            }

            m_CheckinChanges = GetChangeset(requestContext, m_CheckinNotification);
            CollectionName = requestContext.ServiceHost.Name;
            CollectionGuid = requestContext.ServiceHost.InstanceId;
        }


        /// <summary>
        /// Resolves the version-control service from the context on each call and queries it by the
        /// notification's ChangesetID.
        /// </summary>
        private Changeset GetChangeset(IVssRequestContext requestContext, CTTTFSAbstractCheckinNotificationAdaptor checkinEvent)
        {
            TeamFoundationVersionControlService tfsVCService = requestContext.GetService<TeamFoundationVersionControlService>();
            // Queries by the notification's changeset id and reads only the first row; the reader
            // is disposed once it is read.
            using (TeamFoundationDataReader reader = tfsVCService.QueryChangeset(requestContext, checkinEvent.ChangesetID, true, false, true))
            {
                Changeset changeset = reader.Current<Changeset>();
                return changeset;
            }
        }
    }
}
