/*
 * Builds the two adaptors used for one check-in event, passing each the request context stored at
 * construction. The notification adaptor wraps the raw server notification. The check-in adaptor
 * is then built from that notification adaptor and the check-in options, so the notification
 * adaptor has to be built first.
 */
using Microsoft.TeamFoundation.Framework.Server;
using Microsoft.TeamFoundation.VersionControl.Server;
using TTTFSPluginServer.Configuration;
using TTTFSPluginServer.Payloads;


namespace TTTFSPluginServer
{
    public class CTTTFSAdaptorFactory2017AndNewer : CTTTFSAbstractAdaptorFactory
    {
        private IVssRequestContext m_Context;


        public CTTTFSAdaptorFactory2017AndNewer(IVssRequestContext requestContext)
        {
            m_Context = requestContext;
        }

        public override CTTTFSAbstractCheckinNotificationAdaptor BuildNotificationAdaptor(CheckinNotification checkinNotification)
        {
            return new CTTTFSCheckinNotificationAdaptor2017AndNewer(checkinNotification, m_Context);
        }

        public override CTTTFSAbstractCheckinAdaptor BuildCheckinAdaptor(CTTTFSAbstractCheckinNotificationAdaptor checkinNotification, ITTTFSCheckinOptions checkinOptions)
        {
            // The constructor of the returned adaptor queries the changeset, so this call reaches
            // the version-control service.
            return new CTTTFSCheckinAdaptor2015u3AndNewer(checkinNotification, checkinOptions, m_Context);
        }
    }
}
