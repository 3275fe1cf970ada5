namespace TTTFSPluginServer
{
    using Microsoft.TeamFoundation.VersionControl.Server;

    /// <summary>
    /// This class is the abstract adapter to the TFS API.
    /// </summary>
    public abstract class CTTTFSAbstractAdaptorFactory
    {
        /// <summary>
        /// This method creates an instance of a check in notification adapter object that passes TFS API objects off to the interface.
        /// </summary>
        /// <param name="checkinNotification">The TFS API check in notification object.</param>
        /// <returns>An instance of a checkin notification adaptor that can be used during the checkin process by the external client.</returns>
        public abstract CTTTFSAbstractCheckinNotificationAdaptor BuildNotificationAdaptor(CheckinNotification checkinNotification);

        /// <summary>
        /// This method creates an instance of a check in adaptor object that passes TFS API objects off to the interace.
        /// </summary>
        /// <param name="checkinNotification">The check in notification adaptor.</param>
        /// <param name="checkinOptions">The checkin options.</param>
        /// <returns>An instance of a checkin adaptor that can be used during the checkin process by the external client.</returns>
        public abstract CTTTFSAbstractCheckinAdaptor BuildCheckinAdaptor(CTTTFSAbstractCheckinNotificationAdaptor checkinNotification, Configuration.ITTTFSCheckinOptions checkinOptions);
    }
}
