/*
 * Identifies the external provider by its key and CGI address.
 */
using System;


namespace TTTFSPluginServer.Configuration
{
    public interface ITTTFSExternalProviderConfig
    {
        string ProviderKey { get; }
        Uri ProviderCGIURL { get; }
    }
}
