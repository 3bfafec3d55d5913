/*
 * Exception raised when Content Central reports that a document ID doesn't exist; when built from
 * a Guid, its Message names that ID.
 */
using System;

namespace Dravobex.ContentCentral.OfficeIntegration
{
    public class DocumentIdNotFoundException : Exception
    {
        public DocumentIdNotFoundException()
        {

        }

        public DocumentIdNotFoundException(string message)
            : base(message)
        {

        }

        public DocumentIdNotFoundException(string message, Exception innerException)
            : base(message, innerException)
        {

        }

        /// <summary>
        /// This constructor passes no message to the base, so Message relies on DocumentId to
        /// produce its text.
        /// </summary>
        public DocumentIdNotFoundException(Guid documentId)
        {
            DocumentId = documentId;
        }

        public Guid? DocumentId { get; set; }

        public override string Message
        {
            get
            {
                // Whenever DocumentId holds a value, including one set later through the setter,
                // this built text replaces any message passed to a constructor.
                if (DocumentId.HasValue)
                    return "The Document ID of " + DocumentId.Value.ToString() + " was not found in Content Central";

                return base.Message;
            }
        }
    }
}
