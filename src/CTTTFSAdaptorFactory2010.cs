/*
 * Supplies the 2010 server adaptors: it wraps a raw CheckinNotification in a notification adaptor,
 * then builds a checkin adaptor from that adaptor and the options, passing along the request
 * context captured at construction.
 */
using Microsoft.TeamFoundation.VersionControl.Server;
using Microsoft.TeamFoundation.Framework.Server;

namespace TTTFSPluginServer
{
  public class CTTTFSAdaptorFactory2010 : CTTTFSAbstractAdaptorFactory
  {
    /// <summary>
    /// Shared by every checkin adaptor this factory builds; the constructor stores it without a
    /// null check.
    /// </summary>
    TeamFoundationRequestContext m_RequestContext;

    public CTTTFSAdaptorFactory2010(TeamFoundationRequestContext requestContext)
    {
      m_RequestContext = requestContext;
    }

    public override CTTTFSAbstractCheckinNotificationAdaptor BuildNotificationAdaptor(CheckinNotification checkinNotification)
    {
      return new CTTTFSCheckinNotificationAdaptor2010(checkinNotification);
    }

    public override CTTTFSAbstractCheckinAdaptor BuildCheckinAdaptor(CTTTFSAbstractCheckinNotificationAdaptor checkinNotification, TTTFSPluginServer.Configuration.ITTTFSCheckinOptions checkinOptions)
    {
      return new CTTTFSCheckinAdaptor2010to2015(checkinNotification, checkinOptions, m_RequestContext);
    }
  }
}
