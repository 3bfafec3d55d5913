using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.WebUI.Messages
{
    /// <summary>
    /// Names a user message where lists and confirmations show it.
    /// </summary>
    public static class MessagesHelper
    {
        /// <summary>
        /// The subject, or "(no subject)" when it is empty.
        /// </summary>
        public static string GetMessageItemName(UserMessage message)
        {
            return string.IsNullOrEmpty(message.Subject) ? Properties.Resources.action_email_NoSubject : message.Subject;
        }
    }
}
