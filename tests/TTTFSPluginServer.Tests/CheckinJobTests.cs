using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Xml.Linq;
using ProviderCGI;
using TTTFSPluginServer.Example;
using Xunit;

// The settings file beside the plug-in DLL and standard error are shared by all tests.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TTTFSPluginServer.Tests
{
    /// <summary>
    /// Each job as the host's part runs it: settings written beside the plug-in DLL, the provider CGI stand-in on a
    /// free loopback port, and the TFS log read from standard error.
    /// </summary>
    public class CheckinJobTests : IDisposable
    {
        private const string m_Author = "Ann Author";
        private static readonly string[] m_Changes = { "add:$/Proj/src/Login.cs", "edit:$/Proj/README.txt", "delete:$/Proj/old/" };
        /// <summary>
        /// The plug-in reads its settings from its assembly path with .config appended; the tests
        /// overwrite this file, and Dispose restores the text read in the constructor.
        /// </summary>
        private readonly string m_ConfigPath = typeof(CTTTFSAbstractCheckinSubscriber).Assembly.Location + ".config";
        private readonly string m_ShippedConfig;
        private readonly TextWriter m_StandardError = Console.Error;
        private readonly StringWriter m_Log = new StringWriter();
        private readonly ProviderCGIServer m_CGI;
        private readonly int m_Port;

        public CheckinJobTests()
        {
            m_ShippedConfig = File.ReadAllText(m_ConfigPath);
            var portFinder = new TcpListener(IPAddress.Loopback, 0);
            portFinder.Start();
            m_Port = ((IPEndPoint)portFinder.LocalEndpoint).Port;
            portFinder.Stop();
            m_CGI = new ProviderCGIServer(m_Port, "test-key", new[] { "issue:1", "testcase:2" });
            m_CGI.Start();
            Console.SetError(m_Log);
        }

        public void Dispose()
        {
            Console.SetError(m_StandardError);
            m_CGI.Dispose();
            // Restores the text read in the constructor, so the settings one test writes never
            // reach the next.
            File.WriteAllText(m_ConfigPath, m_ShippedConfig);
        }

        /// <summary>
        /// Writes the settings file: the shipped settings pointed at the CGI stand-in, with the given values
        /// changed; a null value leaves the key out.
        /// </summary>
        private void WriteSettings(params (string Key, string Value)[] changed)
        {
            // Each call starts again from the shipped text, so settings from an earlier call in
            // the same test do not pile up; ToDictionary throws if the shipped file lists a key
            // twice.
            var config = XDocument.Parse(m_ShippedConfig);
            var settings = config.Root.Element("appSettings").Elements("add").ToDictionary(add => (string)add.Attribute("key"), add => (string)add.Attribute("value"));
            settings["ProviderKey"] = "test-key";
            settings["CGIURL"] = string.Format("http://localhost:{0}/", m_Port);
            foreach (var (key, value) in changed)
            {
                settings[key] = value;
            }

            config.Root.Element("appSettings").ReplaceNodes(settings.Where(pair => pair.Value != null).Select(pair => new XElement("add", new XAttribute("key", pair.Key), new XAttribute("value", pair.Value))));
            File.WriteAllText(m_ConfigPath, config.ToString());
        }

        private List<string> CheckIn(string generation, string comment, params string[] changes)
        {
            // With no changes given, the three defaults are used: an added file, an edited file
            // and a deleted folder, which is a folder because its path ends in '/'.
            return new CheckinHost(generation).CheckIn(m_Author, comment, changes.Length > 0 ? changes : m_Changes);
        }

        [Theory]
        [InlineData("2017")]
        [InlineData("2010")]
        public void CheckinGateDeniesUnknownItem(string generation)
        {
            WriteSettings();

            var lines = CheckIn(generation, "[IS-1] [IS-99] Fix login");

            Assert.Equal(new[] { "DecisionPoint: ActionDenied 3 Item does not exist: issue 99." }, lines);
            Assert.Empty(m_CGI.Attachments);
        }

        /// <summary>
        /// [tc-2] shows tags matching the configured TC in any case. Both events are expected
        /// permitted with code 0; TrimEnd drops the space left by the empty message. The changeset
        /// id is 1 because a fresh host has stored no changeset yet. Each existing item gets one
        /// line listing every file with its change type.
        /// </summary>
        [Theory]
        [InlineData("2017")]
        [InlineData("2010")]
        public void ChangesetIsAttachedToTaggedItems(string generation)
        {
            WriteSettings();

            var lines = CheckIn(generation, "[IS-1] [tc-2] Fix login");

            Assert.Equal(new[] { "DecisionPoint: ActionPermitted 0", "Notification: ActionPermitted 0" }, lines);
            var files = "files: $/Proj/src/Login.cs (Added), $/Proj/README.txt (Modified), $/Proj/old/ (Removed)";
            Assert.Equal(new[]
            {
                "Attached to issue 1: changeset 1, author Ann Author, comment \"[IS-1] [tc-2] Fix login\", " + files,
                "Attached to testcase 2: changeset 1, author Ann Author, comment \"[IS-1] [tc-2] Fix login\", " + files
            }, m_CGI.Attachments);
            Assert.Equal(string.Empty, m_Log.ToString());
        }

        /// <summary>
        /// An empty or a missing RequiredExtensions is expected to stop the plug-in from
        /// initialising: status 5 at the decision point, and a log that starts with an Error entry
        /// of event id 6.
        /// </summary>
        [Theory]
        [InlineData("RequiredExtensions", "", "No file extensions provided in")]
        [InlineData("RequiredExtensions", null, "Missing configuration key: RequiredExtensions.")]
        public void BadSettingDeniesEveryCheckin(string key, string value, string logged)
        {
            WriteSettings((key, value));

            var lines = CheckIn("2017", "[IS-1] Fix login");

            Assert.Equal(new[] { "DecisionPoint: ActionDenied 5 Cannot initialize TestTrack TFS plugin." }, lines);
            Assert.StartsWith("Error 6: " + logged, m_Log.ToString());
        }

        [Fact]
        public void ErrorPolicyDecidesOnUntaggedAndUnreachable()
        {
            // With the shipped settings, an untagged comment is expected to be denied with status
            // 4.
            WriteSettings();
            Assert.Equal(new[] { "DecisionPoint: ActionDenied 4 Cannot attach change set due to missing item identifiers." }, CheckIn("2010", "Fix login"));

            // The same status 4 comes back but the check-in is permitted, because neither changed
            // item (a .md file and a folder) has one of the configured extensions.
            WriteSettings(("RequiredExtensions", "*.cs*.txt"));
            Assert.Equal("DecisionPoint: ActionPermitted 4 Cannot attach change set due to missing item identifiers.", CheckIn("2010", "Fix login", "edit:$/Proj/notes.md", "add:$/Proj/docs/")[0]);

            // A missing item still reports status 3, but with AllowCheckinOnAttachFailure true the
            // check-in is permitted.
            WriteSettings(("AllowCheckinOnAttachFailure", "true"));
            Assert.Equal("DecisionPoint: ActionPermitted 3 Item does not exist: issue 99.", CheckIn("2017", "[IS-99] Fix login")[0]);

            m_CGI.Dispose();
            Assert.Equal(new[] { "DecisionPoint: ActionDenied 8 Communication error with TestTrack server." }, CheckIn("2017", "[IS-1] Fix login"));
        }

        [Theory]
        [InlineData("2017")]
        [InlineData("2010")]
        public void ErrorsReachTheServerLog(string generation)
        {
            WriteSettings();

            CheckIn(generation, "[IS-99] Fix login");
            CheckIn(generation, "Fix login");
            CheckIn(generation, "[RQ-99999999999] Fix login");

            var newLine = Environment.NewLine;
            // The three check-ins log in order. The missing item gives a Warning with event id 3,
            // the untagged comment an Information entry with id 4, and the number too large for
            // uint an Error with id 4. Each entry goes on to a second line holding the status
            // message.
            Assert.Equal("Warning 3: Cannot attach change set for user Ann Author." + newLine + "Item does not exist: issue 99." + newLine
                         + "Information 4: User Ann Author can not commit this change set because the changeset  comment doesn't contain any of the following tags: IS, TC, RQ." + newLine
                         + "Cannot attach change set due to missing item identifiers." + newLine
                         + "Error 4: Attachment validation failed. User: Ann Author Invalid identifier: [RQ-99999999999]." + newLine
                         + "Attachment validation failed. Invalid identifier: [RQ-99999999999]." + newLine, m_Log.ToString());
        }
    }
}
