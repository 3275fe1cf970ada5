// Stand-in for the TFS server API (Microsoft.TeamFoundation.VersionControl.Server): only the members the
// plug-in uses. The host's part (example/) fills in the check-in and stores the changesets it commits.
using System;
using System.Collections.Generic;
using Microsoft.TeamFoundation.Framework.Server;

namespace Microsoft.TeamFoundation.VersionControl.Server
{
    /// <summary>
    /// The event argument of a check-in, raised before the commit and after it.
    /// </summary>
    public class CheckinNotification
    {
        public string Comment { get; set; }
        public int Changeset { get; set; }
        public string ChangesetOwnerName { get; set; }
        public TeamFoundationIdentity ChangesetOwner { get; set; }
        public IEnumerable<string> SubmittedItems { get; set; }

        public IEnumerable<string> GetSubmittedItems(IVssRequestContext requestContext)
        {
            return SubmittedItems;
        }
    }

    public class Changeset
    {
        public int ChangesetId { get; set; }
        public Change[] Changes { get; set; }
    }

    public class Change
    {
        public Item Item { get; set; }
        public ChangeType ChangeTypeOld { get; set; }
    }

    public class Item
    {
        public string ServerItem { get; set; }
        public ItemType ItemType { get; set; }
        public int ChangesetId { get; set; }
    }

    public enum ItemType
    {
        Folder,
        File
    }

    [Flags]
    public enum ChangeType
    {
        None = 0,
        Add = 1,
        Edit = 2,
        Encoding = 4,
        Delete = 16,
        Undelete = 32
    }

    /// <summary>
    /// Holds the changesets that the host committed.
    /// </summary>
    public class TeamFoundationVersionControlService
    {
        public List<Changeset> Changesets { get; } = new List<Changeset>();

        public TeamFoundationDataReader QueryChangeset(IVssRequestContext requestContext, int changesetId, bool generateDownloadUrls, bool includeSourceRenames, bool includeChanges)
        {
            return new TeamFoundationDataReader(Changesets.FindAll(changeset => changeset.ChangesetId == changesetId));
        }
    }
}
