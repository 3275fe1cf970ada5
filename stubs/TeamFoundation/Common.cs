// Stand-in for the TFS server API (Microsoft.TeamFoundation.Common): only the members the plug-in uses.
namespace Microsoft.TeamFoundation.Common
{
    /// <summary>
    /// Extra properties that a subscriber may hand back with a denied event; the plug-in hands back none.
    /// </summary>
    public class ExceptionPropertyCollection
    {
    }
}
