using System;
using Microsoft.TeamFoundation.VersionControl.Server;

namespace TTTFSPluginServer
{
    /// <summary>
    /// Adapts information that the plug-in needs from the TFS Change object.
    /// </summary>
    public class CTTTFSSubmittedItemAdaptor : ITTTFSSubmittedItem
    {
        /// <summary>
        /// Constructs a submitted item adaptor.
        /// </summary>
        /// <param name="change">The TFS Change object to base the submitted item adaptor on.</param>
        /// <param name="collectionGuid">The Collection GUID of the Team Project Collection the Change belongs to.</param>
        /// <exception cref="System.ArgumentNullException">change is null.</exception>
        /// <exception cref="System.ArgumentException">collectionGuid is empty.</exception>
        public CTTTFSSubmittedItemAdaptor( Change change, Guid collectionGuid )
        {
            if ( change == null )
            {
                throw new ArgumentNullException( "change" );
            }

            if ( collectionGuid == Guid.Empty )
            {
                throw new ArgumentException( "The collection Guid cannot be empty." );
            }

            // The name is the full server path. Extensions are extracted later from the text after
            // the last '/'.
            this.ItemName = change.Item.ServerItem;
            this.ItemIsFile = ( change.Item.ItemType == ItemType.File );
            // ChangeTypeOld is the SDK's enum form of the change type. Its values are matched
            // below.
            this.TTChangeType = GetTTChangeTypeForTFSChangeType( change.ChangeTypeOld );
            this.CollectionGuid = collectionGuid;
            this.Path = change.Item.ServerItem;
            this.ChangeSetID = change.Item.ChangesetId;
        }

        /// <summary>
        /// Determines the type of TestTrack change for a given TFS Server change type.
        /// </summary>
        /// <param name="changeType">The TFS Server change type.</param>
        /// <returns>The TestTrack change type.</returns>
        public static TTExternalProviderChangeType GetTTChangeTypeForTFSChangeType(Microsoft.TeamFoundation.VersionControl.Server.ChangeType changeType)
        {
            // A change type combines flags (a new file is add, edit and encoding): one with the add,
            // undelete or delete flag is matched by that flag, anything else is reported as Modified.
            TTExternalProviderChangeType result = TTExternalProviderChangeType.Modified;

            switch ( changeType & ( ChangeType.Add | ChangeType.Undelete | ChangeType.Delete ) )
            {
                case Microsoft.TeamFoundation.VersionControl.Server.ChangeType.Add:
                case Microsoft.TeamFoundation.VersionControl.Server.ChangeType.Undelete:
                    result = TTExternalProviderChangeType.Added;
                    break;

                case Microsoft.TeamFoundation.VersionControl.Server.ChangeType.Delete:
                    result = TTExternalProviderChangeType.Removed;
                    break;

                case ChangeType.None:
                default:
                    ; // do nothing
                    break;
            }

            return result;
        }

        #region ITTTFSSubmittedItem
        /// <summary>
        /// The name of the item with file extension.
        /// </summary>
        public string ItemName
        {
            get;
            private set;
        }

        /// <summary>
        /// Determines whether the item is a file.
        /// </summary>
        public bool ItemIsFile
        {
            get;
            private set;
        }

        /// <summary>
        /// The type of on the item.
        /// </summary>
        public TTExternalProviderChangeType TTChangeType
        {
            get;
            private set;
        }

        /// <summary>
        /// The collection ID of the server.
        /// </summary>
        public Guid CollectionGuid
        {
            get;
            private set;
        }

        /// <summary>
        /// The path of the file on the TFS server.
        /// </summary>
        public string Path
        {
            get;
            private set;
        }

        /// <summary>
        /// The changeset ID of the item.
        /// </summary>
        public int ChangeSetID
        {
            get;
            private set;
        }
        #endregion
    }
}
