/*
 * Carries one attachment for Gmail.SendEmail; its values are fixed at construction because the
 * setters are private.
 */
namespace Dravobex.ContentCentral.BusinessObjects.Google
{
    /// <summary>
    /// One file attached to a message sent through Gmail.SendEmail.
    /// </summary>
    public class SendEmailAttachment
    {
        #region Constructors

        public SendEmailAttachment(string fileName, byte[] contentBytes, string contentType, string contentId)
        {
            FileName = fileName;
            ContentBytes = contentBytes;
            ContentType = contentType;
            ContentId = contentId;
        }

        #endregion

        #region Properties

        public string FileName { get; private set; }

        public byte[] ContentBytes { get; private set; }

        /// <summary>
        /// If null or empty, MimeKit picks the type from FileName; otherwise the value is parsed
        /// with ContentType.Parse.
        /// </summary>
        public string ContentType { get; private set; }

        /// <summary>
        /// Enclosing angle brackets are trimmed before use, so "&lt;logo&gt;" and "logo" give the
        /// same ID.
        /// </summary>
        public string ContentId { get; private set; }

        #endregion
    }
}
