/*
 * Drives the page where a signed-in user places signature fields on a document's rendered PNG
 * pages and saves them into a shared or per-user signature definition. The constructor turns away
 * requests that carry a signatory id. Otherwise it checks login and permissions, loads or creates
 * the definition, finds or creates an incomplete definition-purpose signature session with a
 * signatory for the user, and copies the definition into it. On full page loads it also adds the
 * page images, the signature controls and the client JSON state. The AJAX handlers depend on that
 * same initialization: they read JSON posted back in form fields and update the session's
 * signatures, and Submit copies the session back into the definition and deletes the session.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.UI.HtmlControls;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Web;
using Dravobex.ContentCentral.WebUI.Base.Utility;
using Dravobex.ASPNET.Controls.MaterialDesign.Base;
using Dravobex.ASPNET.Controls.MaterialDesign.Components;
using Utility = Dravobex.ASPNET.Controls.MaterialDesign.Utility;

namespace Dravobex.ContentCentral.WebUI.Signatures
{
	using Dravobex.ContentCentral.WebUI.Properties;
	/// <summary>
	/// Every AJAX handler runs on a presenter built from the same form data, so the fields set
	/// during construction hold the session, signatory and definition that the handler works on.
	/// </summary>
	public class SignaturesPresenter : MaterialDesignPresenter
	{
		/// <summary>
		/// Typed copy of the view, taken with an `as` cast. View members that SignaturesView_I
		/// declares are called through it.
		/// </summary>
		private SignaturesView_I _localView { get; set; }

		/// <summary>
		/// Id of the signatory row this user edits. Each signature's SignatureSessionSignatoryId is
		/// compared against it to decide ownership when saving or removing.
		/// </summary>
		Guid _sigSessionSignatoryId = Guid.Empty;
		SignatureSessionSignatory _sigSessionSignatory = null;
		SignatureSession _sigSession = null;
		/// <summary>
		/// Starts as Regular and is set to SignatureDefinition only when initialization reaches the
		/// session lookup. Branches across the class test it to choose definition or regular
		/// behaviour.
		/// </summary>
		SignatureSession.SessionPurposeType _sessionPurpose = SignatureSession.SessionPurposeType.Regular;
		/// <summary>
		/// Read from the form data. True selects a per-user UserSignatureDefinition and false
		/// selects a shared SignatureDefinition, both when loading and when saving back.
		/// </summary>
		Boolean _useUserLocations = false;
		Guid _sigDefinitionId = Guid.Empty;
		ISignatureDefinition _signatureDefinition = null;

		/// <summary>
		/// Filled only during a non-AJAX construction. Otherwise it stays null, and
		/// ClientSignaturesJson serializes that null.
		/// </summary>
		ClientSignatureData[] _clientSignatures = null;
		ClientSignatureSessionSettingsData _clientSignatureSessionSettings = null;

		/// <summary>
		/// Set from whether the form data holds a signatory id. The constructor's catch keeps the
		/// object alive after it throws for such requests, so this stays true and
		/// RejectLegacyRegularSigning stops later change and removal calls.
		/// </summary>
		Boolean _isRegularSession = false;
		Boolean _isSignatureDefinitionSession = false;

		/// <summary>
		/// JSON shape sent to and read back from the client. The lowercase property names are the
		/// keys used in that JSON.
		/// </summary>
		public class ClientSignatureSessionSettingsData
		{
			public Boolean isDefinitionSession { get; set; }
			public ClientSignatureDefinitionSettingsData definitionSettings { get; set; }
		}

		public class ClientSignatureDefinitionSettingsData
		{
			public String name { get; set; }
			/// <summary>
			/// Signature ids as strings, in workflow order. On save, ProcessSignatureChanges gives
			/// each listed id its position as WorkflowOrder.
			/// </summary>
			public string[] workflow { get; set; }
		}

		public class ClientSignatureData
		{
			/// <summary>
			/// The GUID as a string. idAsGuid parses it with Guid.Parse, which throws
			/// FormatException on a malformed id. IgnoreDataMember keeps the derived property out
			/// of the JSON.
			/// </summary>
			public String id { get; set; }
			[System.Runtime.Serialization.IgnoreDataMember]
			public Guid idAsGuid { get { return Guid.Parse(id); } }
			public Boolean isForThisUser { get; set; }

			/// <summary>
			/// Zero-based page, matched against the page images. For definition sessions
			/// GetAllRelevantSignatures clamps it to the last image.
			/// </summary>
			public int pageIndex { get; set; }
			public String fontFamily { get; set; }
			public int fontSize { get; set; }
			public String dateFormat { get; set; }
			public String text { get; set; }

			// This property is only useful for SignatureDefinitions.
			public Boolean useTextAsDefaultValue { get; set; }
			// End of SignatureDefinition property

			public int locationX { get; set; }
			public int locationY { get; set; }
			public Boolean locationIsLocked { get; set; }
			/// <summary>
			/// Integer value of SignatureSessionSignatorySignature.SignatureTypeType, cast back to
			/// the enum on the server.
			/// </summary>
			public int signatureType { get; set; }
			public String name { get; set; }
			/// <summary>
			/// Built from a nullable Guid's ToString, which gives an empty string when there is no
			/// value. The derived getter turns that, or any text that does not parse, into null;
			/// for example "" or "xyz" both give null.
			/// </summary>
			public String dependsOnSignatureId { get; set; }
			[System.Runtime.Serialization.IgnoreDataMember]
			public Guid? dependsOnSignatureIdAsGuid
			{
				get
				{
					Guid guidResult;
					if (!string.IsNullOrEmpty(dependsOnSignatureId) &&
						Guid.TryParse(dependsOnSignatureId, out guidResult))
					{
						return guidResult;
					}

					return null;
				}
			}
		}

		/// <summary>
		/// Construction fails soft: every exception is passed to the view's LogAndShowException, so
		/// a presenter always exists even when initialization stops early.
		/// </summary>
		public SignaturesPresenter(
			SignaturesView_I view,
			NameValueCollection formData = null,
			bool isAjax = false)
			: base(view, formData, isAjax)
		{
			_localView = view as SignaturesView_I;
			try
			{
				// A signatory id in the form means a regular signing link. That flow is not served
				// here, so the request is rejected right after both flags are set.
				Guid? sigSignatoryId = KeyValueUtility.GetSignatureSessionSignatoryGuidFromCollection(formData);
				_isRegularSession = sigSignatoryId.HasValue;
				_isSignatureDefinitionSession = !_isRegularSession;
				if (_isRegularSession)
				{
					throw new InvalidOperationException(
						"Reopen the signing link to continue in the signature page.");
				}

				Guid documentIdToDisplay;
				// False means login failed, or a new definition was just created and a redirect
				// issued. In both cases nothing more is built for this request.
				if (!InitializeForSignatureDefinitionSession(
					formData,
					isAjax, out documentIdToDisplay))
				{
					return;
				}

				// The page content is built only on full page loads. AJAX requests keep just the
				// state set during initialization.
				if (!isAjax)
				{

					bool? isSigQueue = KeyValueUtility.GetIsSignatureQueueFromCollection(formData);
					// When the request comes from the signature queue, the title is left empty.
					// Otherwise it is the base file name of the document's current major version.
					string docTitle = !isSigQueue.GetValueOrDefault() ?
						_sigSession.UpToDocumentByDocumentId.CurrentVersionMajor.DocumentVersionFile.BaseName :
						string.Empty;

					_localView.SetTitle(docTitle);

					if (_isRegularSession)
					{
						_localView.RemoveSettingsButton();
					}

					Guid sigId = _sigSession.Id.Value;
					if (_sessionPurpose == SignatureSession.SessionPurposeType.Regular)
					{
						LogAccess(sigId, documentIdToDisplay, _sigSessionSignatory.UserId, _sigSessionSignatory.Email);
					}

					// Images live in a per-session app-data folder. If it is empty,
					// GetImagesForSignatureSession regenerates them once.
					var path = SignatureHelper.GetAppDataDirectoryForSignatureSession(sigId);
					var images = GetImagesForSignatureSession(path);

					foreach (var image in images)
					{
						// Each PNG is read whole into memory and handed to the view in the order
						// Directory.GetFiles returned it.
						_localView.AddPngImage(File.ReadAllBytes(image));
					}

					// For definition sessions the workflow sent to the client comes from the
					// session's signatures, which were copied from the definition during
					// initialization.
					_clientSignatureSessionSettings = new ClientSignatureSessionSettingsData()
					{
						isDefinitionSession = _isSignatureDefinitionSession,
						definitionSettings = _sessionPurpose == SignatureSession.SessionPurposeType.Regular
							? null
							: GetClientSignatureDefinitionSettingsData(_signatureDefinition.Name, _sigSession),
					};

					// The image count serves as the page count, so definition signatures stored
					// beyond the last rendered page are moved onto it.
					_clientSignatures = GetAllRelevantSignatures(images.Length);
					foreach (var sig in _clientSignatures)
					{
						// Each signature gets a server-side control whose ids end in the signature
						// id, placed on that signature's page.
						view.AddSignatureControlToPage(CreateStubbedOutSignatureControl(sig.idAsGuid), sig.pageIndex);
					}

					if (_sigSession.MinimumRequiredSignaturesPerSignatory != null)
					{
						view.MinimumRequiredForSubmit = _sigSession.MinimumRequiredSignaturesPerSignatory.Value;
					}
					// Regular sessions get a locked-location variant of the message when any
					// signature is locked. Definition sessions always get the definition message.
					var welcome = _sessionPurpose == SignatureSession.SessionPurposeType.Regular
						? _clientSignatures.Any(x => x.locationIsLocked)
							? Resources.messagebox_body_SignatureMessageRegularLocationLocked
							: Resources.messagebox_body_SignatureMessageRegular
						: Resources.messagebox_body_SignatureMessageSignatureDefinition;
					view.WelcomeMessageText = welcome;
				}
			}
			catch (Exception ex)
			{
				// Any failure above, including the regular-link rejection, ends up here. The
				// fields set before the failure are kept.
				_localView.LogAndShowException(ex);
			}
		}

		/// <summary>
		/// Overload that takes the workflow from a session's saved signatures, not from a
		/// definition object.
		/// </summary>
		public static ClientSignatureDefinitionSettingsData GetClientSignatureDefinitionSettingsData(string signatureDefinitionName, SignatureSession signatureSession)
		{
			return new ClientSignatureDefinitionSettingsData()
			{
				name = signatureDefinitionName,
				workflow = GetClientSignatureSessionSettingsWorkflow(signatureSession),
			};
		}

		public static ClientSignatureDefinitionSettingsData GetClientSignatureDefinitionSettingsData(ISignatureDefinition signatureDefinition)
		{
			return new ClientSignatureDefinitionSettingsData()
			{
				name = signatureDefinition.Name,
				workflow = GetClientSignatureSessionSettingsWorkflow(signatureDefinition),
			};
		}

		/// <summary>
		/// Only signatures with a WorkflowOrder are kept, sorted ascending. For example, orders 2,
		/// null and 0 give the ids of the 0 and 2 signatures, in that order.
		/// </summary>
		public static string[] GetClientSignatureSessionSettingsWorkflow(ISignatureDefinition signatureDefinition)
		{
			return
				signatureDefinition.GetSignatureCollection()
					.Cast<ISignatureDefinitionSignature>()
					.Where(x => x.WorkflowOrder != null)
					.OrderBy(x => x.WorkflowOrder.Value)
					.Select(x => x.Id.ToString())
					.ToArray();
		}

		/// <summary>
		/// Flattens the signatures of every signatory in the session before ordering, so the
		/// workflow spans all signatories, not just the current one.
		/// </summary>
		public static string[] GetClientSignatureSessionSettingsWorkflow(SignatureSession signatureSession)
		{
			return
				signatureSession
					.SignatureSessionSignatoryCollectionBySignatureSessionId
					.SelectMany(x => x.SignatureSessionSignatorySignatureCollectionBySignatureSessionSignatoryId)
					.Where(x => x.WorkflowOrder != null)
					.OrderBy(x => x.WorkflowOrder.Value)
					.Select(x => x.Id.ToString())
					.ToArray();
		}

		/// <summary>
		/// Makes at most two passes. Pass 0 lists the PNGs and, if there are none, regenerates
		/// them. Pass 1 lists them again and throws if there are still none. A failure while
		/// regenerating is rethrown with the same message and the cause attached.
		/// </summary>
		private string[] GetImagesForSignatureSession(String appDataPathForSignatureSession)
		{
			string[] images = null;
			for (int i = 0; i <= 1; i++)
			{
				images = Directory.GetFiles(appDataPathForSignatureSession, "*.png");

				if (images.Length > 0)
				{
					break;
				}

				if (i == 1)
				{
					throw new Exception(Resources.exception_SignatureSessionUnableToLocateImagesForSessionTriedRebuildingAlso);
				}

				try
				{
					SignatureHelper.GenerateImages(_sigSession);
				}
				catch (Exception ex)
				{
					throw new Exception(Resources.exception_SignatureSessionUnableToLocateImagesForSessionTriedRebuildingAlso, ex);
				}
			}
			return images;
		}

		/// <summary>
		/// Runs the steps in order: document id, login, definition id (or create and redirect),
		/// ownership or edit authority, the general permission, backdrop access, finding or
		/// creating the session, and ensuring a signatory. It throws on bad input or missing
		/// rights. It returns false only after a failed login or a redirect. On success it sets the
		/// output to the document id.
		/// </summary>
		private Boolean InitializeForSignatureDefinitionSession(
			NameValueCollection formData,
			Boolean isAjax,
			out Guid documentIdToDisplay)
		{
			documentIdToDisplay = Guid.Empty;

			var docId = KeyValueUtility.GetDocumentGuidFromCollection(formData);

			if (!docId.HasValue)
			{
				throw new Exception(Resources.exception_CannotDetermineDocument);
			}

			Guid id;

			Guid? authenticatedUser_Id;
			// A failed login returns false without an exception, so the constructor stops quietly.
			if (!VerifyLoginForSignatureDefinitionSession(out authenticatedUser_Id))
			{
				return false;
			}

			id = authenticatedUser_Id.Value;

			_useUserLocations = KeyValueUtility.GetSignatureUseUserLocationsFromCollection(formData);

			Guid? sigDefinitionGuid = KeyValueUtility.GetSignatureDefinitionGuidFromCollection(formData);

			// With no definition id in the form, a definition is created for the form's document
			// type. The request is then redirected to edit it, and initialization stops.
			if (!sigDefinitionGuid.HasValue)
			{
				Guid? docTypeId = KeyValueUtility.GetSignatureDefinitionDocTypeGuidFromCollection(formData);

				if (!docTypeId.HasValue)
				{
					throw new Exception(Resources.exception_CannotDetermineDocumentType);
				}

				CreateNewSignatureDefinitionThenRedirect(docTypeId.Value, docId.Value, id, _useUserLocations);

				return false;
			}

			_sigDefinitionId = sigDefinitionGuid.Value;

			// Per-user definitions may be edited only by the user who owns them.
			if (_useUserLocations)
			{
				var sigDef = new UserSignatureDefinition();
				if (!sigDef.LoadByPrimaryKey(_sigDefinitionId))
				{
					throw new Exception(Resources.exception_CannotDetermineDocument);
				}

				if (sigDef.UserId != id)
				{
					throw new UnauthorizedAccessException("Only the owner can edit personal signature locations.");
				}
				_signatureDefinition = sigDef;
			}
			else
			{
				var sigDef = new SignatureDefinition();
				if (!sigDef.LoadByPrimaryKey(_sigDefinitionId))
				{
					throw new Exception(Resources.exception_CannotDetermineDocument);
				}
				// Shared definitions need edit authority from the approval-process configuration
				// on top of the general permission check that follows.
				EnsureSharedDefinitionEditAuthority(id, _sigDefinitionId);
				_signatureDefinition = sigDef;
			}

			EnsureUserPermissionToCreateOrModifySignatureDefinitions(
				id, _signatureDefinition.DocTypeId.Value, _useUserLocations);

			var user = new User();
			var doc = new Document();
			// The document used as the page backdrop must load, must be of the definition's
			// document type, and must be viewable by the user. See CanUseSignatureBackdrop.
			if (!user.LoadByPrimaryKey(id) ||
				!doc.LoadByPrimaryKey(docId.Value) ||
				!CanUseSignatureBackdrop(user, doc, _signatureDefinition.DocTypeId.Value))
			{
				throw new UnauthorizedAccessException(
					"You do not have access to use this document as a signature layout sample.");
			}

			// 1) Look for existing sig session for definition/user
			_sigSession = new SignatureSession();
			// Top 1 with newest-first ordering picks the most recently created incomplete
			// definition session for this document, user and definition. This lets a user resume
			// earlier unsaved edits.
			_sigSession.Query.es.Top = 1;
			_sigSession.Query.Where(
				_sigSession.Query.DocumentId == docId.Value &&
				_sigSession.Query.OriginatingUserId == id &&
				_sigSession.Query.SessionPurpose == (int)SignatureSession.SessionPurposeType.SignatureDefinition &&
				_sigSession.Query.PredefinedSignatureLocationsSourceDefinitionId == _sigDefinitionId &&
				_sigSession.Query.Complete == false);

			_sigSession.Query.OrderBy(_sigSession.Query.CreatedUtc.Descending);
			// 2) If not found -> create a new one
			if (!_sigSession.Query.Load())
			{
				// The predefined-locations source type follows _useUserLocations, so a per-user
				// definition is tracked as DocTypeUser and a shared one as DocType.
				_sigSession = SignatureHelper.LoadOrCreateSignatureSession(
					SignatureSession.SessionPurposeType.SignatureDefinition,
					docId.Value,
					id,
                    0,
					false,
					_useUserLocations ? PredefinedSignatureLocationsSourceType.DocTypeUser : PredefinedSignatureLocationsSourceType.DocType,
					_sigDefinitionId,
					null,
					null,
					null,
					true);
			}

			// Reuses the document already loaded, which the constructor reads the title from.
			_sigSession.UpToDocumentByDocumentId = doc;
			_sessionPurpose = SignatureSession.SessionPurposeType.SignatureDefinition;

			// 3) Ensure session signatory
			var user2 = new User();
			// The originating user's email identifies the signatory row within the session.
			if (!user2.LoadByPrimaryKey(_sigSession.OriginatingUserId.Value))
			{
				throw new Exception(Resources.exception_CannotDetermineDocument);
			}

			var signatoryCreated = false;
			var sigSigCol = new SignatureSessionSignatoryCollection();
			// If more than one signatory matches, the first in workflow order is used.
			if (sigSigCol.LoadBySignatureSessionAndEmailAddressOrderedByWorkflow(_sigSession.Id.Value, user2.Email))
			{
				_sigSessionSignatory = sigSigCol[0];
			}
			else
			{
				signatoryCreated = true;
				_sigSessionSignatory = new SignatureSessionSignatory();
				_sigSessionSignatory.AddNew();
				_sigSessionSignatory.SignatureSessionId = _sigSession.Id.Value;
				_sigSessionSignatory.Email = user2.Email;
				_sigSessionSignatory.Save();
			}
			_sigSessionSignatoryId = _sigSessionSignatory.Id.Value;
			// The definition is copied into the session on every full page load, and on AJAX
			// requests only when the signatory was just created. AJAX calls against an existing
			// signatory skip the copy.
			if (!isAjax || signatoryCreated)
			{
				SignatureSession.CopySignatureDefinitionToSignatureSession(
					_useUserLocations,
					_sigDefinitionId,
					_sigSessionSignatoryId,
					false);
			}

			documentIdToDisplay = docId.Value;

			return true;
		}

		/// <summary>
		/// Returns at once when the setting does not require admin privilege. Otherwise the user
		/// must load, and for shared definitions must also have permission for the document type.
		/// Per-user definitions need only a user that loads.
		/// </summary>
		public static void EnsureUserPermissionToCreateOrModifySignatureDefinitions(Guid authenticatedUser_Id, Guid docTypeId, Boolean useUserLocations)
		{
			var ss = new Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection.SignatureSettings();

			// If this setting is false, then users can create definitions.
			if (!ss.RequireAdminPrivilegeToDefineUpdateSignatureLocations)
			{
				return;
			}

			var user = new User();
			if (!user.LoadByPrimaryKey(authenticatedUser_Id))
			{
				throw new Exception(string.Format(Resources.exception_user_CannotLoadUserFormat, authenticatedUser_Id));
			}

			if (!useUserLocations)
			{
				var permission = !ss.RequireAdminPrivilegeToDefineUpdateSignatureLocations ||
				SignatureDefinition.UserHasPermissionToDefineSignatureLocations(user, docTypeId);

				if (!permission)
				{
					throw new Exception(Resources.exception_SignatureMustBeAnAdminToDefine);
				}
			}
		}

		/// <summary>
		/// Reads the authenticated user id from the current HTTP context. Common.VerifyLogin
		/// decides whether the request may continue.
		/// </summary>
		private static bool VerifyLoginForSignatureDefinitionSession(out Guid? authenticatedUser_Id)
		{
			var httpContext = HttpContext.Current;
			authenticatedUser_Id = Dravobex.ContentCentral.WebUI.Security.Authentication.GetAuthenticatedUser_Id(httpContext);

			return Base.Utility.Common.VerifyLogin(authenticatedUser_Id, httpContext.Session, httpContext.Request, false);
		}

		/// <summary>
		/// A user that cannot be loaded is treated as unauthorized before the approval-process
		/// authority check runs.
		/// </summary>
		private static void EnsureSharedDefinitionEditAuthority(Guid actorId, Guid definitionId)
		{
			var actor = new User();
			if (!actor.LoadByPrimaryKey(actorId))
			{
				throw new UnauthorizedAccessException("Sign in again before changing signature locations.");
			}
			ApprovalProcessSignatureConfiguration.EnsureDefinitionEditAuthority(actor, definitionId);
		}

		/// <summary>
		/// Returns false for a missing user or document, missing ids, a document of another type,
		/// or a document that DocumentLimitingFieldAccessPolicy denies. Otherwise it checks unified
		/// permissions: download rights when the content viewer is on, and view rights when it is
		/// off. A missing permission value counts as false.
		/// </summary>
		internal static bool CanUseSignatureBackdrop(User actor, Document document, Guid expectedDocumentTypeId)
		{
			if (actor == null
				|| !actor.Id.HasValue
				|| document == null
				|| !document.Id.HasValue
				|| document.DocTypeId != expectedDocumentTypeId
				|| !DocumentLimitingFieldAccessPolicy.AllowsDocument(actor, document.Id.Value, expectedDocumentTypeId))
			{
				return false;
			}

			var permission = DocTypePermission.GetUnifiedPermissions(
				expectedDocumentTypeId, actor.Id.Value, document.Id.Value);
			var viewer = new Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection.ContentViewerSettings();
			return viewer.UseContentViewer
				? permission.AllowDocDownload.GetValueOrDefault()
				: permission.AllowDocView.GetValueOrDefault();
		}

		/// <summary>
		/// Checks the sample document and the user's rights first. It saves a new, empty shared or
		/// per-user definition named after the document type, then redirects to this page with the
		/// new definition id.
		/// </summary>
		private static void CreateNewSignatureDefinitionThenRedirect(
			Guid docTypeId,
			Guid documentId,
			Guid currentUserId,
			Boolean useUserLocations)
		{
			var doc = new Document();
			if (!doc.LoadByPrimaryKey(documentId))
			{
				throw new Exception(Resources.exception_CannotDetermineDocument);
			}
			if (doc.DocTypeId != docTypeId)
			{
				throw new InvalidOperationException(
					"The sample document must belong to the selected document type.");
			}

			EnsureUserPermissionToCreateOrModifySignatureDefinitions(currentUserId, docTypeId, useUserLocations);
			var authorizationUser = new User();
			if (!authorizationUser.LoadByPrimaryKey(currentUserId) ||
				!CanUseSignatureBackdrop(authorizationUser, doc, docTypeId))
			{
				throw new UnauthorizedAccessException(
					"You do not have access to use this document as a signature layout sample.");
			}

			Guid docDefnId;
			if (useUserLocations)
			{
				var sigDef = new UserSignatureDefinition();
				sigDef.AddNew();
				sigDef.UserId = currentUserId;
				sigDef.DocTypeId = docTypeId;
				sigDef.Name = GetNewSignatureDefinitionName(docTypeId);
				sigDef.Save();

				docDefnId = sigDef.Id.Value;
			}
			else
			{
				var sigDef = new SignatureDefinition();
				sigDef.AddNew();
				sigDef.DocTypeId = docTypeId;
				sigDef.Name = GetNewSignatureDefinitionName(docTypeId);
				sigDef.Save();

				docDefnId = sigDef.Id.Value;
			}

			var httpContext = HttpContext.Current;
			var redirectUrl = httpContext.Request.Path +
				KeyValueUtility.GetQueryStringForSignatureDefinitionById(docDefnId, documentId, useUserLocations);

			// Keeps the UI-choice flag across the redirect.
			if (httpContext.Request.QueryString["newui"] == "false")
			{
				redirectUrl += "&newui=false";
			}

			var returnUrl = KeyValueUtility.GetSafeReturnUrlFromCollection(httpContext.Request.QueryString);
			if (returnUrl != null)
			{
				// The return URL is URL-encoded so it survives as a single query value.
				redirectUrl += "&__returnUrl=" +
					HttpUtility.UrlEncode(returnUrl);
			}

			// Passing false and then calling CompleteRequest ends the request without aborting the
			// thread. The method returns normally, and the caller then returns false.
			httpContext.Response.Redirect(redirectUrl, false);
			httpContext.ApplicationInstance.CompleteRequest();
		}

		/// <summary>
		/// The result of LoadByPrimaryKey is not checked, so an unknown type gives whatever Name
		/// the empty object holds. The date uses the server's current culture.
		/// </summary>
		private static String GetNewSignatureDefinitionName(Guid docTypeId)
		{
			var dt = new DocType();
			dt.LoadByPrimaryKey(docTypeId);

			return string.Format(
				Resources.signatures_NewSignatureDefinitionNameFormat,
				dt.Name, DateTime.Now.ToShortDateString());
		}

		/// <summary>
		/// Records a View log entry for the signing page. It identifies the user by domain name
		/// when the user loads, and by email otherwise. A failed save is swallowed.
		/// </summary>
		void LogAccess(Guid signatureSessionId, Guid documentId, Guid? userId, String emailAddress)
		{
			String useridentifier = emailAddress;
			if (userId.HasValue)
			{
				var user = new User();
				if (user.LoadByPrimaryKey(userId.Value))
				{
					useridentifier = user.DomainUserName;
				}
			}

			var le = new LogEntry();
			le.AddNew();
			le.UserId = userId.HasValue ? userId.Value : Guid.Empty;
			le.DomainUserName = useridentifier;
			le.IPAddress = HttpContext.Current.Request.UserHostAddress.ToString();
			le.Action = LogEntry.ActionType.View.ToString();
			le.DocumentPath = string.Format("Signatures: Document: {0};Signature Session: {1}", documentId.ToString(), signatureSessionId.ToString());
			try
			{
				le.Save();
			}
			catch
			{ }
		}

		/// <summary>
		/// Loads every signature in the session, across all signatories, and marks as isForThisUser
		/// the ones owned by the current signatory. Clamp example: with 3 images, a definition
		/// signature on page 5 moves to page 2.
		/// </summary>
		ClientSignatureData[] GetAllRelevantSignatures(int totalPageCount)
		{
			var list = new List<ClientSignatureData>();

			var sigs = new SignatureSessionSignatorySignatureCollection();
			if (sigs.LoadForSignatureSession(_sigSession.Id.Value))
			{
				foreach (var sig in sigs)
				{
					var sigData = BuildClientSignatureDataForSignature(sig, _isRegularSession);
					sigData.isForThisUser = sig.SignatureSessionSignatoryId == _sigSessionSignatoryId;

					if (_sessionPurpose == SignatureSession.SessionPurposeType.SignatureDefinition && sigData.pageIndex >= totalPageCount)
					{
						sigData.pageIndex = totalPageCount - 1;
					}

					list.Add(sigData);
				}
			}

			return list.ToArray();
		}

		/// <summary>
		/// The default format is used only to compute the text of auto-populated dates in regular
		/// sessions. The dateFormat sent to the client is the raw stored value, which may be empty.
		/// Reading .Value on the nullable page, font size, position, lock and type assumes they are
		/// set.
		/// </summary>
		public static ClientSignatureData BuildClientSignatureDataForSignature(ISignature signature, Boolean isRegularSession)
		{
			var sigType = (SignatureSessionSignatorySignature.SignatureTypeType)signature.SignatureType.Value;
			var dateFormat = !string.IsNullOrEmpty(signature.DateFormat) ? signature.DateFormat : "MM/dd/yyyy";
			var sigValue = isRegularSession && sigType == SignatureSessionSignatorySignature.SignatureTypeType.DateAutoPopulated ?
				DateTime.Now.ToString(dateFormat) :
				signature.Value;
			var sigPage = signature.Page.Value;

			var sigData = new ClientSignatureData()
			{
				id = signature.Id.Value.ToString(),
				pageIndex = sigPage,
				fontFamily = signature.FontName,
				fontSize = signature.FontSize.Value,
				dateFormat = signature.DateFormat,
				text = sigValue,
				locationX = signature.Left.Value,
				locationY = signature.Top.Value,
				locationIsLocked = signature.LocationIsLocked.Value,
				signatureType = (int)sigType,
				name = signature.Name,
				dependsOnSignatureId = signature.DependsOnSignatureId.ToString(),
			};

			return sigData;
		}

		/// <summary>
		/// Gives each inner control id the signature id as a suffix, so several signature controls
		/// can coexist on one page.
		/// </summary>
		void SetupNewSignature(SignatureView_I signatureView, Guid id, String idAsString)
		{
			signatureView.Initialize();

			String parentControlIdPrefix = "signatureContainer";
			signatureView.SetControlIdsWithSuffixRecursive(parentControlIdPrefix, idAsString);
		}

		/// <summary>
		/// A missing field gives an empty array, so later processing does nothing.
		/// </summary>
		public static ClientSignatureData[] GetClientSignatureDataFromFormData(NameValueCollection formData)
		{
			if (formData.AllKeys.Contains("_Signatures_UserSignatures"))
			{
				var data = formData["_Signatures_UserSignatures"];

				return Serialization.ClientDataFromJson<ClientSignatureData[]>(data);
			}
			else
			{
				return new ClientSignatureData[0];
			}
		}

		/// <summary>
		/// Settings are optional for regular sessions. For definition sessions they must be
		/// present, the name must not be blank, and every workflow entry must parse as a GUID. This
		/// lets ProcessSignatureChanges call new Guid on each entry.
		/// </summary>
		public static ClientSignatureSessionSettingsData GetClientSignatureSessionSettingsDataFromFormDataAndValidate(NameValueCollection formData, SignatureSession.SessionPurposeType sessionPurpose)
		{
			ClientSignatureSessionSettingsData data = null;

			if (formData.AllKeys.Contains("_Signatures_SignatureSessionSettings"))
			{
				var s = formData["_Signatures_SignatureSessionSettings"];

				data = Serialization.ClientDataFromJson<ClientSignatureSessionSettingsData>(s);
			}

			if (sessionPurpose == SignatureSession.SessionPurposeType.SignatureDefinition)
			{
				Guid guidResult;

				if (data == null)
				{
					throw new Exception(Resources.exception_SignatureSessionSettingsInvalid);
				}

				var definitionSettings = data.definitionSettings;
				if (string.IsNullOrWhiteSpace(definitionSettings.name))
				{
					throw new Exception(Resources.exception_SignatureSessionSettingsInvalidDefinitionName);
				}

				if (definitionSettings.workflow.Any(x => !Guid.TryParse(x, out guidResult)))
				{
					throw new Exception(Resources.signatures_AllWorkflowEntriesRequiredToSave);
				}
			}

			return data;
		}

		/// <summary>
		/// The base login check is turned off. The definition path performs its own login check in
		/// VerifyLoginForSignatureDefinitionSession.
		/// </summary>
		protected override bool VerifyLogin()
		{
			return true;
		}

		/// <summary>
		/// We don't expect this to be called because AJAX calls will not get block by pages and instead
		///	will just get the latest content.
		/// </summary>
		public override string Ajax_GetNextPage()
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Returns the content for a 'control' we want to request
		/// via AJAX from this Presenter/View hookup.
		/// </summary>
		/// <param name="targetTypeOptional">A pass-through parameter, that the caller can
		/// use to tell the view what type of control it needs to load up based on the targeted
		/// element's requirements.</param>
		/// <returns>The content to load into HtmlElement's .innerHTML</returns>
		public override string Ajax_GetContent(string targetTypeOptional)
		{
			// No content is served by target type. The Ajax_ methods below serve the specific
			// requests.
			return null;
		}


		/// <summary>
		/// The fresh GUID becomes the new signature's id. The client sends it back in later change
		/// calls, where it is saved as a new record.
		/// </summary>
		public string Ajax_GetNewSignature()
		{
			Func<System.Web.UI.Page, MaterialDesignUserControl> func = (p) =>
			{
				return CreateStubbedOutSignatureControl(Guid.NewGuid());
			};

			var content =
				MaterialDesignBaseUtility.Ajax_GetContentByUserControl(func);

			return content;
		}

		/// <summary>
		/// The control is loaded through the page that the view is cast to, and its child ids get
		/// the id suffix.
		/// </summary>
		public Signature CreateStubbedOutSignatureControl(Guid id)
		{
			var signatureView = (Signature)((Signatures)_view).LoadControl("~/Signatures/Signature.ascx");
			SetupNewSignature(signatureView, id, id.ToString());
			return signatureView;
		}

		public string Ajax_SignaturesRemoved()
		{
			return ProcessSignatureRemovals();
		}

		/// <summary>
		/// Reads both JSON fields and validates the settings before saving, so a bad workflow entry
		/// throws before anything is written.
		/// </summary>
		public string Ajax_SignaturesChanged()
		{
			var clientSignatures = GetClientSignatureDataFromFormData(_formData);
			var clientSignatureSessionSettings = GetClientSignatureSessionSettingsDataFromFormDataAndValidate(_formData, _sessionPurpose);

			return ProcessSignatureChanges(clientSignatures, clientSignatureSessionSettings);
		}

		/// <summary>
		/// Finds the current user's next unsubmitted signing item and returns a JavaScript function
		/// that navigates the top window to it. An item whose session has no predefined source is
		/// taken only if its signatory has signatures to load. With no match, the function goes to
		/// the signature queue page.
		/// </summary>
		public string GetLinkForNextSignatureQueueItemOrGoToQueue(NameValueCollection formData = null)
		{
			var user = new User();
			if (!user.LoadByPrimaryKey(_sigSessionSignatory.UserId.Value))
			{
				throw new Exception(string.Format(
					Resources.exception_user_CannotLoadUserFormat, _sigSessionSignatory.UserId.Value));
			}

			var sigs = new SignatureSessionSignatoryCollection();
			
			sigs.LoadForUnsubmittedSessionsByUserPaged(user.Id.GetValueOrDefault(),
				KeyValueUtility.GetDocumentGuidFromCollection(formData),
				1,
				1,
				DocTypeFieldDataType.Date,
				new SignatureSession().es.Source,
				"CreatedUtc",
				null,
				false,
				null,
				null);

			int index = -1;
			for (int i = 0, count = sigs.Count; i < count; i++)
			{
				var sig = sigs[i];
				var sourceKind = sig.UpToSignatureSessionBySignatureSessionId
					.PredefinedSignatureLocationsSource;
				if (sourceKind == (int)PredefinedSignatureLocationsSourceType.None)
				{
					bool hasWorkflow;
					var signatorySignatures = new SignatureSessionSignatorySignatureCollection();
					if (!signatorySignatures.LoadForSignatoryForSessionsWithOrWithoutWorkflowOrdered(sig.Id.Value, out hasWorkflow))
					{
						continue;
					}
				}

				index = i;
				break;
			}

			if (index > -1)
			{
				var nextSig = sigs[index];
				var link = GetLinkForNextInSignatureQueueFromSignatureSessionSignatory(nextSig);

				return "function() { window.top.location.href = '" + link + "'; }";
			}

			return "function() { window.top.location.href = '" + VirtualPathUtility.ToAbsolute("~/SignatureQueue/SignatureQueue.aspx") + "'; }";
		}

		/// <summary>
		/// Builds the document detail URL with the query values that open the next queue item for
		/// that signatory.
		/// </summary>
		private string GetLinkForNextInSignatureQueueFromSignatureSessionSignatory(SignatureSessionSignatory sss)
		{
			var documentId = sss.UpToSignatureSessionBySignatureSessionId.DocumentId.Value;

			var queryString = VirtualPathUtility.ToAbsolute("~/DocumentDetail/DocumentDetail.aspx") +
				KeyValueUtility.GetFormDataForNextDocumentInSignatureQueue(documentId, sss.Id.Value);

			return queryString;
		}


		/// <summary>
		/// Validates, saves the posted signatures, and then either marks the signatory submitted or
		/// writes the session back to the definition. It returns a script that shows a message box
		/// whose close action navigates onward.
		/// </summary>
		public string Ajax_Submit()
		{
			var regular = _sessionPurpose == SignatureSession.SessionPurposeType.Regular;
			var forSigDef = !regular;

			var clientSignatures = GetClientSignatureDataFromFormData(_formData);
			var clientSignatureSessionSettings = GetClientSignatureSessionSettingsDataFromFormDataAndValidate(_formData, _sessionPurpose);

			if (forSigDef)
			{
				// Approval Process Signature validation: each signature that is a Signature Field
				// requires a DependsOn field to be set.
				var countOfDatesMissingDependsOn = clientSignatures.Count(x => x.signatureType == (int)SignatureSessionSignatorySignature.SignatureTypeType.DateAutoPopulated && x.dependsOnSignatureIdAsGuid == null);
				// The exception message is the resource prefix followed by the count, for example
				// the prefix and then 2.
				if (countOfDatesMissingDependsOn > 0)
				{
					throw new Exception(Resources.exception_SignaturesMissingDependsOnFieldPrefix + countOfDatesMissingDependsOn.ToString());
				}
			}

			// Saving runs before submission or the copy-back, so what is submitted or copied
			// reflects the latest client state.
			ProcessSignatureChanges(clientSignatures, clientSignatureSessionSettings);

			if (regular)
			{
				_sigSessionSignatory.Submitted = true;
				_sigSessionSignatory.SubmitUtc = DateTime.UtcNow;
				_sigSessionSignatory.Save();

				SignatureHelper.AddDocumentMinorVersionForSignatureSubmission(_sigSession, _sigSessionSignatory);
				_sigSession.CreateWorkflowServiceEventToProcessSignatureSessionCompletion();
			}
			else
			{
				// The mutation lock is taken before the transaction opens. Login, permission and
				// authority are checked again inside both, right before the definition changes.
				using (ApprovalProcessSignatureConfiguration.AcquireMutationLock())
				using (var transaction = new Dravobex.ContentCentral.BusinessObjects.DatabaseTransactionScope())
				{
				var definitionId = _signatureDefinition.Id.Value;
				Guid? authenticatedUser_Id;
				if (!VerifyLoginForSignatureDefinitionSession(out authenticatedUser_Id)
					|| !authenticatedUser_Id.HasValue)
				{
					throw new UnauthorizedAccessException(
						"Sign in again before saving signature locations.");
				}
				EnsureUserPermissionToCreateOrModifySignatureDefinitions(
					authenticatedUser_Id.Value,
					_signatureDefinition.DocTypeId.Value,
					_useUserLocations);
				if (!_useUserLocations)
				{
					EnsureSharedDefinitionEditAuthority(
						authenticatedUser_Id.Value, definitionId);
				}
					// Copies the signatory's signatures and the posted definition name into the
					// definition. The temporary session is then deleted, and Complete is called
					// last, only when every step before it succeeded.
					SignatureSession.CopySignatureSessionToSignatureDefinition(
						_sigSessionSignatory.Id.Value,
						_useUserLocations,
						definitionId,
						clientSignatureSessionSettings.definitionSettings.name);

					_sigSession.MarkAsDeleted();
					_sigSession.Save();
					transaction.Complete();
				}
			}

			var title = regular ?
				Resources.messagebox_title_SignatureSubmission :
				Resources.messagebox_title_LocationsSaved;
			var message = regular ?
				Resources.messagebox_body_SignatureSubmitSuccessful :
				Resources.messagebox_body_LocationsSavedSuccessful;

			string function = string.Empty;
			// Queue requests go to the next queue item. Otherwise the box goes to the return URL,
			// encoded for a JavaScript string, or closes the popup window or goes back in history.
			if (KeyValueUtility.GetIsSignatureQueueFromCollection(_formData).GetValueOrDefault())
			{
				function = GetLinkForNextSignatureQueueItemOrGoToQueue(_formData);
			}
			else
			{
				var returnUrl = KeyValueUtility.GetSafeReturnUrlFromCollection(_formData);
				function = returnUrl != null ?
					"function() { window.location.href = '" + HttpUtility.JavaScriptStringEncode(returnUrl) + "'; }" :
					"function() { if (window.opener) { window.close(); } else { window.history.back(); } }";
			}

			var content = Core.Ajax_GetShowInfoMessageBoxWithCloseFunctionScriptContent(title, message, string.Empty, Resources.button_CLOSE, function);
			return Utility.HtmlHelper.GetScriptElementAsString(content);
		}

		/// <summary>
		/// Only tells the client to run its remove-all routine. The actual removals come back
		/// through Ajax_SignaturesRemoved.
		/// </summary>
		public string Ajax_RemoveAll()
		{
			return Utility.HtmlHelper.GetScriptElementAsString("signatures_removeAll();");
		}

		/// <summary>
		/// Removes signatures the client lists as this user's and unlocked, after checking on the
		/// server that each one is owned and not locked. For definition sessions, one signature
		/// used by an approval process stops the whole call with an error box before anything is
		/// saved.
		/// </summary>
		private string ProcessSignatureRemovals()
		{
			RejectLegacyRegularSigning();

			var clientSignatures = GetClientSignatureDataFromFormData(_formData);
			var sigsToRemove = new SignatureSessionSignatorySignatureCollection();
			var allRemainingSigsIds = new List<Guid>();

			foreach (var clientSig in clientSignatures)
			{
				if (clientSig.isForThisUser && !clientSig.locationIsLocked)
				{
					if (_sessionPurpose == SignatureSession.SessionPurposeType.SignatureDefinition)
					{
						var processes = new ApprovalProcessMemberCollection();
						if (processes.LoadBySignatureSessionSignatorySignatureId(clientSig.idAsGuid))
						{
							var processNames = string.Join(", ", processes.Select(x => x.UpToApprovalProcessByApprovalProcessId.Name));

							var title = Resources.md_MessageBox_Title_Error;
							var body = string.Format(
								Resources.messagebox_body_SignatureRemoveFailedOnApprovalProcessesFormat,
								clientSig.name, processNames);

							var message = Core.Ajax_GetShowInfoMessageBoxScriptContent(title, body, string.Empty, Resources.button_CLOSE);

							return Utility.HtmlHelper.GetScriptElementAsString(message);
						}
					}

					var guid = clientSig.idAsGuid;
					var sig = new SignatureSessionSignatorySignature();

					// Every requested id is recorded here, even one whose server-side check then
					// fails, so signatures that depend on it are still detached below.
					allRemainingSigsIds.Add(guid);
					if (sig.LoadByPrimaryKey(guid) &&
						sig.SignatureSessionSignatoryId == _sigSessionSignatoryId &&
						!sig.LocationIsLocked.Value)
					{
						sigsToRemove.AttachEntity(sig);
					}
				}
			}

			// The confirmation script lists only signatures that passed the ownership and lock
			// checks, not the dependents added later.
			var sb = new StringBuilder();
			foreach (var sig in sigsToRemove)
			{
				sb.AppendFormat("singlesignature_remove_serverConfirmed('{0}');", sig.Id.Value);
			}

			// Dependents are attached only after this call. They are then saved with their
			// DependsOnSignatureId cleared. Example: removing A while B depends on A clears B's
			// link.
			sigsToRemove.MarkAllAsDeleted();

			//Find signatures which can't be removed because they're dependent on others.
			var otherSigs = new SignatureSessionSignatorySignatureCollection();
			if (otherSigs.LoadForSignatureSession(_sigSession.Id.Value))
			{
				for (int i = 0, count = otherSigs.Count; i < count; i++)
				{
					var otherSig = otherSigs[i];
					if (!allRemainingSigsIds.Contains(otherSig.Id.Value))
					{
						if (otherSig.DependsOnSignatureId != null &&
							allRemainingSigsIds.Contains(otherSig.DependsOnSignatureId.Value))
						{
							// The entity is detached from its loaded collection before being
							// attached to the collection that gets saved.
							otherSigs.DetachEntity(otherSig);
							sigsToRemove.AttachEntity(otherSig);
							// disconnect signature from whatever it's dependent on
							otherSig.DependsOnSignatureId = null;
						}
					}
				}
			}

			sigsToRemove.Save();

			return Utility.HtmlHelper.GetScriptElementAsString(sb.ToString());
		}

		/// <summary>
		/// Inserts or updates each signature the client marks as this user's, then saves them
		/// together once at the end. A throw part-way, such as a name failing StringIsXssSafe,
		/// leaves nothing saved. Records owned by another signatory are skipped.
		/// </summary>
		private string ProcessSignatureChanges(ClientSignatureData[] clientSignatures, ClientSignatureSessionSettingsData clientSignatureSessionSettings)
		{
			RejectLegacyRegularSigning();

			var regular = _sessionPurpose == SignatureSession.SessionPurposeType.Regular;
			var forSigDef = _sessionPurpose == SignatureSession.SessionPurposeType.SignatureDefinition;

			var sigs = new SignatureSessionSignatorySignatureCollection();

			// Workflow example: ["b","a"] gives b WorkflowOrder 0 and a WorkflowOrder 1. Ids not
			// in the list get null.
			var idsInOrder = !forSigDef ?
				Enumerable.Empty<Guid>() :
				clientSignatureSessionSettings.definitionSettings
					.workflow
					.Select(x => new Guid(x));

			var allSigsInOrderWithIds = new List<Guid>(idsInOrder);
			foreach (var clientSig in clientSignatures)
			{
				if (clientSig.isForThisUser)
				{
					var guid = clientSig.idAsGuid;
					var sig = new SignatureSessionSignatorySignature();

					if (sig.LoadByPrimaryKey(guid))
					{
						if (sig.SignatureSessionSignatoryId != _sigSessionSignatoryId)
						{
							continue;
						}

						sigs.AttachEntity(sig);
					}
					else
					{
						// An id not found in the store is a signature added on the client. It is
						// created with the client's page and type, unlocked, and owned by this
						// signatory.
						sig = sigs.AddNew();
						sig.Id = guid;
						sig.SignatureSessionSignatoryId = _sigSessionSignatoryId;
						sig.Page = clientSig.pageIndex;
						sig.LocationIsLocked = false;
						sig.SignatureType = clientSig.signatureType;
					}

					if(forSigDef)
					{
						var workflowOrder = allSigsInOrderWithIds.IndexOf(guid);
						sig.WorkflowOrder = workflowOrder != -1
							? workflowOrder 
							: (int?)null;
					}

					var signatureType = (SignatureSessionSignatorySignature.SignatureTypeType)sig.SignatureType.Value;
					var dateFormat = !string.IsNullOrEmpty(sig.DateFormat) ? sig.DateFormat : "MM/dd/yyyy";
					if (_isRegularSession &&
						signatureType == SignatureSessionSignatorySignature.SignatureTypeType.DateAutoPopulated)
					{
						sig.Value = DateTime.Now.ToString(dateFormat);
					}
					else
					{
						sig.Value = clientSig.text;
					}
					sig.FontName = clientSig.fontFamily;
					sig.DateFormat = clientSig.dateFormat;

					if (!BusinessObjects.Security.StringIsXssSafe(clientSig.name))
					{
						throw new Exception(Resources.exception_PotentiallyUnsafeValues);
					}

					// Locked signatures keep their type, position, font size, name and dependency.
					// Their value, font and date format are still updated from the client.
					if (!sig.LocationIsLocked.Value)
					{
						sig.SignatureType = clientSig.signatureType;
						sig.Left = clientSig.locationX;
						sig.Top = clientSig.locationY;
						sig.FontSize = clientSig.fontSize;
						sig.Name = clientSig.name;
						sig.DependsOnSignatureId = clientSig.dependsOnSignatureIdAsGuid;
					}
				}
			}

			sigs.Save();

			return null;
		}

		/// <summary>
		/// Guards the change and removal paths against a presenter whose construction detected a
		/// regular signing link.
		/// </summary>
		private void RejectLegacyRegularSigning()
		{
			if (_isRegularSession)
			{
				throw new InvalidOperationException("Reopen the signing link to continue in the signature page.");
			}
		}

		public ClientSignatureData[] ClientSignatures
		{
			get
			{
				return _clientSignatures;
			}
		}

		/// <summary>
		/// JSON the page embeds for the client script. It is null unless a full page load built the
		/// data.
		/// </summary>
		public string ClientSignaturesJson
		{
			get
			{
				return Serialization.ClientDataToJson<ClientSignatureData[]>(_clientSignatures);
			}
		}

		public ClientSignatureSessionSettingsData ClientSignatureSessionSettings
		{
			get
			{
				return _clientSignatureSessionSettings;
			}
		}

		/// <summary>
		/// Serialized session settings for the client. It is null on presenters built for AJAX
		/// requests.
		/// </summary>
		public string ClientSignatureSessionSettingsJson
		{
			get
			{
				return Serialization.ClientDataToJson<ClientSignatureSessionSettingsData>(_clientSignatureSessionSettings);
			}
		}
	}
}
