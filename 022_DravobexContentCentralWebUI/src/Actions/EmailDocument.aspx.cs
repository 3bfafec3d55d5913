/*
 * Sends one or more stored documents as email or fax attachments. OnLoad runs on every request,
 * postbacks included. It resolves the requested entries, refreshes their document types from the
 * database, and builds two id sets: documents the user may see under the limiting-field policy,
 * and the subset the user may download. On first display it also fills the template list, the
 * sender label, the attachment list, the zip name and any forced zip settings.
 * listTemplates_OnSelectedIndexChanged and btnSend_Click read the fields OnLoad sets, so they
 * depend on it having run earlier in the same request. btnSend_Click validates recipients and zip
 * passwords, attaches each permitted file directly or inside a zip built in memory, logs every
 * attached document, hands the message to an asynchronous sender, records recipients in the
 * address book and closes the window.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Text.RegularExpressions;
using System.IO;

using Dravobex.ContentCentral.BusinessObjects;
using Chilkat;

namespace Dravobex.ContentCentral.WebUI.Actions
{
   /// <summary>
   /// All page state is rebuilt in OnLoad on each request; the fields below carry it to the event
   /// handlers that run afterwards in the same request.
   /// </summary>
   public class EmailDocument : ActionsBasePage
   {
      /// <summary>
      /// Loaded at the start of OnLoad; its Id is read with .Value throughout, so every later step
      /// assumes the user has an id.
      /// </summary>
      private User currentUser;
      /// <summary>
      /// True when the query string yields more than one entry, counted before duplicates are
      /// removed, so two entries for one document still take the multi-document branches.
      /// </summary>
      private bool isMulti = false;
      /// <summary>
      /// Set from the query string type=Fax or from the hidden routeType field. First display
      /// writes "fax" into that field, which keeps fax mode on postbacks.
      /// </summary>
      private bool isFax = false;
      /// <summary>
      /// Ids of documents that pass the limiting-field access policy; a document outside this set
      /// is never listed, attached or logged.
      /// </summary>
      private HashSet<Guid> limitingFieldAllowedDocumentIds = new HashSet<Guid>();
      /// <summary>
      /// Subset of the limiting-field set whose unified permissions allow download. OnLoad stops
      /// early when no loaded document is in it, and the template handler picks its expansion
      /// document from it.
      /// </summary>
      private HashSet<Guid> downloadAllowedDocumentIds = new HashSet<Guid>();
      /// <summary>
      /// Only assigned when exactly one entry was requested; the single-document branches read it.
      /// </summary>
      private DocIdDocInfo docInfoSingle;
      /// <summary>
      /// Null until OnLoad loads it. After the type refresh every element is a DocIdDocInfo, which
      /// the foreach loops that cast each element depend on.
      /// </summary>
      private List<DocInfo> docInfoList = null;

      /// <summary>
      /// Public and embedded in the address-book script's query string; it is either "Email" or
      /// "Fax".
      /// </summary>
      public string RecipientType = "Email";
      /// <summary>
      /// Session key under which first display stores the computed zip name so postbacks can
      /// restore it.
      /// </summary>
      private const string sessionZipName = "sessionZipName";

      protected HtmlGenericControl body;
      protected HtmlForm form1;
      protected HtmlTableCell pageTitle;
      protected Localize Localize1;
      protected Infragistics.WebUI.WebDataInput.WebImageButton igwibEmailHelp;
      protected Infragistics.WebUI.WebDataInput.WebImageButton btnSend;
      protected Infragistics.WebUI.WebDataInput.WebImageButton btnClose;
      protected DropDownList listTemplates;
      protected HtmlTableRow trError;
      protected Label labelError;
      protected Label label12;
      protected Label labelFrom;
      protected HtmlTableRow trInstructions;
      protected Label labelInstructions;
      protected HtmlTableRow rowFaxTo;
      protected Label label1;
      protected Infragistics.WebUI.WebDataInput.WebImageButton igwibFaxNumbers;
      protected TextBox textFaxTo;
      protected Label labelFaxNumber;
      protected Infragistics.WebUI.WebDataInput.WebImageButton igwibTo;
      protected TextBox textTo;
      protected HtmlTableRow rowFaxCompany;
      protected Label label2;
      protected TextBox textFaxCompany;
      protected HtmlTableRow rowCC;
      protected Infragistics.WebUI.WebDataInput.WebImageButton igwibCc;
      protected TextBox textCC;
      protected Label label4;
      protected TextBox textSubject;
      protected Label label5;
      protected Label labelAttachments;
      protected HtmlTableRow rowCheckZip;
      protected HtmlInputHidden zipPasswordProtectForced;
      protected CheckBox checkZip;
      protected CheckBox checkZipPasswordProtect;
      protected HtmlTableRow rowZip;
      protected Label label7;
      protected TextBox textZipName;
      protected HtmlTableRow rowZipPassword;
      protected Label labelZipPassword;
      protected TextBox textZipPassword;
      protected Label labelZipPasswordConfirm;
      protected TextBox textZipPasswordConfirm;
      protected Label label6;
      protected TextBox textMessage;
      protected HiddenField routeType;

      /// <summary>
      /// Runs before any postback event handler, so the permission sets and document lists are
      /// recomputed before listTemplates or btnSend read them.
      /// </summary>
      protected override void OnLoad(EventArgs e)
      {
         base.OnLoad(e);

         currentUser = myUtil.GetCurrentUser(this);
         // Applies the user's theme to the body; the returned theme id selects the stylesheet
         // linked into the header.
         Guid guidCurrentThemeId = UITheme.SetSideBarProperties(HttpContext.Current,body,null,currentUser.Id.Value);
         this.Header.Controls.Add(UITheme.CreateCssLink(guidCurrentThemeId));
         // Appends to the existing style attribute instead of replacing it, keeping whatever the
         // theme call wrote there.
         body.Attributes["style"] += ";margin:0px 0px 25px 0px";

         // Either source switches to fax mode. The hidden routeType value keeps fax mode on a
         // postback even when the query string lacks the type.
         if ((Request.QueryString["type"] != null && Request.QueryString["type"] == "Fax" ) || routeType.Value == "fax")
         {
            this.isFax = true;
            this.RecipientType = "Fax";
            this.Title = GetLocalResourceObject("SR_FaxDocuments").ToString();
         }

         // document id & version id
         this.docInfoList = myUtil.GetDocInfoListByQueryStringId(this);

         // With no entries, OnLoad returns before any permission work, so both id sets stay empty
         // and no error row is shown.
         if (this.docInfoList == null || this.docInfoList.Count < 1)
            return;
         isMulti = this.docInfoList.Count > 1;

         // Entries of any other DocInfo kind are dropped here, and the reassignment of docInfoList
         // below removes them from the page's list as well.
         List<DocIdDocInfo> docIdDocInfoList = docInfoList.OfType<DocIdDocInfo>().ToList();

         // unified information may be missing from application favorites/recently added/checked out entries
         Dictionary<Guid, Document> currentDocumentsById = DocumentCollection.LoadByIdsBatch(docIdDocInfoList.Select(info => info.DocId).Distinct().ToList())
            .Cast<Document>()
            .Where(document => document.Id.HasValue && document.DocTypeId.HasValue)
            .ToDictionary(document => document.Id.Value);
         // Each entry whose document was loaded is rebuilt with that document's current type id,
         // keeping its document and version ids. An entry whose document was not found keeps its
         // original type id. For example, an entry carrying an outdated type A for a document now
         // of type B becomes type B.
         docIdDocInfoList = docIdDocInfoList
            .Select(info => !currentDocumentsById.ContainsKey(info.DocId) 
                     ? info
                     : new DocIdDocInfo(currentDocumentsById[info.DocId].DocTypeId.Value, info.DocId, info.DocVersionId)
               )
            .ToList();
         // From here on docInfoList holds only refreshed DocIdDocInfo entries.
         docInfoList = docIdDocInfoList.Cast<DocInfo>().ToList();

         // With a single entry, docInfoSingle holds the refreshed version of it.
         if (!isMulti)
         {
            this.docInfoSingle = docIdDocInfoList[0];
         }

         // Only documents loaded with both an id and a type are evaluated, so an entry whose
         // document was not found never enters the allowed set.
         limitingFieldAllowedDocumentIds = DocumentLimitingFieldAccessPolicy.GetAllowedDocumentIds(
            currentUser, 
            currentDocumentsById.Values.Select(document => new DocumentLimitingFieldAccessPolicy.DocumentTarget(document.Id.Value, document.DocTypeId.Value))
         );
         // Download permission is looked up only for policy-allowed documents. GetValueOrDefault
         // treats a null AllowDocDownload as not allowed.
         foreach (var keyValue in docIdDocInfoList) {
            if (!limitingFieldAllowedDocumentIds.Contains(keyValue.DocId))
               continue;

            DocTypePermission documentPermission = DocTypePermission.GetUnifiedPermissions(keyValue.DocTypeId, currentUser.Id.Value, keyValue.DocId);
            if (documentPermission.AllowDocDownload.GetValueOrDefault())
               downloadAllowedDocumentIds.Add(keyValue.DocId);
         }

         // Keeps entries whose documents were loaded, passed the policy and allow download.
         // Duplicate entries of one document all survive.
         List<DocIdDocInfo> downloadAllowedEnumerableDocIdDocInfo = docIdDocInfoList
            .Where(info => currentDocumentsById.ContainsKey(info.DocId) && downloadAllowedDocumentIds.Contains(info.DocId))
            .ToList();
         // The error row is shown and none of the script or form setup below runs, on first
         // display and on postbacks alike.
         if (downloadAllowedEnumerableDocIdDocInfo.Count == 0)
         {
            // no downloadable documents, so action will be disabled
            this.labelError.Text = GetLocalResourceObject("SR_NoPermissionDoc").ToString();
            this.trError.Visible = true;
            return;
         }

         // Defines loadAddressBook for the page, which opens the address-book popup with the
         // current recipient type in its query string and focuses it when possible.
         Page.ClientScript.RegisterClientScriptBlock(this.GetType(), "launchAddressBook",
                  @"function loadAddressBook() {
                        var addressbook = window.open('RetrieveAddressBookItem.aspx?type=" + this.RecipientType + @"'
                            , 'addressbook','height=420,width=375,directories=no,location=no,menubar=no,resizable=yes,scrollbars=no,status=yes,toolbar=no');
                        if (window.focus && addressbook) {
                            addressbook.focus()
                        }
                    }", true);

         // output the below html only on initial display, not on postbacks
         if (!IsPostBack)
         {
            Guid docTypeId;
            bool areAllSameDocumentType = true;
            // The template filter uses the first downloadable entry's type; the loop only decides
            // whether every downloadable entry shares that type, stopping at the first mismatch.
            if (isMulti)
            {
               docTypeId = downloadAllowedEnumerableDocIdDocInfo[0].DocTypeId;

               foreach (DocIdDocInfo docInfo in downloadAllowedEnumerableDocIdDocInfo)
               {
                  if (docInfo.DocTypeId != docTypeId)
                  {
                     areAllSameDocumentType = false;
                     break;
                  }
               }
            }
            else
            {
               docTypeId = docInfoSingle.DocTypeId;
            }

            MessageTemplate.MessageType typeOfMessageTemplate =
               this.isFax ? MessageTemplate.MessageType.Fax : MessageTemplate.MessageType.Email;

            // When all downloadable entries share one type, templates are loaded for that type.
            // Otherwise the type argument is null and a different pair of flags is set.
            if (areAllSameDocumentType)
            {
               MessageTemplateCollection templatesCollection = new MessageTemplateCollection();
               if (templatesCollection.LoadCustom(null, docTypeId, true, true, false, false, false, false, false, true, typeOfMessageTemplate))
               {
                  foreach (MessageTemplate template in templatesCollection)
                  {
                     // Values are the template Guid in "N" format (32 hex digits, no dashes),
                     // which the selection handler parses back with new Guid.
                     this.listTemplates.Items.Add(new ListItem(template.Name, template.Id.Value.ToString("N")));
                  }
               }
            }
            else
            {
               MessageTemplateCollection templateCollection = new MessageTemplateCollection();
               if (templateCollection.LoadCustom(null, null, true, true, false, false, false, false, true, false, typeOfMessageTemplate))
               {
                  foreach (MessageTemplate template in templateCollection)
                  {
                     this.listTemplates.Items.Add(new ListItem(template.Name, template.Id.Value.ToString("N")));
                  }
               }
            }

            // The list is only made visible when at least one template was found.
            if (this.listTemplates.Items.Count > 0)
            {
               this.SortListItems(this.listTemplates.Items);

               // The placeholder is inserted after sorting so it stays first. Its value is the
               // empty Guid, which the selection handler treats as no template.
               this.listTemplates.Items.Insert(0, new ListItem(GetLocalResourceObject("SR_SelectTemplate").ToString(), Guid.Empty.ToString("N")));
               this.listTemplates.Visible = true;
            }

            this.textTo.Focus();

            // The sender name falls back in order: full name when both parts are non-empty, then
            // email, then domain user name. For example, first name "Ana" with an empty last name
            // uses the email.
            string fromName = "";
            if (this.currentUser.FirstName.Length > 0 && this.currentUser.LastName.Length > 0)
            {
               fromName = this.currentUser.FirstName + " " + this.currentUser.LastName;
            }
            else if (this.currentUser.Email.Length > 0)
            {
               fromName = this.currentUser.Email;
            }
            else
            {
               fromName = this.currentUser.DomainUserName;
            }
            this.labelFrom.Text = fromName;

            // Writing "fax" into routeType keeps fax mode on postbacks. Fax mode hides the CC and
            // zip rows, while email mode hides the fax name and company rows.
            if (this.isFax)
            {
               this.routeType.Value = "fax";
               this.Title = GetLocalResourceObject("SR_FaxDocuments").ToString();
               this.pageTitle.InnerText = GetLocalResourceObject("SR_FaxDocuments").ToString();
               this.labelInstructions.Text = GetLocalResourceObject("SR_EnterFaxNumbersSemicolon").ToString();
               this.igwibTo.Visible = false;
               this.labelFaxNumber.Visible = true;

               this.rowCC.Visible = false;
               this.rowCheckZip.Visible = false;
               this.rowZip.Visible = false;
            }
            else
            {
               this.igwibTo.Visible = true;
               this.labelFaxNumber.Visible = false;

               this.rowFaxTo.Visible = false;
               this.rowFaxCompany.Visible = false;
            }

            if (this.isMulti)  // multiple docs
            {
               // File names are collected into two lists so that forbidden documents and missing
               // files are reported with separate messages.
               StringCollection docsNoPermission = new StringCollection();
               StringCollection docsNotExist = new StringCollection();

               this.labelAttachments.Text = "";

               List<Guid> docVerIdList = new List<Guid>();
               // Iterates every entry, not only downloadable ones; each is cast to DocIdDocInfo,
               // which the refresh above guarantees.
               foreach (DocIdDocInfo info in docInfoList)
               {
                  // Each entry maps to its major version id and that version's file path.
                  // Duplicates are detected by major version, so two entries that resolve to the
                  // same major version are listed once.
                  Guid? docVerMajorId = DocumentVersion.GetVersionMajorIdByVersionId(info.DocVersionId);
                  string docPath = DocumentVersion.GetDocPathByDocVersionId(docVerMajorId.Value);

                  // skip duplicate docs
                  if (!docVerIdList.Contains(docVerMajorId.Value))
                  {
                     docVerIdList.Add(docVerMajorId.Value);
                     // The id is recorded as seen before the policy check, so a policy-blocked
                     // document and its later duplicates are skipped silently and appear in
                     // neither error list.
                     if (!this.limitingFieldAllowedDocumentIds.Contains(info.DocId))
                        continue;

                     DocTypePermission docTypePermission = DocTypePermission.GetUnifiedPermissions(info.DocTypeId, this.currentUser.Id.Value, info.DocId);
                     string fileName = Path.GetFileName(docPath);

                     // Download permission is checked before existence, so a file that is both
                     // forbidden and missing is reported as forbidden.
                     if (!docTypePermission.AllowDocDownload.Value)  // check if user has permissions to download this document
                     {
                        docsNoPermission.Add(fileName);
                     }
                     else if (! File.Exists(docPath))
                     {
                        docsNotExist.Add(fileName);
                     }
                     else
                     {
                        // File names are HTML-encoded because the label renders its text as
                        // markup; each is shown as <name> followed by a non-breaking space.
                        this.labelAttachments.Text += "<span>&lt;" + HttpUtility.HtmlEncode(fileName) + "&gt;&nbsp;</span>";
                     }
                  }
               }
               // Trim here only removes ordinary whitespace from the ends of the built string.
               this.labelAttachments.Text = this.labelAttachments.Text.Trim();

               // Multi-document sends default the zip name to a localized base name plus ".zip".
               this.textZipName.Text = GetLocalResourceObject("SR_DocumentsZip").ToString() + ".zip";

               // check for error
               if (docsNoPermission.Count > 0)
               {
                  this.labelError.Text = GetLocalResourceObject("SR_NoPermissionDocs").ToString() + " ";

                  foreach (string fileName in docsNoPermission)
                  {
                     this.labelError.Text += "<span style='white-space:nowrap'>&lt;" + HttpUtility.HtmlEncode(fileName) + "&gt;&nbsp;</span>";
                  }
                  this.labelError.Text = this.labelError.Text.Trim();
                  this.trError.Visible = true;
               }

               // Both error kinds can appear together; a line break separates them when the
               // permission message was written first.
               if (docsNotExist.Count > 0)
               {
                  if (this.labelError.Text.Length > 0)
                     this.labelError.Text += "<br />";

                  this.labelError.Text += GetLocalResourceObject("SR_MissingDocs").ToString() + " ";

                  foreach (string fileName in docsNotExist)
                  {
                     this.labelError.Text += "<span style='white-space:nowrap'>&lt;" + HttpUtility.HtmlEncode(fileName) + "&gt;&nbsp;</span>";
                  }
                  this.labelError.Text = this.labelError.Text.Trim();
                  this.trError.Visible = true;
               }
            }
            else  // single doc
            {
               // The single document resolves to its major version's file path, the same way each
               // entry does in the multi branch.
               Guid? docVerMajorId = DocumentVersion.GetVersionMajorIdByVersionId(this.docInfoSingle.DocVersionId);
               string docPath = DocumentVersion.GetDocPathByDocVersionId(docVerMajorId.Value);

               // Unlike the multi case, a policy-blocked single document stops setup with an error
               // and returns before the zip name is stored in session.
               if (!this.limitingFieldAllowedDocumentIds.Contains(this.docInfoSingle.DocId))
               {
                  this.labelError.Text = GetLocalResourceObject("SR_NoPermissionDoc").ToString();
                  this.trError.Visible = true;
                  return;
               }

               DocTypePermission docTypePermission = DocTypePermission.GetUnifiedPermissions(this.docInfoSingle.DocTypeId, this.currentUser.Id.Value, this.docInfoSingle.DocId);
               string fileName = Path.GetFileName(docPath);
               if (!docTypePermission.AllowDocDownload.Value)  // check if user has permissions to download this document
               {
                  this.labelError.Text = GetLocalResourceObject("SR_NoPermissionDoc").ToString() + " ";
                  this.labelError.Text += "<span style='white-space:nowrap'>&lt;" + HttpUtility.HtmlEncode(fileName) + "&gt;&nbsp;</span>";
                  this.trError.Visible = true;
                  return;
               }

               // A missing file also returns early, so the attachment label and zip name stay
               // unset.
               if (!File.Exists(docPath))  // check if document version file exists
               {
                  this.labelError.Text += GetLocalResourceObject("SR_MissingDoc").ToString() + " ";
                  this.labelError.Text += "<span style='white-space:nowrap'>&lt;" + HttpUtility.HtmlEncode(fileName) + "&gt;&nbsp;</span>";
                  this.trError.Visible = true;
                  return;
               }

               this.labelAttachments.Text = "<span>&lt;" + HttpUtility.HtmlEncode(fileName) + "&gt;&nbsp;</span>";
               // The zip name is the file name with its extension replaced, for example report.pdf
               // becomes report.zip.
               this.textZipName.Text = Path.ChangeExtension(fileName, ".zip");
            }

            // save the ZipName in this.textZipName.Text in a session variable to re-populate it in case user selects "Zip attached documents" and there's an error
            Session.Add(sessionZipName, this.textZipName.Text);

            // When settings force zipping, the zip checkbox is checked and disabled. Encryption
            // can only be forced on top of forced zipping; then the password box is locked on and
            // the hidden field records that the password was forced.
            var emailSettings = new XmlKeyedSection.EmailSettings();
            if (emailSettings.ForceZipOfAllEmailAttachments)
            {
                this.checkZip.Checked = true;
                this.checkZip.Enabled = false;

                if (emailSettings.ForceEncryptedPasswordOfZippedAttachments)
                {
                    this.checkZipPasswordProtect.Checked = true;
                    this.checkZipPasswordProtect.Enabled = false;
                    zipPasswordProtectForced.Value = "true";
                }
            }

         }
         else   // postback
         {
            // On postback the zip name saved on first display replaces the text box value whenever
            // the session holds a non-empty name.
            string zipName = (string)Session[sessionZipName];
            if (!string.IsNullOrEmpty(zipName))
            {
               this.textZipName.Text = zipName;
            }
         }

         return;
      }

      /// <summary>
      /// Fills the recipient, fax, subject and body fields from the chosen template, expanding its
      /// codes against one downloadable document, and locks the fields when the template forbids
      /// customization.
      /// </summary>
      protected void listTemplates_OnSelectedIndexChanged( object sender, EventArgs e )
      {
         Guid documentId = Guid.Empty;

         // Codes are expanded for the first entry whose document is downloadable; when there is
         // none, selecting a template changes nothing.
         DocIdDocInfo info = this.docInfoList.OfType<DocIdDocInfo>().FirstOrDefault(userInfo => downloadAllowedDocumentIds.Contains(userInfo.DocId));
         if (info == null)
            return;

         documentId = info.DocId;

         // The empty-Guid value belongs to the placeholder inserted on first display, so picking
         // it takes the clearing branch.
         if (this.listTemplates.Items.Count > 0 && this.listTemplates.SelectedValue != Guid.Empty.ToString("N"))
         {
            MessageTemplate template = new MessageTemplate();

            // When the template cannot be loaded, the fields keep their current text and enabled
            // state.
            if (template.LoadByPrimaryKey(new Guid(this.listTemplates.SelectedValue)))
            {
               // Each template field is trimmed before expansion and gets a new empty dictionary
               // of extra values.
               this.textTo.Text          = MessageTemplate.GetStringWithCodesExpanded(template.RecipientList.Trim(), WorkflowRule.ObjectType.Document, documentId, new Dictionary<string, string>());
               this.textCC.Text          = MessageTemplate.GetStringWithCodesExpanded(template.CopyRecipientList.Trim(), WorkflowRule.ObjectType.Document, documentId, new Dictionary<string, string>());
               this.textFaxTo.Text       = MessageTemplate.GetStringWithCodesExpanded(template.FaxTo.Trim(), WorkflowRule.ObjectType.Document, documentId, new Dictionary<string, string>());
               this.textFaxCompany.Text  = MessageTemplate.GetStringWithCodesExpanded(template.FaxCompany.Trim(), WorkflowRule.ObjectType.Document, documentId, new Dictionary<string, string>());
               this.textSubject.Text     = MessageTemplate.GetStringWithCodesExpanded(template.Subject.Trim(), WorkflowRule.ObjectType.Document, documentId, new Dictionary<string, string>());
               this.textMessage.Text     = MessageTemplate.GetStringWithCodesExpanded(template.Body.Trim(), WorkflowRule.ObjectType.Document, documentId, new Dictionary<string, string>());

               // Enabled state is set in both directions, so switching from a locked template to a
               // customizable one unlocks the fields again.
               if ( ! template.AllowCustomization.Value )
               {
                  this.textTo.Enabled           = false;
                  this.textCC.Enabled           = false;
                  this.textFaxTo.Enabled        = false;
                  this.textFaxCompany.Enabled   = false;
                  this.textSubject.Enabled      = false;
                  this.textMessage.Enabled      = false;
               }
               else
               {
                  this.textTo.Enabled          = true;
                  this.textCC.Enabled          = true;
                  this.textFaxTo.Enabled       = true;
                  this.textFaxCompany.Enabled  = true;
                  this.textSubject.Enabled     = true;
                  this.textMessage.Enabled     = true;
               }
            }
         }
         else  // no template selected
         {
            // always enable these textareas if no template is selected
            this.textTo.Enabled           = true;
            this.textCC.Enabled           = true;
            this.textFaxTo.Enabled        = true;
            this.textFaxCompany.Enabled   = true;
            this.textSubject.Enabled      = true;
            this.textMessage.Enabled      = true;

            // always clear these textareas when no template is selected
            this.textTo.Text              = "";
            this.textCC.Text              = "";
            this.textFaxTo.Text           = "";
            this.textFaxCompany.Text      = "";
            this.textSubject.Text         = "";
            this.textMessage.Text         = "";
         }
      }

      /// <summary>
      /// Runs in order: validate, build the message and optional zip, attach and log documents,
      /// send, then update the address book and close the window. Any validation error returns
      /// before the message is built.
      /// </summary>
      protected void btnSend_Click(Object sender, EventArgs e)
      {
         // Address, fax and zip fields are trimmed; subject and body are kept exactly as entered.
         string emailAddresses = this.textTo.Text.Trim();
         string ccAddresses = this.textCC.Text.Trim();
         string faxTo = this.textFaxTo.Text.Trim();
         string faxCompany = this.textFaxCompany.Text.Trim();
         string zipFileName = this.textZipName.Text.Trim();

         string subject = this.textSubject.Text;
         string message = this.textMessage.Text;

         string error = "";

         List<string> emails = new List<string>(emailAddresses.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries));
         List<string> ccs = new List<string>(ccAddresses.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries));

         if (! this.isFax)
         {
            // Loops run backwards but only trim and validate each entry in place; invalid entries
            // are reported, not removed.
            for (int i = emails.Count; i > 0; i--)
            {
               int index = i - 1;
               emails[index] = emails[index].Trim();

               // The pattern comes from User.regxEmail; fax numbers skip this validation entirely.
               Regex exEmail = new Regex(BusinessObjects.User.regxEmail);
               if (!exEmail.IsMatch(emails[index]))
               {
                  error += GetLocalResourceObject("SR_EmailNotValid").ToString() + HttpUtility.HtmlEncode(emails[index]) + " <br />";
               }

            }

            for (int i = ccs.Count; i > 0; i--)
            {
               int index = i - 1;
               ccs[index] = ccs[index].Trim();

               Regex exEmail = new Regex(BusinessObjects.User.regxEmail);
               if (!exEmail.IsMatch(ccs[index]))
               {
                  error += GetLocalResourceObject("SR_EmailNotValid").ToString() + HttpUtility.HtmlEncode(ccs[index]) + " <br />";
               }
            }
         }

         // At least one To or CC entry is required; the message wording depends on the mode.
         if (emails.Count < 1 && ccs.Count < 1)
         {
            if (this.isFax)
            {
               error += GetLocalResourceObject("SR_EnterFaxNumbers").ToString();
            }
            else
            {
               error += GetLocalResourceObject("SR_EnterEMailAddresses").ToString();
            }
         }

         var emailSettings = new XmlKeyedSection.EmailSettings();
         // A zip is needed when settings force it or the box is checked. A password is needed when
         // encryption is forced along with forced zipping, or when its box is checked and a zip is
         // needed. For example, no forced zip and an unchecked zip box means no zip and no
         // password check.
         var zipNeeded = emailSettings.ForceZipOfAllEmailAttachments || checkZip.Checked;
         var encryptedPasswordNeeded = ( emailSettings.ForceZipOfAllEmailAttachments && emailSettings.ForceEncryptedPasswordOfZippedAttachments)
            || checkZipPasswordProtect.Checked;

         // Password checks only run after the recipient checks pass, so at most one password
         // message is added.
         if (error.Length == 0 && zipNeeded && encryptedPasswordNeeded)
         {
            if ( textZipPassword.Text.Length == 0 )
            {
               error += GetLocalResourceObject("SR_ZipFilePasswordCantBeBlank").ToString();
            }
            else if ( textZipPassword.Text != textZipPasswordConfirm.Text )
            {
               error += GetLocalResourceObject("SR_ZipFilePasswordsDontMatch").ToString();
            }
         }

         // Assigned even when empty, which clears error text left from an earlier request.
         this.labelError.Text = error;

         if (error.Length > 0)
         {
            this.trError.Visible = true;
            return;
         }

         Email email = new Email();
         email.FromName = this.labelFrom.Text;
         // An empty user email leaves the sender address empty.
         email.FromAddress = this.currentUser.Email.Length > 0 ? this.currentUser.Email : "";
         email.Subject = this.textSubject.Text;
         email.Body = this.textMessage.Text;

         Chilkat.Zip zipFileAttachment = null;
         if (zipNeeded)
         {
            zipFileAttachment = new Zip();
            zipFileAttachment.UnlockComponent("CHILKAT_UNLOCK_CODE_PLACEHOLDER");
            // The zip component's temporary files go to the App_Data folder under the site root.
            zipFileAttachment.TempDir = System.IO.Path.Combine(Server.MapPath("~/"), "App_Data");
            // The zip is built in memory under the chosen name and only turned into bytes after
            // every document has been appended.
            zipFileAttachment.NewZip(zipFileName);

            if (encryptedPasswordNeeded)
            {
               zipFileAttachment.Encryption = 4; 
               zipFileAttachment.EncryptPassword = textZipPassword.Text;
            }
         }
         
         #region Handle Fax Document
         if (this.isFax)
         {
            XmlKeyedSection.FaxSettings faxSettings = new XmlKeyedSection.FaxSettings();

            // With a send account configured, the user's address becomes Reply-To and the
            // configured account becomes the sender.
            if ( faxSettings.UseSendAccount )
            {
               email.ReplyTo = email.FromAddress;
               email.FromAddress = faxSettings.SendEmailAddress;
            }

            if (faxSettings.EnableConfirmation)
            {
               // Appends a reference tag holding the user's id in "N" format, two newlines after
               // the body.
               email.Body = email.Body + Environment.NewLine + Environment.NewLine + "CCRFRefId:" + currentUser.Id.Value.ToString("N");
            }

            string faxNumberSuffix = String.Empty;
            if (!String.IsNullOrEmpty(faxSettings.FaxNumberSuffix))
            {
               faxNumberSuffix = faxSettings.FaxNumberSuffix;
            }

            // Each fax number becomes one recipient addressed to the fax server. The display part
            // joins number plus suffix, the fax-to name and the company with commas removed from
            // both, so the three comma-separated parts stay distinct. For example, number 5551234,
            // suffix @fax, name "Smith, J" and company "Acme" give "5551234@fax, Smith J, Acme".
            foreach (string s in emails)
            {
               string emailAddress = s + faxNumberSuffix + ", " + faxTo.Replace(",","") + ", " + faxCompany.Replace(",","");
               email.AddTo( emailAddress, faxSettings.ServerAddress );
            }

            // Only the first fax number is used; the same comma-joined text is put in front of the
            // user's subject.
            if ( faxSettings.EnableFaxNumberInSubject )
            {
               email.Subject = emails[0] + faxNumberSuffix + ", " + faxTo.Replace(",", "") + ", " + faxCompany.Replace(",", "") + ", " + this.textSubject.Text;
            }
         }
         #endregion
         else
         {
            // Email recipients are added with an empty display name.
            foreach (string s in emails)
            {
               email.AddTo("", s);
            }
            foreach (string s in ccs)
            {
               email.AddCC("", s);
            }
         }

         if (this.isMulti) // multiple documents
         {
            List<Guid> docVerListId = new List<Guid>();
            // Repeats the duplicate and policy filtering from first display, because nothing from
            // that pass is kept across requests.
            foreach (DocIdDocInfo info in this.docInfoList)
            {
               Guid? docVerMajorId = DocumentVersion.GetVersionMajorIdByVersionId(info.DocVersionId);
               string docPath = DocumentVersion.GetDocPathByDocVersionId(docVerMajorId.Value);
               FileInfo docPathFileInfo = new FileInfo(docPath);

               if (!docVerListId.Contains(docVerMajorId.Value))   // skip duplicate docs
               {
                  docVerListId.Add(docVerMajorId.Value);
                  if (!this.limitingFieldAllowedDocumentIds.Contains(info.DocId))
                     continue;

                  DocTypePermission docTypePermission = DocTypePermission.GetUnifiedPermissions(info.DocTypeId, this.currentUser.Id.Value, info.DocId);
                  // A document without download permission, or whose file is gone, is skipped with
                  // no error and no log entry.
                  if (docTypePermission.AllowDocDownload.Value && File.Exists(docPath)) // check if user has permissions to download this document
                  {
                     // check if it's a capture form document
                     DocumentVersion docVer = new DocumentVersion();

                     // A capture-form version whose form allows submission by email recipients is
                     // sent as the stream returned by DocumentLookup instead of the stored file.
                     if (docVer.LoadByPrimaryKey(info.DocVersionId)
                        && docVer.IsCaptureForm.HasValue
                        && docVer.IsCaptureForm.Value
                        && docVer.DocumentVersionForm.AllowSubmissionByEmailRecipients.Value == true)
                     {
                        // get image file
                        DocumentLookup lookup = new DocumentLookup(info, Context);

                        var fileStream = lookup.GetStream(null, false, true);
                        // A null or empty stream falls back to attaching the stored file.
                        if (fileStream == null || fileStream.Length == 0)
                        {
                           if (zipNeeded)
                           {
                              AppendFileToRootOfZipFile(zipFileAttachment, docPathFileInfo);
                           }
                           else
                           {
                              // CSV files are attached with an explicit text/csv type; the path is
                              // lowercased first, so ".CSV" also matches.
                              if (Path.GetExtension(docPath.ToLower()).Equals(".csv"))
                              {
                                 email.AddFileAttachment2(docPath, "text/csv");
                              }
                              else
                              {
                                 email.AddFileAttachment(docPath);
                              }
                           }
                        }
                        else
                        {
                           // The stream is read fully into an exact-size array before attaching.
                           var fileData = ReadStreamToEndAndReturnByteArray(fileStream);
                           if (zipNeeded)
                           {
                              // Stream bytes are stored at the zip root under the stored file's
                              // name, so the entry keeps the original file name.
                              AppendFileToRootOfZipFile(zipFileAttachment, docPathFileInfo, fileData);
                           }
                           else
                           {
                              if (Path.GetExtension(docPath.ToLower()).Equals(".csv"))
                              {
                                 email.AddDataAttachment2(docPath, fileData, "text/csv");
                              }
                              else
                              {
                                 email.AddDataAttachment(docPath, fileData);
                              }
                           }
                        }
                     }
                     else // add original file
                     {
                        if (zipNeeded)
                           AppendFileToRootOfZipFile(zipFileAttachment, docPathFileInfo);
                        else
                        {
                           if (Path.GetExtension(docPath.ToLower()).Equals(".csv"))
                           {
                              email.AddFileAttachment2(docPath, "text/csv");
                           }
                           else
                           {
                              email.AddFileAttachment(docPath);
                           }
                        }
                     }


                     // log an action
                     LogEntry newDoc = new LogEntry();
                     newDoc.AddNew();
                     // Each attached document gets its own log entry. Recipients are the raw To
                     // text, plus the fax name and company with semicolons removed in fax mode,
                     // plus the raw CC text.
                     newDoc.UserId = myUtil.GetCurrentUser(this).Id.Value;
                     newDoc.DomainUserName = myUtil.GetCurrentUser(this).DomainUserName;
                     newDoc.IPAddress = HttpContext.Current.Request.UserHostAddress.ToString();
                     if (this.isFax)
                     {
                              newDoc.Action = LogEntry.ActionType.Fax.ToString();
                     }
                     else
                     {
                              newDoc.Action = LogEntry.ActionType.Email.ToString();
                     }
                     newDoc.DocumentPath = docPath;
                     newDoc.EmailRcpt = emailAddresses;
                     if (this.isFax)
                     {
                        if (!string.IsNullOrEmpty(faxTo))
                           newDoc.EmailRcpt += ";" + faxTo.Replace(";", "");

                        if (!string.IsNullOrEmpty(faxCompany))
                           newDoc.EmailRcpt += ";" + faxCompany.Replace(";", "");
                     }
                     if (!string.IsNullOrEmpty(ccAddresses))
                        newDoc.EmailRcpt += ";" + ccAddresses;
                     newDoc.EmailSubj = subject;
                     newDoc.EmailBody = message;

                     try
                     {
                        // A logging failure is swallowed so it never stops the send.
                        newDoc.Save();
                     }
                     catch (System.Exception)
                     {
                        // Ignore the error from logging the Action.
                     }

                  }
               }
            }
         }
         else  // single document
         {
            Guid? docVerMajorId = DocumentVersion.GetVersionMajorIdByVersionId(this.docInfoSingle.DocVersionId);
            string docPath = DocumentVersion.GetDocPathByDocVersionId(docVerMajorId.Value);
            FileInfo docPathFileInfo = new FileInfo(docPath);

            // The policy check repeats on send; when it fails the error is shown and the method
            // returns before anything is sent.
            if (!this.limitingFieldAllowedDocumentIds.Contains(this.docInfoSingle.DocId))
            {
               this.labelError.Text = GetLocalResourceObject("SR_NoPermissionDoc").ToString();
               this.trError.Visible = true;
               return;
            }

            DocTypePermission docTypePermission = DocTypePermission.GetUnifiedPermissions(this.docInfoSingle.DocTypeId, this.currentUser.Id.Value, this.docInfoSingle.DocId);
            // When either check fails, nothing is attached or logged for the document.
            if (docTypePermission.AllowDocDownload.Value && File.Exists(docPath)) // check if user has permissions to download this document
            {
               // check if it's a capture form document
               DocumentVersion docVer = new DocumentVersion();

               if (docVer.LoadByPrimaryKey(this.docInfoSingle.DocVersionId)
                  && docVer.IsCaptureForm.HasValue
                  && docVer.IsCaptureForm.Value
                  && docVer.DocumentVersionForm.AllowSubmissionByEmailRecipients.Value == true)
               {
                  // get image file
                  DocumentLookup lookup = new DocumentLookup(this.docInfoSingle, Context);
                  var fileStream = lookup.GetStream(null, false, true);
                  if (fileStream == null || fileStream.Length == 0)
                  {
                     if (zipNeeded)
                     {
                        AppendFileToRootOfZipFile(zipFileAttachment, docPathFileInfo);
                     }
                     else
                     {
                        if (Path.GetExtension(docPath.ToLower()).Equals(".csv"))
                        {
                           email.AddFileAttachment2(docPath, "text/csv");
                        }
                        else
                        {
                           email.AddFileAttachment(docPath);
                        }
                     }
                  }
                  else
                  {
                     var fileData = ReadStreamToEndAndReturnByteArray(fileStream);
                     if (zipNeeded)
                     {
                        AppendFileToRootOfZipFile(zipFileAttachment, docPathFileInfo, fileData);
                     }
                     else
                     {
                        if (Path.GetExtension(docPath.ToLower()).Equals(".csv"))
                        {
                           email.AddDataAttachment2(docPath, fileData, "text/csv");
                        }
                        else
                        {
                           email.AddDataAttachment(docPath, fileData);
                        }
                     }
                  }
               }
               else // add original file
               {
                  if (zipNeeded)
                     AppendFileToRootOfZipFile(zipFileAttachment, docPathFileInfo);
                  else
                  {
                     if (Path.GetExtension(docPath.ToLower()).Equals(".csv"))
                     {
                        email.AddFileAttachment2(docPath, "text/csv");
                     }
                     else
                     {
                        email.AddFileAttachment(docPath);
                     }
                  }
               }

               // log an action
               LogEntry newDoc = new LogEntry();
               newDoc.AddNew();
               newDoc.UserId = myUtil.GetCurrentUser(this).Id.Value;
               newDoc.DomainUserName = myUtil.GetCurrentUser(this).DomainUserName;
               newDoc.IPAddress = HttpContext.Current.Request.UserHostAddress.ToString();
               if (this.isFax)
               {
                           newDoc.Action = LogEntry.ActionType.Fax.ToString();
               }
               else
               {
                           newDoc.Action = LogEntry.ActionType.Email.ToString();
               }
               newDoc.DocumentPath = docPath;
               newDoc.EmailRcpt = emailAddresses;
               if (this.isFax)
               {
                  if (!string.IsNullOrEmpty(faxTo))
                     newDoc.EmailRcpt += ";" + faxTo.Replace(";", "");

                  if (!string.IsNullOrEmpty(faxCompany))
                     newDoc.EmailRcpt += ";" + faxCompany.Replace(";", "");
               }
               if (!string.IsNullOrEmpty(ccAddresses))
                  newDoc.EmailRcpt += ";" + ccAddresses;
               newDoc.EmailSubj = subject;
               newDoc.EmailBody = message;

               try
               {
                  newDoc.Save();
               }
               catch (System.Exception)
               {
                  // Ignore the error from logging the Action.
               }
            }
         }

         // The finished zip is attached once under the chosen name, after all documents were
         // appended, and the zip object is then disposed.
         if (zipNeeded)
         {
            email.AddDataAttachment( zipFileName, zipFileAttachment.WriteToMemory() );
            zipFileAttachment.Dispose();
         }
         
         // The failure text is a format string that string.Format fills with the recipient text
         // and the subject, using a localized no-subject text when the subject is empty.
         string sendError = GetLocalResourceObject("SR_CouldNotSendEmail").ToString();
         if (this.isFax)
         {
             sendError = GetLocalResourceObject("SR_CouldNotSendFax").ToString();
         }
         string to = emailAddresses;
         // For fax, the recipient text lists the fax name and company first, each followed by a
         // semicolon, then the raw number text.
         if (this.isFax)
         {
             to = "";
             if (!string.IsNullOrEmpty(faxTo))
                 to += faxTo + ";";
             if (!string.IsNullOrEmpty(faxCompany))
                 to += faxCompany + ";";
             to += emailAddresses;
         }
         string emailSubject = string.IsNullOrEmpty(subject) ? GetLocalResourceObject("SR_NoSubject").ToString() : subject;
         string sendErrorMessage = string.Format(sendError, to, emailSubject);
         // The formatted failure text travels with the message to the asynchronous sender.
         Messaging.SendEmailAsync(email, "AdmCCWebsite", sendErrorMessage);

         // Create a human-friendly union of the email recipient lists (to and cc)
         List<string> allEmailAddresses = new List<string>();
         // An address is skipped when its trimmed, lowercased form is already in the list; the
         // form added is the original text.
         foreach (string emailAddress in emails)
         {
            if (allEmailAddresses.Contains(emailAddress.Trim().ToLower()) == false)
               allEmailAddresses.Add(emailAddress);
         }
         foreach (string emailAddress in ccs)
         {
            if (allEmailAddresses.Contains(emailAddress.Trim().ToLower()) == false)
               allEmailAddresses.Add(emailAddress);
         }

         // Save the email addresses in the address book (ignore any exceptions
         // because it is not vitally important that this data be saved).
         UserAddressBookItemCollection userAddressCollection = new UserAddressBookItemCollection();
         // One address-book item is attached per collected address, and the whole collection is
         // saved in a single call below.
         foreach (string emailAddress in allEmailAddresses)
         {
            // Check if this address is already in the list for this user
            UserAddressBookItem addressItem = new UserAddressBookItem();
            if (this.isFax)
            {
               // The contact name defaults to the fax-to name, or to the number itself when no
               // name was entered.
               string faxContactName = !string.IsNullOrEmpty(faxTo) ? faxTo : emailAddress;

               // Loads the existing entry for this user and number, or starts a new one. Only
               // empty contact, company and fax fields are filled, so existing data is kept.
               if (!addressItem.LoadByUserAndFax((Guid)this.currentUser.Id, emailAddress))
               {
                  addressItem.AddNew();
                  addressItem.UserId = (Guid)this.currentUser.Id;
               }
               if (string.IsNullOrEmpty(addressItem.ContactName))
                  addressItem.ContactName = faxContactName;
               if (string.IsNullOrEmpty(addressItem.CompanyName) && !string.IsNullOrEmpty(faxCompany))
                  addressItem.CompanyName = faxCompany;
               if (string.IsNullOrEmpty(addressItem.Fax))
                  addressItem.Fax = emailAddress;

               userAddressCollection.AttachEntity(addressItem);
            }
            else
            {
               // Email mode counts entries for this user and address; when there are none, a new
               // entry uses the address as its contact name.
               if (addressItem.GetCountByUserAndEmail((Guid)this.currentUser.Id, emailAddress) == 0)
               {
                  addressItem.AddNew();
                  addressItem.UserId = (Guid)this.currentUser.Id;
                  addressItem.ContactName = emailAddress;
               }
               if (string.IsNullOrEmpty(addressItem.Email))
                  addressItem.Email = emailAddress;

               userAddressCollection.AttachEntity(addressItem);
            }
         }
         try
         {
            // A save failure is swallowed; the window still closes.
            userAddressCollection.Save();
         }
         catch (System.Exception)
         {
            // Ignore the error from saving the address book entries.
         }

         // Closes the popup after the response loads. Validation errors return earlier, so the
         // page then stays open showing the error.
         string javaScriptCode = "window.close();";
         Page.ClientScript.RegisterStartupScript(this.GetType(), "close", javaScriptCode, true);
      }

      /// <summary>
      /// Points the zip at the file's folder and appends only the file name, so the entry sits at
      /// the zip root without folder paths.
      /// </summary>
      private static void AppendFileToRootOfZipFile(Zip zipFileAttachment, FileInfo docPathFileInfo)
      {
         zipFileAttachment.AppendFromDir = docPathFileInfo.Directory.FullName;
         zipFileAttachment.AppendOneFileOrDir(docPathFileInfo.Name, false);
      }

      /// <summary>
      /// Same root placement, but the entry's content is the given bytes instead of the file on
      /// disk.
      /// </summary>
      private static void AppendFileToRootOfZipFile(Zip zipFileAttachment, FileInfo docPathFileInfo, byte[] fileContent)
      {
         zipFileAttachment.AppendFromDir = docPathFileInfo.Directory.FullName;
         zipFileAttachment.AppendData(docPathFileInfo.Name, fileContent);
      }

      /// <summary>
      /// Orders ListItems by Text using the culture-sensitive string CompareTo; only the template
      /// list uses it.
      /// </summary>
      class ListItemComparer : IComparer
      {
         int IComparer.Compare(object x, object y)
         {
            ListItem itemX = x as ListItem;
            ListItem itemY = y as ListItem;

            return itemX.Text.CompareTo(itemY.Text);
         }
      }

      /// <summary>
      /// Copies the items out, sorts them by text and re-adds them in order.
      /// </summary>
      private void SortListItems(ListItemCollection listItems)
      {
         ListItem[] sortedArray = new ListItem[listItems.Count];
         listItems.CopyTo(sortedArray, 0);

         Array.Sort(sortedArray, new ListItemComparer());

         listItems.Clear();
         listItems.AddRange(sortedArray);
      }

      /// <summary>
      /// Reads the whole stream from its start into an array of exact length, restoring a seekable
      /// stream's original position afterwards, even when a read throws.
      /// </summary>
      public static byte[] ReadStreamToEndAndReturnByteArray(Stream stream)
      {
         var originalPosition = 0L;

         // A non-seekable stream is read from wherever it currently is.
         if (stream.CanSeek)
         {
            originalPosition = stream.Position;
            stream.Position = 0;
         }

         try
         {
            // The buffer starts at 4096 bytes and doubles each time it fills.
            byte[] readBuffer = new byte[4096];

            int totalBytesRead = 0;
            int bytesRead;

            // Each read asks only for the space still free, so the buffer is completely full
            // before it grows.
            while ((bytesRead = stream.Read(readBuffer, totalBytesRead, readBuffer.Length - totalBytesRead)) > 0)
            {
               totalBytesRead += bytesRead;

               // When the buffer is full, one extra byte is read to tell end of stream apart from
               // more data; if a byte arrives, the buffer doubles and the byte is stored. A
               // 5000-byte stream fills 4096, reads byte 4097, grows to 8192, then reads the
               // remaining 903.
               if (totalBytesRead == readBuffer.Length)
               {
                  int nextByte = stream.ReadByte();
                  if (nextByte != -1)
                  {
                     byte[] temp = new byte[readBuffer.Length * 2];
                     System.Buffer.BlockCopy(readBuffer, 0, temp, 0, readBuffer.Length);
                     System.Buffer.SetByte(temp, totalBytesRead, (byte)nextByte);
                     readBuffer = temp;
                     totalBytesRead++;
                  }
               }
            }

            // Trims to the exact length; a stream of exactly 4096 bytes returns the buffer itself,
            // and an empty stream yields a zero-length array.
            byte[] buffer = readBuffer;
            if (readBuffer.Length != totalBytesRead)
            {
               buffer = new byte[totalBytesRead];
               System.Buffer.BlockCopy(readBuffer, 0, buffer, 0, totalBytesRead);
            }
            return buffer;
         }
         finally
         {
            if (stream.CanSeek)
            {
               stream.Position = originalPosition;
            }
         }
      }
   }
}
