using System;
using System.Collections.Generic;
using TTTFSPluginServer.Configuration;

namespace TTTFSPluginServer
{
    /// <summary>
    /// Represents a comment of a checkin.
    /// </summary>
    public class CTTTFSCheckinComment : ITTTFSCheckinComment
    {
        /// <summary>
        /// Constructs a checkin comment with the given message.
        /// </summary>
        /// <param name="message">The textual message of the comment.</param>
        /// <param name="checkinOptions">The options for identifier tags.</param>
        /// <exception cref="System.ArgumentNullException">
        /// message is null. OR
        /// checkinOptions is null.
        /// </exception>
        public CTTTFSCheckinComment( string message, ITTTFSCheckinOptions checkinOptions )
        {
            if ( message == null )
            {
                throw new ArgumentNullException( "message" );
            }

            if ( checkinOptions == null )
            {
                throw new ArgumentNullException( "checkinOptions" );
            }

            this.MessageText = message;
            // Parsing happens in the constructor. A comment without identifiers therefore fails
            // construction instead of producing an empty object.
            this.InitializeCoreItemIdentifiers( checkinOptions );
        }

        #region ITTTFSCheckinComment Members

        /// <summary>
        /// The textual message of the comment.
        /// </summary>
        public string MessageText
        {
            get;
            private set;
        }

        /// <summary>
        /// The core item identifiers parsed from the comment.
        /// </summary>
        public IEnumerable<CTTCoreItemIdentifier> CoreItemIdentifiers
        {
            get;
            private set;
        }

        #endregion

        private void InitializeCoreItemIdentifiers( ITTTFSCheckinOptions checkinOptions )
        {
            CTTTFSCommentParser parser = new CTTTFSCommentParser( this.MessageText, checkinOptions );
            List<CTTCoreItemIdentifier> identifiers = parser.GetCoreItemIdentifiers();

            // At least one tagged item is required. A comment with no tags throws a check-in
            // exception, which blocks or logs the check-in.
            if ( identifiers.Count < 1 )
            {
                // {1} is filled with the tags here and {0} stays for the user name, as CTTTFSCommentParser does.
                string tags = string.Join( ", ", checkinOptions.IssueTag, checkinOptions.TestCaseTag, checkinOptions.RequirementTag );
                string logMessageFormat = string.Format( Resources.ErrorMessage_ChangesetMissingIdentifiersForUserFormat, "{0}", tags );
                throw new CTTTFSCheckinException( Resources.ErrorMessage_ItemIdentifierRequired, logMessageFormat );
            }

            this.CoreItemIdentifiers = identifiers;
        }
    }
}
