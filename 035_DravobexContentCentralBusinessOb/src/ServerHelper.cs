namespace Dravobex.ContentCentral.BusinessObjects
{
    public static class ServerHelper
    {
        /// <summary>
        /// Returns the server URL, which for outgoing notifications (emails, etc) may be different if
        /// the override server URL feature is enabled.
        /// </summary>
        public static string GetServerUrl(bool isForOutgoingNotification, string actualServerUrl)
        {
            var notificationSettings = new XmlKeyedSection.NotificationSettings();
            // The override applies only to outgoing notifications, only when it is switched on,
            // and only when its URL is non-empty.
            string serverUrl = isForOutgoingNotification && notificationSettings.OverrideServerURL &&
                               !string.IsNullOrEmpty(notificationSettings.ServerURL) ?
                               notificationSettings.ServerURL : actualServerUrl;
            if (!serverUrl.EndsWith("/")) serverUrl += "/";
            return serverUrl;
        }
    }
}
