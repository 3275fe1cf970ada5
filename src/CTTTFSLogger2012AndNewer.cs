/*
 * Writes plugin messages and exceptions to the server's application log through
 * TeamFoundationApplicationCore. The error code and event log entry type pass through unchanged.
 * These two overrides are the only places where this logger reaches the server.
 */
using System;
using Microsoft.TeamFoundation.Framework.Server;
using System.Diagnostics;

namespace TTTFSPluginServer
{
    public class CTTTFSLogger2012AndNewer : CTTTFSAbstractLogger
    {
        protected override void LogMessageToTFS(string message, int errorCode, EventLogEntryType logEntryType)
        {
            TeamFoundationApplicationCore.Log(message, errorCode, logEntryType);
        }

        protected override void LogExceptionToTFS(string message, Exception unexpectedException, int errorCode, EventLogEntryType logEntryType)
        {
            TeamFoundationApplicationCore.LogException(message, unexpectedException, errorCode, logEntryType);
        }
    }
}
