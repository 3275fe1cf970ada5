/*
 * Turns a check-in into serializable attachment data: comment text, author, collection name and
 * guid, changeset id and a list of changed items. The comment's item identifiers go to the base
 * payload. Files become CTTTFSFilePayload entries, which carry the guid, path and changeset, and
 * folders become plain item entries. CTTTFSAttachedObjectPayload holds one identifier's type and
 * number.
 */
using System;
using TTTFSPluginServer.Configuration;
using System.Collections.Generic;
using Newtonsoft.Json;


namespace TTTFSPluginServer.Payloads
{
    public class CTTTFSAttachmentPayload : CTTTFSAttachmentBasePayload
    {
        /// <summary>
        /// The conditional lets the base constructor run with an empty list when checkin is null,
        /// so the ArgumentNullException below is thrown instead of a null dereference inside the
        /// base call.
        /// </summary>
        public CTTTFSAttachmentPayload(ITTTFSCheckin checkin) : base(checkin != null ? checkin.Comment.CoreItemIdentifiers : new List<CTTCoreItemIdentifier>())
        {
            if (checkin == null)
            {
                throw new ArgumentNullException("checkin");
            }


            attachmentMessage = checkin.Comment.MessageText;
            attachmentAuthor = checkin.Author;
            branchName = checkin.CollectionName;
            pcguid = checkin.CollectionGuid.ToString();
            // The guid and changeset id are kept as strings; for example, changeset 42 becomes
            // "42".
            cs = checkin.ChangeSetID.ToString();

            InititalizeFileList(checkin);
        }

        public string attachmentMessage { get; private set; }
        public string attachmentAuthor { get; private set; }
        public string branchName { get; private set; } // collection name

        public string pcguid { get; private set; }
        public string cs { get; private set; } // csid

        public List<CTTTFSItemPayload> fileList { get; private set; }

        /// <summary>
        /// Builds a new list in the order the check-in enumerates its items. If there are no
        /// submitted items, the list is empty but not null.
        /// </summary>
        private void InititalizeFileList(ITTTFSCheckin checkin)
        {
            fileList = new List<CTTTFSItemPayload>();
            foreach (ITTTFSSubmittedItem submittedItem in checkin.SubmittedItems)
            {
                // files carry collection guid and csid, folders do not
                if (submittedItem.ItemIsFile)
                {
                    fileList.Add(new CTTTFSFilePayload(submittedItem));
                }
                else
                {
                    fileList.Add(new CTTTFSItemPayload(submittedItem));
                }
            }
        }
    }

    public class CTTTFSAttachedObjectPayload
    {
        /// <summary>
        /// A null identifier throws before its ItemType or ID is read.
        /// </summary>
        public CTTTFSAttachedObjectPayload (CTTCoreItemIdentifier identifier)
        {
            if (identifier == null)
            {
                throw new ArgumentNullException("identifier");
            }
            objectType = identifier.ItemType;
            number = identifier.ID;
        }


        // type of object (requirement, testcase, issue)
        public String objectType { get; private set; }

        public uint number { get; private set; }
    }
}
