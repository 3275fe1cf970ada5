// Stand-in for the test-management server's provider CGI, which can't be had here. It holds the items named
// on its command line, listens on http://localhost:PORT/ and answers the plug-in's VerifyAttachment and
// AddAttachment requests with the error codes of TTExternalProviderCGIErrorCodes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using TTTFSPluginServer;

namespace ProviderCGI
{
    /// <summary>
    /// Checks the items that a request names and records the attachments to those that exist.
    /// </summary>
    public class ProviderCGIServer : IDisposable
    {
        private static readonly List<string> m_ItemTypes = new List<string> { "issue", "testcase", "requirement" };

        private readonly HttpListener m_Listener = new HttpListener();
        private readonly string m_ProviderKey;
        private readonly HashSet<string> m_Items = new HashSet<string>();

        /// <summary>
        /// Constructs the stand-in.
        /// </summary>
        /// <param name="port">The loopback port to listen on.</param>
        /// <param name="providerKey">The provider key that requests must carry.</param>
        /// <param name="items">The items that exist, each as TYPE:NUMBER, such as issue:1.</param>
        public ProviderCGIServer(int port, string providerKey, IEnumerable<string> items)
        {
            m_ProviderKey = providerKey;
            foreach (var item in items)
            {
                m_Items.Add(item.Replace(':', ' '));
            }

            m_Listener.Prefixes.Add(string.Format("http://localhost:{0}/", port));
            Attachments = new List<string>();
        }

        /// <summary>
        /// Gets one line for each attachment to an existing item, as printed.
        /// </summary>
        public List<string> Attachments { get; private set; }

        /// <summary>
        /// Starts answering requests on a background thread.
        /// </summary>
        public void Start()
        {
            m_Listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public void Dispose()
        {
            m_Listener.Close();
        }

        public static void Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.Error.WriteLine("usage: ProviderCGI PORT PROVIDERKEY TYPE:NUMBER...");
                Environment.Exit(2);
            }

            var server = new ProviderCGIServer(int.Parse(args[0]), args[1], args[2..]);
            server.Start();
            Console.WriteLine("Provider CGI stand-in listening on http://localhost:{0}/", args[0]);
            Thread.Sleep(Timeout.Infinite);
        }

        /// <summary>
        /// Answers one request.
        /// </summary>
        /// <param name="action">The action of the query string.</param>
        /// <param name="body">The JSON body.</param>
        /// <returns>The JSON answer.</returns>
        public JObject Answer(string action, string body)
        {
            var isAdd = action == "AddAttachment";
            if (string.IsNullOrEmpty(action))
            {
                return CreateError(TTExternalProviderCGIErrorCodes.MissingOperation, "No action given.", null);
            }

            if (!isAdd && action != "VerifyAttachment")
            {
                return CreateError(TTExternalProviderCGIErrorCodes.UnsupportedOperation, "Unsupported action: " + action + ".", null);
            }

            try
            {
                var request = JObject.Parse(body);
                if ((string)request["providerKey"] != m_ProviderKey)
                {
                    return CreateError(TTExternalProviderCGIErrorCodes.BadProviderKey, "Unknown provider key.", null);
                }

                var errorList = new JArray();
                foreach (JObject attachment in request["attachmentList"] ?? new JArray())
                {
                    var existingItems = CheckItems(attachment["toAttachList"] ?? new JArray(), errorList);
                    if (isAdd)
                    {
                        RecordAttachment(existingItems, attachment);
                    }
                }

                var answer = errorList.Count > 0 ? CreateError(TTExternalProviderCGIErrorCodes.MinorErrors, "Some items could not be attached.", null)
                                                 : CreateError(TTExternalProviderCGIErrorCodes.NoError, string.Empty, null);
                answer["errorList"] = errorList;
                return answer;
            }
            catch (Exception exception) when (exception is JsonException || exception is InvalidCastException || exception is ArgumentException)
            {
                return CreateError(TTExternalProviderCGIErrorCodes.InvalidJSON, "The request is not valid JSON.", null);
            }
        }

        private List<string> CheckItems(JToken toAttachList, JArray errorList)
        {
            var existingItems = new List<string>();
            foreach (JObject entry in toAttachList)
            {
                var itemType = entry["objectType"] as JValue;
                var number = entry["number"] as JValue;
                if (itemType == null || number == null || number.Type != JTokenType.Integer || !m_ItemTypes.Contains(itemType.Value as string))
                {
                    errorList.Add(CreateError(TTExternalProviderCGIErrorCodes.InvalidJSON, "Invalid item entry.", entry));
                    continue;
                }

                var item = itemType.Value + " " + number.Value;
                if (m_Items.Contains(item))
                {
                    existingItems.Add(item);
                }
                else
                {
                    errorList.Add(CreateError(TTExternalProviderCGIErrorCodes.InvalidItem, "Item does not exist: " + item + ".", entry));
                }
            }

            return existingItems;
        }

        private void RecordAttachment(List<string> items, JObject attachment)
        {
            var files = new List<string>();
            foreach (var file in attachment["fileList"] ?? new JArray())
            {
                files.Add(string.Format("{0} ({1})", file["fileName"], file["changeType"]));
            }

            foreach (var item in items)
            {
                var line = string.Format("Attached to {0}: changeset {1}, author {2}, comment \"{3}\", files: {4}",
                                         item, attachment["cs"], attachment["attachmentAuthor"], attachment["attachmentMessage"], string.Join(", ", files));
                Attachments.Add(line);
                Console.WriteLine(line);
            }
        }

        private static JObject CreateError(TTExternalProviderCGIErrorCodes errorCode, string errorMessage, JObject errorJson)
        {
            var error = new JObject { ["errorCode"] = (int)errorCode, ["errorMessage"] = errorMessage };
            if (errorJson != null)
            {
                error["errorJSON"] = errorJson;
            }

            return error;
        }

        private void Serve()
        {
            while (m_Listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = m_Listener.GetContext();
                }
                catch (Exception exception) when (exception is HttpListenerException || exception is ObjectDisposedException || exception is InvalidOperationException)
                {
                    return;
                }

                string body;
                using (var reader = new StreamReader(context.Request.InputStream, context.Request.ContentEncoding))
                {
                    body = reader.ReadToEnd();
                }

                var answer = Answer(context.Request.QueryString["action"], body);
                using (var writer = new StreamWriter(context.Response.OutputStream))
                {
                    context.Response.ContentType = "application/json";
                    writer.Write(answer.ToString(Formatting.None));
                }
            }
        }
    }
}
