/*
 * Drives the action box that sends documents out for signature. It fills a view with user,
 * address-book, message-template and predefined-location choices, and answers Ajax posts that
 * create, resend or update signature sessions. A normal page load runs the constructor and then
 * InitCurrentItem, which checks access to the current document and prefills the view from that
 * document's newest regular session, if one exists. Ajax_GetContent checks posted form keys and
 * picks one branch: skip, remove a definition, update, refresh client metadata, bulk send or
 * single send. Sending filters and locks the documents, builds recipients and any workflow steps,
 * creates signatory records, then groups notifications by email address or user id before sending
 * them.
 */
#region Namespaces

using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Linq;
using System.Text;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.ResourceFiles;
using Dravobex.ASPNET.Controls.MaterialDesign.Controls.OnDemandComboBox;
using Dravobex.ASPNET.Controls.MaterialDesign.DataAccess;
using Dravobex.ASPNET.Controls.MaterialDesign.Utility;
using Dravobex.ContentCentral.BusinessObjects.Web;
using Dravobex.ContentCentral.WebUI.Signatures;
using Newtonsoft.Json;
using System.Text.RegularExpressions;
using Dravobex.ContentCentral.WebUI.Base.Utility;
using Dravobex.ContentCentral.WebUI.Security;
using Dravobex.ASPNET.Controls.MaterialDesign.Components;
using Dravobex.ContentCentral.WebUI.Api.Controllers;

#endregion

