/*
 * Builds the form in code: a URL box and two buttons. For an edit, the button reads the service
 * address from the file at Program.ServiceUrlFilePath and calls it with a fresh client. Failures
 * in reading the file or in either call appear in a message box instead of leaving the click
 * handler.
 */
using System;
using System.IO;
using System.ServiceModel;
using System.Windows.Forms;
using Dravobex.ContentCentral.OfficeIntegration.CDService;

namespace Dravobex.ContentCentral.ContentDirector.UI.Forms
{
    /// <summary>
    /// The test menu of debug builds: runs an edit through the program's own SOAP service as a caller would
    /// (nonce, then EditDocument for a document and user picked in IdPrompt), or closes the program.
    /// </summary>
    public class TestOperations : BaseForm
    {
        private TextBox uxServerBaseUrl;
        private Button uxEditDocument;
        private Button uxCloseApp;

        public TestOperations()
        {
            Text = "Test Operations - Content Director";
            var panel = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, Padding = new Padding(10) };
            panel.Controls.Add(new Label { Text = "Content Central base URL:", AutoSize = true });
            uxServerBaseUrl = new TextBox { Width = 360 };
            uxEditDocument = new Button { Text = "Edit Document...", AutoSize = true };
            uxEditDocument.Click += uxEditDocument_Click;
            uxCloseApp = new Button { Text = "Close Application", AutoSize = true };
            // CloseApp is set before Close, so it is already true when the form's owner sees it
            // close.
            uxCloseApp.Click += (sender, e) => { CloseApp = true; Close(); };
            panel.Controls.Add(uxServerBaseUrl);
            panel.Controls.Add(uxEditDocument);
            panel.Controls.Add(uxCloseApp);
            Controls.Add(panel);
            ClientSize = new System.Drawing.Size(400, 160);
        }

        /// <summary>
        /// True when the user asked to close the program.
        /// </summary>
        public bool CloseApp { get; private set; }

        private void uxEditDocument_Click(object sender, EventArgs e)
        {
            Guid documentId, userId;
            // The || short-circuits: cancelling or mistyping the document id skips the user prompt
            // entirely.
            if (!PromptId(IdType.Document, out documentId) || !PromptId(IdType.User, out userId))
                return;

            try
            {
                string url = File.ReadAllText(Program.ServiceUrlFilePath).Trim();
                // An https address gets transport security and any other address none. The prefix
                // test ignores case, so HTTPS counts too.
                var binding = new BasicHttpBinding(url.StartsWith("https", StringComparison.OrdinalIgnoreCase) ?
                    BasicHttpSecurityMode.Transport : BasicHttpSecurityMode.None);
                var client = new CCContentDirectorServiceClient(binding, new EndpointAddress(url));
                string nonce = client.GetContentDirectorAuthenticationNonce();
                // The nonce just fetched goes straight into the edit request, and the typed base
                // URL is trimmed before it is sent.
                client.EditDocument(nonce, null, documentId, new CCServerInfo { BaseUrl = uxServerBaseUrl.Text.Trim() }, userId);
                client.Close();
            }
            catch (Exception error)
            {
                MessageBox.Show(this, error.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private bool PromptId(IdType type, out Guid id)
        {
            // The out value needs this assignment because a cancelled dialog returns before
            // TryParse runs. In that case id stays Guid.Empty, and a non-Guid entry also leaves it
            // empty and returns false.
            id = Guid.Empty;
            using (var prompt = new IdPrompt(type))
            {
                return prompt.ShowDialog(this) == DialogResult.OK && Guid.TryParse(prompt.Id.Trim(), out id);
            }
        }
    }
}
