/*
 * Handles server-side events of the admin system settings page, whose controls sit inside the
 * barSettings ExplorerBar. Each handler looks up its group and item by value and then finds child
 * controls by ID, so these IDs must match the page markup. The checkbox and list handlers show or
 * hide panels and table rows, fill in default ports, and turn port validators on or off. The
 * OAuth2 test button handles two providers. For Gmail it stores the settings in Session and
 * registers a popup script. For Azure it runs a blocking Microsoft Graph mailbox-count call and
 * passes the outcome to a client script function.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Dravobex.ASPNET.Controls;
using Dravobex.ContentCentral.BusinessObjects;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;

using Dravobex.ContentCentral.WebUI.Admin;
using Dravobex.ContentCentral.BusinessObjects.Web;
using Dravobex.NetExt;
using Infragistics.WebUI.WebDataInput;
using Infragistics.Web.UI.NavigationControls;
using System.Text;

namespace Dravobex.ContentCentral.WebUI.Admin
{
    public partial class AdminSystemSettings : AdminBasePage
    {
        /// <summary>
        /// Sorts SupportedFileExtensions in place, so the settings object itself is reordered, and
        /// then writes each extension followed by a newline. For example, txt and doc become doc,
        /// newline, txt, newline. An empty list yields an empty string.
        /// </summary>
        private void SetSupportedExentions(ContentViewerSettings ContentViewerSettings, TextBox textBox)
        {
            var sb = new StringBuilder();

            ContentViewerSettings.SupportedFileExtensions.Sort();
            ContentViewerSettings.SupportedFileExtensions.ForEach(s => sb.Append(s + System.Environment.NewLine));

            textBox.Text = sb.ToString();
        }

        protected void checkForceZipOfAllEmailAttachments_CheckedChanged(object sender, EventArgs e)
        {
            // Visible is set on the found Control directly, so the target may be any control type.
            // The panel shows only while the checkbox is checked.
            var group = (ExplorerBarItem)barSettings.Groups.FromValue("groupEmailSettings").Items.FromValue("itemEmailSettings");
            group.FindControl("panelForceEncryptedPasswordProtectionOfZippedAttachments").Visible = ((CheckBox)group.FindControl("checkForceZipOfAllEmailAttachments")).Checked;
        }

        protected void checkLimitWorkQueueExpiration_CheckedChanged(object sender, EventArgs e)
        {
            // This uses the same lookup pattern as the other checkbox handlers: the expiration
            // panel follows the checkbox state on each postback that raises this event.
            var group = (ExplorerBarItem)barSettings.Groups.FromValue("groupWorkQueueSettings").Items.FromValue("itemWorkQueueSettings");
            ((Panel)group.FindControl("panelWorkQueueExpiration")).Visible = ((CheckBox)group.FindControl("checkLimitWorkQueueExpiration")).Checked;
        }

        protected void checkOverrideServerURL_CheckedChanged(object sender, EventArgs e)
        {
            // The server URL override panel is visible exactly while its checkbox is checked.
            var group = (ExplorerBarItem)barSettings.Groups.FromValue("groupNotificationSettings").Items.FromValue("itemNotificationSettings");
            ((Panel)group.FindControl("panelOverrideServerURL")).Visible = ((CheckBox)group.FindControl("checkOverrideServerURL")).Checked;
        }

        protected void listConfirmationEncryptionType_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            var group = (ExplorerBarItem)barSettings.Groups.FromValue("groupFaxSettings").Items.FromValue("itemFaxSettings");
            // Enum.Parse throws if the selected list value does not name an EmailEncryptionType
            // member.
            var encConfType = (EmailEncryptionType)Enum.Parse(typeof(EmailEncryptionType), ((DropDownList)group.FindControl("listConfirmationEncryptionType")).SelectedValue);

            // Fills in a default port for the chosen encryption: 110 for None and 995 for SslTls.
            // Any other member leaves whatever port text is already present.
            switch (encConfType)
            {
                case EmailEncryptionType.None:
                    ((TextBox)group.FindControl("textConfirmationPort")).Text = "110";
                    break;
                case EmailEncryptionType.SslTls:
                    ((TextBox)group.FindControl("textConfirmationPort")).Text = "995";
                    break;
            }
        }

        protected void listOutgoingEmailServerOAuth2Provider_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Changing the provider needs the same row layout recomputed as changing the server
            // type, so this handler delegates to that one.
            this.listOutgoingEmailServerType_SelectedIndexChanged(sender, e);
        }

        /// <summary>
        /// Derives row visibility from the server type and, for OAuth2, the provider. SMTP shows
        /// the host, port, SSL, TLS and password rows. OAuth2 shows the provider, secret and test
        /// rows plus the provider-specific ID rows.
        /// </summary>
        protected void listOutgoingEmailServerType_SelectedIndexChanged(object sender, EventArgs e)
        {
            var group = (ExplorerBarItem)barSettings.Groups.FromValue("groupEmailServerSettings").Items.FromValue("itemEmailServerSettings");

            var eServerType = (OutgoingEmailServerType)Enum.Parse(typeof(OutgoingEmailServerType), ((DropDownList)group.FindControl("listOutgoingEmailServerType")).SelectedValue);

            var oAuth2Provider = (DropDownList)group.FindControl("listOutgoingEmailServerOAuth2Provider");
            bool isSmtpSelected = (eServerType == OutgoingEmailServerType.SMTP);
            bool isOAuth2Selected = (eServerType == OutgoingEmailServerType.OAuth2);

            // The provider list is parsed only when OAuth2 is selected. For any other type both
            // provider flags stay false, which hides all provider-specific rows.
            bool isGmailOAuth2Type = false, isAzureOAuth2Type = false;
            if (isOAuth2Selected)
            {
                var selValue = oAuth2Provider.SelectedValue;
                var oAuth2Type = (OAuth2ProviderType)Enum.Parse(typeof(OAuth2ProviderType), selValue);
                isGmailOAuth2Type = (oAuth2Type == OAuth2ProviderType.Gmail);
                isAzureOAuth2Type = (oAuth2Type == OAuth2ProviderType.Azure);
            }

            // The directory and application ID rows appear only for Azure and the client ID row
            // only for Gmail. The secret, test and result rows depend only on OAuth2 being
            // selected.
            group.FindControl("trOutgoingEmailServerOAuth2Provider").Visible = isOAuth2Selected;
            group.FindControl("trOutgoingEmailServerOAuth2DirectoryId").Visible = isAzureOAuth2Type;
            group.FindControl("trOutgoingEmailServerOAuth2ClientId").Visible = isGmailOAuth2Type;
            group.FindControl("trOutgoingEmailServerOAuth2ApplicationId").Visible = isAzureOAuth2Type;
            group.FindControl("trOutgoingEmailServerOAuth2ClientSecret").Visible = isOAuth2Selected;
            group.FindControl("trOutgoingEmailServerOAuth2Test").Visible = isOAuth2Selected;
            group.FindControl("trOutgoingEmailServerOAuth2TestResults").Visible = isOAuth2Selected;

            group.FindControl("trEmailServerSmtpHost").Visible = isSmtpSelected;
            group.FindControl("trEmailServerPort").Visible = isSmtpSelected;
            // Port validation is enabled only for SMTP with a non-blank host. For example, SMTP
            // with an empty host keeps the port row visible but disables both validators, so the
            // page can pass validation without a port.
            bool isPortRelevant = (isSmtpSelected && !string.IsNullOrWhiteSpace(((TextBox)group.FindControl("textSmtpHost")).Text));
            ((RangeValidator)group.FindControl("RangeValidator1")).Enabled = isPortRelevant;
            ((RequiredFieldValidator)group.FindControl("rfvPortRequired")).Enabled = isPortRelevant;
            group.FindControl("trEmailServerUseSSL").Visible = isSmtpSelected;
            group.FindControl("trEmailServerUseTLS").Visible = isSmtpSelected;

            // The username row is shown for every server type, and the OAuth2 test below reads
            // textUsername for both providers.
            group.FindControl("trEmailServerUsername").Visible = true;
            group.FindControl("trEmailServerConfirmPassword").Visible = isSmtpSelected;
            group.FindControl("trEmailServerPassword").Visible = isSmtpSelected;
            group.FindControl("trEmailServerPasswordValidation").Visible = isSmtpSelected;
        }

        /// <summary>
        /// Despite its name, this tests both providers. A provider value other than Gmail or Azure
        /// matches no case and does nothing.
        /// </summary>
        protected void ibTestOAuthGmail_Click(object sender, ButtonEventArgs e)
        {
            var emailServerGroup = (ExplorerBarItem)barSettings.Groups.FromValue("groupEmailServerSettings").Items.FromValue("itemEmailServerSettings");
            var oAuth2Provider = GetOAuth2ProviderType(emailServerGroup);

            switch (oAuth2Provider)
            {
                case OAuth2ProviderType.Gmail:
                    var hOAuth2ClientSecret = (HiddenField)emailServerGroup.FindControl("hOutgoingEmailServerOAuth2ClientSecretVSId");
                    var clientId = ((TextBox)emailServerGroup.FindControl("textOutgoingEmailServerOAuth2ClientId")).Text;
                    var username = ((TextBox)emailServerGroup.FindControl("textUsername")).Text;
                    var ccOAuth2Id = Guid.NewGuid().ToString("N");
                    var redirectUrl = Http.GetFullUrlFromRelativeUrl(Request, "~/Admin/AdminSystemSettingsGmailOAuth2.aspx");
                    var clientSecret = ((TextBox)emailServerGroup.FindControl("textOutgoingEmailServerOAuth2ClientSecret")).Text;
                    // A blank secret box means the secret was not retyped. It is then recovered
                    // from ViewState under the key held in the hidden field, or from a new
                    // MailSettings when no key exists yet. A typed secret is stored in ViewState
                    // under a fresh GUID key kept in the hidden field, so later postbacks can
                    // reuse it.
                    if (clientSecret == "")
                        clientSecret = hOAuth2ClientSecret.Value == "" ? new MailSettings().OAuth2ClientSecret : (string)ViewState[hOAuth2ClientSecret.Value];
                    else
                    {
                        var restoreHash = Guid.NewGuid().ToString("N");
                        ViewState[restoreHash] = clientSecret;
                        hOAuth2ClientSecret.Value = restoreHash;
                    }

                    // The settings are kept in Session under a random ID. The same ID is appended
                    // as the state parameter of the authorization URL, so the page receiving the
                    // redirect can look them up.
                    Session["CCOAuth2_" + ccOAuth2Id] = new Dictionary<string, string> { { "clientId", clientId }, { "clientSecret", clientSecret }, { "userName", username }, { "redirectUrl", redirectUrl } };
                    // This callback is handed to AuthorizeWebApplication. When it is given an
                    // authorization URL, it adds the state parameter and registers a startup
                    // script that opens the authorization page on the client.
                    Action<string> launchAuthPagePopup = (authorizationUrl =>
                    {
                        authorizationUrl += "&state=" + ccOAuth2Id;
                        var script = BuildClientScript(authorizationUrl);
                        ClientScript.RegisterStartupScript(GetType(), "GmailOAuth2Popup", script, addScriptTags: true);
                    });

                    BusinessObjects.Google.Gmail.AuthorizeWebApplication(clientId, clientSecret, redirectUrl, launchAuthPagePopup);
                    return;

                case OAuth2ProviderType.Azure:
                    string azureDirectoryId = ((TextBox)emailServerGroup.FindControl("textOutgoingEmailServerOAuth2DirectoryId")).Text;
                    string azureApplicationId = ((TextBox)emailServerGroup.FindControl("textOutgoingEmailServerOAuth2ApplicationId")).Text;
                    string azureClientSecret = ((TextBox)emailServerGroup.FindControl("textOutgoingEmailServerOAuth2ClientSecret")).Text;
                    string azureUsername = ((TextBox)emailServerGroup.FindControl("textUsername")).Text;

                    var hOAuth2ClientSecretVsId = ((HiddenField)emailServerGroup.FindControl("hOutgoingEmailServerOAuth2ClientSecretVSId"));
                    // This follows the same secret fallback and ViewState caching as the Gmail
                    // branch, using the same hidden field.
                    if (string.IsNullOrEmpty(azureClientSecret))
                        azureClientSecret = hOAuth2ClientSecretVsId.Value == "" ? new MailSettings().OAuth2ClientSecret : (string)ViewState[hOAuth2ClientSecretVsId.Value];
                    else
                    {
                        var restoreHash = Guid.NewGuid().ToString("N");
                        ViewState[restoreHash] = azureClientSecret;
                        hOAuth2ClientSecretVsId.Value = restoreHash;
                    }

                    // This check runs after the secret fallback, so a secret recovered from
                    // ViewState or MailSettings counts as provided. Any other blank field reports
                    // an error to the client and stops.
                    if (string.IsNullOrEmpty(azureDirectoryId) || string.IsNullOrEmpty(azureApplicationId) || string.IsNullOrEmpty(azureClientSecret) || string.IsNullOrEmpty(azureUsername))
                    {
                        var azureTestError = "returnAzureOAuth2TestResult(false, 'All Azure OAuth2 fields are required for testing.');";
                        ClientScript.RegisterStartupScript(GetType(), "AzureOAuth2TestError", azureTestError, addScriptTags: true);
                        return;
                    }

                    int count = 0;

                    string message = "";
                    bool isSuccess;

                    try
                    {
                        // Task.Run executes the async Graph call on a pool thread, and Wait blocks
                        // this request until it ends. This guarantees count is set before the
                        // message is built, and any failure arrives wrapped in an
                        // AggregateException.
                        Task t = Task.Run(async () =>
                        {
                            var msg = new MicrosoftGraph(azureDirectoryId, azureApplicationId, azureClientSecret, azureUsername, LogHelper.Log);
                            count = await msg.GetTotalMessageCount();
                        });

                        t.Wait();

                        // N0 adds group separators and no decimals. For example, 12345 shows as
                        // 12,345 under an en-US culture.
                        message = $"Test succeeded!\nThere are {count:N0} messages in the mailbox.";
                        isSuccess = true;
                    }
                    catch (Exception ex)
                    {
                        string msg = ex.Message;

                        // Flatten merges nested AggregateExceptions. The loop then collects the
                        // message of the first inner exception and of each exception in its
                        // InnerException chain, joined by blank lines. For example, an outer
                        // failure and an inner failure produce outer, blank line, inner.
                        if (ex is AggregateException aggregateEx)
                        {
                            ex = aggregateEx.Flatten().InnerException;

                            var messages = new List<string>();
                            do
                            {
                                messages.Add(ex.Message.Trim());
                                ex = ex.InnerException;

                            } while (ex != null);

                            msg = string.Join("\n\n", messages);
                        }

                        message = msg;
                        isSuccess = false;
                    }

                    // Serializing the message produces a quoted, escaped JavaScript string
                    // literal, so quotes or newlines in exception text stay inside the argument.
                    // The bool is lowercased to match JavaScript true and false.
                    var serializer = new System.Web.Script.Serialization.JavaScriptSerializer();
                    var jsonMsg = serializer.Serialize(message);
                    var azureTestResult = $"returnAzureOAuth2TestResult({isSuccess.ToString().ToLower()}, {jsonMsg});";
                    ClientScript.RegisterStartupScript(GetType(), "AzureOAuth2TestResult", azureTestResult, addScriptTags: true);
                    break;
            }
        }

        /// <summary>
        /// Produces the client call that starts the Gmail authorization popup. The URL is placed
        /// inside single quotes as the only argument to beginGmailOAuth2Test.
        /// </summary>
        private static string BuildClientScript(string authorizationUrl)
        {
            return $"beginGmailOAuth2Test('{authorizationUrl}');";
        }
    }
}
