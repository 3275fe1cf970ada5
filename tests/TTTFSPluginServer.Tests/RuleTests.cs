using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Net;
using System.Text;
using TTTFSPluginServer.Configuration;
using Xunit;

namespace TTTFSPluginServer.Tests
{
    /// <summary>
    /// The rules that the check-in jobs rest on.
    /// </summary>
    public class RuleTests
    {
        /// <summary>
        /// Builds settings that load, with the given values changed; a null value leaves the key out.
        /// </summary>
        private static CTTTFSConfigurationMap CreateMap(params (string Key, string Value)[] changed)
        {
            // Every default here loads, so a test can change one or two keys and see only the rule
            // under test.
            var values = new Dictionary<string, string>
            {
                { "IssueTag", "IS" }, { "TestCaseTag", "TC" }, { "RequirementTag", "RQ" }, { "AllowCheckinOnAttachFailure", "false" },
                { "RequiredExtensions", "*.cs*.txt" }, { "ProviderKey", "key" }, { "CGIURL", "http://localhost:1/" }
            };
            // A change replaces a default or adds a key; a null value marks the key to be left out
            // below.
            foreach (var (key, value) in changed)
            {
                values[key] = value;
            }

            var settings = new KeyValueConfigurationCollection();
            foreach (var pair in values)
            {
                // A null value is skipped rather than added, so the map sees the key as absent.
                // ConfigurationMapTellsMissingKeyFromEmptyValue shows that this gives a different
                // error from an empty value.
                if (pair.Value != null)
                {
                    settings.Add(pair.Key, pair.Value);
                }
            }

            return new CTTTFSConfigurationMap(settings);
        }

        [Fact]
        public void FileExtensionParserReadsStarSeparatedList()
        {
            // Entries begin with '*' and may be separated by spaces or run together. '*.*' gives
            // the extension '.*', so '*.**.rb' yields '.*' and '.rb'.
            Assert.Equal(new[] { ".cs", ".txt" }, new CTTTFSFileExtensionParser("*.cs*.txt").ParseFileExtensions());
            Assert.Equal(new[] { ".cs", ".txt" }, new CTTTFSFileExtensionParser("*.cs *.txt").ParseFileExtensions());
            Assert.Equal(new[] { ".*", ".rb" }, new CTTTFSFileExtensionParser("*.**.rb").ParseFileExtensions());
        }

        [Theory]
        [InlineData("*cs")]
        [InlineData("*.")]
        [InlineData("*.c/s")]
        [InlineData("*.cs*")]
        public void FileExtensionParserRejectsBadEntries(string extensions)
        {
            Assert.Throws<CTTTFSInvalidFileExtensionException>(() => new CTTTFSFileExtensionParser(extensions).ParseFileExtensions());
        }

        [Fact]
        public void CommentParserFindsTagsInAnyCase()
        {
            var options = new CTTTFSCheckinOptions(CreateMap());

            // Only bracketed tags with a configured name count, in any case. [XX-1] has an unknown
            // tag and RQ-5 has no brackets, so three identifiers come back in comment order.
            var identifiers = new CTTTFSCommentParser("[is-42] [TC-7] [XX-1] RQ-5 [Rq-3]", options).GetCoreItemIdentifiers();

            Assert.Equal(new[] { "issue 42", "testcase 7", "requirement 3" }, identifiers.ConvertAll(identifier => identifier.ItemType + " " + identifier.ID));
        }

        [Fact]
        public void CommentParserRejectsNumberPastUint()
        {
            var options = new CTTTFSCheckinOptions(CreateMap());

            // 4294967296 is one past uint.MaxValue, so the whole comment is rejected even though
            // [IS-1] is valid. The log message adds the user name that the plain message leaves
            // out.
            var exception = Assert.Throws<CTTTFSCheckinException>(() => new CTTTFSCommentParser("[IS-1] [IS-4294967296]", options).GetCoreItemIdentifiers());

            Assert.Equal("Attachment validation failed. Invalid identifier: [IS-4294967296].", exception.Message);
            Assert.Equal("Attachment validation failed. User: Ann Invalid identifier: [IS-4294967296].", exception.CreateLogMessage("Ann"));
        }

