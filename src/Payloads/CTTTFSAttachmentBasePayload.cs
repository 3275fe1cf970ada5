using System.Collections.Generic;

namespace TTTFSPluginServer.Payloads
{
    ///<summary>
    /// An attachment payload defining what items to attach to.
    ///</summary>
    public class CTTTFSAttachmentBasePayload
    {
        /// <summary>
        /// Constructs an attachment payload for the given items.
        /// </summary>
        /// <param name="toAttachItems">The identifiers of the items to attach to.</param>
        public CTTTFSAttachmentBasePayload( IEnumerable<CTTCoreItemIdentifier> toAttachItems )
        {
            // Identifier order is kept. A null sequence throws NullReferenceException in the loop.
            this.InitializeToAttachList( toAttachItems );
        }

        /// <summary>
        /// The list of TestTrack items to attach to.
        /// </summary>
        public List<CTTTFSAttachedObjectPayload> toAttachList { get; private set; }

        private void InitializeToAttachList( IEnumerable<CTTCoreItemIdentifier> identifiers )
        {
            this.toAttachList = new List<CTTTFSAttachedObjectPayload>();

            foreach ( CTTCoreItemIdentifier identifier in identifiers )
            {
                // One payload is created per identifier, and duplicates are not removed.
                this.toAttachList.Add( new CTTTFSAttachedObjectPayload( identifier ) );
            }
        }
    }
}
