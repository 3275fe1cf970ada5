namespace TTTFSPluginServer
{
    using System.Collections.Generic;

    /// <summary>
    /// This class contains all of the common logic for checkin subscriber handling.  It was implemented to make testing simpler and
    /// to add reusability to all future integrations.
    /// </summary>
    public abstract class CTTTFSAbstractCheckinNotificationAdaptor
    {
        /// <summary>
        /// Constructs the checkin notification adaptor.
        /// </summary>
        public CTTTFSAbstractCheckinNotificationAdaptor()
        {
        }

        /// <summary>
        /// Gets the names of the items that were part of the checkin.
        /// </summary>
        public abstract IEnumerable<string> SubmittedItems { get; }

        /// <summary>
        /// Gets the username of the person that performed the check in.
        /// </summary>
        public abstract string Username { get; }

        /// <summary>
        /// Gets the changeset ID associated with this checkin.
        /// </summary>
        public abstract int ChangesetID { get; }

        /// <summary>
        /// Gets the checkin comment.
        /// </summary>
        public abstract string Comment { get; }
    }
}
