/*
 * Handles uploading a new revision of a document within a check-out/check-in action cycle. Items
 * checked out to anyone are skipped with a message; any other item gets the upload view. When the
 * upload is posted, Ajax_GetContent takes the first file stored in session for the upload id.
 * UploadRevisionForUploadedFile turns that file into a new major version and records page count,
 * capture form fields, extracted metadata, file size and thumbnail. It also queues catalog and
 * workflow commands, logs the action and copies the file to a secondary location. Exceptions come
 * back wrapped with the name of a client function to call on close.
 */
using Dravobex.ASPNET.Controls.MaterialDesign.Base;
using Dravobex.ASPNET.Controls.MaterialDesign.Utility;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.WebUI.Base;
using Dravobex.ContentCentral.WebUI.Action.Base;
using Dravobex.ContentCentral.WebUI.Properties;
using EntitySpaces.Core;
using O2S.Components.PDF4NET;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.UI;

namespace Dravobex.ContentCentral.WebUI.Action
{
	public class UploadRevisionPresenter
		: CheckOutInPresenterBase<UploadRevisionView_I>
	{
		public UploadRevisionPresenter(UploadRevisionView_I view, NameValueCollection formData = null, bool isAjax = false)
			: base(view, formData, isAjax) { }

		/// <summary>
		/// Only items that are not checked out reach the upload form; neither argument is
		/// consulted.
		/// </summary>
		protected override void InitCurrentItemAction_NotCheckedOut(Guid actionItemId, bool isOnApprovalProcessAndCheckoutNotAllowed)
		{
			_localView.ViewType = UploadRevisionViewType.UploadRevision;
		}

		protected override void InitCurrentItemAction_CheckedOutToAnotherUser(Guid actionItemId, Guid checkedOutToUserId, bool currentUserCanUndoCheckOut)
		{
			var user = new User();
			var userFound = user.LoadByPrimaryKey(checkedOutToUserId);

			// Falls back to the raw user id when that user record cannot be loaded.
			var checkedOutToUserDisplayName = ((userFound) ? user.DomainUserName : checkedOutToUserId.ToString());
			Base.Common.SkipCurrentItem(_localView, actionItemId, string.Format(WebUI.Properties.Resources.action_uploadrevision_CheckedOutByUserFormat, checkedOutToUserDisplayName));
		}

		protected override void InitCurrentItemAction_CheckedOutToCurrentUser(Guid actionItemId)
		{
			Base.Common.SkipCurrentItem(_localView, actionItemId, WebUI.Properties.Resources.action_uploadrevision_CheckedOutByCurrentUser);
		}

		void UploadRevisionForUploadedFile(WebUI.Base.UploadHelper.UploadedFileMetadata fileData)
		{
			var docDocInfo = GetDocInfoForCurrentActionItem();
			var docId = docDocInfo.DocId;

			var doc = new Document();
			if (!doc.LoadByPrimaryKey(docId))
				throw new Exception(WebUI.Properties.Resources.exception_CannotLoadDocument);

			if (!HasPermissions(doc, _currentUser))
				throw new Exception(WebUI.Properties.Resources.action_uploadrevision_NoPermissionError);

			// The new major version is added before the file is moved, so its path becomes the
			// destination.
			doc.AddVersionMajor(_currentUser.DomainUserName, DocumentVersion.ActionEnum.UploadNew);
			var currentDocPath = doc.CurrentVersionMajor.GetDocPath();

			var docExtension = Path.GetExtension(fileData.FileName);
			var currentDocExtension = Path.GetExtension(currentDocPath);

			// The comparison is case-sensitive, so uploading a '.PDF' file over a '.pdf' document
			// still changes the stored extension.
			if (currentDocExtension != docExtension)
				currentDocPath = doc.CurrentVersionMajor.ChangeExtension(docExtension);

			try { File.Move(fileData.Path, currentDocPath); } catch { }; // do nothing to avoid cryptic "file in use" errrs in gui

			// For PDF files, get the actual number of pages in the file
			var pageCount = 1;
			// Also case-sensitive: a file ending in '.PDF' keeps a page count of 1.
			if (Path.GetExtension(currentDocPath) == ".pdf")
			{
				try
				{
					var pdfDocument = new PDFDocument(currentDocPath);
					pageCount = pdfDocument.Pages.Count;

					pdfDocument.Dispose();
				}
				catch { }
			}

			doc.CurrentVersionMajor.PagesCaptured = pageCount;
			doc.CurrentVersionMajor.Save();

			var isCaptureForm = doc.CurrentVersionMajor.IsCaptureForm;
			if (isCaptureForm.Value)
			{
				try
				{
					using (var pdfDocument = new PDFDocument(currentDocPath))
					{
						pdfDocument.SerialNumber = "PDF4NET-SERIAL-PLACEHOLDER";

						var fieldValuesByName = DocTypeCaptureForm.GetFormFields(pdfDocument, doc.DocTypeId.Value, doc.CurrentVersionMajor.DocumentVersionForm.FormTypeEnum);

						var signatureCount = DocTypeCaptureForm.GetSignatureCount(pdfDocument);
						doc.CurrentVersionMajor.DocumentVersionForm.SignatureCount = signatureCount;

						// Ensure that the field values don't consist of illegal characters
						DocTypeCaptureForm.RejectUnsafeFormFieldValues(fieldValuesByName);

						var docTypeFieldNames = new DocTypeFieldCollection();
						docTypeFieldNames.LoadByDocTypeIdAndFieldType(
							doc.DocTypeId.Value,
							DocTypeFieldType.All,
							DocTypeFieldLineItemType.Both);

						// Now update the doc index fields we have just extracted from the Capture Form PDF form fields
						var indexFieldGuidsByValue = doc.GetFieldsAndValues(DocTypeFieldLineItemType.Both);
						foreach (var kvp in fieldValuesByName)
						{
							// Form field names are matched to doc type field names ignoring case.
							// Form fields without a match are left out of the index fields but are
							// still saved in FormFieldsXml.
							var docTypeField = docTypeFieldNames.FirstOrDefault(x => string.Compare(x.Name, kvp.Key, StringComparison.InvariantCultureIgnoreCase) == 0);
							if (docTypeField != null)
								indexFieldGuidsByValue[docTypeField.Id.Value] = kvp.Value;
						}

						doc.SetFieldsAndValues(indexFieldGuidsByValue);

						doc.CurrentVersionMajor.DocumentVersionForm.FormFieldsXml = Document.FieldsByNameToXml(fieldValuesByName);
						doc.CurrentVersionMajor.DocumentVersionForm.Save();
					}
				}
				catch { }
			}

			// Extract index field values from DWG attributes
			DwgAttributeExtractor.TryPopulateFieldsFromFile(currentDocPath, doc);

			// Extract metadata from Office document previews and populate the metadata and static fields accordingly
			OfficeMetadataExtractor.TryPopulateFieldsFromFile(currentDocPath, doc);

			// Update the doc.ModifiedUtc property
			try
			{
				doc.ModifiedUtc = DateTime.UtcNow;
				doc.Save();

				// Update file size in the database
				var docFileInfo = new FileInfo(currentDocPath);
				// Size is read from the file now at currentDocPath, which is after the move and
				// any extension change.
				doc.CurrentVersionMajor.DocumentVersionFile.FileSize = docFileInfo.Length;
				doc.CurrentVersionMajor.DocumentVersionFile.Save();

				doc.CurrentVersionMajor.DocumentVersionFile.CreateThumbnail(currentDocPath, false);

				// Queue a catalog index update for this version
				try
				{
					var commandUpdateToCatalog = new ServiceCommand();
					commandUpdateToCatalog.AddNew();

					var docTypeVersionIds = new List<Guid>();
					docTypeVersionIds.Add(doc.CurrentVersionMajor.Id.Value);

					// Queues only the single new version id, for the catalog of the document's
					// type.
					commandUpdateToCatalog.SetCatalogCommandAddAndUpdateListedAtomic(
						doc.UpToDocTypeByDocTypeId.CatalogId.Value,
						docTypeVersionIds);

					commandUpdateToCatalog.Save();
				}
				catch { }
			}
			catch { }

			// Send workflow trigger for revision uploaded
			new WorkflowTrigger.ContentRevisionUpload.DocType(null, false).CreateServiceCommand(
				doc.Id.Value, true, false,
				new Dictionary<string, string>
				{
					{ "CatalogId", doc.UpToDocTypeByDocTypeId.CatalogId.Value.ToString("N") },
					{ "DocTypeId", doc.DocTypeId.Value.ToString("N") },
					{ "UserId", _currentUser.Id.Value.ToString("N") }
				});

			// Log this
			var logEntry = new LogEntry();
			logEntry.AddNew();

			// The address comes from the current HTTP request rather than from the view.
			logEntry.IPAddress = HttpContext.Current.Request.UserHostAddress.ToString();
			logEntry.UserId = _currentUser.Id.Value;
			logEntry.DomainUserName = _currentUser.DomainUserName;
			logEntry.Action = LogEntry.ActionType.UploadRevision.ToString();
			logEntry.DocumentPath = currentDocPath;

			try
			{
				logEntry.Save();
			}
			catch (Exception)
			{
				// We want to make the log a suggestion only -- ignore any errors in the log, so the operation can succeed
			}

			// Runs after logging, using the catalog's capture base destination path and the
			// version file's base name.
			Document.CopyToDocumentSecondary(
				currentDocPath,
				doc.UpToDocTypeByDocTypeId.UpToCatalogByCatalogId.CaptureBaseDestinationPath,
				doc.CurrentVersionMajor.DocumentVersionFile.BaseName,
				doc.Id.Value);
		}

		private bool HasPermissions(Document doc, User currentUser)
		{
			var perm = DocTypePermission.GetUnifiedPermissions(
				doc.DocTypeId.Value, currentUser.Id.Value, doc.Id.Value);

			// Edit right comes from AllowDocEdit or, only when the view's content location is the
			// approval queue grid, from AllowDocEditInApprovalQueue. For example, AllowDocEdit
			// false with the approval-queue right true passes only in that grid.
			var hasEditRight = (perm.AllowDocEdit.Value == true
								||
								(_localView.ContentLocation == GridColumn.TypeOfGrid.ApprovalQueue &&
								perm.AllowDocEditInApprovalQueue.Value == true)
							   );

			// Even with edit right, any existing check-out record for the document refuses the
			// upload.
			return hasEditRight && (doc.DocumentCheckedOutCollectionByDocumentId.Count == 0);
		}

		public override string Ajax_GetContent(string targetTypeOptional)
		{
			try
			{
				var actionboxReloadScript = GetActionBoxReloadScript("~/Action/UploadRevision.ascx");

				// A skipped item ends the cycle without uploading anything.
				if (_localView.SkippedActionItemId != null)
					return GetContentForContentItemEndCycle(actionboxReloadScript);

				var uploadId = Dravobex.ContentCentral.BusinessObjects.Web.KeyValueUtility.GetUploadIdFromCollection(_formData);
				if (uploadId == null)
					throw new Exception(WebUI.Properties.Resources.exception_SelectAFileToUpload);

				var uploads = UploadHelper.GetUploadedFileMetadataFromSession(_localView.GetSessionState(), uploadId.Value);
				if (uploads == null || uploads.Length == 0)
					throw new Exception(WebUI.Properties.Resources.exception_SelectAFileToUpload);

				// Only the first stored file is used; any further files under the same upload id
				// are ignored.
				UploadRevisionForUploadedFile(uploads[0]);

				// The extra true argument is passed only on this successful upload path.
				return GetContentForContentItemEndCycle(actionboxReloadScript, true);
			}
			catch (Exception ex)
			{
				throw new WrapperExceptionWithCloseFunctionException(ex, "action_uploadrevision_toggleDisplayToUpload");
			}
		}
	}
}
