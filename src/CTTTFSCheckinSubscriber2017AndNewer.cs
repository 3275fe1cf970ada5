/*
 * Handles events the server delivers to an ISubscriber. Each call builds a new adaptor factory
 * bound to that request's context and passes it, with the event arguments, to the base class's
 * ProcessEventLogic, which sets the status outputs. BuildLogger supplies the logger that writes to
 * the server application log.
 */
using Microsoft.TeamFoundation.Framework.Server;
using Microsoft.TeamFoundation.VersionControl.Server;
using Microsoft.TeamFoundation.Common;

namespace TTTFSPluginServer
{
    public class CTTTFSCheckinSubscriber2017AndNewer : CTTTFSAbstractCheckinSubscriber, ISubscriber
    {
        public EventNotificationStatus ProcessEvent(IVssRequestContext requestContext, NotificationType notificationType, object notificationEventArgs, out int statusCode, out string statusMessage, out ExceptionPropertyCollection properties)
        {
            // The factory is created per event so that each adaptor it builds uses the context of
            // the current request.
            CTTTFSAdaptorFactory2017AndNewer adaptorFactory = new CTTTFSAdaptorFactory2017AndNewer(requestContext);

            return ProcessEventLogic(adaptorFactory, notificationType, notificationEventArgs, out statusCode, out statusMessage, out properties);
        }

        protected override CTTTFSAbstractLogger BuildLogger()
        {
            return new CTTTFSLogger2012AndNewer();
        }

    }
}
