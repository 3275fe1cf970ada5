namespace TTTFSPluginServer
{
    using System.Text;
    using TTTFSPluginServer.Payloads;

    /// <summary>
    /// This class assists in creating the error messages that need to be logged for a minor error when responding to a clientside request.
    /// </summary>
    public class CTTMinorErrorLogMessageBuilder : CTTMinorErrorMessageBuilder
    {
        /// <summary>
        /// Constructs a minor error log message builder with the given payload.
        /// </summary>
        /// <param name="payload">The payload to build the message for.</param>
        public CTTMinorErrorLogMessageBuilder(CTTAttachmentResponseErrorPayload payload)
            : base(payload)
        {
        }

        /// <summary>
        /// This method creates the invalid JSON error message formatted to be of a log worthy format.
        /// </summary>
        /// <param name="error">The error instance to use when constructing the output error.</param>
        /// <returns>The log message string.</returns>
        protected override string CreateInvalidDataMessageForErrorPayload(CTTAttachmentResponseErrorPayload error)
        {
            // Each AppendLine adds a trailing newline; CreateMessageFromErrorList trims it at the
            // end of the whole message.
            var errorBuilder = new StringBuilder();

            errorBuilder.AppendLine(error.ErrorMessage);
            // Adds the raw JSON of the failing object to the log, which the user message leaves
            // out.
            errorBuilder.AppendLine(error.ErrorObjectJsonString);

            return errorBuilder.ToString();
        }
    }
}
