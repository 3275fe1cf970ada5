/*
 * Builds a checkin adaptor for one request context: the constructor rejects a null context, loads
 * the changeset named by the notification's changeset ID through the version control service, then
 * records the collection's name and instance ID from the service host.
 */
using System;

using Microsoft.TeamFoundation.Framework.Server;
using Microsoft.TeamFoundation.VersionControl.Server;

namespace TTTFSPluginServer
{
  public class CTTTFSCheckinAdaptor2010to2015 : CTTTFSAbstractCheckinAdaptor
  {
    public CTTTFSCheckinAdaptor2010to2015(CTTTFSAbstractCheckinNotificationAdaptor notification, TTTFSPluginServer.Configuration.ITTTFSCheckinOptions checkinOptions, TeamFoundationRequestContext requestContext)
      : base(notification, checkinOptions)
    {
      if (requestContext == null) throw new ArgumentNullException("context");

      m_CheckinChanges = GetChangeset(requestContext, m_CheckinNotification);
      CollectionName = requestContext.ServiceHost.Name;
      CollectionGuid = requestContext.ServiceHost.InstanceId;
    }

    /// <summary>
    /// Takes the reader's Current entry as the changeset; the using block disposes the reader once
    /// it is read.
    /// </summary>
    private Changeset GetChangeset(TeamFoundationRequestContext requestContext, CTTTFSAbstractCheckinNotificationAdaptor checkinEvent)
    {
      var versionControlService = requestContext.GetService<TeamFoundationVersionControlService>();
      using (var reader = versionControlService.QueryChangeset(requestContext, checkinEvent.ChangesetID, true, false, true))
      {
        var changeset = reader.Current<Changeset>();
        return changeset;
      }
    }


  }
}
