/*
 * Shapes for the system settings update, for connection tests and for a few admin lists.
 * SystemSettingsUpdateRequest groups 27 section properties. Each section is a nested class except
 * Email, which uses the top-level EmailSettingsUpdate. A section left out of the body stays null.
 * Inside the sections, values are nullable, strings or arrays, so an omitted value is null and can
 * be told apart from false or 0. The plain bools ClearPassword and ConfirmationClearPassword are
 * the exceptions and bind as false when omitted. The test requests are standalone and do not reuse
 * the settings sections.
 */
using System;
using System.Collections.Generic;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
	/// <summary>
	/// Date is kept as a string; no parsing or validation happens in this type.
	/// </summary>
	public class BusinessHoursHolidayDto
	{
		public string Date { get; set; }
		public string Description { get; set; }
	}

	/// <summary>
	/// DayOfWeek is a plain int with no range check here, and StartTime and EndTime are unparsed
	/// strings. IsClosed is a separate flag, so a day marked closed can still carry times.
	/// </summary>
	public class BusinessHoursDayDto
	{
		public int DayOfWeek { get; set; }
		public string EndTime { get; set; }
		public bool IsClosed { get; set; }
		public string StartTime { get; set; }
	}

	/// <summary>
	/// Email server section. ClearPassword is a plain bool kept apart from Password, so a body can
	/// send no Password and still leave ClearPassword false. ConnectionSecurity, UseSsl and UseTls
	/// are independent, and nothing here keeps them consistent. Port is nullable here, unlike in
	/// TestSmtpRequest.
	/// </summary>
	public class EmailSettingsUpdate
	{
		public bool? AlwaysUseServerDefinedFromAddress { get; set; }
		public bool ClearPassword { get; set; }
		public string ConnectionSecurity { get; set; }
		public string EmailServerType { get; set; }
		public string FromAddress { get; set; }
		public string FromName { get; set; }
		/// <summary>
		/// The OAuth2 values are free strings stored next to the SMTP username and password, and
		/// the type allows both sets at once.
		/// </summary>
		public string OAuth2AccessToken { get; set; }
		public string OAuth2ApplicationId { get; set; }
		public string OAuth2ClientSecret { get; set; }
		public string OAuth2DirectoryId { get; set; }
		public string OAuth2Provider { get; set; }
		public string OAuth2RefreshToken { get; set; }
		public string Password { get; set; }
		public int? Port { get; set; }
		public string SmtpHost { get; set; }
		public string Username { get; set; }
		public bool? UseSsl { get; set; }
		public bool? UseTls { get; set; }
	}

	public class IntegrationListItemResponse
	{
		public string DisplayName { get; set; }
		public string Id { get; set; }
		public bool IsConfigured { get; set; }
		public string Name { get; set; }
		public string Type { get; set; }
	}

	public class IntegrationTypeResponse
	{
		public string Category { get; set; }
		public string Description { get; set; }
		public string DisplayName { get; set; }
		public string Icon { get; set; }
		public string Type { get; set; }
	}

	/// <summary>
	/// A label and value pair with an extra Data string; all three are unconstrained strings.
	/// </summary>
	public class LookupOptionResponse
	{
		public string Data { get; set; }
		public string Label { get; set; }
		public string Value { get; set; }
	}

	public class MessageTemplateListItemResponse
	{
		public bool CanDelete { get; set; }
		public string CanDeleteReason { get; set; }
		public string CatalogName { get; set; }
		public string Description { get; set; }
		public bool DisableUIEdit { get; set; }
		public string DocTypeName { get; set; }
		public bool Enabled { get; set; }
		public string Id { get; set; }
		public string Name { get; set; }
		public string Scope { get; set; }
		public string Type { get; set; }
		public string Visibility { get; set; }
	}

	public class PacketTemplateListItemResponse
	{
		public string Description { get; set; }
		public bool Enabled { get; set; }
		public string Id { get; set; }
		public string Name { get; set; }
		public string PrimaryDocTypeId { get; set; }
		public string PrimaryDocTypeName { get; set; }
	}

	/// <summary>
	/// Both are plain ints, so an omitted value binds as 0, and no range check happens in this
	/// type.
	/// </summary>
	public class SmartSearchCapacityBenchmarkRequest
	{
		public int CpuThreads { get; set; }
		public int TargetSeconds { get; set; }
	}

	/// <summary>
	/// Only DSN names, as strings; the list is null if unassigned.
	/// </summary>
	public class SystemOdbcDsnsResponse
	{
		public List<string> Dsns { get; set; }
	}

	/// <summary>
	/// Each section property is null unless the body includes that section, so a body can carry
	/// just one section.
	/// </summary>
	public class SystemSettingsUpdateRequest
	{
		public AdminPermissionsSettingsUpdate AdminPermissions { get; set; }
		public ApprovalSettingsUpdate Approval { get; set; }
		public CaptureSettingsUpdate Capture { get; set; }
		public CheckOutSettingsUpdate CheckOut { get; set; }
		public ContentViewerSettingsUpdate ContentViewer { get; set; }
		public ConversionSettingsUpdate Conversion { get; set; }
		public DataTableSettingsUpdate DataTable { get; set; }
		public DiagnosticsSettingsUpdate Diagnostics { get; set; }
		public DocTypeAdminSettingsUpdate DocTypeAdmin { get; set; }
		public DocumentPropertiesSettingsUpdate DocumentProperties { get; set; }
		public DragAndDropSettingsUpdate DragAndDrop { get; set; }
		/// <summary>
		/// Email binds the server connection section, EmailSettingsUpdate.
		/// </summary>
		public EmailSettingsUpdate Email { get; set; }
		/// <summary>
		/// Despite its name, EmailSettings binds the attachment options section,
		/// EmailOptionsSettingsUpdate, not EmailSettingsUpdate; the two JSON names differ by one
		/// word.
		/// </summary>
		public EmailOptionsSettingsUpdate EmailSettings { get; set; }
		public EventLogSettingsUpdate EventLog { get; set; }
		public FaxServerSettingsUpdate FaxServer { get; set; }
		public FieldLookupSettingsUpdate FieldLookup { get; set; }
		public FolderSettingsUpdate Folder { get; set; }
		public GridSettingsUpdate Grid { get; set; }
		public NotificationSettingsUpdate Notification { get; set; }
		public PrintSettingsUpdate Print { get; set; }
		public SearchSettingsUpdate Search { get; set; }
		public SecuritySettingsUpdate Security { get; set; }
		public SignatureSettingsUpdate Signature { get; set; }
		public UserSettingsUpdate UserSettings { get; set; }
		public ViewerSettingsUpdate Viewer { get; set; }
		public WorkflowSettingsUpdate Workflow { get; set; }
		public WorkQueueSettingsUpdate WorkQueue { get; set; }

		/// <summary>
		/// Three nullable flags that limit what catalog and group admins can reach, each sent on
		/// its own.
		/// </summary>
		public class AdminPermissionsSettingsUpdate
		{
			public bool? LimitCatalogAdminCatalogAccessByCatalogMembership { get; set; }
			public bool? LimitCatalogAdminMemberAccessByGroupMembership { get; set; }
			public bool? LimitGroupAdminGroupAccessByGroupMembership { get; set; }
		}

		public class ApprovalSettingsUpdate
		{
			public bool? AllowCheckOut { get; set; }
			public bool? AllowDelete { get; set; }
			public bool? AllowFieldEditLimiter { get; set; }
			/// <summary>
			/// Label text and mode come in pairs: ApproveLabelMode goes with
			/// ApproveLabelCustomText, and RejectLabelMode with RejectLabelCustomText. The modes
			/// are plain ints with no range enforced here.
			/// </summary>
			public string ApproveLabelCustomText { get; set; }
			public int? ApproveLabelMode { get; set; }
			public bool? HideFromSystem { get; set; }
			public bool? HideWhenCheckedOut { get; set; }
			/// <summary>
			/// A nullable int with no bounds here, sent separately from RequirePINForApproval.
			/// </summary>
			public int? PinLength { get; set; }
			public string RejectLabelCustomText { get; set; }
			public int? RejectLabelMode { get; set; }
			public bool? RequirePINForApproval { get; set; }
		}

		/// <summary>
		/// The largest section. Its thread counts and sizes are nullable ints with no bounds
		/// checked in this type.
		/// </summary>
		public class CaptureSettingsUpdate
		{
			public bool? AdvancedImagePreparation { get; set; }
			public string BarcodeEngine { get; set; }
			public int? BlankPageRemovalSize { get; set; }
			public int? CcittGroup4PdfSplitDpi { get; set; }
			public bool? DisplayInternalSubmitFeedback { get; set; }
			public bool? EnableBlankPageRemoval { get; set; }
			public bool? EnableCaptureThrottling { get; set; }
			public bool? ExcludeVersionNumberFromFileNameOfFirstDocVersion { get; set; }
			public bool? GeneratePDFA { get; set; }
			public bool? IncludeSubmitButtonOnDownloadAction { get; set; }
			/// <summary>
			/// The three thread limits accept any int, including 0 or a negative number, as far as
			/// this type goes.
			/// </summary>
			public int? MaxImageSplitThreads { get; set; }
			public int? MaxOcrThreads { get; set; }
			public int? MaxQCardThreads { get; set; }
			public bool? OcrAndRotateEnabled { get; set; }
			public bool? OcrSplitProcessing { get; set; }
			public int? OneBitPDFSplitThreshold { get; set; }
			public bool? PdfAllowAppendingAtBeginningOfDoc { get; set; }
			public bool? PdfCaptureMakeSearchable { get; set; }
			public bool? PdfCaptureMakeSearchableOriginalForm { get; set; }
			public bool? PdfCaptureOriginal { get; set; }
			public bool? ShowDirectScan { get; set; }
			public bool? ShowDirectScanZonal { get; set; }
			public bool? ShowDocTypeQCard { get; set; }
			public bool? ShowElectronic { get; set; }
			public bool? ShowForm { get; set; }
			public bool? ShowMethodOcrOnly { get; set; }
			public bool? ShowMethodPostCapture { get; set; }
			public bool? ShowMethodPreCapture { get; set; }
			public bool? ShowMethodVersatile { get; set; }
			public bool? ShowQCard { get; set; }
			public bool? ShowQCardPacket { get; set; }
			public bool? StoreOcrInDb { get; set; }
			/// <summary>
			/// Sits beside EnableCaptureThrottling; both are nullable, so either one can be sent
			/// alone.
			/// </summary>
			public int? ThrottleMBSize { get; set; }
			public bool? UpdateFormPreviewOnFieldEnter { get; set; }
			public bool? UpdateFormPreviewOnFieldTab { get; set; }
			public bool? UseExistingTextInPdfsBypassingOcr { get; set; }
		}

		public class CheckOutSettingsUpdate
		{
			public int? Limit { get; set; }
		}

		public class ContentViewerSettingsUpdate
		{
			public bool? GuestViewerAccessOnly { get; set; }
			public string ServiceLocation { get; set; }
			/// <summary>
			/// One string rather than a list, so how several extensions are separated is left to
			/// the code that reads it.
			/// </summary>
			public string SupportedExtensions { get; set; }
			public bool? UseContentViewer { get; set; }
		}

		public class ConversionSettingsUpdate
		{
			public bool? DisableQCardDetectionGlobally { get; set; }
			public bool? EnableConversionFileBuilding { get; set; }
		}

		public class DataTableSettingsUpdate
		{
			public int? DataTablePageSize { get; set; }
		}

		public class DiagnosticsSettingsUpdate
		{
			public bool? Enabled { get; set; }
		}

		public class DocTypeAdminSettingsUpdate
		{
			public bool? AllowDocTypeAdminManageDocTypeMembership { get; set; }
		}

		/// <summary>
		/// Document property rules. Most are flags, plus one page size and one field id.
		/// </summary>
		public class DocumentPropertiesSettingsUpdate
		{
			public bool? AllowAdminOnlySystemFieldsForUsers { get; set; }
			public bool? AllowAutoCaptureDateEdit { get; set; }
			public bool? AllowCatalogChangeAfterCapture { get; set; }
			public bool? AllowDocPropsUpdateDuringCheckOut { get; set; }
			public bool? AllowDocTypeChangeAfterCapture { get; set; }
			public bool? AllowEmptyValues { get; set; }
			public bool? AllowFieldMappingToOutlook { get; set; }
			public bool? AllowMetadataEditPermissionWithoutViewPermission { get; set; }
			public bool? AlwaysAllowCaptureFormChanges { get; set; }
			public bool? DisplayTimeComponentOfDateInDocumentLists { get; set; }
			public int? DropDownChoiceItemsPerPage { get; set; }
			public bool? EnableFieldForLimitingPermissions { get; set; }
			public bool? EnableMultipleSelectionDropDownLists { get; set; }
			public bool? EnableOnDemandDropDownLists { get; set; }
			/// <summary>
			/// A string id paired with EnableFieldForLimitingPermissions; the type does not require
			/// the id when the flag is set.
			/// </summary>
			public string GlobalDocTypeFieldIdForLimitingPermissions { get; set; }
			public bool? HideFolderWhenNoVisibleFilesWithin { get; set; }
			public bool? HoldCommittedFieldValuesInCodingQueue { get; set; }
			public bool? UseContainsStyleFilteringInOnDemandComboBox { get; set; }
		}

		public class DragAndDropSettingsUpdate
		{
			public bool? EnableDragDrop { get; set; }
		}

		public class EmailOptionsSettingsUpdate
		{
			public bool? ForceEncryptedPasswordProtectionOfZippedAttachments { get; set; }
			public bool? ForceZipOfAllEmailAttachments { get; set; }
		}

		public class EventLogSettingsUpdate
		{
			public bool? PurgeDays { get; set; }
		}

		/// <summary>
		/// Fax server section. ConfirmationClearPassword is a plain bool, so it binds as false when
		/// omitted, while ConfirmationPassword stays null. The other confirmation values are
		/// nullable.
		/// </summary>
		public class FaxServerSettingsUpdate
		{
			public bool ConfirmationClearPassword { get; set; }
			public string ConfirmationEncryption { get; set; }
			public string ConfirmationHostname { get; set; }
			public string ConfirmationPassword { get; set; }
			public int? ConfirmationPort { get; set; }
			public bool? ConfirmationSendToEmail { get; set; }
			public string ConfirmationUsername { get; set; }
			public bool? ConfirmationUseSPA { get; set; }
			public bool? EnableConfirmations { get; set; }
			public bool? EnableFaxNumberInSubject { get; set; }
			public string FaxNumberSuffix { get; set; }
			public string SendEmailAddress { get; set; }
			public string ServerEmailAddress { get; set; }
			public string ServerType { get; set; }
			public bool? UseSendAccount { get; set; }
		}

		public class FieldLookupSettingsUpdate
		{
			public bool? AllowEmptyValuesFromLookup { get; set; }
			public bool? AllowValueUpdateAfterCleared { get; set; }
			public bool? BypassFieldLookupInsideUiOnEmptyLookupItem { get; set; }
			public bool? BypassFieldLookupOutsideUiOnEmptyLookupItem { get; set; }
		}

		public class FolderSettingsUpdate
		{
			/// <summary>
			/// A string for which null and empty are distinct values after binding.
			/// </summary>
			public string CatalogBrowserNameOverride { get; set; }
			public int? CatalogBrowserPageSize { get; set; }
			public bool? CheckCreatedByWhenLoadingCatalogList { get; set; }
			public bool? DeleteEmptyFolder { get; set; }
			public bool? EnableDocumentSecondary { get; set; }
			public bool? EnablePagingInCatalogBrowser { get; set; }
			public bool? OpenDocumentPropertiesInCodingQueue { get; set; }
			public bool? TestFilesCreatedBy { get; set; }
		}

		/// <summary>
		/// Sizes and counts are nullable ints with no bounds here. For example, a GridPageSize of 0
		/// binds as 0, while an omitted GridPageSize stays null.
		/// </summary>
		public class GridSettingsUpdate
		{
			public bool? EnableTextWrapping { get; set; }
			public bool? EnableThumbnails { get; set; }
			public int? GridPageSize { get; set; }
			public int? MaxFilesToRetrieve { get; set; }
			public int? MaxNumericPagerPages { get; set; }
			public int? MinimumColumnWidth { get; set; }
			public bool? SizeColumnsToFitOnAll { get; set; }
			public int? TableViewColumnWidth { get; set; }
			public int? ThumbnailWidth { get; set; }
			public bool? UseComboBoxForPaging { get; set; }
			public bool? UseGridTableViewInsteadOfCardView { get; set; }
		}

		/// <summary>
		/// ServerUrlOverride is sent apart from OverrideServerUrl, and either one may be absent.
		/// </summary>
		public class NotificationSettingsUpdate
		{
			public bool? OverrideServerUrl { get; set; }
			public string ServerUrlOverride { get; set; }
		}

		public class PrintSettingsUpdate
		{
			public int? MaxPrintDocuments { get; set; }
		}

		public class SearchSettingsUpdate
		{
			public bool? AllowStemming { get; set; }
			public bool? AlwaysUseDtSearch { get; set; }
			public bool? AppendWildcardToChoiceLists { get; set; }
			public int? CatalogDropDownSize { get; set; }
			public int? FullTextSearchResultsToTarget { get; set; }
			public bool? IgnoreBooleanKeywordsWithFieldOnlySearch { get; set; }
			public int? SemanticSearchCandidateCount { get; set; }
			public bool? SemanticSearchEnabled { get; set; }
			/// <summary>
			/// A string rather than a char, so this type does not limit it to one character.
			/// </summary>
			public string SynonymCharacter { get; set; }
			public bool? TargetSpecificNumberOfFullTextSearchResults { get; set; }
			public bool? UseExactMatchWithFieldOnlySearch { get; set; }
			public bool? UseWholeWordMatchWithFieldOnlySearch { get; set; }
		}

		/// <summary>
		/// Security section. The password policy counts and lengths are nullable ints with no
		/// cross-check here. For example, PasswordPolicyMinimumLength 4 binds alongside four
		/// complexity counts of 2 each, which sum to 8.
		/// </summary>
		public class SecuritySettingsUpdate
		{
			public bool? AllowForgottenPasswordHandler { get; set; }
			public bool? AllowRememberUserNameAndPassword { get; set; }
			public bool? LockUserAccountsAfterFailedAttempts { get; set; }
			public int? LockUserAccountsAfterFailedAttemptsCount { get; set; }
			public string LoginPageStaticLinkInnerHtml { get; set; }
			public string LoginPageStaticLinkUrl { get; set; }
			public bool? LogoutSameUserOnLicenseException { get; set; }
			public int? LogoutTimerDelayInMinutes { get; set; }
			public bool? MfaRequired { get; set; }
			public int? PasswordPolicyComplexityLowerCaseCount { get; set; }
			public int? PasswordPolicyComplexityNumberCount { get; set; }
			public int? PasswordPolicyComplexitySpecialCharCount { get; set; }
			public int? PasswordPolicyComplexityUpperCaseCount { get; set; }
			public bool? PasswordPolicyEnabled { get; set; }
			public bool? PasswordPolicyEnforceComplexity { get; set; }
			public int? PasswordPolicyExpirationDays { get; set; }
			public int? PasswordPolicyMinimumLength { get; set; }
			public bool? RememberUserName { get; set; }
			public bool? RemoveCustomMetadataFromPdfDownloads { get; set; }
			public bool? RemoveStandardPropertiesFromPdfDownloads { get; set; }
			/// <summary>
			/// An array that is null when the property is omitted and empty when the body sends an
			/// empty array; the two cases are distinct.
			/// </summary>
			public string[] SafeReferrerDomains { get; set; }
			public bool? SsoPrimary { get; set; }
			public bool? UseQuestionAnswerChallenge { get; set; }
		}

		/// <summary>
		/// Email subject and body text for signature requests, kept as plain strings with no
		/// template checks here.
		/// </summary>
		public class SignatureSettingsUpdate
		{
			public bool? FlattenToPdfAfterEachSignatorySigns { get; set; }
			public bool? RequireAdminPrivilegeToDefineUpdateSignatureLocations { get; set; }
			public string SignatureRequestEmailMessageBody { get; set; }
			public string SignatureRequestEmailMessageSubject { get; set; }
		}

		public class UserSettingsUpdate
		{
			public bool? AllowUsersToDefineSubstitutes { get; set; }
			public bool? AllowUserSubstitution { get; set; }
			public bool? DisableFirstRunGuidedTour { get; set; }
		}

		public class ViewerSettingsUpdate
		{
			public bool? EnablePDFStreaming { get; set; }
			public bool? EnablePDFStreamingBookmarks { get; set; }
			public bool? EnablePDFStreamingByPageCount { get; set; }
			public bool? ForceDownloadOfHtmlDocuments { get; set; }
			/// <summary>
			/// Goes with EnablePDFStreamingByPageCount; each can be sent without the other.
			/// </summary>
			public int? PdfStreamingPageCountThreshold { get; set; }
		}

		public class WorkflowSettingsUpdate
		{
			public bool? AllowCaptureFormSubmissionsFromEmailRecipients { get; set; }
			/// <summary>
			/// Arrays of the top-level day and holiday types. The day array can hold any number of
			/// entries, including two entries for the same DayOfWeek, since nothing here checks it.
			/// </summary>
			public BusinessHoursDayDto[] BusinessHoursDays { get; set; }
			public BusinessHoursHolidayDto[] BusinessHoursHolidays { get; set; }
			public bool? HideUserOnWorkflowGeneratedDocumentHistoryEntries { get; set; }
			public string ServerUrlForWorkflow { get; set; }
			public bool? UseBusinessHours { get; set; }
			public int? WorkflowEmailFaxRetryAttempts { get; set; }
		}

		/// <summary>
		/// Work queue section. MaxExpirationInterval and MaxExpirationMultiplier are two nullable
		/// ints with no relation enforced between them.
		/// </summary>
		public class WorkQueueSettingsUpdate
		{
			public bool? HideFromSystem { get; set; }
			public bool? LimitExpiration { get; set; }
			public int? MaxExpirationInterval { get; set; }
			public int? MaxExpirationMultiplier { get; set; }
		}
	}

	/// <summary>
	/// Carries ApplicationId and ClientId as separate strings, and DirectoryId and TenantId as
	/// separate strings; the type does not link them.
	/// </summary>
	public class TestAzureOAuth2Request
	{
		public string ApplicationId { get; set; }
		public string ClientId { get; set; }
		public string ClientSecret { get; set; }
		public string DirectoryId { get; set; }
		public string TenantId { get; set; }
		public string Username { get; set; }
	}

	/// <summary>
	/// Success is a plain bool that defaults to false, so a result that was never set reads as a
	/// failure.
	/// </summary>
	public class TestConnectionResultResponse
	{
		public string Detail { get; set; }
		public string Message { get; set; }
		public bool Success { get; set; }
	}

	public class TestGmailOAuth2BeginRequest
	{
		public string ClientId { get; set; }
		public string ClientSecret { get; set; }
		public string Username { get; set; }
	}

	public class TestGmailOAuth2BeginResponse
	{
		/// <summary>
		/// A plain string next to Success and Message; nothing here requires it to be set when
		/// Success is true.
		/// </summary>
		public string AuthorizationUrl { get; set; }
		public string Message { get; set; }
		public bool Success { get; set; }
	}

	/// <summary>
	/// Port is a plain int, so an omitted port binds as 0, unlike the nullable Port of
	/// EmailSettingsUpdate.
	/// </summary>
	public class TestSmtpRequest
	{
		public string ConnectionSecurity { get; set; }
		public string Password { get; set; }
		public int Port { get; set; }
		public string SmtpHost { get; set; }
		public string Username { get; set; }
	}
}
