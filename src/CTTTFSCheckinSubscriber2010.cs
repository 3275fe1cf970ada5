/*
 * Receives server event notifications as an ISubscriber: each ProcessEvent call builds a fresh
 * 2010 adaptor factory around that call's request context and hands the event to the shared
 * ProcessEventLogic, returning its status and out values unchanged.
 */
using System.Diagnostics.Contracts;

using Microsoft.TeamFoundation.Common;
using Microsoft.TeamFoundation.Framework.Server;
using Microsoft.TeamFoundation.VersionControl.Server;

using Newtonsoft.Json;

using TTTFSPluginServer.Configuration;

namespace TTTFSPluginServer
{
  public class CTTTFSCheckinSubscriber2010 : CTTTFSAbstractCheckinSubscriber, ISubscriber
  {
    public EventNotificationStatus ProcessEvent(
      TeamFoundationRequestContext requestContext,
      NotificationType notificationType,
      object notificationEventArgs,
      out int statusCode,
      out string statusMessage,
      out ExceptionPropertyCollection properties)
    {
      // A new factory per call keeps each event tied to its own request context.
      CTTTFSAdaptorFactory2010 factory = new CTTTFSAdaptorFactory2010(requestContext);
      return ProcessEventLogic(factory, notificationType, notificationEventArgs, out statusCode, out statusMessage, out properties);
    }

    protected override CTTTFSAbstractLogger BuildLogger()
    {
      return new CTTTFSLogger2010();
    }
  }
}
