/*
 * Creates a QCard for appending to or replacing the current document, and lets the user change
 * where an append is placed. On first load the constructor validates the document through
 * GetQCard, which saves a new card. It then points the view at the card's PDF through
 * ViewQCardHandler and sets up the combo box and the action box. On an Ajax "changeEvent"
 * postback, the card is reloaded by the barcode in the hidden field and its action switches
 * between Append and Prepend. GetQCard throws an Exception with a resource message on each failed
 * check.
 */
using Dravobex.ASPNET.Controls.MaterialDesign.DataAccess;
using Dravobex.ASPNET.Controls.MaterialDesign.Utility;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Web;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Base;
using Dravobex.NetExt;
using EntitySpaces.Core;
using System;
using System.Collections.Specialized;
using System.IO;

namespace Dravobex.ContentCentral.WebUI.Action
{
    using Dravobex.ContentCentral.WebUI.Properties;
    public class AppendReplaceQCardPresenter
        : LocalUserControlMaterialDesignPresenter
    {
        #region Constructor
        public AppendReplaceQCardPresenter(AppendReplaceQCardView_I view,
            NameValueCollection formData = null, bool isAjax = false)
            : base(view, formData, isAjax)
        {
            _localView = view;

            //  this should be called on initial load only
            if (!isAjax)
            {
                // A missing value counts as false, so the card is created as a replace.
                var isAppendNullable = KeyValueUtility.GetIsDocumentAppendFromCollection(_formData);
                var isAppend = isAppendNullable.HasValue && isAppendNullable.Value;

                // The card starts as an append at the end, which matches the combo box default of
                // End. A later Ajax change can turn it into a Prepend.
                var qcard = GetQCard(isAppend, false);

                //  display the PDF
                var url = new UrlParams("~/ViewQCardHandler");
                url["id"] = qcard.Barcode;
                url["eod"] = "1";

                _localView.AddObjectToBody(qcard.Barcode, url.Url,
                    "application/pdf", $"width:100%;height:100%;");

                // The position choice is shown only for appends, and only when the capture
                // settings allow inserting at the beginning.
                _localView.AppendPositionControlIsVisible = isAppend &&
                    new PdfCaptureSettings().PdfAllowAppendingAtBeginningOfDoc;

                _localView.SetAppendPositionDataSource(
                    new OnDemandComboBoxEnumDataSource<PdfAppendPosition>(),
                    PdfAppendPosition.End);

                var showActionBoxTitle = isAppend
                    ? Properties.Resources.appendreplaceqcard_title_AppendQCard
                    : Properties.Resources.appendreplaceqcard_title_ReplaceQCard;
                // ShowActionBox comes after the visibility setter because it reads that visibility
                // to choose the size script.
                _localView.ShowActionBox(showActionBoxTitle);
            }
        }
        #endregion

        #region Properties
        private AppendReplaceQCardView_I _localView { get; set; }
        #endregion

        #region Public Methods
        /// <summary>
        /// The checks run in this order: a current action item exists, the file type suits
        /// append/replace, then for appends only the path ends in ".pdf" in any case and the file
        /// exists, the user may edit, and no other user has the file checked out. Only after all of
        /// them pass is the card built and saved.
        /// </summary>
        public QCard GetQCard(bool isAppend, bool insertAtBeginningOfDoc)
        {
            //  get the current document
            var currentActionItemId = GetCurrentActionItemId();
            if (currentActionItemId == null)
            {
                throw new Exception(Resources.exception_CannotLoadDocument);
            }
            var currentDocument = GetDocumentFromIdByContentLocation(currentActionItemId);
            var docId = currentDocument.Id.Value;
            // .Value throws if the document has no current major version id.
            var docVersionMajorId = Document.GetDocCurrentVersionMajorId(docId).Value;

            //  check permissions
            var docIdInfo = new DocIdDocInfo(currentDocument.DocTypeId.Value,
                docId, docVersionMajorId);
            var docPath = DocumentVersion.GetDocPathByDocVersionId(docVersionMajorId);
            var fileName = Path.GetFileName(docPath);
            AppendReplaceHelper.EnsureFileTypeIsCompatibleWithAppendReplace(fileName);

            if (isAppend && string.Compare(Path.GetExtension(docPath), ".pdf", true) != 0)
            {
                throw new Exception(Resources.appendreplaceqcard_DocumentNotPDF);
            }

            if (isAppend && !System.IO.File.Exists(docPath))
            {
                throw new Exception(Resources.exception_DocumentFileNotFound);
            }

            var docTypePermission = DocTypePermission
                .GetUnifiedPermissions(currentDocument.DocTypeId.Value,
                    _currentUser.Id.Value, docId);
            // Edit rights come either from AllowDocEdit or, only in the approval queue grid, from
            // AllowDocEditInApprovalQueue.
            var permissionsAllowed = docTypePermission.AllowDocEdit.Value ||
                (_localView.ContentLocation == GridColumn.TypeOfGrid.ApprovalQueue
                    && docTypePermission.AllowDocEditInApprovalQueue.Value);

            if (!permissionsAllowed)
            {
                throw new Exception(Resources
                    .appendreplaceqcard_NoPermissionToEdit);
            }

            //  check file checked out state
            var docCheckedOut = new DocumentCheckedOut();
            // A checkout record by the current user does not block. Only a checkout by someone
            // else throws, and the message names that user.
            if (docCheckedOut.LoadCustom(docPath))
            {
                if (docCheckedOut.UserId != _currentUser.Id)
                {
                    var userName = docCheckedOut.UpToUserByUserId.DomainUserName;
                    throw new Exception(string.Format(Resources
                        .appendreplaceqcard_DocumentCheckedOutByFormat,
                        userName));
                }
            }

            //  create the qcard
            var qcard = new QCard();

            if (isAppend)
            {
                qcard.SetAppendAtomic(_currentUser.Id.Value,
                    currentDocument.DocTypeId.Value,
                    docId, false, insertAtBeginningOfDoc);
            }
            else
            {
                qcard.SetReplaceAtomic(_currentUser.Id.Value,
                    currentDocument.DocTypeId.Value,
                    docId, false);
            }
            // The card is saved here so the handler URL and later Ajax requests can load it by its
            // barcode.
            qcard.Save();

            return qcard;
        }
        #endregion

        #region Ajax
        private string HandleAppendPositionChangeAndReturnScriptContent()
        {
            // If the setting is off, && stops before Enum.Parse runs and the result is Append. If
            // the setting is on and the selection is "Beginning", the result is Prepend.
            // Enum.Parse throws on a value that is not a name in the enum.
            var insertAtBeginningOfDoc = new PdfCaptureSettings().PdfAllowAppendingAtBeginningOfDoc
                && (PdfAppendPosition)Enum.Parse(typeof(PdfAppendPosition),
                        _localView.SelectedAppendPosition.Value)
            == PdfAppendPosition.Beginning;

            var qcard = new QCard();
            // This reloads the card saved on initial load, using the barcode posted back from the
            // hidden input.
            qcard.LoadCustom(_localView.QCardBarcodeId);
            qcard.ActionEnum = insertAtBeginningOfDoc
                ? QCardAction.Prepend
                : QCardAction.Append;
            qcard.Save();

            // The returned script makes the page reload the PDF so the new position is shown.
            return "action_qcard_reloadPdfObject();";
        }

        public override string Ajax_GetContent(string targetTypeOptional)
        {
            var AJAX_CHANGE_OPERATION_IS_FOR = "changeEvent";
            // Only requests carrying "changeEvent" produce content, and any other request returns
            // null. A change event other than "appendPosition" throws.
            if (_formData[AJAX_CHANGE_OPERATION_IS_FOR] != null)
            {
                var content = string.Empty;

                var changeEvent = _formData[AJAX_CHANGE_OPERATION_IS_FOR];

                if (changeEvent == "appendPosition")
                {
                    content = HandleAppendPositionChangeAndReturnScriptContent();
                }
                else throw new Exception("Invalid change event.");

                return HtmlHelper.GetScriptElementAsString(content);
            }

            return null;
        }
        #endregion
    }
}
