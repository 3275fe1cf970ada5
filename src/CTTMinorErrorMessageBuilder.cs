namespace TTTFSPluginServer
{
    using System;
    using System.Collections.Generic;
    using System.Text;
    using TTTFSPluginServer.Payloads;

    /// <summary>
    /// This class helps to build an error message given a minor error success code.  It holds the basis
    /// for extending it into more complex objects for both user output messages and for logging output messages.
    /// </summary>
    public class CTTMinorErrorMessageBuilder
    {
        private CTTAttachmentResponseErrorPayload m_PayloadData;

        /// <summary>
        /// Constructs the CTT minor error message builder with the given payload data.
        /// </summary>
        /// <param name="payload">The payload to build a message for.</param>
        public CTTMinorErrorMessageBuilder(CTTAttachmentResponseErrorPayload payload)
        {
            if (payload == null)
            {
                throw new ArgumentNullException("payload");
            }

            // Only payloads with the MinorErrors code have an error list this builder can read.
            if (payload.ErrorCode != TTExternalProviderCGIErrorCodes.MinorErrors)
            {
                throw new ArgumentException();
            }

            if (payload.ErrorList == null)
            {
                throw new ArgumentException();
            }

            m_PayloadData = payload;
        }

        /// <summary>
        /// This method creates the error (message) to be displayed to the human user.
        /// </summary>
        /// <returns>The formatted error message string.</returns>
        public string CreateErrorMessage()
        {
            return CreateMessageFromErrorList(m_PayloadData.ErrorList);
        }

        /// <summary>
        /// This method is to be overridden in subclasses for creating a valid string that should be appended
        /// for an invalid JSON instance.
        /// </summary>
        /// <param name="error">The error instance to use when constructing the output error.</param>
        /// <returns>The formatted string to output to some part of the log message.</returns>
        protected virtual string CreateInvalidDataMessageForErrorPayload(CTTAttachmentResponseErrorPayload error)
        {
            return error.ErrorMessage;
        }

        private string CreateMessageFromErrorList(List<CTTAttachmentResponseErrorPayload> errorList)
        {
            var errorBuilder = new StringBuilder();
            string invalidDataErrorMessage = null;

            // Reads the stored list directly, so the parameter passed in is not used.
            foreach (var error in m_PayloadData.ErrorList)
            {
                // Every invalid-item message is kept, one per line; null entries and other codes
                // are skipped.
                if (IsInvalidItemError(error))
                {
                    var errorMessage = error.ErrorMessage;

                    if (!string.IsNullOrEmpty(errorMessage))
                    {
                        errorBuilder.AppendLine(errorMessage);
                    }
                }
                else if (IsInvalidDataError(error) && string.IsNullOrEmpty(invalidDataErrorMessage))
                {
                    invalidDataErrorMessage = CreateInvalidDataMessageForErrorPayload(error);
                }
            }

            // The invalid-data message always comes after all invalid-item lines.
            AppendInvalidDataMessageIfNeeded(invalidDataErrorMessage, errorBuilder);

            // Strips trailing CR and LF characters so the message does not end in a blank line.
            return errorBuilder.ToString().TrimEnd(Environment.NewLine.ToCharArray());
        }

        private bool IsInvalidItemError(CTTAttachmentResponseErrorPayload error)
        {
            var isInvalidItemError = (error != null) && (error.ErrorCode == TTExternalProviderCGIErrorCodes.InvalidItem);

            return isInvalidItemError;
        }

        private bool IsInvalidDataError(CTTAttachmentResponseErrorPayload error)
        {
            var isInvalidDataError = (error != null) && (error.ErrorCode == TTExternalProviderCGIErrorCodes.InvalidJSON);

            return isInvalidDataError;
        }

        private void AppendInvalidDataMessageIfNeeded(string invalidDataMessage, StringBuilder errorBuilder)
        {
            if (!string.IsNullOrEmpty(invalidDataMessage))
            {
                errorBuilder.AppendLine(invalidDataMessage);
            }
        }
    }
}
