/*
 * Presents a server CheckinNotification through the abstract notification adaptor, with each
 * property read straight from the wrapped notification.
 */
using System;
using System.Collections.Generic;

using Microsoft.TeamFoundation.VersionControl.Server;

namespace TTTFSPluginServer
{
  public class CTTTFSCheckinNotificationAdaptor2010 : CTTTFSAbstractCheckinNotificationAdaptor
  {
    private CheckinNotification m_Notification;

    public CTTTFSCheckinNotificationAdaptor2010(CheckinNotification notification)
    {
      // Rejecting null here lets every getter below read m_Notification without its own check.
      if (notification == null)
        throw new ArgumentNullException("notification");

      m_Notification = notification;
    }

    public override IEnumerable<string> SubmittedItems
    {
      get
      {
        return m_Notification.SubmittedItems;
      }
    }

    public override string Username
    {
      get
      {
        return m_Notification.ChangesetOwnerName;
      }
    }

    /// <summary>
    /// The checkin adaptor later passes this number to QueryChangeset to load the full changeset.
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
