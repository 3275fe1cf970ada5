// The host's part, done here as TFS does it: creates the subscriber of a server generation and raises one
// check-in on it, before the commit (DecisionPoint) and, if permitted, after it (Notification). TFS itself
// can't be had; the TFS API stand-in in stubs/TeamFoundation serves its types.
using System;
using System.Collections.Generic;
using Microsoft.TeamFoundation.Common;
using Microsoft.TeamFoundation.Framework.Server;
using Microsoft.TeamFoundation.VersionControl.Server;

namespace TTTFSPluginServer.Example
{
    /// <summary>
    /// One team project collection with version control and the plug-in's subscriber loaded.
    /// </summary>
    public class CheckinHost
    {
        // A new file's change carries add, edit and encoding together, as TFS reports it.
        private static readonly Dictionary<string, ChangeType> m_ChangeTypes = new Dictionary<string, ChangeType> { { "add", ChangeType.Add | ChangeType.Edit | ChangeType.Encoding }, { "edit", ChangeType.Edit }, { "delete", ChangeType.Delete } };

        private readonly TeamFoundationVersionControlService m_VersionControl = new TeamFoundationVersionControlService();
        private readonly TeamFoundationRequestContext m_Context;
        private readonly ISubscriber m_Subscriber;

        /// <summary>
        /// Constructs the host and loads the subscriber.
        /// </summary>
        /// <param name="generation">The server generation: 2017 or 2010.</param>
        public CheckinHost(string generation)
        {
            m_Context = new TeamFoundationRequestContext("DefaultCollection", Guid.NewGuid(), m_VersionControl);
            if (generation == "2017")
            {
                m_Subscriber = new CTTTFSCheckinSubscriber2017AndNewer();
            }
            else if (generation == "2010")
            {
                m_Subscriber = new CTTTFSCheckinSubscriber2010();
            }
            else
            {
                throw new ArgumentException("The server generation is 2017 or 2010.", "generation");
            }
        }

        public static void Main(string[] args)
        {
            try
            {
                var host = new CheckinHost(args[0]);
                foreach (var line in host.CheckIn(args[1], args[2], args[3..]))
                {
                    Console.WriteLine(line);
                }
            }
            catch (Exception exception) when (exception is ArgumentException || exception is IndexOutOfRangeException)
            {
                Console.Error.WriteLine("usage: example 2017|2010 AUTHOR \"COMMENT\" add|edit|delete:SERVERPATH...");
                Environment.Exit(2);
            }
        }

        /// <summary>
        /// Raises a check-in and commits it if the subscriber permits it.
        /// </summary>
        /// <param name="author">The user checking in.</param>
        /// <param name="comment">The check-in comment.</param>
        /// <param name="changes">Each change as CHANGE:SERVERPATH, CHANGE one of add, edit, delete; a path ending in '/' is a folder.</param>
        /// <returns>A line for each event: its name, status, status code and status message.</returns>
        public List<string> CheckIn(string author, string comment, IEnumerable<string> changes)
        {
            var changeList = new List<Change>();
            var submittedItems = new List<string>();
            foreach (var text in changes)
            {
                var change = ParseChange(text);
                changeList.Add(change);
                submittedItems.Add(change.Item.ServerItem);
            }

            var notification = new CheckinNotification
            {
                Comment = comment,
                ChangesetOwnerName = author,
                ChangesetOwner = new TeamFoundationIdentity { DisplayName = author },
                SubmittedItems = submittedItems
            };

            var lines = new List<string>();
            if (RaiseEvent(NotificationType.DecisionPoint, notification, lines) == EventNotificationStatus.ActionPermitted)
            {
                notification.Changeset = m_VersionControl.Changesets.Count + 1;
                changeList.ForEach(change => change.Item.ChangesetId = notification.Changeset);
                m_VersionControl.Changesets.Add(new Changeset { ChangesetId = notification.Changeset, Changes = changeList.ToArray() });
                RaiseEvent(NotificationType.Notification, notification, lines);
            }

            return lines;
        }

        private static Change ParseChange(string change)
        {
            var separator = change.IndexOf(':');
            ChangeType changeType;
            if (separator < 0 || !m_ChangeTypes.TryGetValue(change.Substring(0, separator), out changeType))
            {
                throw new ArgumentException("Not a change: " + change, "change");
            }

            var path = change.Substring(separator + 1);
            var item = new Item { ServerItem = path, ItemType = path.EndsWith("/") ? ItemType.Folder : ItemType.File };
            return new Change { Item = item, ChangeTypeOld = changeType };
        }

        private EventNotificationStatus RaiseEvent(NotificationType notificationType, CheckinNotification notification, List<string> lines)
        {
            int statusCode;
            string statusMessage;
            ExceptionPropertyCollection properties;
            EventNotificationStatus status;
            var subscriber2010 = m_Subscriber as CTTTFSCheckinSubscriber2010;
            if (subscriber2010 != null)
            {
                status = subscriber2010.ProcessEvent(m_Context, notificationType, notification, out statusCode, out statusMessage, out properties);
            }
            else
            {
                status = ((CTTTFSCheckinSubscriber2017AndNewer)m_Subscriber).ProcessEvent(m_Context, notificationType, notification, out statusCode, out statusMessage, out properties);
            }

            lines.Add(string.Format("{0}: {1} {2} {3}", notificationType, status, statusCode, statusMessage).TrimEnd());
            return status;
        }
    }
}
