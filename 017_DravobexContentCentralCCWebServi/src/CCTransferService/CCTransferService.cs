/*
 * Moves document files into and out of the document store and answers credential and user-id
 * queries as a WCF service. The credential tests and the nonce operation run with authentication
 * switched off; the other operations use the user the base class authenticated. A download checks
 * doc-type view permission, then returns an open read stream and logs a view. A check-in first
 * writes the incoming stream to a temp folder under App_Data. Then, inside one database
 * transaction, it adds a new major version, records page count, form fields and signatures, clears
 * the check-out, queues workflow and catalog commands and moves the temp file into place. The SOAP
 * and REST forms of check-in and upload share one internal method each.
 */
#region using

using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.Web;
using Dravobex.ContentCentral.CCWebServices;
using Dravobex.ContentCentral.CCWebServices.Services_20100101.CCTransferService.MessageContracts;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Licensing;
using O2S.Components.PDF4NET;
using Newtonsoft.Json;

#endregion

namespace Dravobex.ContentCentral.CCWebServices.Services_20100101.CCTransferService
{
	#region CCTransferService
	/// <summary>
	/// PerCall gives each request a new service instance, so the operation user loaded during a
	/// call is never shared with another request.
	/// </summary>
	[ServiceBehavior(
		Name = "CCTransferService",
		Namespace = "http://www.dravobex.example/services/ContentCentral/2010/01/01/CCTransferService/",
		InstanceContextMode = InstanceContextMode.PerCall)]
	[AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed)]
	[CCServiceBehavior]
	public class CCTransferService : CCServiceBase, ICCTransferService, ICCTransferServiceBase, ICCTransferServiceRest
	{
		#region constructors

		public CCTransferService() : base()
		{
		}

		#endregion

		#region methods

		#region HandleCorsPreflightOptions

		/// <summary>
		/// The body is empty, and its attribute turns authentication off, so a CORS OPTIONS request
		/// can be answered without credentials.
		/// </summary>
		[CCServiceBehavior(Authenticate = false, TestSql = false)]
		public void HandleCorsPreflightOptions()
		{
		}

		#endregion

		#region TestCredentials

		[CCServiceBehavior(Authenticate = false)]
		public TestCredentialsResponse TestCredentials(TestCredentialsRequest req)
		{
			// authenticate credentials
			AuthenticationResult authResult = User.Authenticate(req.Credentials.Domain, req.Credentials.Username, req.Credentials.Password);

			TestCredentialsResponse resp = new TestCredentialsResponse();

			// Any result other than Success returns the response with its defaults, leaving
			// CredentialsValid and UserId unset.
			if (authResult == AuthenticationResult.Success)
			{
				resp.CredentialsValid = true;
				resp.UserId = User.GetId(req.Credentials.Domain, req.Credentials.Username).Value;
			}

			return resp;
		}

		#endregion

		#region TestContentDirectorCredentials

		[CCServiceBehavior(Authenticate = false)]
		public TestContentDirectorCredentialsResponse TestContentDirectorCredentials(TestContentDirectorCredentialsRequest req)
		{
			var user = default(User);

			// Any exception thrown while authenticating is treated as invalid credentials, so the
			// caller gets CredentialsValid false instead of a fault.
			try
			{
				user = CCOperationInvoker.AuthenticateContentDirectorCredentials(req.Credentials);
			}
			catch
			{
				user = null;
			}

			return new TestContentDirectorCredentialsResponse { CredentialsValid = user != null };
		}

		#endregion

		#region GetContentDirectorAuthenticationNonce

		[CCServiceBehavior(Authenticate = false)]
		public GetContentDirectorAuthenticationNonceResponse GetContentDirectorAuthenticationNonce(GetContentDirectorAuthenticationNonceRequest req)
		{
			var nonce = new ContentDirectorAuthenticationNonce();

			// The nonce is a fresh GUID string, and it is saved before being returned.
			nonce.Nonce = Guid.NewGuid().ToString();
			nonce.Save();

			return new GetContentDirectorAuthenticationNonceResponse { Nonce = nonce.Nonce };
		}

		#endregion

		#region GetAuthenticatedUserId

		public GetAuthenticatedUserIdResponse GetAuthenticatedUserId(GetAuthenticatedUserIdRequest req)
		{
			// Returns the Id of the user the base class authenticated for this call.
			return new GetAuthenticatedUserIdResponse { Id = AuthenticatedUser.Id.Value };
		}

		#endregion

		#region GetUserIdForPassthroughActiveDirectoryUser

		/// <summary>
		/// Only administrators may call this. Both a non-administrator caller and an Active
		/// Directory id and user name that load no user produce a fault with
		/// USER_PASSTHROUGH_ERROR.
		/// </summary>
		public GetUserIdForPassthroughActiveDirectoryUserResponse GetUserIdForPassthroughActiveDirectoryUser(GetUserIdForPassthroughActiveDirectoryUserRequest req)
		{
			// user must be administrator
			if (!AuthenticatedUser.IsAdministrator())
				throw new FaultException<CCWebServiceFaultException>(
					new CCWebServiceFaultException
						{
							details = "Authenticated user must be an administrator for Active-Directory passthrough.",
							message = "Authenticated user must be an administrator for Active-Directory passthrough.",
							errorcode = CCWebServiceFaults.USER_PASSTHROUGH_ERROR
						},
					"Authenticated user must be an administrator for Active-Directory passthrough.");

			var u = new User();

			if (!u.LoadByActiveDirectoryIdAndDomainUserName(req.ActiveDirectoryId, req.DomainUserName))
			{
				throw new FaultException<CCWebServiceFaultException>(
					new CCWebServiceFaultException
						{
							details = "Cannot load Active Directory passthrough user.",
							message = "Cannot load Active Directory passthrough user.",
							errorcode = CCWebServiceFaults.USER_PASSTHROUGH_ERROR
						},
					"Cannot load Active Directory passthrough user.");
			}

			return new GetUserIdForPassthroughActiveDirectoryUserResponse { Id = u.Id.Value };
		}

		#endregion

		#region DownloadDocument

		public DownloadDocumentResponse DownloadDocument(DownloadDocumentRequest req)
		{
			return DownloadDocumentInternal<DownloadDocumentResponse>(req);
		}
		/// <summary>
		/// DownloadDocumentResponse and DownloadDocumentRestResponse both satisfy the constraint,
		/// so one body serves SOAP and REST. Its steps run in order: load the document, load the
		/// operation user from UserId, check that the caller may act for that user on the doc type,
		/// then read the unified permissions for that user and document.
		/// </summary>
		private TResponse DownloadDocumentInternal<TResponse>(DownloadDocumentRequest req)
			where TResponse : IDownloadDocumentResponse, new()
		{
			var resp = new TResponse();

			var doc = new Document();
			if (!doc.LoadByPrimaryKey(req.DocumentId))
			{
				// An unknown id ends the call with a plain exception before any user or permission
				// check runs.
				throw new Exception("The specified document ID does not exist.");
			}

			LoadOperationUser(req.UserId);
			VerifyAuthenticatedUserCanActOnBehalfOf(req.UserId, doc.DocTypeId.Value);

			var docTypePermission = DocTypePermission.GetUnifiedPermissions(
				docTypeId: doc.DocTypeId.Value,
				userId: OperationUser.Id.Value,
				docId: req.DocumentId);

			var docPath = Document.GetDocPathByDocId(req.DocumentId);

			// based on permissions ... 
			if (!docTypePermission.AllowDocView.Value)
			{
				// Permission is tested before the file exists on disk, so a caller without view
				// rights gets NoPermission even when the file is missing.
				resp.DownloadDocumentResponseInfo.Result = Dravobex.ContentCentral.CCWebServices.Services_20100101.DataContracts.DownloadDocumentResult.NoPermission;
			}
			// if file not found ...
			else if (!File.Exists(docPath))
			{
				resp.DownloadDocumentResponseInfo.Result = Dravobex.ContentCentral.CCWebServices.Services_20100101.DataContracts.DownloadDocumentResult.NotFound;
			}
			// download document
			else
			{
				resp.DownloadDocumentResponseInfo.Length = new FileInfo(docPath).Length;
				resp.DownloadDocumentResponseInfo.Name = doc.CurrentVersionMajor.DocumentVersionFile.BaseName;
				// The stream is left open for the reply; the response's Dispose closes Data.
				resp.Data = new FileStream(docPath, FileMode.Open, FileAccess.Read, FileShare.Read);

				// log--
				try
				{
					var logEntry = new LogEntry();

					logEntry.AddNew();
					logEntry.UserId = OperationUser.Id.Value;
					logEntry.DomainUserName = OperationUser.DomainUserName;
					logEntry.IPAddress = HttpContext.Current.Request.UserHostAddress.ToString();
					logEntry.Action = LogEntry.ActionType.View.ToString();
					logEntry.DocumentPath = docPath;
					logEntry.Save();
				}
				catch
				{
				}
				// --log

				resp.DownloadDocumentResponseInfo.Result = Dravobex.ContentCentral.CCWebServices.Services_20100101.DataContracts.DownloadDocumentResult.Success;
			}

			return resp;
		}
		#endregion

		#region CheckInDocument

		#region SOAP operation

		public CheckInDocumentResponse CheckInDocument(CheckInDocumentRequest req)
		{
			return CheckInDocumentInternal(req);
		}

		#endregion

		#region REST operation

		/// <summary>
		/// The metadata arrives as a JSON string and the file as the raw body stream. The stream is
		/// attached after deserializing so the shared method reads it like the SOAP Data member.
		/// </summary>
		public CheckInDocumentResponse CheckInDocumentRest(string requestObjectJson, Stream Data)
		{
			var obj = JsonConvert.DeserializeObject<CheckInDocumentRestRequest>(requestObjectJson);

			obj.Data = Data;

			return CheckInDocumentInternal(obj);
		}

		#endregion

		/// <summary>
		/// Order matters here. The upload is written to disk before the transaction opens, and the
		/// temp file is moved into the store only after every database step has run. An empty
		/// response is returned; every failure surfaces as an exception.
		/// </summary>
		private CheckInDocumentResponse CheckInDocumentInternal(ICheckInDocumentRequest req)
		{
			var resp = new CheckInDocumentResponse();

			var doc = new Document();
			if (!doc.LoadByPrimaryKey(req.CheckInDocumentRequestInfo.DocumentId))
			{
				throw new Exception("The specified document ID does not exist.");
			}

			LoadOperationUser(Guid.Empty);
			VerifyAuthenticatedUserCanActOnBehalfOf(OperationUser.Id.Value, doc.DocTypeId.Value);

			var dco = new DocumentCheckedOut();
			if (!dco.LoadCustom(req.CheckInDocumentRequestInfo.DocumentId))
			{
				throw new Exception("The specified document ID is not checked out.");
			}
			// If the authenticated user isn't the user who checked out the document - make sure they have permission.
			if (dco.UserId.Value != OperationUser.Id.Value)
			{
				VerifyAuthenticatedUserCanActOnBehalfOf(dco.UserId.Value, doc.DocTypeId.Value);
			}

			// put file into temp folder
			var tempPath = Path.Combine(System.Web.HttpContext.Current.Server.MapPath("~/"), "App_Data");

			tempPath = Path.Combine(tempPath, "CCTransferService_Temp");

			if (!Directory.Exists(tempPath))
				Directory.CreateDirectory(tempPath);

			// The temp name is a 32-digit hex GUID with no hyphens plus the extension of the
			// request's Name, so "report.pdf" becomes a random hex name ending in ".pdf".
			tempPath = Path.Combine(tempPath, Guid.NewGuid().ToString("N")) + Path.GetExtension(req.CheckInDocumentRequestInfo.Name);

			using (var tempFile = new FileStream(tempPath, FileMode.Create, FileAccess.ReadWrite, FileShare.Read))
			{
				var BUFFER_SIZE = 4 * 1024;
				var buffer = new byte[BUFFER_SIZE];

				var bytesRead = 0;
				// Copies the stream in 4096-byte chunks until Read returns 0. A 10,000-byte upload
				// is written as 4096, 4096 and 1808 bytes. The using block closes the file before
				// it is reopened below.
				while ((bytesRead = req.Data.Read(buffer, 0, BUFFER_SIZE)) > 0)
				{
					tempFile.Write(buffer, 0, bytesRead);
				}
			}

			// Complete is reached only if every step below, including the file move, finishes
			// without throwing.
			using (var scope = new DatabaseTransactionScope())
			{
				// The check-out owner is captured before the check-out row is deleted. The new
				// version is attributed to this user, and the workflow command carries this user's
				// Id.
				var userDocCheckOutUser = dco.UpToUserByUserId;
				dco.UpToDocumentByDocumentId.CurrentVersionMajor.LoadCurrentMajor(dco.DocumentId.Value);
				dco.UpToDocumentByDocumentId.AddVersionMajor(userDocCheckOutUser.DomainUserName, DocumentVersion.ActionEnum.CheckIn);
				// docPath is read after AddVersionMajor, so it is the path of the new major
				// version.
				var docPath = dco.UpToDocumentByDocumentId.CurrentVersionMajor.GetDocPath();

				// FileSize comes from the Length the client sent, not from the number of bytes
				// written to the temp file.
				dco.UpToDocumentByDocumentId.CurrentVersionMajor.NewVersionFile.FileSize = req.CheckInDocumentRequestInfo.Length;
				dco.UpToDocumentByDocumentId.CurrentVersionMajor.NewVersionFile.Save();

				var tempExt = Path.GetExtension(req.CheckInDocumentRequestInfo.Name);
				// When the upload's extension differs from the stored one, for example .doc stored
				// and .docx uploaded, the version's path is switched to the new extension.
				if (Path.GetExtension(docPath) != tempExt)
				{
					docPath = dco.UpToDocumentByDocumentId.CurrentVersionMajor.ChangeExtension(tempExt);
				}

				// The page count stays 1 unless the temp name ends in exactly ".pdf". The
				// comparison is case-sensitive, so ".PDF" keeps 1, and a PDF that fails to open
				// also keeps 1.
				int pageCount = 1;
				if (Path.GetExtension(tempPath) == ".pdf")
				{
					try
					{
						var tempPdf = new PDFDocument(tempPath);
						pageCount = tempPdf.Pages.Count;
						tempPdf.Dispose();
					}
					catch
					{
					}
				}

				dco.UpToDocumentByDocumentId.CurrentVersionMajor.PagesCaptured = pageCount;
				dco.UpToDocumentByDocumentId.CurrentVersionMajor.Save();

				#region load pdf4net doc, read fields, reject unsafe form-fields, and extract/store signatures

				// Form processing runs only for capture forms. Any exception inside it stops the
				// remaining form steps, and the check-in goes on.
				var isCaptureForm = dco.UpToDocumentByDocumentId.CurrentVersionMajor.IsCaptureForm.Value;

				if (isCaptureForm)
				{
					try
					{
						using (var pdf4netDoc = new PDFDocument(tempPath))
						{
							pdf4netDoc.SerialNumber = "PDF4NET-SERIAL-NUMBER-PLACEHOLDER";

							// extract and store important field values
							var formFields = DocTypeCaptureForm.GetFormFields(
								pdfDoc: pdf4netDoc,
								docTypeId: doc.DocTypeId.Value,
								type: dco.UpToDocumentByDocumentId.CurrentVersionMajor.DocumentVersionForm.FormTypeEnum);

							// make sure safe
							DocTypeCaptureForm.RejectUnsafeFormFieldValues(formFields);

							// get signature information, to know whether we show the "tick mark" icon
							var signatureCount = DocTypeCaptureForm.GetSignatureCount(pdf4netDoc);

							dco.UpToDocumentByDocumentId.CurrentVersionMajor.DocumentVersionForm.SignatureCount = signatureCount;

							// populate and save the document fields
							var fieldCollection = new DocTypeFieldCollection();
							// Only non-line-item search fields of the doc type can receive form
							// values.
							fieldCollection.LoadByDocTypeIdAndFieldType(
								docTypeId: dco.UpToDocumentByDocumentId.DocTypeId.Value,
								fieldType: DocTypeFieldType.Search,
								lineItemFieldTypes: DocTypeFieldLineItemType.NonLineItem);

							var docFieldValues = dco.UpToDocumentByDocumentId.GetFieldsAndValues(DocTypeFieldLineItemType.Both);

							foreach (var kvp in formFields)
							{
								// Form fields are matched to the doc type's search fields by name,
								// ignoring case. A form field with no match sets no document field
								// but is still kept in the XML below.
								var field = fieldCollection.FirstOrDefault(x => string.Compare(x.Name, kvp.Key, StringComparison.InvariantCultureIgnoreCase) == 0);

								if (field != null)
								{
									// A matched form value replaces any value the document already
									// had for that field.
									docFieldValues[field.Id.Value] = kvp.Value;
								}
							}

							dco.UpToDocumentByDocumentId.SetFieldsAndValues(docFieldValues);

							// store the fields by name as XML
							dco.UpToDocumentByDocumentId.CurrentVersionMajor.DocumentVersionForm.FormFieldsXml = Document.FieldsByNameToXml(formFields);
							dco.UpToDocumentByDocumentId.CurrentVersionMajor.DocumentVersionForm.Save();
						}
					}
					catch
					{
					}
				}

				#endregion

				// Both extractors read the temp file, which must still exist, so they run before
				// File.Move.
				DwgAttributeExtractor.TryPopulateFieldsFromFile(tempPath, dco.UpToDocumentByDocumentId);
				OfficeMetadataExtractor.TryPopulateFieldsFromFile(tempPath, dco.UpToDocumentByDocumentId);

				// These ids are copied before the check-out row is marked deleted and saved.
				var docId = dco.DocumentId.Value;
				var docTypeId = dco.UpToDocumentByDocumentId.DocTypeId.Value;
				var catalogId = dco.UpToDocumentByDocumentId.UpToDocTypeByDocTypeId.CatalogId.Value;

				dco.UpToDocumentByDocumentId.ModifiedUtc = DateTime.UtcNow;
				dco.UpToDocumentByDocumentId.Save();
				// Deleting the check-out record is what releases the document.
				dco.MarkAsDeleted();
				dco.Save();

				// Workflow is queued only in the Professional and Professional_Trial editions. The
				// ids are sent as 32-digit hex strings, and UserId is the check-out owner, not the
				// caller.
				if (Edition == ContentCentralEdition.Professional || Edition == ContentCentralEdition.Professional_Trial)
				{
					// Delay the workflow processing until after the document has been fully captured, 
					// checked back in, and assigned to a task. Odds are it was accessible in some
					// state prior to now. This is necessary for workflow rules that perform such actions 
					// as moving the document to a specific task (which may be in one workgroup).

					new WorkflowTrigger.ContentCheckIn.DocType(null, false).CreateServiceCommand(
						docId,
						true,
						false,
						new Dictionary<string, string>
						{
							{ "CatalogId", catalogId.ToString("N") },
							{ "DocTypeId", docTypeId.ToString("N") },
							{ "UserId", userDocCheckOutUser.Id.Value.ToString("N") }
						});
				}

				// Update document's doc type catalog values on database, these are from files imported during the capture.
				// Do this after the document has been fully captured, checked back in, and assigned to a task (if applicable).
				try
				{
					// Queues a catalog add-and-update for the new version. Any exception here is
					// caught, so it never blocks the check-in.
					var cmd = new ServiceCommand();

					cmd.AddNew();
					var docVersionIds = new List<Guid>();
					docVersionIds.Add(dco.UpToDocumentByDocumentId.CurrentVersionMajor.Id.Value);
					cmd.SetCatalogCommandAddAndUpdateListedAtomic(dco.UpToDocumentByDocumentId.UpToDocTypeByDocTypeId.CatalogId.Value, docVersionIds);
					cmd.Save();
				}
				catch
				{ }

				// File.Move throws if docPath already exists; in that case Complete is skipped and
				// the exception reaches the caller.
				File.Move(tempPath, docPath);

				// The thumbnail and the secondary copy are both made from the file at its final
				// path.
				dco.UpToDocumentByDocumentId.CurrentVersionMajor.DocumentVersionFile.CreateThumbnail(docPath, false);
				Document.CopyToDocumentSecondary(
					docPath,
					doc.UpToDocTypeByDocTypeId.UpToCatalogByCatalogId.CaptureBaseDestinationPath,
					doc.CurrentVersionMajor.DocumentVersionFile.BaseName,
					doc.Id.Value);

				scope.Complete();
			}

			return resp;
		}
		#endregion

		#region UploadCaptureDocumentFile

		#region SOAP operation

		public UploadCaptureDocumentFileResponse UploadCaptureDocumentFile(UploadCaptureDocumentFileRequest req)
		{
			return UploadCaptureDocumentFileInternal(req);
		}

		#endregion

		#region REST operation

		public UploadCaptureDocumentFileResponse UploadCaptureDocumentFileRest(string requestObjectJson, Stream Data)
		{
			var obj = JsonConvert.DeserializeObject<UploadCaptureDocumentFileRestRequest>(requestObjectJson);

			obj.Data = Data;

			return UploadCaptureDocumentFileInternal(obj);
		}

		#endregion

		/// <summary>
		/// A Name with no extension is rejected; for example "scan" fails and "scan.tif" passes.
		/// </summary>
		private UploadCaptureDocumentFileResponse UploadCaptureDocumentFileInternal(IUploadCaptureDocumentFileRequest req)
		{
			if (String.IsNullOrEmpty(req.UploadCaptureDocumentFileRequestInfo.Name) || !Path.HasExtension(req.UploadCaptureDocumentFileRequestInfo.Name))
			{
				throw new Exception("Name must have a value and an extension.");
			}

			var tempPath = Path.Combine(System.Web.HttpContext.Current.Server.MapPath("~/"), "App_Data");

			tempPath = Path.Combine(tempPath, "CCTransferService_Temp");

			if (!Directory.Exists(tempPath))
				Directory.CreateDirectory(tempPath);

			// The name is the reserved document id in 32-digit hex, an underscore, the current UTC
			// ticks in decimal, and the Name's extension. The ticks separate repeated uploads for
			// the same reserved id.
			tempPath = Path.Combine(tempPath, req.UploadCaptureDocumentFileRequestInfo.ReservedDocumentId.ToString("N") + "_" + DateTime.UtcNow.Ticks.ToString("D")) + Path.GetExtension(req.UploadCaptureDocumentFileRequestInfo.Name);
			tempPath = FilePath.ConstructFilePath(tempPath, true);

			// Uses the same 4096-byte copy as check-in. The upload only writes the file; it
			// touches no database record and returns an empty response.
			using (var tempFile = new FileStream(tempPath, FileMode.Create, FileAccess.ReadWrite, FileShare.Read))
			{
				var BUFFER_SIZE = 4 * 1024;
				var buffer = new byte[BUFFER_SIZE];

				var bytesRead = 0;
				while ((bytesRead = req.Data.Read(buffer, 0, BUFFER_SIZE)) > 0)
				{
					tempFile.Write(buffer, 0, bytesRead);
				}
			}

			return new UploadCaptureDocumentFileResponse();
		}
		#endregion
		#endregion

		/// <summary>
		/// Supplies this service's event source name to the base class.
		/// </summary>
		protected override String EventSourceName
		{
			get { return "AdmCCTransferWebSvc"; }
		}
	}
	#endregion
}