namespace Dravobex.ContentCentral.WebUI.Action
	{
	/// <summary>
	/// Presenter for the signatures action. It reads user choices through _localView and posted
	/// values through _formData, and acts as _currentUser, all provided by the base presenter.
	/// </summary>
	public class SignaturesPresenter : MaterialDesign.Base.LocalUserControlMaterialDesignPresenter
		{
		#region Private Fields

		/// <summary>
		/// Doc type of the document being shown. Only InitCurrentItem sets it, and the
		/// message-template dropdown reads it when building its list.
		/// </summary>
		private Guid _currentItemDocTypeId;
		/// <summary>
		/// Set once in the constructor, then copied to the view so the page knows whether to offer
		/// defining doc-type signature locations.
		/// </summary>
		private bool _hasPermissionToDefineDocTypeSignatureLocations;

		// Ajax action-related
		private readonly string key_AssignAllRemaining = "__signatures_assignAllRemaining";
		/// <summary>
		/// Form field names posted back by client script. Ajax_GetContent checks them in a fixed
		/// order, so a post carrying several of them is handled by the first match.
		/// </summary>
		private readonly string key_Update = "__signatures_update";
		private readonly string key_RefreshClientMetadataAndSignatureDefinitionDropDownList = "__signatures_refreshClientMetadataAndSignatureDefinitionDropDownList";
		private readonly string key_RemoveSignatureDefinition = "__signatures_removeSignatureDefinition";
		/// <summary>
		/// Sent together with key_RemoveSignatureDefinition. The id must parse as a Guid and the
		/// type flag as a bool, or the remove request returns null.
		/// </summary>
		private readonly string key_RemoveSignatureDefinition_SignatureDefinitionId = "__signatures_removeSignatureDefinition_SignatureDefinitionId";
		private readonly string key_RemoveSignatureDefinition_DefinitionTypeIsUser = "__signatures_removeSignatureDefinition_TypeIsUser";

		/// <summary>
		/// Signature settings read in the constructor for the admin-privilege rule and passed along
		/// with every email or internal message sent.
		/// </summary>
		private BusinessObjects.XmlKeyedSection.SignatureSettings _signatureSettings = new BusinessObjects.XmlKeyedSection.SignatureSettings();

		#endregion Private Fields

		#region Initialization

		/// <summary>
		/// Builds the presenter. For a full page load it also fills the view for the current action
		/// item. Ajax calls skip this setup and work from values already posted.
		/// </summary>
		public SignaturesPresenter(SignaturesView_I view, NameValueCollection formData = null, bool isAjax = false)
			: base(view, formData, isAjax)
			{
			// Must be set before anything below touches the view, because every helper reads and
			// writes through _localView.
			_localView = view;

			// Permission is granted outright when the settings do not require admin privilege.
			// Only otherwise is SignatureDefinition asked, thanks to short-circuit evaluation.
			_hasPermissionToDefineDocTypeSignatureLocations = !_signatureSettings.RequireAdminPrivilegeToDefineUpdateSignatureLocations
				|| SignatureDefinition.UserHasPermissionToDefineSignatureLocations(_currentUser, _currentItemDocTypeId);

			// Ajax requests rebuild nothing here; Ajax_GetContent acts on the submitted form
			// instead.
			if (!isAjax)
				{
				_localView.ItemsRemainText = GetItemsRemainText();
				var selectedIds = GetSelectedCardIds();
				// If more than one item remains plus the current item, offer the option to apply predefined locations to all:
				_localView.AllowSubmitAll = selectedIds is not null && selectedIds.Count() > 1;

				// Loads the current document and prefills recipients, options and existing session
				// state.
				InitCurrentItem();
				}
			}

		/// <summary>
		/// Prepares the view for the current action item. It skips the item if field policies or
		/// doc-share permission deny access. With no regular session it sets first-send defaults.
		/// With an existing session started by the current user it switches to resend mode and
		/// restores signatories or workflow, options, received signatures and the custom email. It
		/// then publishes signature-definition metadata and the combo-box data sources.
		/// </summary>
		private void InitCurrentItem()
			{
			var actionItemId = GetCurrentActionItemId();
			var doc = GetDocumentFromIdByContentLocation(actionItemId);

			// If this user does not have any permissions on this document at all due to limiting field policies,
			// then do not allow this user to distribute anything about this document, and skip to the next action items.
			if (!(doc?.Id.HasValue == true && doc?.DocTypeId.HasValue == true && DocumentLimitingFieldAccessPolicy.AllowsDocument(_currentUser, doc!.Id!.Value, doc!.DocTypeId!.Value)))
				{
				// Skipping moves the view on to the next action item. The early return matters
				// because everything below needs a document with an id and a doc type.
				Base.Common.SkipCurrentItem(_localView, actionItemId.Value, Properties.Resources.signatures_NoPermissionError);
				return;
				}

			// Loads the current major version so its version file can supply the item name and,
			// later, the document name in the error message.
			doc.CurrentVersionMajor.LoadCurrentMajor(doc.Id!.Value);
			var currentDocType = doc.UpToDocTypeByDocTypeId!;
			var docFile = doc.CurrentVersionMajor.DocumentVersionFile!;

			// Kept in the field so the message-template list built later in
			// GetOnDemandComboBoxDataSource is limited to this doc type.
			_currentItemDocTypeId = currentDocType.Id!.Value;

			_localView.ItemName = docFile.BaseName;
			_localView.UrlForDefiningSignatureLocations = GetUrlForDefiningSignatureDefinition(_currentItemDocTypeId, doc.Id!.Value);
			// Gives the client the extra form data it posts when asking for refreshed location
			// counts for this doc type.
			_localView.AdditionalFormDataForRefreshingNumberOfSignatureLocations = KeyValueUtility.GetQueryStringForSignatureDefinitionDocTypeId(_currentItemDocTypeId, false);

			// Skip this item if the current user doesn't actually have permission to share the document.
			var docTypePermission = DocTypePermission.GetUnifiedPermissions(
				docTypeId: doc.DocTypeId!.Value,
				userId: _currentUser.Id!.Value,
				docId: doc.Id,
				postScanDocId: null,
				preloadedCreatorPermission: null,
				preloadedDocCreatedByUserId: null);

			// Unified permission merges doc type, user and document rights. Without share
			// permission the item is skipped with the same error text as the policy check.
			if (!docTypePermission.AllowDocShare!.Value)
				{
				Base.Common.SkipCurrentItem(_localView, actionItemId!.Value, Properties.Resources.signatures_NoPermissionError);
				return;
				}

			_localView.HasPermissionToDefineDocTypeSignatureLocations = _hasPermissionToDefineDocTypeSignatureLocations;

			int totalActionItems = GetTotalActionItems();

			// Both predefined-location lists come from GetOnDemandComboBoxDataSource. The
			// definitions list starts empty and the client fills it later.
			SetPredefinedSignatureLocationsSource(); 
			SetPredefinedSignatureLocationsDefinitions();
			var signatureSession = new SignatureSession();
			// Only the newest regular-purpose session counts. Finding none means this is a first
			// send, so defaults apply: one signature per signatory, the define-locations button
			// shown for zero signatories, and no predefined source.
			if (!signatureSession.LoadNewestByDocument(doc.Id!.Value, true, SignatureSession.SessionPurposeType.Regular))
				{
				_localView.MinimumSignaturesRequiredPerSignatory = 1;
				_localView.ShowDefineSignatureLocationsButton = CanDefineSignatureLocationsBeShown(0);
				_localView.SetPredefinedSignatureLocationsSelections(PredefinedSignatureLocationsSourceType.None.ToString(), null);
				}
			else
				{
				// A session started by a different user blocks this action. The single-item
				// message is used when only one action item is in play; otherwise the message
				// names the document.
				if (signatureSession.OriginatingUserId != _currentUser!.Id!.Value)
					{
					if (GetTotalActionItems() == 1)
						throw new Exception(Properties.Resources.exception_DocumentsAlreadyHaveSignatureSessionInProgressSingle);
					else
						throw new Exception(string.Format(Properties.Resources.exception_DocumentsAlreadyHaveSignatureSessionInProgressMultiFormat, doc.CurrentVersionMajor.DocumentVersionFile!.DocName));
					}

				// Resend mode: the session can be updated, but its predefined locations are locked
				// because signatories may already be using them.
				_localView.AllowUpdate = true;
				_localView.DisableEditingOfPredefinedSignatureLocations = true;

				var selectedUserIds = new List<Guid>();
				var selectedEmailsAsString = string.Empty;
				var existingSignatories = signatureSession.SignatureSessionSignatoryCollectionBySignatureSessionId!;

				// If this session has an existing workflow, select all existing signatories in workflow order.
				bool alreadyAgreedToTermsLoadedFromWorkflow = false;
				var signatures = new SignatureSessionSignatorySignatureCollection();
				// The loaded collection holds only workflow signatures, in workflow order. Each
				// signature is mapped back to its signatory to rebuild the client's workflow rows.
				if (signatures.LoadForSignatureSessionOrdered(signatureSession.Id!.Value))
					{
					var workflowSteps = new List<SignatureSession.ClientSelectedWorkflowRecipient>();

					for (int count = signatures.Count, index = 0; index < count; index++)
						{
						var signatory = signatures[index]!;
						if (!signatory.WorkflowOrder.HasValue)
							break; // We only added signatories to this collection if they are part of a workflow, and thus, have a WorkflowOrder.

						workflowSteps.Add(SignatureSession.ClientSelectedWorkflowRecipient.FromSignatureSessionSignatory(signatory.UpToSignatureSessionSignatoryBySignatureSessionSignatoryId!));
						}

					// Workflow rows go to the client as JSON. Setting the flag stops the plain
					// user and email lists below from also being filled.
					if (workflowSteps.Count > 0)
						{
						alreadyAgreedToTermsLoadedFromWorkflow = true;
						_localView.WorkflowRowSelectedValues = JsonConvert.SerializeObject(workflowSteps);
						}
					}

				// No workflow is in effect.
				if (!alreadyAgreedToTermsLoadedFromWorkflow)
					{
					// Without a workflow, user signatories are collected once each and email
					// signatories are joined with semicolons. For emails a and b the string
					// becomes "a;b;" and the trailing separator is trimmed before display.
					foreach (var signatory in existingSignatories!)
						{
						if (signatory.UserId.HasValue && !selectedUserIds.Contains(signatory.UserId.Value))
							{
							selectedUserIds.Add(signatory.UserId.Value);
							}
						else if (!string.IsNullOrEmpty(signatory.Email))
							{
							selectedEmailsAsString += signatory.Email + ";";
							}
						}

					if (selectedUserIds.Count > 0)
						_localView.SetMultiSelectUserListSelectedValues(selectedUserIds);

					if (!string.IsNullOrEmpty(selectedEmailsAsString))
						_localView.EmailAddresses = selectedEmailsAsString.TrimEnd(';');
					}

				_localView.IsExistingSignatureSession = true;
				_localView.SubmitButtonText = Properties.Resources.button_RESEND;
				_localView.SubmitAllButtonLabelText = Properties.Resources.button_RESENDALL;
				// Uses the existing signatory count, so a session with two or more signatories
				// hides the define-locations button.
				_localView.ShowDefineSignatureLocationsButton = CanDefineSignatureLocationsBeShown(existingSignatories.Count);

				// Unless we come up with UI (or defaults elsewhere) to allow the user to specify one or more NotificationsRecipients then
				// we take the notion of NotifyOnCompletion literally: when checked all are notified; when unchecked, only session originator.
				// So for now, since we have a UI for notify-on-completion, and we don't know what other recipients to notify, we will either notify ALL or notify ONLY CurrentUser.
				if (signatureSession.SignatureSessionNotificationCollectionBySignatureSessionId!.Count > 0)
					{
					// Only the first notification record sets the checkbox, and only when it holds
					// a value; otherwise the view keeps its default.
					if (signatureSession.SignatureSessionNotificationCollectionBySignatureSessionId[0]!.NotifyOnCompletion.HasValue)
						_localView.NotifyOnCompletion = signatureSession.SignatureSessionNotificationCollectionBySignatureSessionId[0]!.NotifyOnCompletion!.Value;

					}

				_localView.SendDocToRecipientsWhenSigningComplete = (bool)signatureSession.SendDocToRecipientsWhenSigningComplete!;

				var predefinedSignatureLocationsSource = (PredefinedSignatureLocationsSourceType)signatureSession.PredefinedSignatureLocationsSource!;
				// A definition id is passed only when a source other than None is stored. For None
				// the selection is cleared with null.
				string? selectedPredefinedLocationDefinitionId = (predefinedSignatureLocationsSource != PredefinedSignatureLocationsSourceType.None) ? signatureSession.PredefinedSignatureLocationsSourceDefinitionId!.Value.ToString() : (string?)null;
				_localView.SetPredefinedSignatureLocationsSelections(predefinedSignatureLocationsSource.ToString(), selectedPredefinedLocationDefinitionId);

				// A stored minimum of zero or less, or none at all, leaves the view's current
				// value as it is.
				if (signatureSession.MinimumRequiredSignaturesPerSignatory.HasValue)
					{
					if (signatureSession.MinimumRequiredSignaturesPerSignatory.Value > 0)
						_localView.MinimumSignaturesRequiredPerSignatory = signatureSession.MinimumRequiredSignaturesPerSignatory.Value;
					}

				// Builds one line per submitted signatory that has signatures: domain user name or
				// email, then the signature values joined by semicolons. For example, "jdoe
				// (v1;v2)" followed by CRLF.
				StringBuilder sb = new StringBuilder();
				foreach (var signatory in signatureSession.SignatureSessionSignatoryCollectionBySignatureSessionId)
					{
					if (signatory.Submitted.HasValue && signatory.Submitted.Value)
						{
						var sigCollection = new SignatureSessionSignatorySignatureCollection();
						if (sigCollection.LoadForSignatoryOrderedWithoutRespectForWorkflow(signatory.Id.Value))
							{
							var valueStrings = string.Join(";", sigCollection.Select(x => x.Value));
							sb.AppendFormat("{0} ({1})\r\n", signatory.UserId.HasValue ? signatory.UpToUserByUserId.DomainUserName : signatory.Email, valueStrings);
							// Runs for each such signatory, so the received block appears as soon
							// as any signature exists.
							_localView.ShowReceivedSignaturesBlock();
							}
						}
					}

				// Restores custom subject, body and template choice from the session.
				InitializeCustomSignatureEmailMessage(signatureSession);

				_localView.SignaturesReceivedText = sb.ToString();
				}

			// Serialized for client script, which looks up location counts and settings by
			// definition id when the user changes the selection.
			var signatureDefinitionMetadata = GetAllSignatureDefinitionClientMetadata(_currentItemDocTypeId, _currentUser.Id!.Value);
			_localView.SignatureDefinitionLocationCountMap = JsonConvert.SerializeObject(signatureDefinitionMetadata);

			SetUserListDataSource();
			SetAddressBookListDataSource();
			SetMessageTemplateDataSource();
			}

		/// <summary>
		/// Loads doc-type definitions and the user's own definitions for the doc type, then maps
		/// each by id to its settings and to its signature data, giving four dictionaries.
		/// ToDictionary throws if two definitions share an id.
		/// </summary>
		private static ClientSignatureDefinitionsMetadata GetAllSignatureDefinitionClientMetadata(Guid currentItemDocTypeId, Guid userId)
			{
			var docTypeDefinitions = GetSignatureDefinitionsByDocTypeId(currentItemDocTypeId);
			var docTypeUserDefinitions = GetUserSignatureDefinitionByUserIdAndDocTypeId(userId, currentItemDocTypeId);

			var docTypeDefinitionSettings = docTypeDefinitions.ToDictionary(x => x.Id!.Value, x => WebUI.Signatures.SignaturesPresenter.GetClientSignatureDefinitionSettingsData(x));
			var docTypeDefinitionSignatures = docTypeDefinitions.ToDictionary(x => x.Id!.Value, x => x.SignatureDefinitionSignatureCollectionBySignatureDefinitionId.Select(y => WebUI.Signatures.SignaturesPresenter.BuildClientSignatureDataForSignature(y, false)).ToArray());

			var docTypeUserDefinitionSettings = docTypeUserDefinitions.ToDictionary(x => x.Id!.Value, x => WebUI.Signatures.SignaturesPresenter.GetClientSignatureDefinitionSettingsData(x));
			var docTypeUserDefinitionSignatures = docTypeUserDefinitions.ToDictionary(x => x.Id!.Value, x => x.UserSignatureDefinitionSignatureCollectionByUserSignatureDefinitionId.Select(y => WebUI.Signatures.SignaturesPresenter.BuildClientSignatureDataForSignature(y, false)).ToArray());

			return new ClientSignatureDefinitionsMetadata(docTypeDefinitionSettings, docTypeDefinitionSignatures, docTypeUserDefinitionSettings, docTypeUserDefinitionSignatures);
			}

		/// <summary>
		/// Customizing is on when either the subject or the body has non-whitespace text. A blank
		/// subject with the body "Hi" still counts as customized. The template id is written in "N"
		/// format, without hyphens, to match the values in the template dropdown.
		/// </summary>
		private void InitializeCustomSignatureEmailMessage(SignatureSession sigSession)
			{
			bool customizeEmail = !(string.IsNullOrWhiteSpace(sigSession.CustomRequestEmailSubject) && string.IsNullOrWhiteSpace(sigSession.CustomRequestEmailBody));
			_localView.CustomizeSignatureRequestEmail = customizeEmail;
			_localView.CustomizeSignatureRequestEmailSubject = sigSession.CustomRequestEmailSubject;
			_localView.CustomizeSignatureRequestEmailBody = sigSession.CustomRequestEmailBody;
			_localView.UseMessageTemplateForRequestEmail = sigSession.RequestEmailMessageTemplateId.HasValue;
			if (_localView.UseMessageTemplateForRequestEmail)
				{
				_localView.SelectedMessageTemplateIdForRequestEmail = sigSession.RequestEmailMessageTemplateId.HasValue ? sigSession.RequestEmailMessageTemplateId.Value.ToString("N") : "";
				}
			}

		/// <summary>
		/// Returns the collection whether or not the load reported rows, so callers always get a
		/// collection to enumerate.
		/// </summary>
		private static SignatureDefinitionCollection GetSignatureDefinitionsByDocTypeId(Guid docTypeId)
			{
			var output = new SignatureDefinitionCollection();
			output.LoadByDocTypeIdOrdered(docTypeId);
			return output;
			}

		/// <summary>
		/// Same pattern as above for the current user's own definitions of this doc type.
		/// </summary>
		private static UserSignatureDefinitionCollection GetUserSignatureDefinitionByUserIdAndDocTypeId(Guid userId, Guid docTypeId)
			{
			var output = new UserSignatureDefinitionCollection();
			output.LoadByUserIdAndDocTypeId(userId, docTypeId);
			return output;
			}

		private static bool CanDefineSignatureLocationsBeShown(int signatoryCount)
			{
			// Show the define signature locations buttons only if either there is no signatory yet (when first sending), or only one signatory yet (when resending).
			// In other words, if there are two or more established signatories, then don't allow define locations for this document since there would be no way
			// for predefined locations to prevent collisions for multiple signatories.
			return (signatoryCount <= 1);
			}

		private List<string> GetRecipientEmailCollection(bool hasWorkflow, List<KeyValuePair<Guid, SignatureSession.ClientSelectedWorkflowRecipient>>? workflowStepsOrdered)
			{
			var recipientEmailCollection = new HashSet<string>(StringComparer.InvariantCulture);

			if (hasWorkflow)
				{
				foreach (var kvp in workflowStepsOrdered!)
					{
					if (!kvp.Value.isCCUser)
						{
						recipientEmailCollection.Add(kvp.Value.identifier);
						}
					}
				}
			else
				{
				var emailAddresses = _localView.EmailAddresses.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
				var regEx = new Regex(User.regxEmail);
				foreach (var emailAddress in emailAddresses)
					{
					var emailAddressFormatted = emailAddress.ToLowerInvariant().Trim();

					if (!regEx.IsMatch(emailAddressFormatted))
						throw new Exception(string.Format(Properties.Resources.signatures_ThisEmailAddressesInvalid, emailAddressFormatted));

					recipientEmailCollection.Add(emailAddressFormatted);
					}
				}

			return new List<string>(recipientEmailCollection);
			}

		/// <summary>
		/// Fills the user lists with every user: column 0 is the signature display name, column 1
		/// the id string that GetSelectedUserIds parses back. If LoadAll reports nothing, no data
		/// source is set.
		/// </summary>
		private void SetUserListDataSource()
			{
			var users = new UserCollection();
			bool loaded = users.LoadAll();
			if (loaded)
				{
				var dt = OnDemandComboBox2dDataTableDataSource.CreateNewNameValueDataTable();

				foreach (var user in users)
					{
					string displayName = SignatureSession.GetSignatureDisplayNameFromUser(user);
					var row = dt.NewRow();
					row[0] = displayName;
					row[1] = user.Id!.Value.ToString();
					dt.Rows.Add(row);
					}

				_localView.SetAllUserListsDataSource(new OnDemandComboBox2dDataTableDataSource(dt));
				}
			}

		/// <summary>
		/// This setter and the three below each ask GetOnDemandComboBoxDataSource for a source
		/// using the view's control id, which must match one of its case labels.
		/// </summary>
		private void SetAddressBookListDataSource()
			{
			_localView.SetAllAddressBookListsDataSource(GetOnDemandComboBoxDataSource(_localView.GetIdForMultiSelectAddressBookList()));
			}

		private void SetMessageTemplateDataSource()
			{
			_localView.SetMessageTemplateDataSource(GetOnDemandComboBoxDataSource(_localView.GetIdForMessageTemplateOdbc()));
			}

		private void SetPredefinedSignatureLocationsSource()
			{
			_localView.SetPredefinedSignatureLocationsSourceDataSource(GetOnDemandComboBoxDataSource(_localView.GetIdForPredefinedSignatureLocationsSourceOdbc()));
			}

		private void SetPredefinedSignatureLocationsDefinitions()
			{
			_localView.SetPredefinedSignatureLocationsDefinitionsDataSource(GetOnDemandComboBoxDataSource(_localView.GetIdForPredefinedSignatureLocationsDefinitionsOdbc()));
			}
		/// <summary>
		/// With a workflow, users come from CC steps as Guids. Otherwise they come from the posted
		/// multi-select values, where strings that do not parse are dropped. The set removes
		/// duplicates.
		/// </summary>
		private List<Guid> GetSelectedUserIds(bool hasWorkflow, List<KeyValuePair<Guid, SignatureSession.ClientSelectedWorkflowRecipient>> workflowStepsOrdered)
			{
			var recipientUserIds = new HashSet<Guid>();

			if (hasWorkflow)
				{
				foreach (var kvp in workflowStepsOrdered!)
					{
					if (kvp.Value.isCCUser)
						{
						recipientUserIds.Add(kvp.Value.identifierAsGuid);
						}
					}
				}
			else
				{
				var recipientUserIdsStringCollection = OnDemandComboBox.GetMultiSelectValuesByFormDataAndId(_formData, _localView.GetIdForMultiSelectUserList());

				foreach (var recipientUserIdString in recipientUserIdsStringCollection)
					{
					Guid parsed;
					if (Guid.TryParse(recipientUserIdString, out parsed))
						{
						recipientUserIds.Add(parsed);
						}
					}
				}

			return new List<Guid>(recipientUserIds);
			}

		/// <summary>
		/// Runs two queries, one for signatories whose user id is not in the list and one for those
		/// whose email is not in the list. Each batch found is marked deleted and saved. Empty
		/// lists are passed straight to these queries.
		/// </summary>
		private static void RemoveInvalidSignatories(SignatureSession sigSession, List<Guid> recipientUserIdCollection, List<string> recipientEmailCollection)
			{
			// Delete any now-unused signatory records associated with this signature session.
			var invalidSignatoriesForUserIds = new SignatureSessionSignatoryCollection();
			if (invalidSignatoriesForUserIds.LoadBySignatureSessionAndNotInUserIdList(sigSession.Id!.Value, recipientUserIdCollection))
				{
				invalidSignatoriesForUserIds.MarkAllAsDeleted();
				invalidSignatoriesForUserIds.Save();
				}

			var invalidSignatoriesForEmails = new SignatureSessionSignatoryCollection();
			if (invalidSignatoriesForEmails.LoadBySignatureSessionAndNotInEmailAddressList(sigSession.Id!.Value, recipientEmailCollection))
				{
				invalidSignatoriesForEmails.MarkAllAsDeleted();
				invalidSignatoriesForEmails.Save();
				}
			}

		/// <summary>
		/// All-or-nothing: if any document lacks an id or doc type, or policy rejects any of them,
		/// the whole request throws before anything is written. For example, three documents with
		/// one missing its doc type gives a count of 2 against 3, which throws. Each existing
		/// session's completion check runs inside the locks, so it is not repeated outside them.
		/// </summary>
		private void GenerateSignatureSessionAndDistributeDocuments(List<Document> documents, bool useUserLocations)
			{
			// Do our own independent filtering, and then check to make sure that the caller did not pass a differently-filtered set.
			var documentsFilteredToDocumentsWithDocType = (documents ?? new()).Where(document => document is { Id: not null, DocTypeId: not null }).ToList();
			var allowedDocumentIds = DocumentLimitingFieldAccessPolicy.GetAllowedDocumentIds(_currentUser,
				documentsFilteredToDocumentsWithDocType.Select(document => new DocumentLimitingFieldAccessPolicy.DocumentTarget(document!.Id!.Value, document!.DocTypeId!.Value)));

			if (documentsFilteredToDocumentsWithDocType.Count != (documents?.Count ?? 0) || documentsFilteredToDocumentsWithDocType.Any(document => !allowedDocumentIds.Contains(document.Id!.Value)))
				throw new Exception(Properties.Resources.signatures_NoPermissionError);

			// From here on only the filtered list is used, which matches the input because any
			// difference has already thrown.
			documents = documentsFilteredToDocumentsWithDocType;

			// Caution! This is an IN-PROCESS mutex.  Threads in this AppDomain can lock this,
			// but threads outside your own AppDomain WILL NOT.
			using (SignatureSession.AcquireDocumentSigningLocks(documents.Select(document => document.Id!.Value)))
				{
				foreach (var doc in documents)
					{
					var signatureSession = new SignatureSession();
					if (signatureSession.LoadNewestByDocument(doc.Id!.Value, true, SignatureSession.SessionPurposeType.Regular))
						signatureSession.EnsureUnversionedRegularCompletionAllowed();
					}

				GenerateSignatureSessionAndDistributeDocumentsCore(documents, useUserLocations);
				}
			}

		/// <summary>
		/// Core of sending. It validates the selection and email options, loads or creates one
		/// session per document, and records the notification preference and a history entry. It
		/// then removes signatories no longer selected and creates or reuses signatory records for
		/// each email and user across all sessions. Notifications are collected per recipient and
		/// sent at the end.
		/// </summary>
		private void GenerateSignatureSessionAndDistributeDocumentsCore(List<Document> documents, bool useUserLocations)
			{
			// Guid.Parse throws if a non-None source is posted without a valid definition id.
			var selectedPredefinedSignatureLocationsSource = EnumExtensions.Parse<PredefinedSignatureLocationsSourceType>(_localView.SelectedPredefinedSignatureLocationsSource);
			var selectedPredefinedSignatureLocationsSourceDefinitionId = selectedPredefinedSignatureLocationsSource != PredefinedSignatureLocationsSourceType.None
				? Guid.Parse(_localView.SelectedPredefinedSignatureLocationsSourceDefinitionId)
				: (Guid?)null;

			ISignatureDefinition? signatureDefinition = null;
			if (selectedPredefinedSignatureLocationsSourceDefinitionId.HasValue)
				signatureDefinition = GetAppropriateSignatureDefinition(selectedPredefinedSignatureLocationsSourceDefinitionId.Value, useUserLocations, userId: _currentUser!.Id!.Value);

			// Workflow steps exist only when a definition was found and has ordered signatures. An
			// empty list means plain distribution.
			var workflowStepsOrdered = GetWorkflowStepsOrdered(signatureDefinition, useUserLocations);
			var hasWorkflow = workflowStepsOrdered.Count > 0;
			var recipientUserIds = GetSelectedUserIds(hasWorkflow, workflowStepsOrdered);
			var recipientEmailCollection = GetRecipientEmailCollection(hasWorkflow, workflowStepsOrdered);

			if (recipientUserIds.Count == 0 && recipientEmailCollection.Count == 0)
				throw new Exception(Properties.Resources.signatures_NoRecipientsSelected);

			// Indices of workflow steps grouped per recipient. Empty when there is no workflow.
			var recipientToWorkflowOrdersMap = BuildRecipientToWorkflowOrdersMap(hasWorkflow, workflowStepsOrdered, recipientUserIds, recipientEmailCollection);

			// Asking to customize but leaving both subject and body blank is rejected before any
			// session is touched.
			if (_localView.CustomizeSignatureRequestEmail && string.IsNullOrWhiteSpace(_localView.CustomizeSignatureRequestEmailSubject) && string.IsNullOrWhiteSpace(_localView.CustomizeSignatureRequestEmailBody))
				{
				throw new Exception(Properties.Resources.signatures_NoCustomEmailDetailsSpecified);
				}

			var messageTemplateId = GetSelectedMessageTemplateIdForRequestEmail();
			if (_localView.UseMessageTemplateForRequestEmail && !messageTemplateId.HasValue)
				{
				throw new Exception(Properties.Resources.signatures_NoMessageTemplateSelected);
				}

			// Subject and body are checked before they are stored in sessions or used in messages.
			if (!BusinessObjects.Security.StringIsXssSafe(_localView.CustomizeSignatureRequestEmailSubject) || !BusinessObjects.Security.StringIsXssSafe(_localView.CustomizeSignatureRequestEmailBody))
				throw new Exception(Properties.Resources.exception_PotentiallyUnsafeValues);

			var signatureSessions = new List<SignatureSession>(documents.Count);

			var originatingDocTypes = new Dictionary<SignatureSession, Guid>(documents.Count);

			foreach (var doc in documents)
				{
				// Reuses the document's session if there is one, otherwise creates it, using the
				// trimmed custom text and the chosen template.
				var signatureSession = SignatureHelper.LoadOrCreateSignatureSession(SignatureSession.SessionPurposeType.Regular, doc.Id!.Value, _currentUser!.Id!.Value, _localView.MinimumSignaturesRequiredPerSignatory, _localView.SendDocToRecipientsWhenSigningComplete, selectedPredefinedSignatureLocationsSource, selectedPredefinedSignatureLocationsSourceDefinitionId, _localView.CustomizeSignatureRequestEmailSubject.Trim(), _localView.CustomizeSignatureRequestEmailBody.Trim(), messageTemplateId);

				signatureSessions.Add(signatureSession);
				originatingDocTypes.Add(signatureSession, doc.DocTypeId!.Value);

				// The current user's completion notification record is created on first send, or
				// reused on resend, and its flag always follows the view.
				var notify = new SignatureSessionNotification();
				if (!notify.LoadBySignatureSessionAndUser(signatureSession.Id!.Value, _currentUser!.Id!.Value))
					{
					notify.SignatureSessionId = signatureSession.Id.Value;
					notify.UserId = _currentUser.Id.Value;
					}

				notify.NotifyOnCompletion = _localView.NotifyOnCompletion;
				notify.Save();

				// Writes one history entry per document listing all recipients. Failures there are
				// swallowed.
				AddDocumentMinorVersionForUserAndEmailSignatureDistribution(doc, recipientUserIds, recipientEmailCollection);
				}

			// Stale signatories are removed before any new ones are added, so those kept for
			// still-selected recipients are found in the resend branches below.
			foreach (var signatureSession in signatureSessions)
				{
				RemoveInvalidSignatories(signatureSession, recipientUserIds, recipientEmailCollection);
				}

			int totalRecipients = recipientEmailCollection.Count + recipientUserIds.Count;
			// Copies the definition's locations to a new signatory only when there is a workflow
			// or exactly one recipient in total. With a workflow, just the step indices for that
			// signatory's run are copied.
			var copySigDef = new Action<SignatureSession, SignatureSessionSignatory, object, int[]>((sigSession, signatory, recipientIdentifier, workflowOrdersToCopy) =>
				{
				if ((hasWorkflow || totalRecipients == 1) && signatureDefinition != null)
					{
					if (hasWorkflow)
						{
						SignatureSession.CopySignatureDefinitionToSignatureSessionForWorkflow(useUserLocations, signatureDefinition!.Id!.Value, signatory!.Id!.Value, workflowOrdersToCopy!);
						}
					else
						{
						SignatureSession.CopySignatureDefinitionToSignatureSession(useUserLocations, signatureDefinition!.Id!.Value, signatory!.Id!.Value, true);
						}
					}
				});

			var potentialEmailAndInternalNotifications = new Dictionary<object, List<SignatureSessionSignatory>>(new GuidOrCaseInsesitiveStringEqualityComparer());

			// Appends the signatory to its recipient's list, creating the list on first use.
			var addPendingNotification = new Action<object, SignatureSessionSignatory>((key, signatory) =>
				{
				if (!potentialEmailAndInternalNotifications.TryGetValue(key, out var signatoryRecords))
					{
					signatoryRecords = new();
					potentialEmailAndInternalNotifications.Add(key, signatoryRecords);
					}
				signatoryRecords.Add(signatory);
				});

			// Iterate over email addresses to distribute
			foreach (var email in recipientEmailCollection)
				{
				// Each email is handled against every session, so a bulk send gives one signatory
				// per document per run.
				foreach (var signatureSession in signatureSessions)
					{
					// re-send scenario
					if (LoadExistingSignatoriesForSessionByEmail(signatureSession, email, out var signatories))
						{
						foreach (var signatory in signatories!)
							{
							if (signatory.Submitted.HasValue && signatory.Submitted.Value)
								{
								continue;
								}

							addPendingNotification(email, signatory);
							}

						continue;
						}

					// new notification send scenario
					int workflowStepsToSubmit = 1;
					// Without a workflow, one signatory is made and its step array stays null,
					// which copySigDef ignores in that case.
					int[][] workflowOrdersToCopyForEachEntry = new int[1][];
					if (hasWorkflow)
						{
						// Each run of consecutive workflow steps for this recipient becomes its
						// own signatory. GetUpperBound(0) + 1 is the run count; for example,
						// [[0,1],[3]] gives 2.
						var mapValue = recipientToWorkflowOrdersMap[email];

						workflowOrdersToCopyForEachEntry = mapValue;
						workflowStepsToSubmit = mapValue.GetUpperBound(0) + 1;
						}

					for (int index = 0; index < workflowStepsToSubmit; index++)
						{
						var signatory = new SignatureSessionSignatory();
						signatory.AddNew();
						signatory.SignatureSessionId = signatureSession.Id;
						signatory.Email = email;
						// Saved before copying locations, because the copy needs the new
						// signatory's id.
						signatory.Save();

						copySigDef(signatureSession, signatory, email, workflowOrdersToCopyForEachEntry[index]);

						addPendingNotification(email, signatory);
						}
					}

				// Runs once per email, after all sessions, adding the address to the current
				// user's address book if it is missing.
				UserAddressBookItem.AddEmailAddressToAddressBookIfNotExists(_currentUser, email);
				}

			// Iterate over user IDs to distribute
			foreach (var userId in recipientUserIds)
				{
				// Mirrors the email loop for internal users, keyed by Guid.
				foreach (var signatureSession in signatureSessions)
					{
					// re-send scenario
					if (LoadExistingSignatoriesForSessionByUserId(signatureSession, userId, out var signatories))
						{
						foreach (var signatory in signatories!)
							{
							if (signatory.Submitted.HasValue && signatory.Submitted.Value)
								{
								continue;
								}

							addPendingNotification(userId, signatory);
							}

						continue;
						}

					// new notification send scenario
					int workflowStepsToSubmit = 1;
					int[][] workflowOrdersToCopyForEachEntry = new int[1][];
					if (hasWorkflow)
						{
						var mapValue = recipientToWorkflowOrdersMap[userId];

						workflowOrdersToCopyForEachEntry = mapValue;
						workflowStepsToSubmit = mapValue.GetUpperBound(0) + 1;
						}

					for (int index = 0; index < workflowStepsToSubmit; index++)
						{
						var signatory = new SignatureSessionSignatory();
						signatory.AddNew();
						signatory.SignatureSessionId = signatureSession.Id;
						signatory.UserId = userId;
						signatory.Save();

						copySigDef(signatureSession, signatory, userId, workflowOrdersToCopyForEachEntry[index]);

						addPendingNotification(userId, signatory);
						}
					}
				}

			// Sends once per recipient key, not once per signatory.
			SendNotificationsOnlyToAppropriateRecipients(hasWorkflow, potentialEmailAndInternalNotifications);
			}

		/// <summary>
		/// With no predefined source a single signatory is loaded and wrapped in the collection.
		/// Otherwise all of this email's signatories are loaded in workflow order. Returns whether
		/// any were found; the out collection is never null.
		/// </summary>
		private static bool LoadExistingSignatoriesForSessionByEmail(SignatureSession sigSession, string email, out SignatureSessionSignatoryCollection? signatories)
			{
			signatories = new SignatureSessionSignatoryCollection();

			bool status;
			if (sigSession.PredefinedSignatureLocationsSource == (int) PredefinedSignatureLocationsSourceType.None)
				{
				var sig = new SignatureSessionSignatory();
				status = sig.LoadBySignatureSessionAndEmailAddress(sigSession.Id!.Value, email);
				if (status)
					signatories.AttachEntity(sig);
				}
			else
				{
				status = signatories.LoadBySignatureSessionAndEmailAddressOrderedByWorkflow(sigSession.Id!.Value, email);
				}

			return status;
			}

		/// <summary>
		/// User-id twin of the email lookup above, with the same rules.
		/// </summary>
		private static bool LoadExistingSignatoriesForSessionByUserId(SignatureSession sigSession, Guid userId, out SignatureSessionSignatoryCollection? signatories)
			{
			signatories = new SignatureSessionSignatoryCollection();

			bool status;
			if (sigSession.PredefinedSignatureLocationsSource == (int)PredefinedSignatureLocationsSourceType.None)
				{
				var sig = new SignatureSessionSignatory();
				status = sig.LoadBySignatureSessionAndUserId(sigSession.Id!.Value, userId);
				if (status)
					signatories.AttachEntity(sig);
				}
			else
				{
				status = signatories.LoadBySignatureSessionAndUserIdOrderedByWorkflow(sigSession.Id!.Value, userId);
				}

			return status;
			}

		/// <summary>
		/// Sends one message per recipient key covering all of that key's signatories. A string key
		/// goes to DistributeEmail and a Guid key to DistributeInternalMessage. With a workflow, a
		/// signatory is included only when its workflow-ordered signature load succeeds; the
		/// alreadyHaveSigned output is not consulted.
		/// </summary>
		private void SendNotificationsOnlyToAppropriateRecipients(bool hasWorkflow, Dictionary<object, List<SignatureSessionSignatory>> potentialEmailAndInternalNotifications)
			{
			// The 'dispatching' function here should only get hit once for each recipient, because each list
			// in the potentialEmailAndInternalNotifications map should always have only one item when there is no workflow.
			var appropriateNotificationDispatch = new Action<IEnumerable<SignatureSessionSignatory>, Action<IEnumerable<SignatureSessionSignatory>>>((signatoriesToPotentiallyNotify, messageDistributionAction) =>
				{
				var appropriateSignatoriesToNotify = new List<SignatureSessionSignatory>();

				if (hasWorkflow)
					{
					foreach (var signatory in signatoriesToPotentiallyNotify)
						{
						bool alreadyHaveSigned;
						var sigCollection = new SignatureSessionSignatorySignatureCollection();
						if (sigCollection.LoadForSignatoryForSessionsWithOrWithoutWorkflowOrdered(signatory!.Id!.Value, out alreadyHaveSigned))
							{
							appropriateSignatoriesToNotify.Add(signatory);
							}
						}
					}
				else
					{
					appropriateSignatoriesToNotify.AddRange(signatoriesToPotentiallyNotify);
					}

				if (appropriateSignatoriesToNotify.Count > 0)
					{
					// This is where we call the actual action to execute, which is either DistributeEmail or DistributeInternalMessage.
					messageDistributionAction.Invoke(appropriateSignatoriesToNotify);
					}
				});

			foreach (var kvp in potentialEmailAndInternalNotifications)
				{
				var key = kvp.Key;
				if (key is string)
					{
					appropriateNotificationDispatch(kvp.Value, appropriateSignatoriesToNotify => { DistributeEmail(appropriateSignatoriesToNotify, (string)key); });
					}
				else
					{
					appropriateNotificationDispatch(kvp.Value, appropriateSignatoriesToNotify => { DistributeInternalMessage(appropriateSignatoriesToNotify, (Guid)key); });
					}
				}
			}

		/// <summary>
		/// Groups workflow step indices into runs of consecutive steps for the same recipient.
		/// Steps [a, a, u1, a] give a→[[0,1],[3]] and u1→[[2]]. Returns an empty map when there is
		/// no workflow.
		/// </summary>
		private static Dictionary<object, int[][]> BuildRecipientToWorkflowOrdersMap(bool hasWorkflow, List<KeyValuePair<Guid, SignatureSession.ClientSelectedWorkflowRecipient>> workflowStepsOrdered, List<Guid> recipientUserIds, List<string> recipientEmailCollection)
			{
			var guidOrStringComparer = new GuidOrCaseInsesitiveStringEqualityComparer();
			if (!hasWorkflow)
				{ return new Dictionary<object, int[][]>(guidOrStringComparer); }

			var output = new Dictionary<object, List<List<int>>>(guidOrStringComparer);

			// We don't need to really look at all the recipient list collections here, since we have the workflowStepsOrdered to build the map.
			var max = workflowStepsOrdered.Count;

			object? lastRecipientIdentifier = null;
			List<int>? indicesOfWorkflowStepsToApplyListenerDefinitionSigsListBuilder = null;

			for (int index = 0; index < max; index++)
				{
				var kvp = workflowStepsOrdered[index];
				var recipientInfo = kvp.Value;

				// Cast CCUsers (which identifier as a guid) to Guid, while making sure email address keeps its string type.
				var recipientIdentifier = recipientInfo.isCCUser ? (object)recipientInfo.identifierAsGuid : recipientInfo.identifier!;

				// Adjacent steps use plain Equals, which compares strings case-sensitively, so two
				// steps differing only in case start separate runs yet share one dictionary key.
				if (recipientIdentifier.Equals(lastRecipientIdentifier))
					{
					indicesOfWorkflowStepsToApplyListenerDefinitionSigsListBuilder!.Add(index);
					continue;
					}

				indicesOfWorkflowStepsToApplyListenerDefinitionSigsListBuilder = new List<int>() { index };
				// A recipient reappearing after someone else gets an additional run under the same
				// key.
				if (output.ContainsKey(recipientIdentifier))
					{ output[recipientIdentifier].Add(indicesOfWorkflowStepsToApplyListenerDefinitionSigsListBuilder); }
				else
					{ output.Add(recipientIdentifier, new List<List<int>>() { indicesOfWorkflowStepsToApplyListenerDefinitionSigsListBuilder }); }

				lastRecipientIdentifier = recipientIdentifier;
				}

			// Converts the nested lists into jagged arrays, keeping the same comparer.
			return output.ToDictionary(x => x.Key, x => x.Value.Select(y => y.ToArray()).ToArray(), guidOrStringComparer);
			}

		/// <summary>
		/// Pairs each definition signature that has a WorkflowOrder, sorted ascending, with the
		/// client's selected workflow recipient at the same position. Keys are signature ids. A
		/// definition with three ordered signatures and only two selected recipients, or any
		/// recipient without an identifier, throws. No definition gives an empty list.
		/// </summary>
		private List<KeyValuePair<Guid, SignatureSession.ClientSelectedWorkflowRecipient>> GetWorkflowStepsOrdered(ISignatureDefinition? signatureDefinition, bool useUserLocations)
			{
			var output = new List<KeyValuePair<Guid, SignatureSession.ClientSelectedWorkflowRecipient>>();
			if (signatureDefinition != null)
				{
				var selectedRecipientsInWorkflow = _localView.GetSelectedWorkflowRecipients();
				var workflowOrderedSignatureDefinitionSignatures = signatureDefinition.GetSignatureCollection().Cast<ISignatureDefinitionSignature>().Where(x => x.WorkflowOrder.HasValue).OrderBy(x => x.WorkflowOrder.Value).ToArray();
				int count = workflowOrderedSignatureDefinitionSignatures.Length;

				if (count != selectedRecipientsInWorkflow.Length || selectedRecipientsInWorkflow.Any(x => x is null || string.IsNullOrWhiteSpace(x.identifier)))
					{
					throw new Exception(Properties.Resources.signatures_NotAllWorkflowRecipientsAssigned);
					}

				for (int count2 = count, index2 = 0; index2 < count2; index2++)
					{
					output.Add(new KeyValuePair<Guid, SignatureSession.ClientSelectedWorkflowRecipient>(workflowOrderedSignatureDefinitionSignatures[index2].Id!.Value, selectedRecipientsInWorkflow[index2])!);
					}
				}
			return output;
			}

		/// <summary>
		/// User definitions must belong to the given user, so userId is required when
		/// useUserLocations is true. Returns null when nothing matches.
		/// </summary>
		private static ISignatureDefinition? GetAppropriateSignatureDefinition(Guid signatureDefinitionId, bool useUserLocations, Guid? userId = null)
			{
			if (useUserLocations)
				{
				var userSigDef = new UserSignatureDefinition();
				if (userSigDef.LoadByUserIdAndPrimaryKey(userId!.Value, signatureDefinitionId))
					{
					return userSigDef;
					}
				}
			else
				{
				var docSigDef = new SignatureDefinition();
				if (docSigDef.LoadByPrimaryKey(signatureDefinitionId))
					{ return docSigDef; }
				}

			return null;
			}

		/// <summary>
		/// Null when the template option is off, the value is empty, or it does not parse as a
		/// Guid.
		/// </summary>
		private Guid? GetSelectedMessageTemplateIdForRequestEmail()
			{
			if (!_localView.UseMessageTemplateForRequestEmail)
				return null;
			var id = _localView.SelectedMessageTemplateIdForRequestEmail;
			return string.IsNullOrEmpty(id) || !Guid.TryParse(id, out var idguid) ? null : idguid;
			}

		/// <summary>
		/// Resend path for one document: it takes the document lock, requires an existing regular
		/// session, runs the completion check, then applies the update.
		/// </summary>
		private void UpdateSignatureSession(Document doc, bool useUserLocations, PredefinedSignatureLocationsSourceType docSignatureSourceType)
			{
			// Caution! This is an IN-PROCESS mutex.  Threads in this AppDomain can lock this,
			// but threads outside your own AppDomain WILL NOT.
			using (SignatureSession.AcquireDocumentSigningLock(doc.Id!.Value))
				{
				var signatureSession = new SignatureSession();
				if (!signatureSession.LoadNewestByDocument(doc.Id!.Value, true, SignatureSession.SessionPurposeType.Regular))
					throw new Exception(Properties.Resources.signatures_SignatureSessionCannotBeDetermined);

				signatureSession.EnsureUnversionedRegularCompletionAllowed();
				UpdateSignatureSessionCore(doc, useUserLocations, docSignatureSourceType, signatureSession);
				}
			}

		/// <summary>
		/// Workflow sessions keep their signatories. Only the send-when-complete flag, custom email
		/// and template are updated. Without a workflow, recipients are recomputed: new ones get
		/// records, locations and an immediate notification, while existing ones are counted if
		/// submitted and not re-notified. Removed ones are deleted, and the session may be queued
		/// for completion. All changes are saved together at the end.
		/// </summary>
		private void UpdateSignatureSessionCore(Document doc, bool useUserLocations, PredefinedSignatureLocationsSourceType docSignatureSourceType, SignatureSession sigSession)
			{
			bool hasWorkflow = sigSession.SessionHasWorkflowById(sigSession.Id!.Value);
			if (!hasWorkflow)
				{
				// Determine the recipients that will potentially receive email notification.
				var userIdCollection = GetSelectedUserIds(false, null);
				var recipientEmailCollection = GetRecipientEmailCollection(false, null);

				if (userIdCollection.Count == 0 && recipientEmailCollection.Count == 0)
					throw new Exception(Properties.Resources.signatures_NoRecipientsSelected);

				AddDocumentMinorVersionForUserAndEmailSignatureDistribution(doc, userIdCollection, recipientEmailCollection);

				int alreadySubmittedCount = 0;
				int totalRecipientCount = recipientEmailCollection.Count + userIdCollection.Count;

				// With a single recipient, the predefined signature locations are copied to any new signatory.
				var definition = new SignatureDefinition();
				// Locations go to new signatories only when there is one recipient in total and
				// the session's definition id loads as a doc-type SignatureDefinition.
				var addSpecificLocationsToAllSignatories = (totalRecipientCount == 1) && sigSession.PredefinedSignatureLocationsSourceDefinitionId.HasValue && definition.LoadByPrimaryKey(sigSession.PredefinedSignatureLocationsSourceDefinitionId!.Value);

				// Iterate over user IDs to distribute
				foreach (var userId in userIdCollection)
					{
					// re-send scenario
					if (LoadExistingSignatoriesForSessionByUserId(sigSession, userId, out var signatories))
						{
						foreach (var signatory in signatories!)
							{
							if (signatory.Submitted.HasValue && signatory.Submitted.Value)
								{
								alreadySubmittedCount++;
								}
							}
						continue;
						}
					else /* new notification send scenario */
						{
						var signatory = new SignatureSessionSignatory();
						signatory.AddNew();
						signatory.SignatureSessionId = sigSession.Id;
						signatory.UserId = userId;
						signatory.Save();

						if (addSpecificLocationsToAllSignatories)
							SignatureSession.CopySignatureDefinitionToSignatureSession(useUserLocations, definition.Id!.Value, signatory.Id!.Value, true);

						DistributeInternalMessage(new[] { signatory }, userId);
						}
					}

				// Iterate over email addresses to distribute
				foreach (var email in recipientEmailCollection)
					{
					// re-send scenario
					if (LoadExistingSignatoriesForSessionByEmail(sigSession, email, out var signatories))
						{
						foreach (var signatory in signatories!)
							{
							if (signatory.Submitted.HasValue && signatory.Submitted.Value)
								{
								alreadySubmittedCount++;
								}
							}
						continue;
						}
					else /* new notification send scenario */
						{
						var signatory = new SignatureSessionSignatory();
						signatory.AddNew();
						signatory.SignatureSessionId = sigSession.Id;
						signatory.Email = email;
						signatory.Save();

						if (addSpecificLocationsToAllSignatories)
							SignatureSession.CopySignatureDefinitionToSignatureSession(useUserLocations, definition.Id!.Value, signatory.Id!.Value, true);

						DistributeEmail(new[] { signatory }, email);
						}
					}

				// Review recipients that were active in the signature session, but not in the current list of recipients.
				RemoveInvalidSignatories(sigSession, userIdCollection, recipientEmailCollection);

				// If no recipient is still awaiting signature, then complete the signature session.
				if ((alreadySubmittedCount > 0) && (alreadySubmittedCount == totalRecipientCount))
					{
					sigSession.CreateWorkflowServiceEventToProcessSignatureSessionCompletion(); // insert into WorkflowService
					}

				// Refresh the notification on completion selection that the user made.
				var yesItHasNotifRecords = false;
				// Every notification record on the session takes the current checkbox value, and
				// the batch is saved only if there was at least one record.
				foreach (var notify in sigSession.SignatureSessionNotificationCollectionBySignatureSessionId!)
					{
					yesItHasNotifRecords = true;
					notify.NotifyOnCompletion = _localView.NotifyOnCompletion;
					}

				if (yesItHasNotifRecords)
					{ sigSession.SignatureSessionNotificationCollectionBySignatureSessionId.Save(); }

				// Minimum signatures are updated only for sessions without a workflow.
				sigSession.MinimumRequiredSignaturesPerSignatory = _localView.MinimumSignaturesRequiredPerSignatory;
				}

			sigSession.SendDocToRecipientsWhenSigningComplete = _localView.SendDocToRecipientsWhenSigningComplete;

			// Turning customization off clears any stored subject and body.
			if (_localView.CustomizeSignatureRequestEmail)
				{
				sigSession.CustomRequestEmailSubject = _localView.CustomizeSignatureRequestEmailSubject!.Trim();
				sigSession.CustomRequestEmailBody = _localView.CustomizeSignatureRequestEmailBody!.Trim();
				}
			else
				{
				sigSession.CustomRequestEmailSubject = null;
				sigSession.CustomRequestEmailBody = null;
				}
			sigSession.RequestEmailMessageTemplateId = GetSelectedMessageTemplateIdForRequestEmail();
			if (!hasWorkflow)
				{
				// The predefined source is rewritten only for sessions without a workflow, which
				// keeps workflow sessions tied to their definition.
				sigSession.PredefinedSignatureLocationsSource = (int)Enum.Parse(typeof(PredefinedSignatureLocationsSourceType), _localView.SelectedPredefinedSignatureLocationsSource);
				}
			sigSession.Save();
			}

		private void DistributeEmail(IEnumerable<SignatureSessionSignatory> signatoryRecords, string emailAddress)
			{
			// Built under the current user's language so localized message text follows that user.
			// The template and custom text are read from the view at the moment of sending.
			using (new CultureScope(_currentUser.UserOptions.LanguageEnum))
				{
				var templateId = GetSelectedMessageTemplateIdForRequestEmail();
				var customEmailSubject = _localView.CustomizeSignatureRequestEmail ? _localView.CustomizeSignatureRequestEmailSubject : null;
				var customEmailBody = _localView.CustomizeSignatureRequestEmail ? _localView.CustomizeSignatureRequestEmailBody : null;
				var signatureCommunication = new SignatureSession.SignatureCommunication(templateId, customEmailSubject, customEmailBody, Utility.ServerUrl);

				SignatureSession.DistributeEmail(signatoryRecords, emailAddress, _signatureSettings, signatureCommunication, _currentUser, _localView.AuthenticatedUser_IpAddress, _localView.ReasonForAccess);
				}
			}

		/// <summary>
		/// Same as DistributeEmail, but the message goes to an internal user by id and carries no
		/// IP address or access reason.
		/// </summary>
		private void DistributeInternalMessage(IEnumerable<SignatureSessionSignatory> signatoryRecords, Guid userId)
			{
			using (new CultureScope(_currentUser.UserOptions.LanguageEnum))
				{
				var templateId = GetSelectedMessageTemplateIdForRequestEmail();
				var customEmailSubject = _localView.CustomizeSignatureRequestEmail ? _localView.CustomizeSignatureRequestEmailSubject : null;
				var customEmailBody = _localView.CustomizeSignatureRequestEmail ? _localView.CustomizeSignatureRequestEmailBody : null;
				var signatureCommunication = new SignatureSession.SignatureCommunication(templateId, customEmailSubject, customEmailBody, Utility.ServerUrl);

				SignatureSession.DistributeInternalMessage(signatoryRecords, userId, _signatureSettings, signatureCommunication, _currentUser);
				}
			}

		private void AddDocumentMinorVersionForUserAndEmailSignatureDistribution(Document doc, IEnumerable<Guid> userIds, IEnumerable<string> emailAddresses)
			{
			// Add a minor version to the document history that records the recipients of this signature distribution.
			try
				{
				var historyEntry = doc.AddVersionMinor(_currentUser!.DomainUserName!, DocumentVersion.ActionEnum.SignatureDistribution, false);

				string details = string.Empty;

				if (userIds.Count() > 0)
					{
					var users = new List<User>();
					foreach (var userId in userIds)
						{
						var user = new User();
						if (user.LoadByPrimaryKey(userId))
							users.Add(user);
						}

					if (users.Count > 0)
						{
						details += (details.Length > 0 ? " " : "") + Properties.Resources.details_InternalUsersColon + " ";
						details += string.Join(";", users.Select(u => u.UserName)); ;
						}
					}

				if (emailAddresses.Count() > 0)
					{
					details += (details.Length > 0 ? " " : "") + Properties.Resources.details_ByEmailColon + " " + string.Join(";", emailAddresses);
					}

				historyEntry.XmlKeyValuePairs = Document.DetailsToXml(details);
				historyEntry.Save();
				}
			catch
				{ /* This can be non-fatal, since it's just for the document history. */ }
			}

		/// <summary>
		/// Points at the Signatures page, with doc type and document passed in the query string.
		/// </summary>
		private string GetUrlForDefiningSignatureDefinition(Guid docTypeId, Guid docId)
			{
			return ServerHelper.GetServerUrl(false, Utility.ServerUrl) + "Signatures/" + KeyValueUtility.GetQueryStringForSignatureDefinitionByDocTypeId(docTypeId, docId);
			}

		/// <summary>
		/// Sorts templates by display name using string.CompareTo, which is culture-sensitive.
		/// </summary>
		private static void SortTemplateList(List<KeyValuePair<string, string>> templateList)
			{
			templateList.Sort(new Comparison<KeyValuePair<string, string>>((x, y) => x.Key.CompareTo(y.Key)));
			}
		#endregion Initialization

		#region Property Accessors

		/// <summary>
		/// Typed view, set in the constructor and used by every method.
		/// </summary>
		private SignaturesView_I _localView
			{
			get; set;
			}

		#endregion Property Accessors

		#region IOnDemandComboBoxPresenter Members

		/// <summary>
		/// Returns the data source for a combo box by its control id. Unknown ids return null.
		/// </summary>
		public override IOnDemandComboBoxDataSource? GetOnDemandComboBoxDataSource(string id)
			{
			switch (id)
				{
				#region Address Book Dropdown

				case "odcb_addressbook_multiSelect":
				case "odcb_addressbook_singleSelect":
					{
					// The multi-select and single-select address book controls share one source
					// built for the current user.
					return new OnDemandComboBoxAddressBookDataSource(_currentUser, true);
					}

				#endregion Address Book Dropdown

				#region Message Template To Apply

				case "odcb_useMessageTemplateForRequestEmail":
					{
					var templateList = new List<KeyValuePair<string, string>>();
					var messageTemplates = new MessageTemplateCollection();
					// Template values use "N" format so they match the id restored in
					// InitializeCustomSignatureEmailMessage.
					if (messageTemplates.LoadCustom(null, _currentItemDocTypeId, true, false, false, true, false, false, false, true, MessageTemplate.MessageType.Email, "", false))
						{
						foreach (MessageTemplate msg in messageTemplates)
							templateList.Add(new KeyValuePair<string, string>(msg.Name!, msg.Id!.Value.ToString("N")));
						}
					// With no templates, one placeholder entry is shown whose value is the empty
					// Guid. Real lists are sorted by name.
					if (templateList.Count == 0)
						templateList.Add(new KeyValuePair<string, string>(LocalizedResources.SR_WorkflowAction_NoAvailableMessageTemplates, Guid.Empty.ToString()));
                    else
                        SortTemplateList(templateList);

                    var dt = OnDemandComboBox2dDataTableDataSource.CreateNewNameValueDataTable();
					foreach (var kvp in templateList)
						{
						dt.Rows.Add(kvp.Key, kvp.Value);
						}

					return new OnDemandComboBox2dDataTableDataSource(dt);
					}

				#endregion Message Template To Apply

				#region Predefined Signature Locations Source

				case "odcb_predefinedSignatureLocationsSource":
					{
					// The options come straight from the enum, and their string values are parsed
					// back with EnumExtensions.Parse.
					return new OnDemandComboBoxEnumDataSource<PredefinedSignatureLocationsSourceType>(includeValueAsOptions: false);
					}

				#endregion Predefined Signature Locations Source

				#region Predefined Signature Locations Definitions

				case "odcb_predefinedSignatureLocationsDefinitions":
					{
					// Initially, we'll make this dropdown blank, and only fill it in after client selects the radio button, so the user doesn't have to wait for it to load.
					return new OnDemandComboBox2dDataTableDataSource(OnDemandComboBox2dDataTableDataSource.CreateNewNameValueDataTable());
					}

				#endregion Predefined Signature Locations Definitions

				default:
					{
					return null;
					}
				}
			}

		#endregion IOnDemandComboBoxPresenter Members

		#region IAjaxPresenter Members

		/// <summary>
		/// Handles every Ajax post for this action box. The first matching form key decides the
		/// branch: skip, remove definition, update, refresh metadata, bulk send. Anything else
		/// falls through to sending the current item.
		/// </summary>
		public override string Ajax_GetContent(string? targetTypeOptional)
			{
			var actionBoxReloadScript = GetActionBoxReloadScript("~/Action/Signatures.ascx");

			bool? userLocations = null;
			PredefinedSignatureLocationsSourceType? source = null;
			// userLocations is true only for the DocTypeUser source. The update and send branches
			// dereference both values, so they expect a source to have been posted.
			if (_localView.SelectedPredefinedSignatureLocationsSource != null)
				{
				source = EnumExtensions.Parse<PredefinedSignatureLocationsSourceType>(_localView.SelectedPredefinedSignatureLocationsSource);
				userLocations = source == PredefinedSignatureLocationsSourceType.DocTypeUser;
				}

			// A skip request is checked first and ends the item cycle without sending anything.
			if (_localView.SkippedActionItemId != null)
				{
				// When skipping the last remaining item, clearing the items remaining will kick us out of this action
				return GetContentForContentItemEndCycle(actionBoxReloadScript, false, false, true, false);
				}
			else if (_formData[key_RemoveSignatureDefinition] != null)
				{
				// get metadata
				string definitionTypeIsUserString = _formData[key_RemoveSignatureDefinition_DefinitionTypeIsUser];
				string signatureDefinitionIdString = _formData[key_RemoveSignatureDefinition_SignatureDefinitionId];
				// A missing or malformed id or type flag returns null instead of an error.
				if (string.IsNullOrEmpty(signatureDefinitionIdString) || !Guid.TryParse(signatureDefinitionIdString, out var signatureDefinitionIdGuid) || !bool.TryParse(definitionTypeIsUserString, out var definitionTypeIsUser))
					return null;

				return Ajax_RemoveSignatureDefinition(definitionTypeIsUser, signatureDefinitionIdGuid);
				}
			else if (_formData[key_Update] != null && _formData[key_Update] == "1")
				{
				var doc = GetDocumentFromIdByContentLocation(GetCurrentActionItemId());

				UpdateSignatureSession(doc!, userLocations!.Value, source!.Value);

				// Let the updated content render... And don't do all the cycle-termination stuff during any bulk action
				return GetContentForContentItemEndCycle(actionBoxReloadScript, true, false, false, false);
				}
			else if (_formData[key_RefreshClientMetadataAndSignatureDefinitionDropDownList] != null)
				{
				var signatureDefinitionId = KeyValueUtility.GetSignatureDefinitionGuidFromCollection(_formData);
				var signatureDefinitionDocTypeId = KeyValueUtility.GetSignatureDefinitionDocTypeGuidFromCollection(_formData);
				// Both the definition id and its doc type must be present; otherwise nothing is
				// returned.
				if (!signatureDefinitionDocTypeId.HasValue || signatureDefinitionId is null)
					return null;

				var signatureDefinitionMetadata = GetAllSignatureDefinitionClientMetadata(signatureDefinitionDocTypeId.Value, _currentUser!.Id!.Value);

				// The script replaces the client metadata, then reselects the same definition
				// under the current source so the dropdown is rebuilt from the new data.
				var actionContentScriptBody = "action_signatures_updateSignatureDefinitionClientMetadata(" + JsonConvert.SerializeObject(signatureDefinitionMetadata) + ");\r\n"
					+ "// Refresh the Definition drop-down list (from client metadata)\r\n" +
					"action_signatures_setPredefinedSignatureLocationSelections(\r\n" +
					"    action_signatures_getPredefinedSignatureLocationsSourceSelectedValue(), '" + signatureDefinitionId.ToString() + "');\r\n" +

					"// \r\n";

				return HtmlHelper.GetScriptElementAsString(actionContentScriptBody);
				}
			else if (_formData[key_AssignAllRemaining] is not null && _formData[key_AssignAllRemaining] == "1")
				{
				// Bulk send: cards whose document cannot be fetched, that policy rejects, or whose
				// doc type denies sharing are counted as failed and the rest are sent. Five cards
				// with one fetch error and one denial give 3 handled and 2 not handled.
				var cardIdStrings = GetSelectedCardIds()!;

				var failed = 0;

				var successful = 0;
				var documents = new List<Document>();
				var docsWithDocType = new List<Document>();
				var mustHaveDocShareByDocTypeIdMemo = new ReactApiController.BulkDocTypePermissionMemo(_currentUser!.Id!.Value, (docTypePermission) => docTypePermission.AllowDocShare.GetValueOrDefault());

				foreach (var cardIdString in cardIdStrings)
					{
					// Any exception while fetching a card's document counts it as failed, and the
					// loop moves on.
					try { docsWithDocType.Add(GetDocumentFromIdByContentLocation(GetActionItemGuidFromCardId(cardIdString))!); }
					catch { failed++;/* Fatal document retrieval error, i.e. not allowed by view policy, etc. */ }
					}

				// Keep only the documents that the limiting field policies allow and whose doc type permits sharing.
				var allowedDocumentIds = DocumentLimitingFieldAccessPolicy.GetAllowedDocumentIds(_currentUser, docsWithDocType.Select(doc => new DocumentLimitingFieldAccessPolicy.DocumentTarget(doc.Id!.Value, doc.DocTypeId!.Value)));

				foreach (var doc in docsWithDocType)
					{
					if (allowedDocumentIds.Contains(doc.Id!.Value) && mustHaveDocShareByDocTypeIdMemo.Allows(doc.DocTypeId!.Value, doc.CreatedByUserId))
						{
						documents.Add(doc);
						successful++;
						}
					else
						{
						failed++;
						}
					}

				// Receives only the documents that passed both checks, so the all-or-nothing check
				// inside does not trip on the ones filtered out here.
				GenerateSignatureSessionAndDistributeDocuments(documents, userLocations!.Value);

				var s_BulkActionSuccessful = Properties.Resources.signatures_DistributionResults;
				var s_ItemsHandled = Properties.Resources.action_signatures_ItemsHandledMessageFormat;
				var s_ItemsNotHandled = Properties.Resources.action_signatures_ItemsNotHandledMessageFormat;
				var handledString = string.Format(s_ItemsHandled, successful);
				// The not-handled part is left empty when nothing failed.
				var notHandledString = failed > 0 ? string.Format(s_ItemsNotHandled, failed) : string.Empty;
				var message = handledString + " " + notHandledString;

				// Closing the result box reloads the current page.
				var onClosingFunctionContent = "function() { " + Core.Ajax_GetReloadCurrentPageFunctionString() + " }";

				return HtmlHelper.GetScriptElementAsString(
						"actionbox_hide();" + Core.Ajax_GetShowInfoMessageBoxWithCloseFunctionScriptContent(
												s_BulkActionSuccessful, message, string.Empty, Properties.Resources.button_CLOSE, onClosingFunctionContent)
								);
				}
			else
				{
				// Single send for the current action item, with the policy check repeated at
				// submit time.
				var doc = GetDocumentFromIdByContentLocation(GetCurrentActionItemId());

				// In case the user-limiting field policy has changed since they arrived at this stage, and before processing the request,
				// do a final permission check.  This can be strong enough to prevent doc download or distribution at all, based on constrained field policies.
				if (!DocumentLimitingFieldAccessPolicy.AllowsDocument(_currentUser, doc!.Id!.Value, doc!.DocTypeId!.Value))
					throw new Exception(Properties.Resources.signatures_NoPermissionError);

				GenerateSignatureSessionAndDistributeDocuments(new List<Document>() { doc }, userLocations!.Value);

				return GetContentForContentItemEndCycle(actionBoxReloadScript, true, false, false, false);
				}
			}

		/// <summary>
		/// Deletes one signature definition after checking sign-in, ownership or permission,
		/// approval-process rules and that no session uses it, all inside a database transaction.
		/// On success it returns a script that removes the definition from the client. Returns null
		/// if there is no signed-in user or the definition is not found.
		/// </summary>
		private string Ajax_RemoveSignatureDefinition(bool typeIsUser, Guid signatureDefinitionId)
			{
            var userId = Authentication.GetAuthenticatedUser_Id(System.Web.HttpContext.Current!);
            if (!userId.HasValue)
                return null;

            // Doc-type definitions are changed under the approval-process mutation lock. User
            // definitions pass null, which using accepts without disposing anything.
            using (typeIsUser ? null : ApprovalProcessSignatureConfiguration.AcquireMutationLock())
                {
                // scope.Complete runs only after the delete is saved; any early return or
                // exception leaves it uncompleted.
                using (var scope = new DatabaseTransactionScope())
	                {
	                var user = new User();
	                if (!user.LoadByPrimaryKey(userId.Value))
		                throw new UnauthorizedAccessException("Sign in again before deleting signature locations.");

	                EntitySpaces.Core.esEntity entity;
	                if (typeIsUser)
	                        {
	                        var userSigDef = new UserSignatureDefinition();
	                        // User definitions load only if they belong to the signed-in user.
	                        if (!userSigDef.LoadByUserIdAndPrimaryKey(userId.Value, signatureDefinitionId))
		                        return null;
	                        entity = userSigDef;
	                        }
	                else
	                        {
		                var docSigDef = new SignatureDefinition();
		                if (!docSigDef.LoadByPrimaryKey(signatureDefinitionId))
			                return null;
		                entity = docSigDef;
	                        }

	                // The doc type comes from the loaded definition, not from the request, when
	                // checking create-or-modify permission.
	                WebUI.Signatures.SignaturesPresenter.EnsureUserPermissionToCreateOrModifySignatureDefinitions(userId.Value, docTypeId: ((ISignatureDefinition)entity).DocTypeId!.Value, useUserLocations: typeIsUser);

	                if (!typeIsUser)
		                {
		                ApprovalProcessSignatureConfiguration.EnsureDefinitionEditAuthority(user, signatureDefinitionId);
		                ApprovalProcessSignatureConfiguration.EnsureDefinitionCanBeDeleted(signatureDefinitionId);
		                }

	                // A definition that any session uses cannot be deleted, whatever its type.
	                if (new SignatureSession().AreAnySessionsUsingSignatureDefinitionId(signatureDefinitionId))
		                throw new Exception(Properties.Resources.exception_SignatureDefinitionCantBeDeletedInUseBySession);

	                entity.MarkAsDeleted();
	                entity.Save();
	                scope.Complete();

	                // The bool is lowercased so it reads as a JavaScript literal.
	                return HtmlHelper.GetScriptElementAsString($"action_signatures_removeSignatureDefinitionFromClient({typeIsUser.ToString().ToLower()}, '{signatureDefinitionId.ToString()}');");
	                }
                }
			}

		#endregion IAjaxPresenter Members

		/// <summary>
		/// Compares recipient keys. Guids compare by value, and anything else is cast to string and
		/// compared case-insensitively with invariant culture. Both arguments are expected to be
		/// the same kind of key.
		/// </summary>
		private class GuidOrCaseInsesitiveStringEqualityComparer : IEqualityComparer<object>
			{
			private readonly Func<string, string, bool> _stringEqualsComparer = StringComparer.InvariantCultureIgnoreCase.Equals;

			/// <summary>
			/// Declared with new, and serves as the IEqualityComparer&lt;object&gt; Equals used by
			/// the dictionaries.
			/// </summary>
			public new bool Equals(object x, object y)
				{
				if (x is Guid)
					{ return x.Equals(y); }

				return _stringEqualsComparer.Invoke((string)x, (string)y);
				}

			/// <summary>
			/// Strings hash case-insensitively, so keys that Equals treats as equal land in the
			/// same bucket.
			/// </summary>
			public int GetHashCode(object obj)
				{
				if (obj is string text)
					{ return StringComparer.InvariantCultureIgnoreCase.GetHashCode(text); }

				return obj.GetHashCode();
				}
			}

		/// <summary>
		/// Serialized with JsonConvert for client script. The public field names become the JSON
		/// property names the client reads, so renaming them changes what the client receives.
		/// </summary>
		public class ClientSignatureDefinitionsMetadata
			{
			public Dictionary<Guid, WebUI.Signatures.SignaturesPresenter.ClientSignatureDefinitionSettingsData> docTypeDefinitions;
			public Dictionary<Guid, WebUI.Signatures.SignaturesPresenter.ClientSignatureData[]> docTypeDefinitionSignatures;

			public Dictionary<Guid, WebUI.Signatures.SignaturesPresenter.ClientSignatureDefinitionSettingsData> docTypeUserDefinitions;
			public Dictionary<Guid, WebUI.Signatures.SignaturesPresenter.ClientSignatureData[]> docTypeUserDefinitionSignatures;

			public ClientSignatureDefinitionsMetadata(Dictionary<Guid, WebUI.Signatures.SignaturesPresenter.ClientSignatureDefinitionSettingsData> docTypeDefinitions, Dictionary<Guid, WebUI.Signatures.SignaturesPresenter.ClientSignatureData[]> docTypeDefinitionSignatures, Dictionary<Guid, WebUI.Signatures.SignaturesPresenter.ClientSignatureDefinitionSettingsData> docTypeUserDefinitions, Dictionary<Guid, WebUI.Signatures.SignaturesPresenter.ClientSignatureData[]> docTypeUserDefinitionSignatures)
				{
				this.docTypeDefinitions = docTypeDefinitions;
				this.docTypeDefinitionSignatures = docTypeDefinitionSignatures;

				this.docTypeUserDefinitions = docTypeUserDefinitions;
				this.docTypeUserDefinitionSignatures = docTypeUserDefinitionSignatures;
				}
			}
		}
	}
