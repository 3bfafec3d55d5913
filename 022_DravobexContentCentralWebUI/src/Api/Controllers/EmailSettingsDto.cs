/*
 * Email sending shapes: the settings (sender, attachment names, zip defaults and available
 * templates), a template's content, and the send request listing documents, recipients, the
 * message and zip options.
 */
namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    public class EmailSettingsDto
    {
        public string FromName { get; set; }
        public string FromEmail { get; set; }
        public string[] AttachmentFileNames { get; set; }
        public string SuggestedZipFileName { get; set; }
        /// <summary>
        /// ForceZip and ForceZipPassword live on the settings, while the send request has its own
        /// ZipAttachments and PasswordProtect. Nothing in these types makes one follow the other.
        /// </summary>
        public bool ForceZip { get; set; }
        public bool ForceZipPassword { get; set; }
        public EmailTemplateDto[] Templates { get; set; }
    }

    public class EmailTemplateDto
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public bool AllowCustomization { get; set; }
    }

    public class EmailTemplateContentDto
    {
        public string To { get; set; }
        public string Cc { get; set; }
        public string Subject { get; set; }
        public string Body { get; set; }
        public bool AllowCustomization { get; set; }
    }

    public class EmailSendRequest
    {
        public string[] DocumentIds { get; set; }
        public string[] To { get; set; }
        public string[] Cc { get; set; }
        public string Subject { get; set; }
        public string Message { get; set; }
        public bool ZipAttachments { get; set; }
        public string ZipFileName { get; set; }
        public bool PasswordProtect { get; set; }
        /// <summary>
        /// ZipPassword travels as a plain string in the request body.
        /// </summary>
        public string ZipPassword { get; set; }
    }
}
