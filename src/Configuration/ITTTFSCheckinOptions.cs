/*
 * Check-in settings: reference tags, whether errors still allow check-in, and per-extension
 * attachment requirements.
 */
namespace TTTFSPluginServer.Configuration
{
    public interface ITTTFSCheckinOptions
    {
        string IssueTag { get; }
        string TestCaseTag { get; }
        string RequirementTag { get; }
        bool AllowCheckinIfErrors { get; }

        bool IsAttachmentRequiredForExtension(string extension);
    }
}
