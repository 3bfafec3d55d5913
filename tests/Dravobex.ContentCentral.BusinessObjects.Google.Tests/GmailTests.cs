/*
 * Checks the OAuth consent address that Gmail.AuthorizeWebApplication hands to its callback, and
 * checks that a Gmail client without stored tokens is refused.
 */
using System;
using System.Web;
using Xunit;

namespace Dravobex.ContentCentral.BusinessObjects.Google.Tests
{
    public class GmailTests
    {
        [Fact]
        public void ConsentUrlAsksForOfflineAccessToTheMailbox()
        {
            string url = null;

            // The callback receives the consent URL as a string, so its query can be parsed and
            // inspected.
            Gmail.AuthorizeWebApplication("client-1", "secret", "https://cc.example.com/Admin/AdminSystemSettingsGmailOAuth2.aspx", u => url = u);

            var query = HttpUtility.ParseQueryString(new Uri(url).Query);
            Assert.Equal("offline", query["access_type"]);
            Assert.Equal("client-1", query["client_id"]);
            Assert.Equal("code", query["response_type"]);
            Assert.Equal("https://cc.example.com/Admin/AdminSystemSettingsGmailOAuth2.aspx", query["redirect_uri"]);
            Assert.Equal("https://mail.google.com/", query["scope"]);
        }

        [Fact]
        public void AClientWithoutTokensIsRefusedUnlessInteractive()
        {
            // No tokens are passed and the first argument is false, so the constructor throws an
            // InvalidOperationException whose message says the client is not configured.
            var ex = Assert.Throws<InvalidOperationException>(() => new Gmail(false, "client-1", "secret", "user@example.com", null, null, "", null));

            Assert.Contains("not configured", ex.Message);
        }
    }
}
