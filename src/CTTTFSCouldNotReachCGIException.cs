using System;

namespace TTTFSPluginServer
{
    /// <summary>
    /// An exception thrown when a communication error occurred and the CGI was unreachable.
    /// </summary>
    public class CTTTFSCouldNotReachCGIException : CTTTFSCommunicationException
    {
        /// <summary>
        /// Constructs a CTCouldNotReachCGIException.
        /// </summary>
        /// <param name="innerException">The original non-checked exception that caused this exception.</param>
        /// <exception cref="System.ArgumentNullException">message is null.</exception>
        public CTTTFSCouldNotReachCGIException( Exception innerException ) :
            base( Resources.ErrorMessage_CannotReachCGI, Resources.ErrorMessage_CannotReachCGI, System.Diagnostics.EventLogEntryType.Error, innerException )
        {
        }
    }
}