        [Fact]
        public void AttachmentIsRequiredForConfiguredExtensions()
        {
            var options = new CTTTFSCheckinOptions(CreateMap());
            // '.CS' matches the configured *.cs despite its case, and 'txt' matches without a
            // leading dot. *.* requires an attachment for every extension. A missing
            // RequiredExtensions together with AllowCheckinOnAttachFailure requires one for none,
            // although with only that key dropped the check-in jobs expect initialisation to fail.
            Assert.True(options.IsAttachmentRequiredForExtension(".CS"));
            Assert.True(options.IsAttachmentRequiredForExtension("txt"));
            Assert.False(options.IsAttachmentRequiredForExtension(".rb"));

            Assert.True(new CTTTFSCheckinOptions(CreateMap(("RequiredExtensions", "*.*"))).IsAttachmentRequiredForExtension(".rb"));
            Assert.False(new CTTTFSCheckinOptions(CreateMap(("AllowCheckinOnAttachFailure", "True"), ("RequiredExtensions", null))).IsAttachmentRequiredForExtension(".cs"));
        }

        [Fact]
        public void ErrorHandlerToleratesErrorsAsTheOptionsSay()
        {
            // Builds a handler for a check-in whose changed files carry the single given
            // extension.
            Func<string, CTTTFSCheckinOptions, CTTTFSErrorHandler> createHandler = (extension, options) =>
                new CTTTFSErrorHandler("Ann", new HashSet<string> { extension }, null) { CheckinOptions = options };
            var denyOnErrors = new CTTTFSCheckinOptions(CreateMap());

            // A handler with options and no error reported so far is not expected to deny.
            Assert.False(createHandler(".cs", denyOnErrors).ShouldDenyCheckin);

            var noRequiredFile = createHandler(".rb", denyOnErrors);
            // A null response is not expected to deny when no changed file needs an attachment
            // (.rb is not configured).
            noRequiredFile.HandleRequestResponse(null);
            Assert.False(noRequiredFile.ShouldDenyCheckin);

            var allowed = createHandler(".cs", new CTTTFSCheckinOptions(CreateMap(("AllowCheckinOnAttachFailure", "true"))));
            // With AllowCheckinOnAttachFailure true, an exception of an unrecognised type is
            // tolerated and reported as status 1 with a generic message.
            allowed.HandleException(new InvalidOperationException());
            Assert.False(allowed.ShouldDenyCheckin);
            string message;
            Assert.Equal(1, allowed.GetStatusInformation(out message));
            Assert.Equal("Unknown exception occurred.", message);
        }

        [Fact]
        public void ErrorHandlerAlwaysDeniesBlockingStatusesAndMissingOptions()
        {
            // An unreachable CGI denies even when attach failures are allowed. The
            // CTTTFSCheckinException handled afterwards does not replace status 8 or its message.
            var unreachable = new CTTTFSErrorHandler("Ann", new HashSet<string>(), null) { CheckinOptions = new CTTTFSCheckinOptions(CreateMap(("AllowCheckinOnAttachFailure", "true"))) };
            unreachable.HandleException(new CTTTFSCouldNotReachCGIException(new WebException()));
            unreachable.HandleException(new CTTTFSCheckinException("later", "log"));
            Assert.True(unreachable.ShouldDenyCheckin);
            string message;
            Assert.Equal(8, unreachable.GetStatusInformation(out message));
            Assert.Equal("Communication error with TestTrack server.", message);

            // Without CheckinOptions the handler denies. After HandleInitializationFailure it
            // reports 5, the status the check-in jobs see for bad settings.
            var uninitialised = new CTTTFSErrorHandler("Ann", new HashSet<string>(), null);
            Assert.True(uninitialised.ShouldDenyCheckin);
            uninitialised.HandleInitializationFailure();
            Assert.Equal(5, uninitialised.GetStatusInformation(out message));
        }

        /// <summary>
        /// Fakes an HTTP response: each GetResponseStream call returns a new stream over the UTF-8
        /// bytes of the JSON text.
        /// </summary>
        private class JsonResponse : WebResponse
        {
            private readonly string m_Json;

            public JsonResponse(string json)
            {
                m_Json = json;
            }

            public override Stream GetResponseStream()
            {
                return new MemoryStream(Encoding.UTF8.GetBytes(m_Json));
            }
        }

