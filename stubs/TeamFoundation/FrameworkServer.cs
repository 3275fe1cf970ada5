// Stand-in for the TFS server API (Microsoft.TeamFoundation.Framework.Server): only the members the plug-in
// uses, so that it builds and runs outside TFS. The host's part (example/) creates the request context.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;

namespace Microsoft.TeamFoundation.Framework.Server
{
    /// <summary>
    /// A server event handler. Each server generation passes its own request context to ProcessEvent, so each
    /// subscriber declares ProcessEvent itself and the host calls it on the subscriber.
    /// </summary>
    public interface ISubscriber
    {
        string Name { get; }
        SubscriberPriority Priority { get; }
        Type[] SubscribedTypes();
    }

    public enum SubscriberPriority
    {
        High
    }

    public enum EventNotificationStatus
    {
        ActionPermitted,
        ActionDenied
    }

    public enum NotificationType
    {
        DecisionPoint,
        Notification
    }

    /// <summary>
    /// The team project collection that raised an event.
    /// </summary>
    public class TeamFoundationServiceHost
    {
        public string Name { get; set; }
        public Guid InstanceId { get; set; }
    }

    public interface IVssRequestContext
    {
        TeamFoundationServiceHost ServiceHost { get; }
        T GetService<T>();
    }

    /// <summary>
    /// The context of one request: the collection and the services that the host offers.
    /// </summary>
    public class TeamFoundationRequestContext : IVssRequestContext
    {
        private readonly List<object> m_Services;

        public TeamFoundationRequestContext(string collectionName, Guid collectionId, params object[] services)
        {
            ServiceHost = new TeamFoundationServiceHost { Name = collectionName, InstanceId = collectionId };
            m_Services = new List<object>(services);
        }

        public TeamFoundationServiceHost ServiceHost { get; private set; }

        public T GetService<T>()
        {
            return (T)m_Services.Find(service => service is T);
        }
    }

    /// <summary>
    /// A user known to the server.
    /// </summary>
    public class TeamFoundationIdentity
    {
        public string DisplayName { get; set; }
    }

    /// <summary>
    /// Reads the rows of a query result; disposing it releases them.
    /// </summary>
    public class TeamFoundationDataReader : IDisposable
    {
        private readonly IEnumerator m_Rows;

        public TeamFoundationDataReader(IEnumerable rows)
        {
            m_Rows = rows.GetEnumerator();
        }

        /// <summary>
        /// Gets the next row, or the default of T when no row is left.
        /// </summary>
        public T Current<T>()
        {
            return m_Rows.MoveNext() ? (T)m_Rows.Current : default(T);
        }

        public void Dispose()
        {
            (m_Rows as IDisposable)?.Dispose();
        }
    }

    /// <summary>
    /// The server's application log (2010 generation); each entry goes to standard error.
    /// </summary>
    public static class TeamFoundationApplication
    {
        public static void Log(string message, int eventId, EventLogEntryType entryType)
        {
            TeamFoundationApplicationCore.Log(message, eventId, entryType);
        }

        public static void LogException(string message, Exception exception, int eventId, EventLogEntryType entryType)
        {
            TeamFoundationApplicationCore.LogException(message, exception, eventId, entryType);
        }
    }

    /// <summary>
    /// The server's application log (2012 and newer); each entry goes to standard error.
    /// </summary>
    public static class TeamFoundationApplicationCore
    {
        public static void Log(string message, int eventId, EventLogEntryType entryType)
        {
            Console.Error.WriteLine("{0} {1}: {2}", entryType, eventId, message);
        }

        public static void LogException(string message, Exception exception, int eventId, EventLogEntryType entryType)
        {
            Log(exception == null ? message : message + Environment.NewLine + exception.Message, eventId, entryType);
        }
    }
}
