/*
 * Edits the email-capture settings of a capture job: the mail server connection (POP3 or IMAP with
 * host, port and encryption, or OAuth2 through Azure or Gmail), the check interval, and which
 * document type field each part of an email maps to, with optional advanced mappings per field.
 * The constructor binds the choice lists and builds a metadata list that ties each email field
 * type to its combo box and advanced button. It then fills the combo boxes from the parent form's
 * selected document type and follows that form's DocTypeChanged event.
 * SetControlsFromCaptureJobDetails copies a CaptureJob into the controls,
 * SetCaptureJobDetailsFromControls writes them back, and CheckContinue validates before the user
 * leaves the page. Advanced mappings live in the metadata entries, and Gmail tokens live in fields
 * that only a successful Gmail test or a loaded Gmail job fills. A Gmail job cannot be saved until
 * those tokens are present.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Google;
using Chilkat;
using LocalizedResources = Dravobex.ContentCentral.CatalogManager.ResourceFiles.LocalizedResources;

namespace Dravobex.ContentCentral.CatalogManager.UserControls.NewModifyCatalog
{
  public partial class ucCatalogCaptureJobEmail : ucCatalogCaptureJobBase
  {
    /// <summary>
    /// One entry per email field type, built once in the constructor; it holds the advanced
    /// mappings that are loaded into and saved from the job.
    /// </summary>
    private EmailFieldMetadataList _fieldMetadataList;
    /// <summary>
    /// The same combo boxes in the same order as the metadata list; used for the one-field-per-box
    /// check and for rebuilding the choice lists.
    /// </summary>
    private List<ComboBox> _fieldComboBoxes;
    /// <summary>
    /// Both are refreshed by SetFieldChoicesInComboBoxes from the parent form's selected document
    /// type; the field collection is also handed to the advanced mapping dialog.
    /// </summary>
    private Guid _docTypeId;
    private DocTypeFieldCollection _docTypeFields;

    /// <summary>
    /// Empty until a Gmail connection test succeeds or a Gmail job is loaded, and reset to empty on
    /// every provider change; saving a Gmail job is refused while both are empty.
    /// </summary>
    private string _oauth2GmailAccessToken = "";
    private string _oauth2GmailRefreshToken = "";

    /// <summary>
    ///This class contains metadata on each kind of field.
    /// </summary>
    private class EmailFieldMetadata
    {
      /// <summary>
      /// Ties one email field type to its combo box and optional advanced button.
      /// </summary>
      public CaptureJobEmailFieldType Type { get; private set; }
      public string IdFromType { get; private set; }
      public ComboBox FieldSelectionComboBox { get; private set; }
      public Button AdvancedMappingButton { get; private set; }
      /// <summary>
      /// True exactly when a button was supplied; UniqueId and ContentType are registered with
      /// null, so they never carry advanced mappings.
      /// </summary>
      public bool SupportsAdvancedMapping { get; private set; }
      /// <summary>
      /// Replaced wholesale by the advanced dialog's result or by mappings read from the job's XML.
      /// </summary>
      public CaptureJobAdvancedFieldMappings AdvancedMappings { get; set; }

      public bool HasAdvancedMappings
      {
        // An empty mapping list counts as no mappings, so such an entry is left out of the saved
        // XML and its combo box loses the advanced suffix.
        get { return SupportsAdvancedMapping && AdvancedMappings != null && AdvancedMappings.Mappings != null && AdvancedMappings.Mappings.Count > 0; }
      }

      public EmailFieldMetadata(
          CaptureJobEmailFieldType type,
          ComboBox fieldSelectionComboBox,
          Button advancedMappingButton)
      {
        Type = type;
        // The enum's integer value as a decimal string, which identifies the field type to the
        // advanced mapping dialog.
        IdFromType = ((int) type).ToString();
        FieldSelectionComboBox = fieldSelectionComboBox;
        AdvancedMappingButton = advancedMappingButton;
        SupportsAdvancedMapping = advancedMappingButton != null;
      }
    }

    private class EmailFieldMetadataList
    {
      public EmailFieldMetadata[] Metadata { get; private set; }

      public EmailFieldMetadataList(IEnumerable<EmailFieldMetadata> metadata)
      {
        // Copied into an array once; the set of fields cannot change after construction.
        Metadata = metadata.ToArray();
      }

      public EmailFieldMetadata GetByType(CaptureJobEmailFieldType type)
      {
        // These lookups return null when nothing matches; the handlers below use the result
        // directly, so every combo box and button wired to them must be registered in the
        // constructor's list.
        return Metadata.FirstOrDefault(x => x.Type == type);
      }

      public EmailFieldMetadata GetByComboBox(ComboBox comboBox)
      {
        return Metadata.FirstOrDefault(x => x.FieldSelectionComboBox == comboBox);
      }

      public EmailFieldMetadata GetByAdvancedMappingButton(Button button)
      {
        return Metadata.FirstOrDefault(x => x.AdvancedMappingButton == button);
      }
    }

    #region Constructor

    /// <summary>
    /// The order of steps matters: the designer controls must exist before any list is bound, and
    /// the field combo boxes must be filled before their selection handler is attached and run.
    /// </summary>
    public ucCatalogCaptureJobEmail(formCaptureJobDetails captureJobDetailsForm)
        : base(captureJobDetailsForm)
    {
      InitializeComponent();

      // Populate "Server Type" list
      uxServerType.DisplayMember = "Text";
      // DisplayMember and ValueMember are set before DataSource so that SelectedValue yields the
      // enum value rather than the ListItem.
      uxServerType.ValueMember = "Value";
      uxServerType.DataSource = new List<ListItem>()
                                  {
                                      new ListItem { Text = EmailServerType.POP3.ToLocalizedString(), Value = EmailServerType.POP3 },               
                                      new ListItem { Text = EmailServerType.IMAP.ToLocalizedString(), Value = EmailServerType.IMAP },               
                                      new ListItem { Text = EmailServerType.OAuth2.ToLocalizedString(), Value = EmailServerType.OAuth2 }
                                  };
      // Index 0 selects POP3; the server type handler then shows the legacy panel. Its call into
      // the encryption handler returns early while the encryption list is still unbound.
      uxServerType.SelectedIndex = 0;

      // Populate "Encryption" list
      uxServerEncryption.DisplayMember = "Text";
      uxServerEncryption.ValueMember = "Value";
      uxServerEncryption.DataSource = new List<ListItem>()
                                  {
                                      new ListItem { Text = EmailEncryptionType.None.ToLocalizedString(), Value = EmailEncryptionType.None },                                      
                                      new ListItem { Text = EmailEncryptionType.SslTls.ToLocalizedString(), Value = EmailEncryptionType.SslTls }
                                  };
      // With POP3 and no encryption selected, the encryption handler sets the port to 110.
      uxServerEncryption.SelectedIndex = 0;

      // Populate "Provider" list
      uxOAuth2Provider.DisplayMember = "Text";
      uxOAuth2Provider.ValueMember = "Value";
      // The provider handler casts the selected index, not the selected value, to
      // OAuth2ProviderType, so this list's order has to match the enum's numeric values.
      uxOAuth2Provider.DataSource = new List<ListItem>()
                                  {
                                      new ListItem { Text = OAuth2ProviderType.Azure.ToLocalizedString(), Value = OAuth2ProviderType.Azure },               
                                      new ListItem { Text = OAuth2ProviderType.Gmail.ToLocalizedString(), Value = OAuth2ProviderType.Gmail }
                                  };
      uxOAuth2Provider.SelectedIndex = 0;

      // Add metadata for each field
      _fieldMetadataList = new EmailFieldMetadataList(new[]
      {
        new EmailFieldMetadata(CaptureJobEmailFieldType.From, uxFrom, uxFromAdvancedButton),
        new EmailFieldMetadata(CaptureJobEmailFieldType.FromAddress, uxFromAddress, uxFromAddressAdvancedButton),
        new EmailFieldMetadata(CaptureJobEmailFieldType.FromName, uxFromName, uxFromNameAdvancedButton),
        new EmailFieldMetadata(CaptureJobEmailFieldType.To, uxTo, uxToAdvancedButton),
        new EmailFieldMetadata(CaptureJobEmailFieldType.ToAddress, uxToAddress, uxToAddressAdvancedButton),
        new EmailFieldMetadata(CaptureJobEmailFieldType.ToName, uxToName, uxToNameAdvancedButton),
        new EmailFieldMetadata(CaptureJobEmailFieldType.Cc, uxCc, uxCcAdvancedButton),
        new EmailFieldMetadata(CaptureJobEmailFieldType.CcAddress, uxCcAddress, uxCcAddressAdvancedButton),
        new EmailFieldMetadata(CaptureJobEmailFieldType.CcName, uxCcName, uxCcNameAdvancedButton),
        new EmailFieldMetadata(CaptureJobEmailFieldType.DateTime, uxDateTime, uxDateTimeAdvancedButton),
        new EmailFieldMetadata(CaptureJobEmailFieldType.Subject, uxSubject, uxSubjectAdvancedButton),
        new EmailFieldMetadata(CaptureJobEmailFieldType.Body, uxBody, uxBodyAdvancedButton),
        new EmailFieldMetadata(CaptureJobEmailFieldType.UniqueId, uxUniqueId, null),
        new EmailFieldMetadata(CaptureJobEmailFieldType.ContentType, uxContentType, null)
      });

      // Fourteen combo boxes, twelve of which have an advanced button.
      _fieldComboBoxes = _fieldMetadataList.Metadata.Select(x => x.FieldSelectionComboBox).ToList();

      // Runs before the selection handler is attached below, so rebuilding the lists here triggers
      // no mutual-exclusion resets. It reads the parent form's uxDocType, whose SelectedValue is
      // cast to Guid and so must already hold a document type.
      SetFieldChoicesInComboBoxes();

      // Populate uxBodyPreferredFormat.
      uxBodyPreferredFormat.DisplayMember = "Text";
      uxBodyPreferredFormat.ValueMember = "Value";
      // HTML is listed first and is therefore the default.
      uxBodyPreferredFormat.DataSource = new List<ListItem>()
      {
        new ListItem { Text = "HTML", Value = EmailBodyFormat.Html},
        new ListItem { Text = "Plain Text", Value = EmailBodyFormat.PlainText }
      };
      uxBodyPreferredFormat.SelectedIndex = 0;

      // Populate "Check Interval" list
      uxCheckInterval.DisplayMember = "Text";
      uxCheckInterval.ValueMember = "Value";
      // Passing null builds the standard list and selects the "default" entry whose value is 0.
      SetCheckIntervalChoices(null);

      // Whenever a field changes, along with that, check for mutual exclusivity of fields.
      _fieldComboBoxes.ForEach(cb => cb.SelectedIndexChanged += uxFieldCombo_SelectedIndexChanged);

      // Every box is at index 0 at this point, so this run mainly enables each advanced button,
      // which is allowed only while no direct field is chosen.
      _fieldComboBoxes.ForEach(cb =>
      {
        // For each combobox, call the event handler, which will do the following: 
        // (a) Update "Advanced Options" button state (disabled or enabled)
        // (b) Check mutual exclusivity of fields.
        uxFieldCombo_SelectedIndexChanged(cb, EventArgs.Empty);
      });

      // Check for changes in the Data Type.
      _captureJobDetailsForm.DocTypeChanged += captureJobDetailsForm_DocTypeChanged;
    }

    #endregion Constructor

    #region Event Handlers

    /// <summary>
    /// Switches panels by server type: POP3 and IMAP share the legacy panel, only POP3 shows the
    /// SPA option, and OAuth2 shows the provider panel. The encryption handler is then re-run so
    /// the port follows the new type, e.g. switching from POP3 to IMAP with SSL/TLS selected sets
    /// the port to 993.
    /// </summary>
    private void uxServerType_SelectedIndexChanged(object sender, EventArgs e)
    {
      switch ((EmailServerType)uxServerType.SelectedValue)
      {
        case EmailServerType.POP3:
          panelLegacyServerDetails.Visible = true;
          panelOAuth2ServerDetails.Visible = false;

          uxServerPop3UseSpa.Visible = true;
          break;
        case EmailServerType.IMAP:
          panelLegacyServerDetails.Visible = true;
          panelOAuth2ServerDetails.Visible = false;
          
          uxServerPop3UseSpa.Visible = false;
          break;
        case EmailServerType.OAuth2:
          panelLegacyServerDetails.Visible = false;
          panelOAuth2ServerDetails.Visible = true;
          break;
      }

      uxServerEncryption_SelectedIndexChanged(null, null);
    }

    private void uxServerEncryption_SelectedIndexChanged(object sender, EventArgs e)
    {
      // Returns early when the encryption list is not bound yet or nothing is selected, as happens
      // during construction.
      if (uxServerEncryption.SelectedValue == null) return;

      // Port defaults: no encryption gives POP3 110 and IMAP 143, SSL/TLS gives POP3 995 and IMAP
      // 993; OAuth2 leaves the port unchanged.
      EmailServerType serverType = (EmailServerType)uxServerType.SelectedValue;

      switch ((EmailEncryptionType)uxServerEncryption.SelectedValue)
      {
        case EmailEncryptionType.None:
          if (serverType == EmailServerType.POP3) uxServerPort.Value = 110;
          else if (serverType == EmailServerType.IMAP) uxServerPort.Value = 143;
          break;
        case EmailEncryptionType.SslTls:
          if (serverType == EmailServerType.POP3) uxServerPort.Value = 995;
          else if (serverType == EmailServerType.IMAP) uxServerPort.Value = 993;
          break;
      }
    }

    /// <summary>
    /// Makes sure a document field is chosen in at most one box: any other box holding the same
    /// item is reset to the blank entry at index 0, and that reset raises the same event for that
    /// box. The changed box's advanced button is enabled only while its own selection is blank, so
    /// a direct field and advanced mappings are not edited together.
    /// </summary>
    private void uxFieldCombo_SelectedIndexChanged(object sender, EventArgs e)
    {
      var changed = sender as ComboBox;

      _fieldComboBoxes.ForEach(cb =>
      {
        // Each box has its own list of ListItem instances, so the match below goes through
        // ListItem.Equals.
        if (cb == changed) return;

        // If another combo box already has the value that just was chosen, 
        // set the other combo box back to "None".
        if (cb.SelectedItem.Equals(changed.SelectedItem))
        {
          cb.SelectedIndex = 0;
        }
      });

      var fieldMetadata = _fieldMetadataList.GetByComboBox(changed);

      if (fieldMetadata.SupportsAdvancedMapping)
      {
        fieldMetadata.AdvancedMappingButton.Enabled = changed.SelectedIndex == 0;
      }
    }

    /// <summary>
    /// Takes a snapshot of each box's selection, rebuilds the choices for the new document type,
    /// and shows one warning at the first box whose selection changed. For example, if Subject was
    /// mapped to a field the new type lacks, Subject falls back to blank and the user sees the
    /// warning once, however many boxes were affected.
    /// </summary>
    private void captureJobDetailsForm_DocTypeChanged(object sender, formCaptureJobDetails.DocTypeChangedEventArgs e)
    {
      var originalValues = new List<ListItem>();
      _fieldComboBoxes.ForEach(cb => originalValues.Add(cb.SelectedItem as ListItem));

      // When the Data Type changes, automatically update the mappings so that fields 
      // with the same name get mapped automatically. If the mapping to a field goes away,
      // it will automatically get set to None.

      SetFieldChoicesInComboBoxes();

      var newValues = new List<ListItem>();
      _fieldComboBoxes.ForEach(cb => newValues.Add(cb.SelectedItem as ListItem));

      // Check to see if something changed in the mappings.
      for (int i = 0; i < originalValues.Count; i++)
      {
        if (!originalValues[i].Equals(newValues[i]))
        {
          // If something did change, warn the user immediately, to notify about any changes.
          // Once the user clicks on the first "Next" button, the state of the text box/combo boxes 
          // will be saved for future usage.

          string message = LocalizedResources.SR_ucCatalogCaptureJobEmail_captureJobDetailsFormDocTypeChanged_SettingsChanged;

          MessageBox.Show(this, message, LocalizedResources.SR_Warning, MessageBoxButtons.OK);

          return;
        }
      }
    }

    /// <summary>
    /// Builds a throwaway CaptureJob from the current controls so the connection helpers see
    /// unsaved edits. The validation result is ignored. For Gmail, that call returns before copying
    /// anything when no tokens are held, but the Gmail branch reads the text boxes directly.
    /// </summary>
    private void uxTestServerSettings_Click(object sender, EventArgs e)
    {
      CaptureJob cj = new CaptureJob();
      string validationMessage;

      SetCaptureJobDetailsFromControls(cj, false, out validationMessage);

      // A count of -1 is treated after the try block as a failed count.
      int count = 0;
      // Set only in the OAuth2 branches; it picks between the "unread" and "total" wording of the
      // success message.
      bool unreadMessagesOnly = false;

      try
      {
        switch ((EmailServerType) uxServerType.SelectedValue)
        {
          case EmailServerType.POP3:
            // The connection is checked first and then the login, and each failure shows its own
            // warning. The finally block ends the session on every path, including those early
            // returns.
            var pop = cj.CreateMailManPop3();

            try
            {
              if (!pop.VerifyPopConnection())
              {
                string message = LocalizedResources.SR_ucCatalogCaptureJobEmail_uxTestServerSettingsClick_CouldNotConnect;
                MessageBox.Show(this, message, LocalizedResources.SR_Warning, MessageBoxButtons.OK,
                    MessageBoxIcon.Warning);
                return;
              }

              if (!pop.VerifyPopLogin())
              {
                string message = LocalizedResources.SR_ucCatalogCaptureJobEmail_uxTestServerSettingsClick_LoginFailed;
                MessageBox.Show(this, message, LocalizedResources.SR_Warning, MessageBoxButtons.OK,
                    MessageBoxIcon.Warning);
                return;
              }

              count = pop.GetMailboxCount();
            }
            finally
            {
              pop.Pop3EndSession();
            }
            break;
          case EmailServerType.IMAP:

            // The placeholder instance gives the finally block a non-null object to disconnect if
            // CreateImap throws.
            var imap = new Chilkat.Imap();
            try
            {
              imap = cj.CreateImap();

              if (!imap.CheckConnection())
              {
                string message = LocalizedResources.SR_ucCatalogCaptureJobEmail_uxTestServerSettingsClick_CouldNotConnect;
                MessageBox.Show(this, message, LocalizedResources.SR_Warning, MessageBoxButtons.OK,
                    MessageBoxIcon.Warning);
                return;
              }

              // How many messages are unread? This isn't ideal, might not catch all
              // the unread messages based on the configuration.
              MessageSet msgSet = imap.Search("UNSEEN", true);
              // The count is the number of headers fetched for the messages the UNSEEN search
              // returned.
              count = imap.FetchHeaders(msgSet).MessageCount;
            }
            finally
            {
              imap.Disconnect();
            }
            break;
          case EmailServerType.OAuth2:
            var oAuth2ProviderType = (OAuth2ProviderType)uxOAuth2Provider.SelectedValue;
            switch (oAuth2ProviderType)
            {
              case OAuth2ProviderType.Azure:
                // When messages are kept after capture, only unread ones are counted; when they
                // are deleted, the total is reported.
                unreadMessagesOnly = !uxAzureDeleteEmailAfterCapture.Checked;

                // The async Graph calls run on a pool thread and the UI thread blocks on Wait.
                // This avoids awaiting on the UI synchronization context while it is blocked, and
                // any failure arrives wrapped in an AggregateException.
                var actionAzure = Task.Run(async () =>
                  {
                    var microsoftGraph = new MicrosoftGraph(uxAzureDirectoryId.Text, uxAzureApplicationId.Text, uxAzureClientSecret.Text, uxAzureUsername.Text, LogHelper.Log);

                    // How many messages are unread? (Just take this count as a starting point.)
                    count = unreadMessagesOnly
                                ? await microsoftGraph.GetUnreadMessageCount()
                                : await microsoftGraph.GetTotalMessageCount();
                  });

                actionAzure.Wait();

                break;
              case OAuth2ProviderType.Gmail:
                // This exception is caught below and its message is shown as an error dialog.
                if (uxGmailClientId.Text == "" || uxGmailClientSecret.Text == "" || uxGmailUsername.Text == "")
                {
                  throw new Exception("All fields are required.");
                }

                unreadMessagesOnly = !uxGmailDeleteEmailAfterCapture.Checked;

                var gmail = new Gmail(true, uxGmailClientId.Text, uxGmailClientSecret.Text, uxGmailUsername.Text, null, LogHelper.Log, null, "");

                // Counts unread or total messages by the same rule as the Azure branch.
                count = unreadMessagesOnly ? gmail.GetUnreadMessageCount() : gmail.GetTotalMessageCount();

                // Keep the tokens so that they are saved with the capture job
                _oauth2GmailAccessToken = gmail.AccessToken;
                // SetCaptureJobDetailsFromControls writes these tokens into the job's OAuth2
                // settings and refuses a Gmail save without them.
                _oauth2GmailRefreshToken = gmail.RefreshToken;

                break;
              default:
                // Reached only for an unrecognised provider value; the catch shows the exception's
                // default message.
                throw new NotSupportedException();
            }

            break;
        }
      }
      catch (Exception ex)
      {
        // Any failure, including the Gmail "All fields are required." check, is reported here
        // instead of propagating.
        var message = ex.Message;

        var aggex = ex as AggregateException;
        if (aggex != null)
        {
          // Flatten merges nested aggregates, and InnerException is the first of them. Its chain
          // of inner exceptions is then joined with blank lines: an exception A whose
          // InnerException is B shows A's message, an empty line, then B's.
          ex = aggex.Flatten().InnerException;
          var messages = new List<string>();

          do
          {
            messages.Add(ex.Message.Trim());
            ex = ex.InnerException;
          } while (ex != null);

          message = string.Join(Environment.NewLine + Environment.NewLine, messages);
        }

        MessageBox.Show(this, message, LocalizedResources.SR_Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
        return;
      }

      if (count == -1)
      {
        // CkMailMan.getMailboxCount returns -1 on error
        string message = LocalizedResources.SR_ucCatalogCaptureJobEmail_uxTestServerSettingsClick_MessageCountFailed;
        MessageBox.Show(this, message, LocalizedResources.SR_Warning, MessageBoxButtons.OK, MessageBoxIcon.Warning);
      }
      else
      {
        // N0 adds digit grouping for the current culture, e.g. 12345 shows as "12,345" in an en-US
        // culture.
        string postMessageDisplayMessage = unreadMessagesOnly ? LocalizedResources.SR_ucCatalogCaptureJobEmail_uxTestServerSettingsClick_UnreadMessagesInMailbox : LocalizedResources.SR_ucCatalogCaptureJobEmail_uxTestServerSettingsClick_MessagesInMailbox;

        string message = LocalizedResources.SR_ucCatalogCaptureJobEmail_uxTestServerSettingsClick_TestSucceeded +
                         Environment.NewLine;
        message += string.Format(postMessageDisplayMessage, count.ToString("N0"));
        MessageBox.Show(this, message, LocalizedResources.SR_Success, MessageBoxButtons.OK, MessageBoxIcon.Information);
      }
    }

    /// <summary>
    /// The two capture boxes exclude each other. Checking one unchecks the other, whose handler
    /// then does nothing because it is no longer checked. Unchecking a box does not check the
    /// other, so both can be off.
    /// </summary>
    private void uxCaptureEmailMessage_CheckedChanged(object sender, EventArgs e)
    {
      if (uxCaptureEmailMessage.Checked)
      {
        uxCaptureEmailMessageAndAttachments.Checked = false;
        // Checking either capture box switches the parent form's processing type to electronic.
        _captureJobDetailsForm.SetProcessingTypeToElectronic();
      }
    }

    private void uxCaptureEmailMessageAndAttachments_CheckedChanged(object sender, EventArgs e)
    {
      if (uxCaptureEmailMessageAndAttachments.Checked)
      {
        uxCaptureEmailMessage.Checked = false;
        _captureJobDetailsForm.SetProcessingTypeToElectronic();
      }
    }
    #endregion Event Handlers

    #region Public Methods

    /// <summary>
    /// Builds the interval list: a "default" entry with value 0, then every standard interval, and
    /// then the given value if it is not standard, so that a loaded job's interval can be shown and
    /// kept. For example, if the job holds 45 seconds and 45 is not standard, a "45 seconds" entry
    /// is appended and selected.
    /// </summary>
    private void SetCheckIntervalChoices(int? selectedSeconds)
    {
      var options = new List<ListItem>
      {
        new ListItem { Text = LocalizedResources.SR_ucCatalogCaptureJobEmail_CheckInterval_Default, Value = 0 }
      };

      // Populate "Check Interval" list
      options.AddRange(EmailCheckSchedule.StandardIntervalsInSeconds.Select(s => new ListItem { Text = FormatCheckInterval(s), Value = s }));

      if (selectedSeconds != null && !EmailCheckSchedule.StandardIntervalsInSeconds.Contains(selectedSeconds.Value))
      {
        options.Add(new ListItem { Text = FormatCheckInterval(selectedSeconds.Value), Value = selectedSeconds.Value });
      }

      uxCheckInterval.DataSource = options;
      // A null argument selects the default entry, whose value is 0.
      uxCheckInterval.SelectedValue = selectedSeconds ?? 0;
    }

    /// <summary>
    /// Picks the largest unit that divides evenly: 3600 uses the one-hour text, 7200 uses the hours
    /// format with 2, 5400 is not whole hours and gives 90 minutes, and 90 gives 90 seconds.
    /// </summary>
    private static string FormatCheckInterval(int seconds)
    {
      if (seconds >= 3600 && seconds % 3600 == 0)
      {
        if (seconds == 3600)
          return LocalizedResources.SR_ucCatalogCaptureJobEmail_CheckInterval_OneHour;

        return string.Format(LocalizedResources.SR_ucCatalogCaptureJobEmail_CheckInterval_Hours, seconds / 3600);
      }

      if (seconds >= 60 && seconds % 60 == 0)
      {
        if (seconds == 60)
          return LocalizedResources.SR_ucCatalogCaptureJobEmail_CheckInterval_OneMinute;

        return string.Format(LocalizedResources.SR_ucCatalogCaptureJobEmail_CheckInterval_Minutes, seconds / 60);
      }

      return string.Format(LocalizedResources.SR_ucCatalogCaptureJobEmail_CheckInterval_Seconds, seconds);
    }

    /// <summary>
    /// Set controls on form to display settings for specified capture job.
    /// </summary>
    /// <param name="cj"></param>
    public override void SetControlsFromCaptureJobDetails(CaptureJob cj)
    {
      // Setting the server type first lets its handler choose the visible panel before the
      // remaining values are filled in.
      uxServerType.SelectedValue = cj.EmailServerTypeEnum;
      uxServerHostname.Text = cj.EmailServerHostName;
      uxServerUsername.Text = cj.EmailServerUsername;
      uxServerPassword.Text = cj.EmailServerPassword;
      uxServerPort.Value = cj.EmailServerPort.Value;
      uxServerEncryption.SelectedValue = cj.EmailServerEncryptionEnum;
      uxServerPop3UseSpa.Checked = cj.EmailServerPop3UseSpa.Value;
      // The normalized value is passed so that a non-standard interval gets its own entry.
      SetCheckIntervalChoices(EmailCheckSchedule.Normalize(cj.EmailCheckIntervalSeconds));

      var oAuth2Settings = CaptureJobOAuth2Settings.FromXml(cj.OAuth2Settings);
      // Changing the provider raises its handler, which clears the Gmail tokens, so the tokens are
      // restored only after this line.
      uxOAuth2Provider.SelectedValue = oAuth2Settings.ProviderEnum;

      switch (oAuth2Settings.ProviderEnum)
      {
        case OAuth2ProviderType.Azure:
          {
            uxAzureApplicationId.Text = oAuth2Settings.ApplicationId;
            uxAzureDirectoryId.Text = oAuth2Settings.DirectoryId;
            uxAzureClientSecret.Text = oAuth2Settings.ClientSecret;
            uxAzureUsername.Text = oAuth2Settings.UserName;
            uxAzureDeleteEmailAfterCapture.Checked = oAuth2Settings.DeleteEmailAfterCapture;
          }
          break;
        case OAuth2ProviderType.Gmail:
          {
            // The Gmail client id is stored in the DirectoryId slot, matching how
            // SetCaptureJobDetailsFromControls writes it.
            uxGmailClientId.Text = oAuth2Settings.DirectoryId;
            uxGmailClientSecret.Text = oAuth2Settings.ClientSecret;
            uxGmailUsername.Text = oAuth2Settings.UserName;
            uxGmailDeleteEmailAfterCapture.Checked = oAuth2Settings.DeleteEmailAfterCapture;

            // Keep the saved tokens so that they are written back on save
            _oauth2GmailAccessToken = oAuth2Settings.AccessToken;
            _oauth2GmailRefreshToken = oAuth2Settings.RefreshToken;
          }
          break;
      }

      // Set each combobox, one-by-one.

      SetFieldComboValue(uxFrom, cj.EmailFromDocTypeFieldId);
      SetFieldComboValue(uxFromAddress, cj.EmailFromAddressDocTypeFieldId);
      SetFieldComboValue(uxFromName, cj.EmailFromNameDocTypeFieldId);
      SetFieldComboValue(uxTo, cj.EmailToDocTypeFieldId);
      SetFieldComboValue(uxToAddress, cj.EmailToAddressDocTypeFieldId);
      SetFieldComboValue(uxToName, cj.EmailToNameDocTypeFieldId);
      SetFieldComboValue(uxCc, cj.EmailCcDocTypeFieldId);
      SetFieldComboValue(uxCcAddress, cj.EmailCcAddressDocTypeFieldId);
      SetFieldComboValue(uxCcName, cj.EmailCcNameDocTypeFieldId);
      SetFieldComboValue(uxDateTime, cj.EmailDateTimeDocTypeFieldId);
      SetFieldComboValue(uxSubject, cj.EmailSubjectDocTypeFieldId);
      SetFieldComboValue(uxBody, cj.EmailBodyDocTypeFieldId);
      SetFieldComboValue(uxUniqueId, cj.EmailUniqueIdDocTypeFieldId);
      SetFieldComboValue(uxContentType, cj.EmailContentTypeDocTypeFieldId);

      // Load all the advanced mapping settings.
      var settings = CaptureJobAllAdvancedFieldMappings.FromXml(cj.EmailAdvancedFieldMapping);
      foreach (var mapping in settings.Mappings)
      {
        CaptureJobEmailFieldType type;

        if (Enum.TryParse(mapping.TypeId, out type))
        {
          var metadata = _fieldMetadataList.GetByType(type);

          if (metadata != null)
          {
            metadata.AdvancedMappings = mapping;

            UpdateFieldComboBoxFirstItemTextSuffix(metadata);
          }
        }
      }

      // Set the message format.
      uxBodyPreferredFormat.SelectedValue = cj.EmailBodyPreferredFormatEnum;

      // Set the "Capture email messages" checkbox, if enabled.
      uxCaptureEmailMessage.Checked = cj.EmailCaptureMessage.Value;
      // Setting these raises the capture handlers, so if the job has both flags set, checking the
      // second one unchecks the first, and a checked box switches the parent form's processing
      // type to electronic.
      uxCaptureEmailMessageAndAttachments.Checked = cj.EmailCaptureMessageAndAttachments.Value;
    }

    /// <summary>
    /// Configure specified capture job based on settings from controls on form.
    /// </summary>
    /// <param name="cj"></param>
    /// <param name="validate"></param>
    /// <returns></returns>
    public override bool SetCaptureJobDetailsFromControls(CaptureJob cj, bool validate, out string validationMessage)
    {
      // The OAuth2 settings XML is rebuilt only for the OAuth2 server type; otherwise the job's
      // existing OAuth2 settings are left as they were.
      if ((EmailServerType)uxServerType.SelectedValue == EmailServerType.OAuth2)
      {
        var oAuth2Settings = new CaptureJobOAuth2Settings
        {
          Provider = (int)uxOAuth2Provider.SelectedValue
        };

        switch ((OAuth2ProviderType)uxOAuth2Provider.SelectedValue)
        {
          case OAuth2ProviderType.Azure:
            {
              oAuth2Settings.ApplicationId = uxAzureApplicationId.Text;
              oAuth2Settings.DirectoryId = uxAzureDirectoryId.Text;
              oAuth2Settings.ClientSecret = uxAzureClientSecret.Text;
              oAuth2Settings.UserName = uxAzureUsername.Text;
              oAuth2Settings.DeleteEmailAfterCapture = uxAzureDeleteEmailAfterCapture.Checked;
            }
            break;
          case OAuth2ProviderType.Gmail:
            {
              // Without tokens from a test or a loaded job, the method returns false before
              // writing any property to the job.
              if (_oauth2GmailAccessToken == "" && _oauth2GmailRefreshToken == "")
              {
                validationMessage = "A successful connection test must be performed.";

                return false;
              }

              // The client id goes into DirectoryId, which is where
              // SetControlsFromCaptureJobDetails reads it from.
              oAuth2Settings.DirectoryId = uxGmailClientId.Text;
              oAuth2Settings.ClientSecret = uxGmailClientSecret.Text;
              oAuth2Settings.UserName = uxGmailUsername.Text;
              oAuth2Settings.DeleteEmailAfterCapture = uxGmailDeleteEmailAfterCapture.Checked;

              oAuth2Settings.AccessToken = _oauth2GmailAccessToken;
              oAuth2Settings.RefreshToken = _oauth2GmailRefreshToken;
            }
            break;
        }

        cj.OAuth2Settings = oAuth2Settings.ToXml();
      }

      // Save the email server credentials
      cj.EmailServerTypeEnum = (EmailServerType)uxServerType.SelectedValue;
      cj.EmailServerHostName = uxServerHostname.Text;
      cj.EmailServerUsername = uxServerUsername.Text;
      cj.EmailServerPassword = uxServerPassword.Text;
      cj.EmailServerPort = (int)uxServerPort.Value;
      cj.EmailServerEncryptionEnum = (EmailEncryptionType)uxServerEncryption.SelectedValue;
      cj.EmailServerPop3UseSpa = uxServerPop3UseSpa.Checked;

      // The default entry stores 0; other values pass through EmailCheckSchedule.Normalize.
      cj.EmailCheckIntervalSeconds = EmailCheckSchedule.Normalize((int)uxCheckInterval.SelectedValue);

      // save each combobox, one-by-one
      cj.EmailFromDocTypeFieldId = GetFieldComboValue(uxFrom);
      cj.EmailFromAddressDocTypeFieldId = GetFieldComboValue(uxFromAddress);
      cj.EmailFromNameDocTypeFieldId = GetFieldComboValue(uxFromName);
      cj.EmailToDocTypeFieldId = GetFieldComboValue(uxTo);
      cj.EmailToAddressDocTypeFieldId = GetFieldComboValue(uxToAddress);
      cj.EmailToNameDocTypeFieldId = GetFieldComboValue(uxToName);
      cj.EmailCcDocTypeFieldId = GetFieldComboValue(uxCc);
      cj.EmailCcAddressDocTypeFieldId = GetFieldComboValue(uxCcAddress);
      cj.EmailCcNameDocTypeFieldId = GetFieldComboValue(uxCcName);
      cj.EmailDateTimeDocTypeFieldId = GetFieldComboValue(uxDateTime);
      cj.EmailSubjectDocTypeFieldId = GetFieldComboValue(uxSubject);
      cj.EmailBodyDocTypeFieldId = GetFieldComboValue(uxBody);
      cj.EmailUniqueIdDocTypeFieldId = GetFieldComboValue(uxUniqueId);
      cj.EmailContentTypeDocTypeFieldId = GetFieldComboValue(uxContentType);

      // Clear out mappings that are obsolete and don't have corresponding combo boxes
      foreach (var cb in _fieldComboBoxes)
      {
        if (cb.SelectedIndex > 0)
        {
          var fieldMetadata = _fieldMetadataList.GetByComboBox(cb);

          if (fieldMetadata.HasAdvancedMappings)
          {
            fieldMetadata.AdvancedMappings.Mappings.Clear();
          }
        }
      }

      // Only fields with at least one advanced mapping are written to the XML.
      var advancedMappingSettings = new CaptureJobAllAdvancedFieldMappings
      {
        Mappings = _fieldMetadataList.Metadata.Where(x => x.HasAdvancedMappings).Select(x => x.AdvancedMappings).ToList()
      };

      cj.EmailAdvancedFieldMapping = advancedMappingSettings.ToXml();

      cj.EmailBodyPreferredFormatEnum = (EmailBodyFormat) uxBodyPreferredFormat.SelectedValue;
      cj.EmailCaptureMessage = uxCaptureEmailMessage.Checked;
      cj.EmailCaptureMessageAndAttachments = uxCaptureEmailMessageAndAttachments.Checked;

      validationMessage = "";
      return true;
    }

    /// <summary>
    /// Perform pre-navigation checks to make sure that it's OK for user to leave this page.
    /// If not, user will be notified, and form will cancel navigation.
    /// </summary>
    /// <returns></returns>
    public override bool CheckContinue()
    {
      // The checks depend on server type. POP3 needs a host and user and a confirmation that
      // messages will be deleted. For OAuth2 with Azure, the directory id, application id and
      // client secret must be filled in, and deletion must be confirmed if it is turned on. IMAP
      // and Gmail pass without checks here.
      string message = null;

      var serverType = (EmailServerType)uxServerType.SelectedValue;

      switch (serverType)
      {
        case EmailServerType.POP3:

          if (string.IsNullOrEmpty(uxServerHostname.Text))
          {
            message = LocalizedResources.SR_ucCatalogCaptureJobEmail_CheckContinue_HostBlank;
            MessageBox.Show(this, message, LocalizedResources.SR_Warning, MessageBoxButtons.OK,
                MessageBoxIcon.Warning);
            uxServerHostname.Focus();
            uxServerHostname.Select();
            return false;
          }

          if (string.IsNullOrEmpty(uxServerUsername.Text))
          {
            message = LocalizedResources.SR_ucCatalogCaptureJobEmail_CheckContinue_UserBlank;
            MessageBox.Show(this, message, LocalizedResources.SR_Warning, MessageBoxButtons.OK,
                MessageBoxIcon.Warning);
            uxServerUsername.Focus();
            uxServerUsername.Select();
            return false;
          }

          message = string.Format(LocalizedResources.SR_ucCatalogCaptureJobEmail_CheckContinue_Server,
                  uxServerHostname.Text) + Environment.NewLine;
          message += string.Format(LocalizedResources.SR_ucCatalogCaptureJobEmail_CheckContinue_Username,
                  uxServerUsername.Text) + Environment.NewLine + Environment.NewLine;
          message += LocalizedResources.SR_ucCatalogCaptureJobEmail_CheckContinue_Deleted;

          // Verify that they are ok with messages being deleted
          if (MessageBox.Show(this, message, LocalizedResources.SR_Warning, MessageBoxButtons.YesNo,
              MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2) != DialogResult.Yes)
          {
            return false;
          }
          break;
        case EmailServerType.OAuth2:
          // Always set together with message, so it is non-null whenever the check below shows a
          // warning.
          Control focusControl = null;

          switch ((OAuth2ProviderType)uxOAuth2Provider.SelectedValue)
          {
            case OAuth2ProviderType.Azure:
              {
                // Only the first blank field is reported; the Azure username is not checked here.
                if (string.IsNullOrEmpty(uxAzureDirectoryId.Text))
                {
                  message = LocalizedResources.SR_ucCatalogCaptureJobEmail_CheckContinue_OAuth2_Azure_DirectoryIdBlank;
                  focusControl = uxAzureDirectoryId;
                }
                else if (string.IsNullOrEmpty(uxAzureApplicationId.Text))
                {
                  message = LocalizedResources.SR_ucCatalogCaptureJobEmail_CheckContinue_OAuth2_Azure_AppIdBlank;
                  focusControl = uxAzureApplicationId;
                }
                else if (string.IsNullOrEmpty(uxAzureClientSecret.Text))
                {
                  message = LocalizedResources.SR_ucCatalogCaptureJobEmail_CheckContinue_OAuth2_Azure_ClientSecretBlank;
                  focusControl = uxAzureClientSecret;
                }
                else if (uxAzureDeleteEmailAfterCapture.Checked)
                {
                  // Verify that they are ok with messages being deleted
                  string confirmMessage = string.Format(LocalizedResources.SR_ucCatalogCaptureJobEmail_CheckContinue_Username, uxAzureUsername.Text) +
                            Environment.NewLine + Environment.NewLine;
                  confirmMessage += LocalizedResources.SR_ucCatalogCaptureJobEmail_CheckContinue_Deleted;

                  // The confirmation uses its own string, so a declined confirmation returns
                  // directly instead of through the message check below.
                  if (MessageBox.Show(this, confirmMessage, LocalizedResources.SR_Warning, MessageBoxButtons.YesNo,
                      MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2) != DialogResult.Yes)
                  {
                    uxAzureDeleteEmailAfterCapture.Focus();
                    uxAzureDeleteEmailAfterCapture.Select();
                    return false;
                  }
                }
              }
              break;
          }

          if (message != null)
          {
            MessageBox.Show(this, message, LocalizedResources.SR_Warning, MessageBoxButtons.OK, MessageBoxIcon.Warning);

            focusControl.Focus();
            focusControl.Select();

            return false;
          }

          break;
      }

      // Only the message-only box switches the processing type here, not the
      // message-and-attachments box.
      if (uxCaptureEmailMessage.Checked)
      {
        _captureJobDetailsForm.SetProcessingTypeToElectronic();
      }

      return true;
    }
    #endregion Public Methods

    #region Private Methods

    /// <summary>
    /// Rebuilds every field combo box from the search fields, excluding line items, of the parent
    /// form's selected document type. The cast requires that a document type is selected. Each box
    /// gets a blank entry, with Guid.Empty meaning no field, followed by one entry per field. The
    /// previous selection is kept when the new list contains an equal item; otherwise the box falls
    /// back to blank.
    /// </summary>
    private void SetFieldChoicesInComboBoxes()
    {
      // These are all the data fields
      _docTypeId = (Guid)_captureJobDetailsForm.uxDocType.SelectedValue;
      _docTypeFields = new DocTypeFieldCollection();
      _docTypeFields.LoadByDocTypeIdAndFieldType(_docTypeId, DocTypeFieldType.Search,
          DocTypeFieldLineItemType.NonLineItem);

      // Set the choices. These will be "None" followed by the list of fields.
      _fieldComboBoxes.ForEach(cb =>
      {
        // Try to find the previously selected item.
        var previousSelectedItem = cb.SelectedItem ?? null;

        // Just generate a huge list every time, and this will take care of the problem of different
        // combo boxes having its metadata list modified.
        var availableChoices = new List<ListItem>();

        // The new blank item is created without a TextSuffix, so any advanced suffix on a box's
        // first item is not carried across a rebuild.
        availableChoices.Add(new ListItem { Text = "", Value = Guid.Empty });

        // Add the real fields
        foreach (DocTypeField field in _docTypeFields)
        {
          availableChoices.Add(new ListItem { Text = field.Name, Value = field.Id.Value });
        }

        // Each box gets its own BindingList, so the suffix on one box's first item does not affect
        // the others, and the advanced click handler can call ResetBindings on it.
        var bsFieldMetadataList = new BindingList<ListItem>(availableChoices);

        cb.DisplayMember = "Text";
        cb.ValueMember = "Value";
        cb.DataSource = bsFieldMetadataList;

        if (previousSelectedItem != null && cb.Items.Contains(previousSelectedItem))
        {
          cb.SelectedItem = previousSelectedItem;
        }
        else
        {
          cb.SelectedIndex = 0;
        }
      });
    }

    /// <summary>
    /// Fetch value of specified combo box. Value returned will be null
    /// if combo box is bound to a list of ListItem objects and currently
    /// selected value is 'empty guid'.
    /// </summary>
    /// <param name="cb"></param>
    /// <returns></returns>
    private Guid? GetFieldComboValue(ComboBox cb)
    {
      // The cast assumes the box always has a selection, which SetFieldChoicesInComboBoxes ensures
      // by selecting index 0 when nothing else matches.
      Guid selectedId = (Guid)((ListItem)cb.SelectedItem).Value;
      if (selectedId == Guid.Empty)
      {
        return null;
      }

      return selectedId;
    }

    /// <summary>
    /// Set value of specified combo box. Combo box will be set to
    /// first item (should be 'blank' if value parameter is null,
    /// or combobox is bound to a list of ListItem objects.
    /// </summary>
    /// <param name="cb"></param>
    /// <param name="value"></param>
    /// <returns></returns>
    private bool SetFieldComboValue(ComboBox cb, Guid? value)
    {
      // Returns true only when the id is among the current choices. An id absent from the list,
      // such as a field of another document type, leaves SelectedItem null, so the box falls back
      // to blank and false is returned.
      if (value != null && value != Guid.Empty)
      {
        cb.SelectedValue = value;
        if (cb.SelectedItem != null)
        {
          return true;
        }
      }
      cb.SelectedIndex = 0;
      return false;
    }
    #endregion

    /// <summary>
    /// Opens the advanced mapping dialog for the clicked button's field, prefilled only when
    /// mappings already exist. Cancelling changes nothing. On OK, the dialog's mappings replace the
    /// old ones; an empty result counts as none and removes the suffix.
    /// </summary>
    private void uxFieldMappingAdvancedButton_Click(object sender, EventArgs e)
    {
      var fieldMetadata = _fieldMetadataList.GetByAdvancedMappingButton((Button)sender);
      var cb = fieldMetadata.FieldSelectionComboBox;

      var advancedForm = new formCatalogCaptureJobEmailAdvancedFieldMappingMain(fieldMetadata.IdFromType, _docTypeFields);

      if (fieldMetadata.HasAdvancedMappings)
      {
        advancedForm.SetFieldMappings(fieldMetadata.AdvancedMappings);
      }

      if (advancedForm.ShowDialog(this) != DialogResult.OK)
      {
        return;
      }

      // Update the mapping list.
      fieldMetadata.AdvancedMappings = advancedForm.FieldMappings;
      // ResetBindings makes the combo box redraw its first item with the updated suffix text.
      UpdateFieldComboBoxFirstItemTextSuffix(fieldMetadata);
      ((BindingList<ListItem>)cb.DataSource).ResetBindings();
    }

    /// <summary>
    /// The suffix is the localized "advanced" marker when the field has mappings, and null
    /// otherwise.
    /// </summary>
    private static void UpdateFieldComboBoxFirstItemTextSuffix(EmailFieldMetadata fieldMetadata)
    {
      var cb = fieldMetadata.FieldSelectionComboBox;
      var suffix = fieldMetadata.HasAdvancedMappings
                       ? LocalizedResources.SR_ucCatalogCaptureJobEmail_AdvancedInParens
                       : null;

      ((ListItem)cb.Items[0]).TextSuffix = suffix;
    }

    private void uxOAuth2Provider_SelectedIndexChanged(object sender, EventArgs e)
    {
      // Any provider change discards the Gmail tokens, so a new connection test is needed before a
      // Gmail job can be saved.
      _oauth2GmailAccessToken = "";
      _oauth2GmailRefreshToken = "";

      switch ((OAuth2ProviderType)uxOAuth2Provider.SelectedIndex)
      {
        case OAuth2ProviderType.Azure:
          panelOAuth2AzureServerDetails.Visible = true;
          panelOAuth2GmailServerDetails.Visible = false;
          break;
        case OAuth2ProviderType.Gmail:
          panelOAuth2AzureServerDetails.Visible = false;
          panelOAuth2GmailServerDetails.Visible = true;
          break;
      }
    }
  }
}
