/*
 * Status codes for the external provider's CGI, running from 0 for no error to 17. Each value is
 * set explicitly, so reordering the members does not change any number.
 */
namespace TTTFSPluginServer
{
    public enum TTExternalProviderCGIErrorCodes
    {
        NoError = 0,
        MinorErrors = 1,
        InvalidJSON = 2,
        BadProviderKey = 3,
        MissingOperation = 4,
        UnsupportedOperation = 5,
        ConfigurationError = 6,
        ServerBusy = 7,
        ProjectUnavailable = 8,
        AdminLock = 9,
        ServerNeedsRestart = 10,
        ServerLowOnMemory = 11,
        ServerNotFound = 12,
        CommunicationError = 13,
        Other = 14,
        InvalidItem = 15,
        InactiveProvider = 16,
        AccessDenied = 17
    }
}
