/*
 * Routes logger output to the server's application log, forwarding messages and exceptions with
 * their error code and entry type to TeamFoundationApplication.
 */
using System;
using System.Diagnostics;

using Microsoft.TeamFoundation.Framework.Server;

namespace TTTFSPluginServer
{
  public class CTTTFSLogger2010 : CTTTFSAbstractLogger
  {
    public CTTTFSLogger2010()
    {
    }

    protected override void LogMessageToTFS(string message, int errorCode, EventLogEntryType logEntryType)
    {
      TeamFoundationApplication.Log(message, errorCode, logEntryType);
    }

    protected override void LogExceptionToTFS(string message, Exception unexpectedException, int errorCode, EventLogEntryType logEntryType)
    {
      TeamFoundationApplication.LogException(message, unexpectedException, errorCode, logEntryType);
    }
  }
}
