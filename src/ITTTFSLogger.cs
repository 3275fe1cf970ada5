/*
 * Logging contract with an error code on every call. The check-in and communication exceptions
 * also carry the username. Plain messages and unexpected exceptions also take an event log entry
 * type.
 */
using System;
using System.Diagnostics;
using TTTFSPluginServer.Configuration;

namespace TTTFSPluginServer
{
    public interface ITTTFSLogger
    {
        void LogMessage(String message, int errorCode, EventLogEntryType logEntryType);
        void LogKnownException(CTTTFSConfigurationLoadException configException, int errorCode);
        void LogKnownException(CTTTFSCheckinException checkinException, String username, int errorCode);
        void LogKnownException(CTTTFSCommunicationException communicationException, String username, int errorCode);
        void LogUnknownException(Exception unexpectedException, int errorCode, EventLogEntryType logEntryType);
    }
}
