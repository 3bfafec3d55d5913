/*
 * Drives the e-mail action for one or more documents: the constructor resolves the target
 * documents and works out which ones pass the limiting-field policy and which of those may also be
 * downloaded. On a normal page request InitCurrentItem fills the view with the template list,
 * sender name, attachment names and zip settings. On an Ajax request Ajax_GetContent does one of
 * two things: it expands a chosen message template into client script, or it validates the form
 * and sends the mail. To send, it builds a Chilkat e-mail with the documents attached, optionally
 * zipped and password-encrypted, logs each attached document, queues the mail for sending and adds
 * the recipients to the user's address book. All paths share _docInfoList, _isMulti and the two id
 * sets built in the constructor, so the constructor must run first.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.IO;
using System.Linq;
using System.Net.Mail;
using System.Text.RegularExpressions;
using System.Web;
using Dravobex.ASPNET.Controls.MaterialDesign.Components;
using Dravobex.ASPNET.Controls.MaterialDesign.Controls.OnDemandComboBox;
using Dravobex.ASPNET.Controls.MaterialDesign.DataAccess;
using Dravobex.ASPNET.Controls.MaterialDesign.Utility;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Base;

namespace Dravobex.ContentCentral.WebUI.Action
{
    /// <summary>
    /// _currentUser and _formData used below are not declared here and come from the base
    /// presenter.
    /// </summary>
    public class EmailPresenter : LocalUserControlMaterialDesignPresenter
    {
        /// <summary>
        /// Ids of documents the limiting-field policy allows for the current user. The constructor
        /// replaces this set unless the request is for the address-book combo, in which case it
        /// stays empty.
        /// </summary>
        private readonly HashSet<Guid> _limitingFieldAllowedDocumentIds = new HashSet<Guid>();
        /// <summary>
        /// Subset of the limiting-field ids whose unified doc-type permissions also allow download.
        /// It backs the "at least one document" check and the choice of document used for template
        /// expansion.
        /// </summary>
        private readonly HashSet<Guid> _downloadAllowedDocumentIds = new HashSet<Guid>();

        public EmailPresenter(EmailView_I view, NameValueCollection formData = null, bool isAjax = false)
            : base(view, formData, isAjax)
        {
            _localView = view;
            // Address-book combo requests only need GetOnDemandComboBoxDataSource, so they return
            // before any document lookup; _docInfoList then stays null.
            if (_localView.RequestIsForAddressBookOdcb)
                return;
            // Must be set before GetDocInfoByContentItemId runs, because that method reads it to
            // decide whether an id is a version id or a content item id.
            _isDocumentHistory = (_localView.ContentLocation == BusinessObjects.GridColumn.TypeOfGrid.DocumentHistory);
            if (_localView.ContentItemId != null)
            {
                // A single content item leaves _isMulti false, so every later step takes the
                // single-document path.
                _docInfoList = new DocIdDocInfo[] { GetDocInfoByContentItemId(_localView.ContentItemId.Value) };
            }
            else
            {
                // _isMulti is true only when more than one card is selected; a single selected
                // card is handled exactly like a single content item.
                _selectedCardIds = GetSelectedCardIds().ToArray();
                _isMulti = _selectedCardIds.Length > 1;
                _docInfoList = (from cardId in _selectedCardIds
                                let actionItemGuid = GetActionItemGuidFromCardId(cardId)
                                select GetDocInfoByContentItemId(actionItemGuid)).ToArray();
            }

            // The policy is asked once for the whole batch, passing each document's id and doc
            // type.
            _limitingFieldAllowedDocumentIds = DocumentLimitingFieldAccessPolicy.GetAllowedDocumentIds(_currentUser,
                _docInfoList.Select(info => new DocumentLimitingFieldAccessPolicy.DocumentTarget(info.DocId, info.DocTypeId)));
            foreach (var info in _docInfoList)
            {
                if (_limitingFieldAllowedDocumentIds.Contains(info.DocId))
                {
                    // Permissions here are computed per document with its own id. The send and
                    // listing loops use the cached variant, which may compute at doc-type level
                    // instead.
                    var unifiedPerms
                        = DocTypePermission.GetUnifiedPermissions(info.DocTypeId, _currentUser.Id.Value,
                            info.DocId);
                    // A null AllowDocDownload counts as denied.
                    if (unifiedPerms.AllowDocDownload.GetValueOrDefault())
                    {
                        _downloadAllowedDocumentIds.Add(info.DocId);
                    }
                }
            }
            
            // Ajax posts only need the document list and the id sets; the view's controls are
            // populated on the first render only.
            if (isAjax) return;

            InitCurrentItem();
        }

        #region Initialization

        /// <summary>
        /// Prepares the dialog for first display. It throws when no document is downloadable, or
        /// when the only document is blocked by the limiting-field policy. Otherwise it fills the
        /// view with templates, sender, attachment names, error lists and forced zip options.
        /// </summary>
        private void InitCurrentItem()
        {
            DocIdDocInfo docInfo = null;
            if (!_isMulti)
                docInfo = _docInfoList[0];
            // Documents passing both the limiting-field policy and the download check, in the
            // original order.
            DocIdDocInfo[] allowedDocInfoList = _docInfoList
                .Where(
                    info => _downloadAllowedDocumentIds.Contains(info.DocId))
                .ToArray();

            // At least one document must be eligible for download
            if (allowedDocInfoList.Length == 0 )
                throw new Exception(Properties.Resources.action_email_DocumentNoPermission);
            // if this is a single document scenario, that document/version must be eligible for e-mail...
            if (!_isMulti && !_limitingFieldAllowedDocumentIds.Contains(docInfo.DocId))
                throw new Exception(Properties.Resources.action_email_DocumentNoPermission);




            // Doc type used to filter message templates; in the multi case it comes from the first
            // downloadable document.
            Guid docTypeId;
            var allDocumentsHaveTheSameDocumentType = true;

            MessageTemplateCollection templates;
            var templateType = MessageTemplate.MessageType.Email;
            var templateList = new List<KeyValuePair<string, string>>();
            if (_isMulti)
            {
                // if the documents are of differing document types, disable the templates functionality (just do regular e-mail)

                docTypeId = allowedDocInfoList[0].DocTypeId;
                // Example: downloadable documents of types A, A, B stop at the third one with the
                // flag false, so templates are loaded without a doc-type filter.
                foreach (var info in allowedDocInfoList)
                {
                    if (info.DocTypeId != docTypeId)
                    {
                        allDocumentsHaveTheSameDocumentType = false;
                        break;
                    }
                }
            }
            else
            {
                docTypeId = docInfo.DocTypeId;
            }

            // Get Message Templates
            if (allDocumentsHaveTheSameDocumentType)
            {
                templates = new MessageTemplateCollection();
                // With one shared doc type, templates are loaded for that type. The else branch
                // passes a null doc type with a different pattern of flags.
                if (templates.LoadCustom(null, docTypeId, true, true, false, false, false, false, false, true,
                                         templateType, "", false))
                {
                    foreach (MessageTemplate mt in templates)
                        templateList.Add(new KeyValuePair<string, string>(mt.Name, mt.Id.Value.ToString()));
                }
            }
            else
            {
                templates = new MessageTemplateCollection();
                if (templates.LoadCustom(null, null, true, true, false, false, false, false, true, false,
                                         templateType, "", false))
                {
                    foreach (MessageTemplate mt in templates)
                        templateList.Add(new KeyValuePair<string, string>(mt.Name, mt.Id.Value.ToString()));
                }
            }

            // The combo is shown only when at least one template exists.
            if (templateList.Count > 0)
            {
                SortTemplateList(templateList);

                // Build Data Source
                DataTable dt = OnDemandComboBox2dDataTableDataSource.CreateNewNameValueDataTable();
                // The first row carries Guid.Empty.
                // HandleTemplateSelectionChangeAndReturnScriptContent treats that value as "no
                // template" and sends empty fields back to the client.
                dt.Rows.Add(new object[]
                            {
                                Properties.Resources.action_email_NoTemplateSelected, Guid.Empty.ToString()
                            });
                foreach (var tmplate in templateList)
                {
                    dt.Rows.Add(new object[]
                                {
                                    tmplate.Key, tmplate.Value
                                });
                }
                _localView.TemplatesDataSource = new OnDemandComboBox2dDataTableDataSource(dt);
                _localView.TemplateIsVisible = true;
            }

            // from address book is wanted in the onDemandCombobox
            _localView.AddressBookDataSource = new OnDemandComboBoxAddressBookDataSource(_currentUser, true);

            // from - first try to get person's name (first + last name), else try to use email, else try to use domain user name
            string fromDisplayName = "";
            // Both first and last name are needed for the full-name form; if either is empty, the
            // e-mail address is used, and if that is empty too, the domain user name.
            if (_currentUser.FirstName.Length > 0 && _currentUser.LastName.Length > 0)
            {
                fromDisplayName = _currentUser.FirstName + " " + _currentUser.LastName;
            }
            else if (_currentUser.Email.Length > 0)
            {
                fromDisplayName = _currentUser.Email;
            }
            else
            {
                fromDisplayName = _currentUser.DomainUserName;
            }
            _localView.From = fromDisplayName;

            // In the multi case, problems are listed in the dialog rather than thrown, so the user
            // can still send the remaining documents.
            if (_isMulti)
            {
                //Create zip with attachments
                StringCollection docsNoPermission = new StringCollection();
                StringCollection docsMissing = new StringCollection();
                string filenames = "";

                var versionIds = new List<Guid>();
                // Permission cache keyed by doc type and by whether the creator is a user the
                // current user substitutes for; see GetMemoizedDownloadPermission.
                var perms = new Dictionary<Tuple<Guid, bool>, DocTypePermission>();
                // Left null here; GetMemoizedDownloadPermission fills it on first use and hands it
                // back through ref.
                HashSet<Guid> substituteUserIds = null;
                foreach (DocIdDocInfo info in _docInfoList)
                {
                    Guid versionId = DocumentVersion.GetVersionMajorIdByVersionId(info.DocVersionId).Value;
                    string versionPath = DocumentVersion.GetDocPathByDocVersionId(versionId);

                    // Cards that resolve to the same major version are listed once. Deduplication
                    // happens before the policy check, so a repeated version is skipped even if
                    // its first occurrence was.
                    if (versionIds.Contains(versionId)) continue;
                    versionIds.Add(versionId);

                    // Documents blocked by the limiting-field policy are left out silently, not
                    // named in the no-permission list.
                    if (!_limitingFieldAllowedDocumentIds.Contains(info.DocId))
                        continue;

                    var unifiedPerms = GetMemoizedDownloadPermission(info, perms, ref substituteUserIds);

                    string documentName = System.IO.Path.GetFileName(versionPath);

                    // Download-denied documents are named in the no-permission list and not
                    // counted as attachments.
                    if (!unifiedPerms.AllowDocDownload.Value)
                    {
                        docsNoPermission.Add(documentName);
                        continue;
                    }
                    if (!System.IO.File.Exists(versionPath))
                    {
                        docsMissing.Add(documentName);
                        continue;
                    }
                    // Builds a list such as "<a.pdf> <b.docx> ", trimmed when assigned to the
                    // view.
                    filenames += "<" + documentName + "> ";
                }
                _localView.AttachmentFileNames = filenames.Trim();
                // The multi case always uses one fixed zip name taken from resources.
                _localView.ZipFileName = Properties.Resources.action_email_DocumentsZip + ".zip";

                // Names are joined as "<x> <y>", with the trailing space removed, before the error
                // panel is shown.
                if (docsNoPermission.Count > 0)
                {
                    string msg = "";
                    foreach (var docName in docsNoPermission)
                    {
                        msg += "<" + docName + "> ";
                    }
                    msg = msg.TrimEnd();
                    _localView.DocumentsNoPermissionErrorText = msg;
                    _localView.DocumentsNoPermissionErrorIsVisible = true;
                }

                // Files whose path does not exist on disk are reported separately from permission
                // failures.
                if (docsMissing.Count > 0)
                {
                    string msg = "";
                    foreach (var docName in docsMissing)
                    {
                        msg += "<" + docName + "> ";
                    }
                    msg = msg.TrimEnd();
                    _localView.DocumentsMissingErrorText = msg;
                    _localView.DocumentsMissingErrorIsVisible = true;
                }
            }
            else
            {
                // Single doc
                //Attachment

                Guid versionId = DocumentVersion.GetVersionMajorIdByVersionId(docInfo.DocVersionId).Value;
                string versionPath = DocumentVersion.GetDocPathByDocVersionId(versionId);

                if (!_limitingFieldAllowedDocumentIds.Contains(docInfo.DocId))
                    throw new Exception(Properties.Resources.action_email_DocumentNoPermission);

                var unifiedPerms
                    = Dravobex.ContentCentral.BusinessObjects.DocTypePermission.GetUnifiedPermissions(docInfo.DocTypeId,
                        _currentUser.Id.Value, docInfo.DocId);

                string documentName = System.IO.Path.GetFileName(versionPath);

                if (!unifiedPerms.AllowDocDownload.Value)
                    throw new Exception(Properties.Resources.action_email_DocumentNoPermission);
                if (!System.IO.File.Exists(versionPath))
                    throw new Exception(Properties.Resources.exception_CannotLoadDocument);

                _localView.AttachmentFileNames = documentName;
                // The zip name follows the document name, for example "report.pdf" becomes
                // "report.zip".
                _localView.ZipFileName = System.IO.Path.ChangeExtension(documentName, ".zip");
            }
            

            // Forced zip and encrypted password
            var mailSettings = new XmlKeyedSection.EmailSettings();
            // Password protection can only be forced together with forced zipping. When forced,
            // both options are set and marked as forced in the view.
            if (mailSettings.ForceZipOfAllEmailAttachments)
            {
                _localView.ZipAttachments = true;
                _localView.ZipAttachmentsIsForced = true;
                if (mailSettings.ForceEncryptedPasswordOfZippedAttachments)
                {
                    _localView.PasswordProtectZip = true;
                    _localView.PasswordProtectZipIsForced = true;
                }
            }
        }

        // Sort the list of pairs by their "Key" field alphabetically
        private void SortTemplateList(List<KeyValuePair<string, string>> templateList)
        {
            // Uses string.CompareTo, which compares using the current culture.
            templateList.Sort(delegate(KeyValuePair<string, string> x, KeyValuePair<string, string> y)
                              {
                                  return x.Key.CompareTo(y.Key);
                              });
        }

        /// <summary>
        /// Returns unified permissions for a document, reusing earlier results for the same key.
        /// The key is the doc type plus a flag that is true only when the document loads and its
        /// creator is one of the users the current user substitutes for. When the flag is true, the
        /// permissions are computed with the document id. Otherwise the document id passed is null.
        /// A cached result is reused for every later document with the same doc type and flag.
        /// </summary>
        private DocTypePermission GetMemoizedDownloadPermission(DocIdDocInfo info, Dictionary<Tuple<Guid, bool>, DocTypePermission> unifiedPermByDocTypeAndCreator, ref HashSet<Guid> substituteUserIds)
        {
            var doc = new Document();
            bool loaded = false;
            if (doc.LoadByPrimaryKey(info.DocId))
            {
                // The substitute list is fetched at most once per caller loop; the ref parameter
                // keeps it across calls.
                if (substituteUserIds == null)
                    substituteUserIds = new HashSet<Guid>(UserSubstitute.GetUserIdsForWhichUserIsSubstitute(_currentUser.Id.Value));

                // A document without a recorded creator counts as not created by a substituted
                // user.
                loaded = doc.CreatedByUserId != null && substituteUserIds.Contains(doc.CreatedByUserId.Value);
            }
            var tuple = Tuple.Create(info.DocTypeId, loaded);
            DocTypePermission perms;
            if (!unifiedPermByDocTypeAndCreator.TryGetValue(tuple, out perms))
            {
                perms = DocTypePermission.GetUnifiedPermissions(info.DocTypeId, _currentUser.Id.Value, loaded ? info.DocId : (Guid?)null);
                unifiedPermByDocTypeAndCreator[tuple] = perms;
            }
            return perms;
        }

        #endregion


        #region Data Helpers

        /// <summary>
        /// Turns an id from the grid into doc type, document and version ids. In document history
        /// the id is already a version id, so document and doc type are loaded from it. Elsewhere
        /// the document comes from the content location and its current version is used. Any load
        /// failure throws CannotLoadDocument.
        /// </summary>
        private DocIdDocInfo GetDocInfoByContentItemId(Guid contentItemId)
        {
            Guid docId, docTypeId, versionMajorId;

            if (_isDocumentHistory)
            {
                versionMajorId = contentItemId;
                var dv = new DocumentVersion();
                if (!dv.LoadByPrimaryKey(versionMajorId)) throw new Exception(Properties.Resources.exception_CannotLoadDocument);
                docId = dv.DocumentId.Value;
                var doc = new Document();
                if (!doc.LoadByPrimaryKey(docId)) throw new Exception(Properties.Resources.exception_CannotLoadDocument);
                docTypeId = doc.DocTypeId.Value;
            }
            else
            {
                var doc = GetDocumentFromIdByContentLocation(contentItemId);
                docId = doc.Id.Value;
                docTypeId = doc.DocTypeId.Value;
                var version = new DocumentVersion();
                version.LoadCurrent(docId);
                versionMajorId = version.Id.Value;
            }

            // Constructor order is doc type, document, then version.
            return new DocIdDocInfo(docTypeId, docId, versionMajorId);
        }
        #endregion


        #region Ajax

        /// <summary>
        /// Builds client script that applies the chosen template to the form. It returns null when
        /// the selection is empty, is not a Guid, or names a template that cannot be loaded. It
        /// throws when no document is downloadable.
        /// </summary>
        private string HandleTemplateSelectionChangeAndReturnScriptContent()
        {
            // We have at least one accessible document -- however, none of the templates rely on any document field codes
            // so it doesn't matter too much which document we use, so we just use the first accessible one
            var info = _docInfoList.FirstOrDefault(
                    docInfo => _downloadAllowedDocumentIds.Contains(docInfo.DocId));
            if (info == null)
                throw new Exception(Properties.Resources.action_email_DocumentNoPermission);
            var docId = info.DocId;

            string templateValue = _localView.SelectedTemplate;

            Guid messageTemplateId;
            string templateRecipient = "";
            string templateCopyRecipient = "";
            string templateSubject = "";
            string templateBody = "";
            bool templateAllowCustomization = true;
            // Guid.TryParse fails for any text that is not a Guid, so such values return null just
            // as an empty selection does.
            if (string.IsNullOrEmpty(templateValue) || !Guid.TryParse(templateValue, out messageTemplateId))
                return null;

            // Deal with empty template
            if (messageTemplateId != Guid.Empty)
            {
                // Get template data
                var messageTemplate = new MessageTemplate();
                if (!messageTemplate.LoadByPrimaryKey(messageTemplateId)) return null;

                // Load and expand template data
                templateRecipient
                    = MessageTemplate.GetStringWithCodesExpanded(
                        messageTemplate.RecipientList.Trim(), WorkflowRule.ObjectType.Document,
                        docId, new Dictionary<string, string>());
                templateCopyRecipient
                    = MessageTemplate.GetStringWithCodesExpanded(
                        messageTemplate.CopyRecipientList.Trim(), WorkflowRule.ObjectType.Document,
                        docId, new Dictionary<string, string>());
                templateSubject
                    = MessageTemplate.GetStringWithCodesExpanded(
                        messageTemplate.Subject.Trim(), WorkflowRule.ObjectType.Document,
                        docId, new Dictionary<string, string>());
                templateBody
                    = MessageTemplate.GetStringWithCodesExpanded(
                        messageTemplate.Body.Trim(), WorkflowRule.ObjectType.Document,
                        docId, new Dictionary<string, string>());
                templateAllowCustomization = messageTemplate.AllowCustomization.Value;
            }

            var scriptContent
                = string.Format("action_email_applyTemplate({0}, '{1}', '{2}', '{3}', '{4}');",
                                templateAllowCustomization.ToString().ToLowerInvariant(),
                                templateRecipient.Replace("\\", "\\\\").Replace("'", "\\'"),
                                templateCopyRecipient.Replace("\\", "\\\\").Replace("'", "\\'"),
                                templateSubject.Replace("\\", "\\\\").Replace("'", "\\'"),
                                templateBody.Replace("\\", "\\\\").Replace("'", "\\'").Replace("\r\n", "\\u000D\\u000A"))
                  // Force adjust to min-allowed height (3 rows)
                  // (this is needed here because we're modifying the text and moving the caret)
                  + "textbox_setMultilineHeight(document.getElementById('"
                  + _localView.GetMessageTextboxId()
                  + "'));";
            return scriptContent;
        }

        /// <summary>
        /// Validates the form, builds and queues the mail, then saves new addresses. Validation
        /// errors are collected into one exception before anything is built. Recipients,
        /// attachments and logs follow, then the size check, the asynchronous send and the
        /// address-book update. On success it returns the script that hides the dialog.
        /// </summary>
        private string HandleSendButtonClickAndReturnScript()
        {
            string emailTo = _localView.AddresseeTo.Trim();
            string emailCc = _localView.AddresseeCc.Trim();
            string zipFileName = _localView.ZipFileName.Trim();
            string emailSubject = _localView.Subject;
            string emailMessage = _localView.Message;


            string errors = "";

            // TO and CC emails check
            List<string> toArr = new List<string>(emailTo.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries));
            List<string> ccArr = new List<string>(emailCc.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries));

            Regex regxEmail = new Regex(User.regxEmail);

            // Each entry is trimmed in place, so the recipient and address-book steps later see
            // trimmed values. Every address failing the user e-mail regex is appended to the error
            // text.
            for (int i = toArr.Count; i > 0; i--)
            {
                int index = i - 1;
                toArr[index] = toArr[index].Trim();
                if (!regxEmail.IsMatch(toArr[index]))
                    errors += toArr[index] + " <br />";
            }
            for (int i = ccArr.Count; i > 0; i--)
            {
                int index = i - 1;
                ccArr[index] = ccArr[index].Trim();
                if (!regxEmail.IsMatch(ccArr[index]))
                    errors += ccArr[index] + " <br />";
            }

            // No recipients at all replaces any other message. Otherwise invalid addresses get a
            // header line above them.
            if (toArr.Count < 1 && ccArr.Count < 1)
                errors = Properties.Resources.action_email_EnterEMailAddresses;
            else if (errors.Length >= 1)
                errors = Properties.Resources.action_email_EmailNotValid + "<br />" + errors;



            // Password Protection -- validate (only if force encrypt is on AND forceZip is on)
            var mailSettings = new XmlKeyedSection.EmailSettings();
            // Zipping applies when forced by settings or chosen by the user. Encryption applies
            // when both force settings are on or the user chose it. The password is checked only
            // when both are on and there were no address errors.
            bool emailZippedAttachments = mailSettings.ForceZipOfAllEmailAttachments
                                          || _localView.ZipAttachments;
            bool encryptZippedAttachments = (mailSettings.ForceZipOfAllEmailAttachments
                                             && mailSettings.ForceEncryptedPasswordOfZippedAttachments)
                                            || _localView.PasswordProtectZip;
            if (string.IsNullOrEmpty(errors)
                && emailZippedAttachments
                && encryptZippedAttachments
                )
            {
                if (_localView.ZipFilePassword.Length == 0)
                    errors = Properties.Resources.action_email_ZipFilePasswordCantBeBlank;
                else if (_localView.ZipFilePassword != _localView.ZipFilePasswordConfirm)
                    errors = Properties.Resources.action_email_ZipFilePasswordsDontMatch;
            }

            // throw exceptions (will be dealt with higher up)
            if (errors.Length > 0)
            {
                // All validation messages travel in this one exception, with <br /> separators,
                // for the caller to display.
                throw new Exception(errors);
            }


            Chilkat.Email mail = new Chilkat.Email();
            // from
            mail.FromName = _localView.From;
            // The from address stays empty when the user has no e-mail; the display name set in
            // InitCurrentItem is still used.
            mail.FromAddress = (_currentUser.Email.Length > 0) ? _currentUser.Email : "";
            mail.Subject = _localView.Subject;
            mail.Body = _localView.Message;

            Chilkat.Zip attachmentZipFile = null;
            // One zip holds every attachment. Files are appended while the documents are
            // processed, and the zip is written to memory and attached once they are all done.
            if (emailZippedAttachments)
            {
                attachmentZipFile = new Chilkat.Zip();
                attachmentZipFile.UnlockComponent("CHILKAT_UNLOCK_CODE");

                // Set temp dir to our app_data dir (this way we can do this without IIS_IUSRS required)
                // (if temp dir isn't set, we need IIS_IUSRS to have write permissions)
                attachmentZipFile.TempDir = System.IO.Path.Combine(HttpContext.Current.Server.MapPath("~/"), "App_Data");

                attachmentZipFile.NewZip(zipFileName);
                if (encryptZippedAttachments)
                {
                    attachmentZipFile.Encryption = 4; // AES-256
                    attachmentZipFile.EncryptPassword = _localView.ZipFilePassword;
                }
            }

            //to and cc
            // Chilkat has a restriction on the number of to's + cc's, but it's iffy since it can vary based on name length, hence adding each email separately...
            foreach(var emailAddress in toArr)
                mail.AddTo("", emailAddress);
            foreach(var emailAddress in ccArr)
                mail.AddCC("", emailAddress);

            // Repeats the version deduplication and permission checks of InitCurrentItem. Here,
            // blocked, denied or missing documents are skipped silently and the mail is still
            // sent.
            if (_isMulti)
            {
                var versionIds = new List<Guid>();
                var unifiedPermCache = new Dictionary<Tuple<Guid, bool>, DocTypePermission>();
                HashSet<Guid> substituteUserIds = null;
                foreach (DocIdDocInfo info in _docInfoList)
                {
                    Guid versionId = DocumentVersion.GetVersionMajorIdByVersionId(info.DocVersionId).Value;
                    string versionPath = DocumentVersion.GetDocPathByDocVersionId(versionId);
                    // The FileInfo is built before deduplication; the attachment helpers use it
                    // for the zip entry name and directory.
                    FileInfo fileInfo = new FileInfo(versionPath);

                    if (versionIds.Contains(versionId)) continue;
                    versionIds.Add(versionId);

                    if (!_limitingFieldAllowedDocumentIds.Contains(info.DocId))
                        continue;

                    var unifiedPerms = GetMemoizedDownloadPermission(info, unifiedPermCache, ref substituteUserIds);

                    if (!unifiedPerms.AllowDocDownload.Value || !System.IO.File.Exists(versionPath)) continue;

                    // Save it & add it

                    // document
                    var doc = new DocumentVersion();
                    // A capture form that allows submission by e-mail recipients is attached from
                    // the stream produced by DocumentLookup, not from the stored file. The stored
                    // file is used when the stream is null or empty.
                    if (doc.LoadByPrimaryKey(info.DocVersionId) && doc.IsCaptureForm.HasValue && doc.IsCaptureForm.Value &&
                        doc.DocumentVersionForm.AllowSubmissionByEmailRecipients.Value)
                    {
                        // specifically handle capture forms and getting the PDF from there instead
                        var dl = new DocumentLookup(info, HttpContext.Current);
                        var stream = dl.GetStream(null, false, true);
                        if (stream == null || stream.Length == 0)
                        {
                            // use doc path instead (new file isn't ready yet)
                            AddDocPathAttachmentToMail(ref mail, emailZippedAttachments, attachmentZipFile, fileInfo,
                                versionPath);
                        }
                        else
                        {
                            AddCaptureFormAttachmentToMail(ref mail, stream, emailZippedAttachments, attachmentZipFile,
                                fileInfo, versionPath);
                        }
                    }
                    else
                    {
                        // otherwise, just use doc path as usual
                        AddDocPathAttachmentToMail(ref mail, emailZippedAttachments, attachmentZipFile, fileInfo, versionPath);
                    }

                    // Log
                    LogEntry log = new LogEntry();
                    log.AddNew();
                    log.UserId = _currentUser.Id.Value;
                    log.DomainUserName = _currentUser.DomainUserName;
                    log.IPAddress = _localView.AuthenticatedUser_IpAddress;
                    log.Action = LogEntry.ActionType.Email.ToString();
                    log.DocumentPath = versionPath;
                    log.EmailRcpt = emailTo;
                    if (!string.IsNullOrEmpty(emailCc))
                        log.EmailRcpt += ";" + emailCc;
                    log.EmailSubj = emailSubject;
                    log.EmailBody = emailMessage;
                    log.ReasonForAccess = _localView.ReasonForAccess;
                    try
                    {
                        log.Save();
                    }
                    catch (Exception)
                    {
                        // this caused some odd deadlocking -- eat exceptions for a log entry as unimportant...
                    }
                }
            }
            else
            {

                // The single path uses the same capture-form and logging steps as the multi path.
                // A limiting-field block throws, while a denied download or missing file sends the
                // mail without an attachment or log entry.
                DocIdDocInfo docInfo = _docInfoList[0];

                Guid versionId = DocumentVersion.GetVersionMajorIdByVersionId(docInfo.DocVersionId).Value;
                string versionPath = DocumentVersion.GetDocPathByDocVersionId(versionId);
                FileInfo fileInfo = new FileInfo(versionPath);
                
                if (!_limitingFieldAllowedDocumentIds.Contains(docInfo.DocId))
                    throw new Exception(Properties.Resources.action_email_DocumentNoPermission);


                var unifiedPerms
                    = Dravobex.ContentCentral.BusinessObjects.DocTypePermission.GetUnifiedPermissions(docInfo.DocTypeId,
                        _currentUser.Id.Value, docInfo.DocId);

                if (unifiedPerms.AllowDocDownload.Value && System.IO.File.Exists(versionPath))
                {
                    // document
                    var doc = new DocumentVersion();
                    if (doc.LoadByPrimaryKey(docInfo.DocVersionId) && doc.IsCaptureForm.HasValue && doc.IsCaptureForm.Value && doc.DocumentVersionForm.AllowSubmissionByEmailRecipients.Value)
                    {
                        // specifically handle capture forms and getting the PDF from there instead
                        var dl = new DocumentLookup(docInfo, HttpContext.Current);
                        var stream = dl.GetStream(null, false, true);
                        if (stream == null || stream.Length == 0)
                        {
                            // use doc path instead (new file isn't ready yet)
                            AddDocPathAttachmentToMail(ref mail, emailZippedAttachments, attachmentZipFile, fileInfo, versionPath);
                        }
                        else
                        {
                            AddCaptureFormAttachmentToMail(ref mail, stream, emailZippedAttachments, attachmentZipFile, fileInfo, versionPath);
                        }
                    }
                    else {
                        // otherwise, just use doc path as usual
                        AddDocPathAttachmentToMail(ref mail, emailZippedAttachments, attachmentZipFile, fileInfo, versionPath);
                    }

                    // Log
                    LogEntry log = new LogEntry();
                    log.AddNew();
                    log.UserId = _currentUser.Id.Value;
                    log.DomainUserName = _currentUser.DomainUserName;
                    log.IPAddress = HttpContext.Current.Request.UserHostAddress.ToString();
                    log.Action = LogEntry.ActionType.Email.ToString();
                    log.DocumentPath = versionPath;
                    log.EmailRcpt = emailTo;
                    if (!string.IsNullOrEmpty(emailCc))
                        log.EmailRcpt += ";" + emailCc;
                    log.EmailSubj = emailSubject;
                    log.EmailBody = emailMessage;
                    log.ReasonForAccess = _localView.ReasonForAccess;
                    try
                    {
                        log.Save();
                    }
                    catch (Exception)
                    {
                        // this caused some odd deadlocking -- eat exceptions for a log entry as unimportant...
                    }
                }
            }

            // The zip is named from the view's trimmed ZipFileName and added as one in-memory
            // attachment after every document has been appended.
            if (emailZippedAttachments)
            {
                mail.AddDataAttachment(zipFileName, attachmentZipFile.WriteToMemory());
                attachmentZipFile.Dispose();
            }

            // if this is a graph exchange user, ensure we won't hit that 4MB limitation...
            var smtpConfig = new XmlKeyedSection.MailSettings();
            var isGraph = smtpConfig.EmailServerTypeEnum == OutgoingEmailServerType.OAuth2;
            // The limit applies only to OAuth2 mail with the Azure provider. It sums the sizes of
            // all attachments, which is just the zip when zipping, against 150 * 1024 * 1024 =
            // 157,286,400 bytes and throws before sending when exceeded.
            if (isGraph && smtpConfig.OAuth2ProviderEnum == OAuth2ProviderType.Azure)
            {
                // 150MB max for attachments
                var totalSize = Enumerable.Range(0, mail.NumAttachments).Sum(x => mail.GetAttachmentSize(x));
                if (totalSize > 150 * 1024 * 1024)
                    throw new Exception(Properties.Resources.action_email_CouldNotSendEmailAzureSizeLimit);
            }

            // send asynchronously
            var sendRecipient = emailTo;
            var sendSubject = string.IsNullOrEmpty(emailSubject)
                         ? Properties.Resources.action_email_NoSubject
                         : emailSubject;
            var couldNotSendEmailErrorMessage
                = string.Format(Properties.Resources.action_email_CouldNotSendEmailFormat, sendRecipient, sendSubject);
            Messaging.SendEmailAsync(mail, "AdmCCWebsite", couldNotSendEmailErrorMessage);


            // Add all e-mails entered by the user to their address book IF they don't already exist...
            List<string> emailAddressList = new List<string>();
            foreach (string emailAddress in toArr)
            {
                if (!emailAddressList.Contains(emailAddress.Trim().ToLower()))
                {
                    emailAddressList.Add(emailAddress);
                }
            }
            foreach (string emailAddress in ccArr)
            {
                if (!emailAddressList.Contains(emailAddress.Trim().ToLower()))
                {
                    emailAddressList.Add(emailAddress);
                }
            }

            var itemCollection = new UserAddressBookItemCollection();
            foreach (var emailAddress in emailAddressList)
            {
                UserAddressBookItem emailItem = new UserAddressBookItem();
                // Only addresses with no existing entry for this user get a new row, using the
                // address as contact name. Email is filled whenever it is still empty, and every
                // item is attached for one batch save.
                if (emailItem.GetCountByUserAndEmail(_currentUser.Id.Value, emailAddress) == 0)
                {
                    // Doesn't exist, add as a new item

                    emailItem.AddNew();
                    emailItem.UserId = _currentUser.Id.Value;
                    emailItem.ContactName = emailAddress;
                }
                if (string.IsNullOrEmpty(emailItem.Email))
                {
                    emailItem.Email = emailAddress;
                }
                itemCollection.AttachEntity(emailItem);
            }

            try
            {
                // Save failures are ignored, so the queued mail and the dialog result do not
                // depend on the address-book update.
                itemCollection.Save();
            }
            catch (Exception)
            {
                // possible unique constraint violation (exists in DB but not in session...)?
            }

            // Hide dialog box...
            return Core.Ajax_GetHideActionBoxScript();
        }

        /// <summary>
        /// Attaches a stored file. When zipping, it is appended to the zip root and nothing is
        /// added to the mail directly. A .csv file, matched case-insensitively, is attached with an
        /// explicit text/csv type; any other file goes through AddFileAttachment.
        /// </summary>
        private static void AddDocPathAttachmentToMail(ref Chilkat.Email mail, bool zipAttachments,
            Chilkat.Zip zipFileAttachment, FileInfo docPathFileInfo, string docPath)
        {
            if (zipAttachments)
            {
                AppendFileToRootOfZipFile(zipFileAttachment, docPathFileInfo);
                return;
            }


            if (System.IO.Path.GetExtension(docPath.ToLower()).Equals(".csv"))
            {
                mail.AddFileAttachment2(docPath, "text/csv");
                return;
            }


            mail.AddFileAttachment(docPath);
        }

        /// <summary>
        /// Same branching as AddDocPathAttachmentToMail, but the content comes from the fully read
        /// stream. The stored path is used only for the attachment name, or for the entry name and
        /// folder in the zip.
        /// </summary>
        private static void AddCaptureFormAttachmentToMail(ref Chilkat.Email mail, System.IO.Stream s, bool zipAttachments, Chilkat.Zip zipFileAttachment, FileInfo docPathFileInfo, string docPath)
        {
            var bytes = DownloadHelper.ReadStreamToEndAndReturnByteArray(s);

            if (zipAttachments)
            {
                AppendFileToRootOfZipFile(zipFileAttachment, docPathFileInfo, bytes);
                return;
            }

            if (System.IO.Path.GetExtension(docPath.ToLower()).Equals(".csv"))
            {
                mail.AddDataAttachment2(docPath, bytes, "text/csv");
                return;
            }

            mail.AddDataAttachment(docPath, bytes);
        }

        /// <summary>
        /// Setting AppendFromDir to the file's own directory makes the entry path just the file
        /// name, so /store/v1/a.pdf is added as "a.pdf" at the zip root.
        /// </summary>
        private static void AppendFileToRootOfZipFile(Chilkat.Zip zipFileAttachment, FileInfo docPathFileInfo)
        {
            zipFileAttachment.AppendFromDir = docPathFileInfo.Directory.FullName;
            zipFileAttachment.AppendOneFileOrDir(docPathFileInfo.Name, false);
        }

        /// <summary>
        /// Creates a root-level entry named after the stored file but filled from the given bytes,
        /// so the capture-form output replaces the stored content inside the zip.
        /// </summary>
        private static void AppendFileToRootOfZipFile(Chilkat.Zip zipFileAttachment, FileInfo docPathFileInfo, byte[] fileContent)
        {
            zipFileAttachment.AppendFromDir = docPathFileInfo.Directory.FullName;
            zipFileAttachment.AppendData(docPathFileInfo.Name, fileContent);
        }



        /// <summary>
        /// Only "odcb_addressbook" is served; any other combo id gets null.
        /// </summary>
        public override IOnDemandComboBoxDataSource GetOnDemandComboBoxDataSource(string id)
        {
            if (id == "odcb_addressbook")
                return new OnDemandComboBoxAddressBookDataSource(_currentUser, true);
            return null;
        }

        /// <summary>
        /// Routes Ajax posts. When a changeEvent field is present, only "template" is accepted and
        /// its script is wrapped in a script element; any other value throws. A post without
        /// changeEvent is treated as the send button.
        /// </summary>
        public override string Ajax_GetContent(string targetTypeOptional)
        {
            // Check for Change events
            string changeEvent = "changeEvent";
            if (_formData[changeEvent] != null)
            {
                string script = string.Empty;
                string value = _formData[changeEvent];
                switch (value)
                {
                    case "template":
                        script = HandleTemplateSelectionChangeAndReturnScriptContent();
                        break;
                    default:
                        throw new Exception("Invalid change event.");
                }
                return HtmlHelper.GetScriptElementAsString(script);
            }
            return HandleSendButtonClickAndReturnScript();
        }

        #endregion

        #region Properties -- Private

        /// <summary>
        /// The view as its e-mail-specific interface, set first in the constructor.
        /// </summary>
        private EmailView_I _localView { get; set; }

        #endregion


        #region State

        private bool _isDocumentHistory;
        /// <summary>
        /// Not read or written anywhere in this class.
        /// </summary>
        private Regex _selectedCardRegex;
        /// <summary>
        /// Card ids from the base class's GetSelectedCardIds; stays null when the constructor
        /// received a ContentItemId.
        /// </summary>
        private string[] _selectedCardIds;

        /// <summary>
        /// True only when more than one card was selected. It chooses between the listing paths and
        /// the throwing paths in InitCurrentItem and HandleSendButtonClickAndReturnScript.
        /// </summary>
        private bool _isMulti;

        /// <summary>
        /// Documents in selection order. It has one element for a ContentItemId and may repeat
        /// versions when several cards resolve to the same one.
        /// </summary>
        private DocIdDocInfo[] _docInfoList;

        #endregion
    }
}
