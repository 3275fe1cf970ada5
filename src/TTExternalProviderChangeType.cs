/*
 * Change kinds for an item; without explicit values, Added is 0, Removed is 1 and Modified is 2.
 */
namespace TTTFSPluginServer
{
    public enum TTExternalProviderChangeType
    {
        Added,
        Removed,
        Modified
    }
}
