/*
 * Receives a capture-form upload as the raw request body and applies it according to a QCard that
 * is reached through a CaptureFormSession id in the query string. OnLoad may swap the session
 * cookie, adds the user's theme stylesheet, purges expired sessions, loads the session and then
 * dispatches on the QCard action. DoCreate builds a new document from the QCard's field values.
 * DoReplace merges the upload into the current document's PDF, filters which form values may
 * change its fields and saves a new major version. Any exception in that dispatch shows the
 * failure panel and is rethrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.IO;

using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Licensing;
using Dravobex.ContentCentral.WebUI.Base;
using Dravobex.ContentCentral.WebUI.Base.Utility;

using EntitySpaces.Core;

using O2S.Components.PDF4NET;

namespace Dravobex.ContentCentral.WebUI.Capture
{
	public class CaptureFormUpload : System.Web.UI.Page
	{
		/// <summary>
		/// Set in OnLoad from the requesting user. DoReplace uses it for permission and approval
		/// checks, while the version, log entry and triggers are recorded under the QCard's user.
		/// </summary>
		private Guid _currentUserId;
		/// <summary>
		/// Loaded by primary key in OnLoad before dispatch; DoCreate reads the target capture form
		/// through it.
		/// </summary>
		private CaptureFormSession _captureFormSession = new CaptureFormSession();

		protected System.Web.UI.HtmlControls.HtmlForm form1;
		protected System.Web.UI.HtmlControls.HtmlGenericControl divSuccess;
		protected System.Web.UI.WebControls.Localize Localize1;
		protected System.Web.UI.WebControls.Localize Localize2;
		protected System.Web.UI.HtmlControls.HtmlGenericControl pSuccessMessage;
		protected System.Web.UI.WebControls.Localize Localize3;
		protected System.Web.UI.HtmlControls.HtmlGenericControl divFailure;
		protected System.Web.UI.WebControls.Localize Localize4;
		protected System.Web.UI.WebControls.Localize Localize5;
		protected System.Web.UI.HtmlControls.HtmlGenericControl pFailureMessage;

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			// ignore test requests to see if page is live
			if (Request.QueryString["test"] != null)
				return;

			// Handle optional URL parameters
			if (Request.QueryString["sessionId"] != null)
			{
				// Replace the session cookie with the sessionId supplied by the client.
				if (Response.Cookies.Get("ASP.NET_SessionId") != null) { Response.Cookies.Remove("ASP.NET_SessionId"); }
				// The cookie is written to the response, so the client sends this id on its later
				// requests.
				Response.Cookies.Add(new HttpCookie("ASP.NET_SessionId", Request.QueryString["sessionId"]));
			}

			// Inform client of user's color theme choices
			Utility myUtil = new Utility();
			_currentUserId = myUtil.GetUserId(this);
			UITheme myUITheme = new UITheme();
			Guid userThemeId = Guid.Empty;
			UIThemeMember myUIThemeMember = new UIThemeMember();
			// When the user has no theme membership row, no stylesheet link is added.
			if (myUIThemeMember.LoadByPrimaryKey(_currentUserId))
			{
				userThemeId = myUIThemeMember.UIThemeId.Value;
				Header.Controls.Add(UITheme.CreateCssLink(userThemeId));
			}

			try
			{
				// A missing id yields status 400 with a localized description, and the success and
				// failure panels are left unchanged.
				if (Request.QueryString["id"] == null)
				{
					Response.StatusCode = 400;
					Response.StatusDescription = GetLocalResourceObject("SR_UnknownError").ToString();
					return;
				}

				// A malformed id makes the Guid constructor throw, which the catch below turns
				// into the failure panel.
				Guid captureFormSessionId = new Guid(Request.QueryString["id"]);

				// Runs before the lookup, so a session that this call deletes will then fail to
				// load.
				CleanUpCaptureFormSessionsInDB();

				if (!_captureFormSession.LoadByPrimaryKey(captureFormSessionId))
				{
					Response.StatusCode = 400;
					Response.StatusDescription = GetLocalResourceObject("SR_UnknownError").ToString();
					divSuccess.Visible = false;
					divFailure.Visible = true;
					return;
				}

				// CaptureFormSession still exists in database. Process upload per QCard.Action
				QCard myQCard = _captureFormSession.UpToQCardByQCardId;
				// Actions other than Create and Replace do nothing here, and the page renders
				// without further changes.
				switch (myQCard.ActionEnum)
				{
					case QCardAction.Create:
						DoCreate(myQCard);
						break;
					case QCardAction.Replace:
						DoReplace(myQCard);
						break;
				}
			}
			catch (Exception ex)
			{
				divSuccess.Visible = false;
				divFailure.Visible = true;
				pFailureMessage.InnerText = ex.Message;
				// A bare throw rethrows the exception with its original stack trace after the
				// failure text has been set.
				throw;
			}
		}

		/// <summary>
		/// Takes the QCard's stored field values and stamps every auto-capture-date field with the
		/// current local time. It then passes the request body as the filled form to
		/// ProcessNewCaptureFormUpload along with the QCard's user, coding time and approval
		/// processes.
		/// </summary>
		private void DoCreate(QCard qc)
		{
			Dictionary<Guid, string> dictFieldsById = Document.XmlToFieldsById(qc.FieldsXml);

			DocTypeFieldCollection myDocTypeFieldCollection = new DocTypeFieldCollection();
			// Only search fields that are not line items are checked for auto-capture dates.
			myDocTypeFieldCollection.LoadByDocTypeIdAndFieldType(qc.DocTypeId.Value, DocTypeFieldType.Search, DocTypeFieldLineItemType.NonLineItem);
			foreach (DocTypeField currentDocTypeField in myDocTypeFieldCollection)
			{
				if (currentDocTypeField.AutoCaptureDate.Value)
				{
					// A value already present in the QCard is overwritten, so the stamp always
					// reflects upload time in the field's own Format string.
					if (dictFieldsById.ContainsKey(currentDocTypeField.Id.Value))
						dictFieldsById[currentDocTypeField.Id.Value] = DateTime.Now.ToString(currentDocTypeField.Format);
					else
						dictFieldsById.Add(currentDocTypeField.Id.Value, DateTime.Now.ToString(currentDocTypeField.Format));
				}
			}


			// Kick off doc creation.
			DocTypeCaptureForm.ProcessNewCaptureFormUpload(
				qc.DocTypeId.Value,
				_captureFormSession.UpToDocTypeCaptureFormByDocTypeCaptureFormId,
				Request.InputStream,
				dictFieldsById,
				qc.UpToUserByUserId,
				Request.UserHostAddress.ToString(),
				qc.CodingTimeEnum.Value,
				qc.ApprovalProcessesXml);
		}

		/// <summary>
		/// Refuses the upload if another user holds a checkout on the document. Otherwise it merges
		/// the uploaded form into the current major version's PDF and decides which form values may
		/// overwrite field values. It then saves a new major version inside a transaction and
		/// queues follow-up work: workflow triggers, the thumbnail, the catalog command, the
		/// secondary copy, the log entry and a client reload.
		/// </summary>
		private void DoReplace(QCard qc)
		{
			pSuccessMessage.Visible = false;

			//create process data
			Document doc = new Document();
			doc.LoadByPrimaryKey(qc.DocumentId.Value);

			DocumentVersion dv = doc.CurrentVersionMajor;

			DocumentCheckedOut dco = new DocumentCheckedOut();
			// The exception is caught in OnLoad, which shows the failure panel.
			if (dco.LoadCustom(doc.Id.Value) && dco.UserId.Value != qc.UserId.Value)
				throw new Exception(GetLocalResourceObject("SR_CheckedOutError").ToString());

			// originalFieldsById is kept as the before-state for the field-update trigger, while
			// fieldsById receives the merged and filtered changes.
			System.Collections.Generic.Dictionary<Guid, string> originalFieldsById = doc.GetFieldsAndValues(DocTypeFieldLineItemType.NonLineItem);
			Dictionary<Guid, string> fieldsById = doc.GetFieldsAndValues(DocTypeFieldLineItemType.NonLineItem);
			Dictionary<string, string> formFieldsByName = new Dictionary<string, string>();

			DocTypeFieldCollection myDocTypeFieldCollection = new DocTypeFieldCollection();
			myDocTypeFieldCollection.LoadByDocTypeIdAndFieldType(doc.DocTypeId.Value, DocTypeFieldType.Search, 
				DocTypeFieldLineItemType.NonLineItem);

			int numRevisionsAdded = 0;
			bool needsPdfSharpConversion = false; // Fix for when PDF Revision cannot be processed by PDF4Net
			// Through its ref arguments this call fills formFieldsByName with the form's element
			// values and updates fieldsById. It also reports the number of revisions added and
			// whether the result must be written without the PDF4NET reload.
			MemoryStream docBytes = DocTypeCaptureForm.ProcessExistingCaptureFormUpload(
				doc.DocTypeId.Value,
				dv.DocumentVersionForm.FormTypeEnum,
				new FileStream(dv.GetDocPath(), FileMode.Open, FileAccess.Read),
				Request.InputStream,
				myDocTypeFieldCollection,
				ref formFieldsByName,
				ref fieldsById,
				dv.DocumentVersionForm.SubmitButtonName,
				dv.DocumentVersionForm.AllowRevisionsByAnnotationsOnly.Value,
				dv.DocumentVersionForm.MinimumAnnotations,
				ref numRevisionsAdded,
			ref needsPdfSharpConversion);

			// Get a byte array to use after the MemoryStream is closed
			byte[] memStreamByteArray = null;
			// Disposing the BinaryReader also closes docBytes; the byte array is used for the
			// PDF4NET path, and MemoryStream.ToArray still works on the closed stream.
			using (BinaryReader r = new BinaryReader(docBytes))
			{
				memStreamByteArray = r.ReadBytes((int)docBytes.Length);
			}

			XmlKeyedSection.ApprovalProcessSettings approvalProcessSettings = new XmlKeyedSection.ApprovalProcessSettings();
			XmlKeyedSection.DocPropsSettings docPropsSettings = new XmlKeyedSection.DocPropsSettings();
			bool allowEditFields = false;
			bool allowEditFieldsLimiterBlocking = false;
			
			// The field-edit limiter applies only when it is enabled and the settings do not
			// always allow capture-form field changes, and only if the document has approval
			// process steps.
			int approvalProcessCount = 0;
			if ((approvalProcessSettings.AllowFieldEditLimiter && !docPropsSettings.AlwaysAllowCaptureFormFieldChanges))
			{
				approvalProcessCount = ApprovalProcessStepCollection.GetCountByDocument(doc.Id.Value);
				if (approvalProcessCount > 0)
				{
					ApprovalProcessCollection apc = new ApprovalProcessCollection();
					if (apc.LoadByDocumentIdAndFullFieldEditingRestriction(doc.Id.Value))
					{
						int fullLimitCount = 0;
						foreach (ApprovalProcess ap in apc)
						{
							if (!ApprovalProcessCollection.UserHasAssociationWithFullyRestrictiveFieldLimitingApprovalProcessByActiveDocument(
								_currentUserId, doc.Id.Value, ap.Id.Value))
								fullLimitCount++;
						}
						// allowEditFields becomes true only when the user has no association with
						// any of the fully restrictive processes. For example, with two such
						// processes and no association, fullLimitCount is 2, which equals Count;
						// with one association it is 1, so the flag stays false.
						if (apc.Count == fullLimitCount)
							allowEditFields = true;
					}
					// When the first check did not set allowEditFields, a separate check sets a
					// blocking flag that later applies to every field.
					if (!allowEditFields)
					{
						if (ApprovalProcessCollection.UserHasAssociationWithFieldLimitingApprovalProcessByActiveDocumentButIsNotCurrentMember(_currentUserId, doc.Id.Value))
							allowEditFieldsLimiterBlocking = true;
					}
				}
			}

			// Without metadata-edit permission for the doc type, no form value reaches the
			// document fields, though the form values are still stored in FormFieldsXml.
			bool allowFormFieldChanges = true;
			if (!docPropsSettings.AlwaysAllowCaptureFormFieldChanges)
			{
				DocTypePermission unifiedPermissions = DocTypePermission.GetUnifiedPermissions(doc.DocTypeId.Value, _currentUserId, null, null, null, null);
				allowFormFieldChanges = unifiedPermissions.AllowDocMetaEdit.Value;
			}

			if (allowFormFieldChanges)
			{
				// get the formElement Name value that matches the docTypeFields name in the doc type
				foreach (KeyValuePair<string, string> kvp in formFieldsByName)
				{
					// Form element names are matched to doc type field names case-insensitively,
					// and names with no matching field are skipped.
					DocTypeField myDocTypeField = myDocTypeFieldCollection.FirstOrDefault(x => string.Compare(x.Name, kvp.Key, StringComparison.InvariantCultureIgnoreCase) == 0);
					if (myDocTypeField != null)
					{
						bool allowFormElementValueToBeIntegratedIntoDoc = true;

						// This is the same limiter condition as above; when it is false, every
						// matched form value is applied.
						if ((approvalProcessSettings.AllowFieldEditLimiter && !docPropsSettings.AlwaysAllowCaptureFormFieldChanges) &&
							approvalProcessCount > 0)
						{
							// When allowEditFields is set, every form value is withheld; otherwise
							// values are withheld for fields in the user's limited queue, or for
							// all fields when the blocking flag is set.
							if (allowEditFields)
							{
								allowFormElementValueToBeIntegratedIntoDoc = false;
							}
							else
							{
								if (ApprovalProcessMemberFieldPermissionCollection.DocTypeFieldOnDocumentIsInQueueOfUserWithFieldEditLimitation(myDocTypeField.Id.Value, doc.Id.Value, _currentUserId))
								{
									allowFormElementValueToBeIntegratedIntoDoc = false;
								}
								else if (allowEditFieldsLimiterBlocking)
								{
									allowFormElementValueToBeIntegratedIntoDoc = false;
								}
							}
						}

						// The indexer replaces an existing value or adds a new one.
						if (allowFormElementValueToBeIntegratedIntoDoc)
							fieldsById[myDocTypeField.Id.Value] = kvp.Value;
					}
				}
			}

			// save stuff
			Dictionary<Guid, Guid> dictCurrentRevisionApprovalIdsByEntityType = new Dictionary<Guid, Guid>();
			Dictionary<Guid, Guid> dictCurrentRevisionApprovalUserIdsByEntityType = new Dictionary<Guid, Guid>();

			string strNamePdf = "";

			using (DatabaseTransactionScope transactionScope = new DatabaseTransactionScope())
			{
				doc.AddVersionMajor(qc.UpToUserByUserId.DomainUserName, DocumentVersion.ActionEnum.UploadNew);
				// Read after AddVersionMajor, so the path belongs to the new version rather than
				// to dv.
				strNamePdf = doc.CurrentVersionMajor.GetDocPath();

				doc.CurrentVersionMajor.DocumentVersionForm.FormFieldsXml = Document.FieldsByNameToXml(formFieldsByName);
				doc.CurrentVersionMajor.DocumentVersionForm.SignatureCount = numRevisionsAdded;
				doc.CurrentVersionMajor.DocumentVersionForm.Save();

				doc.SetFieldsAndValues(fieldsById);

				// Before sending everything to the document table, reset ModifiedUtc to UtcNow.
				doc.ModifiedUtc = DateTime.UtcNow;
				doc.Save();

				// When the merge flagged a conversion, the merged bytes are written as they are;
				// otherwise the PDF is reopened with PDF4NET, set to single-page layout and saved
				// to the new path.
				if (needsPdfSharpConversion) 
				{
					var outStream = docBytes.ToArray();
					File.WriteAllBytes(strNamePdf, outStream);
				}
				else
				{
					using (MemoryStream memStreamTemporal = new MemoryStream(memStreamByteArray))
					{
						using (PDFDocument documentTemporal = new PDFDocument(memStreamTemporal))
						{
							documentTemporal.SerialNumber = "YOUR-PDF4NET-SERIAL-NUMBER";
							documentTemporal.PageLayout = PDFPageLayout.SinglePage;

							documentTemporal.Save(strNamePdf);
						}
					}
				}

				// Complete is reached only if every save and the file write succeeded.
				transactionScope.Complete();
			}

			// Queue workflow triggers
			UserLicense myUserLicense = new UserLicense();
			// Workflow triggers are queued only for Enterprise and Trial editions.
			if (myUserLicense.Edition == ContentCentralEdition.Enterprise || myUserLicense.Edition == ContentCentralEdition.Trial)
			{
				User user = qc.UpToUserByUserId;

				WorkflowTrigger.ContentField.Update fieldUpdateTrigger = new WorkflowTrigger.ContentField.Update(null, false);
				Dictionary<string, string> fieldUpdateParams = new Dictionary<string, string>();
				fieldUpdateParams.Add("OriginalDocTypeFieldValues", Document.FieldsByIdToXml(originalFieldsById));
				fieldUpdateParams.Add("DocTypeFieldValues", Document.FieldsByIdToXml(fieldsById));
				Dictionary<Guid, string> updatedFieldsById = new Dictionary<Guid, string>();
				// A field counts as updated when it is new or its value differs. For example,
				// original {A:"1", B:"2"} and current {A:"1", B:"3", C:"x"} give {B:"3", C:"x"}.
				foreach (KeyValuePair<Guid, string> field in fieldsById)
				{
					if (!originalFieldsById.ContainsKey(field.Key) || originalFieldsById[field.Key] != field.Value)
						updatedFieldsById.Add(field.Key, field.Value);
				}
				fieldUpdateParams.Add("paramDocTypeFieldsUpdated", Document.FieldsByIdToXml(updatedFieldsById));
				fieldUpdateParams.Add("UserId", user.Id.Value.ToString("N"));
				fieldUpdateTrigger.CreateServiceCommand(doc.Id.Value, true, false, fieldUpdateParams);

				WorkflowTrigger.ContentRevisionUpload.DocType revisionUploadTrigger = new WorkflowTrigger.ContentRevisionUpload.DocType(null, false);
				Dictionary<string, string> revisionUploadParams = new Dictionary<string, string>();
				revisionUploadParams.Add("CatalogId", doc.UpToDocTypeByDocTypeId.CatalogId.Value.ToString("N"));
				revisionUploadParams.Add("DocTypeId", doc.DocTypeId.Value.ToString("N"));
				revisionUploadParams.Add("UserId", user.Id.Value.ToString("N"));
				revisionUploadTrigger.CreateServiceCommand(doc.Id.Value, true, false, revisionUploadParams);
			}

			// The thumbnail is built from the new version's file, which was written inside the
			// transaction.
			doc.CreateThumbnail(strNamePdf);

			// Command for CatalogId and DocId to force addition and last-update statistics
			try
			{
				// Any failure while queuing the catalog add-and-update command is swallowed, so
				// the upload still completes.
				ServiceCommand command = new ServiceCommand();
				command.AddNew();
				List<Guid> documentVersionIdsList = new List<Guid>();
				documentVersionIdsList.Add(doc.CurrentVersionMajor.Id.Value);
				command.SetCatalogCommandAddAndUpdateListedAtomic(doc.UpToDocTypeByDocTypeId.CatalogId.Value, documentVersionIdsList);

				command.Save();
			}
			catch { /*Intentionally ignored*/ }

			// copy for index daemon
			Document.CopyToDocumentSecondary(strNamePdf,
				doc.UpToDocTypeByDocTypeId.UpToCatalogByCatalogId.CaptureBaseDestinationPath,
				doc.CurrentVersionMajor.DocumentVersionFile.BaseName,
				doc.Id.Value);
			// Log revision scanned with cover sheet
			LogEntry le = new LogEntry();
			le.AddNew();
			le.IPAddress = System.Web.HttpContext.Current.Request.UserHostAddress.ToString();
			le.UserId = qc.UserId.Value;
			le.DomainUserName = qc.UpToUserByUserId.DomainUserName;
			le.Action = LogEntry.ActionType.UploadRevision.ToString();
			le.DocumentPath = strNamePdf;
			try
			{
				le.Save();
			}
			catch (Exception)
			{
				// Fail silently
			}

			// Finally do the required client-side page refresh
			string myScript = "window.ccTop.ccUpperFrame.location.replace(window.ccTop.ccUpperFrame.location.href);";
			// The key "reloadResults" registers the script once per page type, and the script
			// reloads the upper frame at its current URL.
			ClientScript.RegisterStartupScript(this.GetType(), "reloadResults", myScript, true);

			return;
		}

		/// <summary>
		/// Failures are logged rather than thrown, so a failed purge does not stop the upload.
		/// </summary>
		private void CleanUpCaptureFormSessionsInDB()
		{
			// delete expired CaptureFormSessions
			try
			{
				CaptureFormSessionCollection.DeleteOldByExpirationUtc();
			}
			catch (Exception ex)
			{
				Utility.LogException(ex);
			}
		}
	}
}