        [Fact]
        public void MinorErrorsGiveItemLinesToUserAndJsonToLog()
        {
            // The JSON uses single quotes, which the reader is expected to accept.
            var response = new CTTTFSAttachmentResponse(new JsonResponse(
                "{'errorCode':1,'errorMessage':'minor','errorList':[{'errorCode':2,'errorMessage':'Bad entry.','errorJSON':{'number':5}}," +
                "{'errorCode':15,'errorMessage':'No issue 9.'},null,{'errorCode':2,'errorMessage':'Second bad entry.'},{'errorCode':15,'errorMessage':'No testcase 8.'}]}"));

            var newLine = Environment.NewLine;
            Assert.False(response.WasSuccessful);
            // The expected user message lists the code-15 entries first, then only the first
            // code-2 entry, and skips the null entry.
            Assert.Equal("No issue 9." + newLine + "No testcase 8." + newLine + "Bad entry.", response.UserErrorMessage);
            // The log repeats the user lines under a heading naming the user, then appends the
            // first entry's errorJSON as indented JSON.
            Assert.Equal("Cannot attach change set for user Ann." + newLine + "No issue 9." + newLine + "No testcase 8." + newLine + "Bad entry." + newLine
                         + "{" + newLine + "  \"number\": 5" + newLine + "}", response.CreateLogMessage("Ann"));
        }

        [Fact]
        public void OtherCGIErrorsPassTheirMessageOn()
        {
            var response = new CTTTFSAttachmentResponse(new JsonResponse("{'errorCode':3,'errorMessage':'Bad provider key.'}"));

            // With any other code, the CGI's message goes to the user unchanged, and the log puts
            // a communication error line naming the user ahead of it.
            Assert.Equal("Bad provider key.", response.UserErrorMessage);
            Assert.Equal("Communication error with TestTrack server. User: Ann." + Environment.NewLine + "Bad provider key.", response.CreateLogMessage("Ann"));
            // Code 0 counts as success; an answer without errorCode throws while the response is
            // being constructed.
            Assert.True(new CTTTFSAttachmentResponse(new JsonResponse("{'errorCode':0}")).WasSuccessful);
            var exception = Assert.Throws<CTTTFSCommunicationException>(() => new CTTTFSAttachmentResponse(new JsonResponse("{'errorMessage':'no code'}")));
            Assert.Equal("Could not parse response from TestTrack server. User: Ann.", exception.CreateLogMessage("Ann"));
        }

        [Fact]
        public void ConfigurationMapTellsMissingKeyFromEmptyValue()
        {
            var settings = new KeyValueConfigurationCollection();
            settings.Add("Empty", "");
            var map = new CTTTFSConfigurationMap(settings);
            string value;

            // Both calls throw, with different messages: one for an absent key and one for an
            // empty value. TryGetConfigValue returns true for the empty key and false only for the
            // absent one.
            Assert.Equal("Missing configuration key: Absent.", Assert.Throws<CTTTFSConfigurationLoadException>(() => map.GetConfigValue("Absent")).Message);
            Assert.Equal("Missing configuration value for key: Empty", Assert.Throws<CTTTFSConfigurationLoadException>(() => map.GetConfigValue("Empty")).Message);
            Assert.False(map.TryGetConfigValue("Absent", out value));
            Assert.True(map.TryGetConfigValue("Empty", out value));
        }

        [Theory]
        [InlineData("CGIURL", "localhost", "Invalid  TestTrack CGI URL.")]
        [InlineData("ProviderKey", "", "Missing configuration value for key: ProviderKey")]
        [InlineData("TestCaseTag", "", "Missing configuration value for key: TestCaseTag")]
        [InlineData("AllowCheckinOnAttachFailure", "yes", "Missing configuration value for key: AllowCheckinOnAttachFailure")]
        [InlineData("RequiredExtensions", "*cs", "Invalid file extensions")]
        public void BadSettingValuesAreRejected(string key, string value, string message)
        {
            var map = CreateMap((key, value));

            // Both constructors run in one lambda because either may check the broken key.
            // ThrowsAny also accepts types derived from the load exception.
            var exception = Assert.ThrowsAny<CTTTFSConfigurationLoadException>(() => { new CTTTFSExternalProviderConfig(map); new CTTTFSCheckinOptions(map); });

            // StartsWith leaves room for whatever text follows each expected message.
            Assert.StartsWith(message, exception.Message);
        }
    }
}
