/*
 * Request and response shapes for the user settings API: profile and password, PIN, preferences,
 * substitutes, address book, event log, messages, default document type, field and grid
 * configuration, and direct scan settings. Update requests for preferences and scan settings use
 * nullable value types, so an omitted field arrives as null, distinct from false. Several requests
 * and responses mirror each other field for field. Plain bool and int fields, by contrast, fall
 * back to false or 0 when a request omits them.
 */
using System;
using System.Collections.Generic;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
	public class AddressBookEntryDto
	{
		public string CompanyName { get; set; }
		public string ContactName { get; set; }
		public string Email { get; set; }
		public string Fax { get; set; }
		public string Id { get; set; }
	}

	/// <summary>
	/// Entries holds one window of rows bounded by StartRow and EndRow, while TotalCount is the
	/// full count, so a client can compare EndRow with TotalCount to see whether rows remain.
	/// </summary>
	public class AddressBookInfiniteDto
	{
		public int EndRow { get; set; }
		public AddressBookEntryDto[] Entries { get; set; }
		public int StartRow { get; set; }
		public int TotalCount { get; set; }
	}

	/// <summary>
	/// The confirmation travels separately from NewPassword; nothing here compares them.
	/// </summary>
	public class ChangePasswordRequest
	{
		public string ConfirmPassword { get; set; }
		public string CurrentPassword { get; set; }
		public string NewPassword { get; set; }
	}

	public class CreateAddressBookEntryRequest
	{
		public string CompanyName { get; set; }
		public string ContactName { get; set; }
		public string Email { get; set; }
		public string Fax { get; set; }
	}

	/// <summary>
	/// AvailableDocTypes is typed object[], so its element shape is whatever the code filling it
	/// chooses.
	/// </summary>
	public class DefaultDocTypeDto
	{
		public object[] AvailableDocTypes { get; set; }
		public string CatalogId { get; set; }
		public string CatalogName { get; set; }
		public string DefaultDocTypeId { get; set; }
		public string DefaultDocTypeName { get; set; }
	}

	public class DocTypeFieldDto
	{
		public string Id { get; set; }
		public string Name { get; set; }
	}

	/// <summary>
	/// Page and PageSize describe the window of Entries, and TotalCount covers all entries.
	/// </summary>
	public class EventLogDto
	{
		public EventLogEntryDto[] Entries { get; set; }
		public int Page { get; set; }
		public int PageSize { get; set; }
		public int TotalCount { get; set; }
	}

	/// <summary>
	/// One flat shape holds login, e-mail, search, coding and document fields side by side for
	/// every Action; QCardId is the only nullable number.
	/// </summary>
	public class EventLogEntryDto
	{
		public string Action { get; set; }
		public string CodingTime { get; set; }
		public DateTime CreatedUtc { get; set; }
		public string Details { get; set; }
		public string DocumentPath { get; set; }
		public string EmailBody { get; set; }
		public string EmailRcpt { get; set; }
		public string EmailSubj { get; set; }
		public string Id { get; set; }
		public string IPAddress { get; set; }
		public string LoginStatus { get; set; }
		public string LoginUserAgent { get; set; }
		public int? QCardId { get; set; }
		public string SearchCatalogs { get; set; }
		public string SearchString { get; set; }
	}

	public class GridColumnOrderDto
	{
		public string GridType { get; set; }
		public string[] OrderedFieldKeys { get; set; }
	}

	/// <summary>
	/// System fields and grid fields are offered in separate arrays, while SelectedFields is one
	/// combined list.
	/// </summary>
	public class GridConfigDto
	{
		public GridFieldDto[] AvailableGridFields { get; set; }
		public GridFieldDto[] AvailableSystemFields { get; set; }
		public string GridType { get; set; }
		public GridFieldDto[] SelectedFields { get; set; }
	}

	public class GridFieldDto
	{
		public string FieldType { get; set; }
		public string Key { get; set; }
		public string Name { get; set; }
	}

	public class GridTypeDto
	{
		public string Label { get; set; }
		public string Value { get; set; }
	}

	/// <summary>
	/// RequiredLength is sent whether or not HasPin is true.
	/// </summary>
	public class PinStatusDto
	{
		public bool HasPin { get; set; }
		public int RequiredLength { get; set; }
	}

	/// <summary>
	/// Same shape as SearchFieldsConfigDto: available and selected fields for one DocTypeId.
	/// </summary>
	public class ResultsFieldsConfigDto
	{
		public DocTypeFieldDto[] AvailableFields { get; set; }
		public string DocTypeId { get; set; }
		public DocTypeFieldDto[] SelectedFields { get; set; }
	}

	public class SearchFieldsConfigDto
	{
		public DocTypeFieldDto[] AvailableFields { get; set; }
		public string DocTypeId { get; set; }
		public DocTypeFieldDto[] SelectedFields { get; set; }
	}

	public class SetDefaultDocTypeRequest
	{
		public string DocTypeId { get; set; }
	}

	public class SignaturePreferencesDto
	{
		public string Initials { get; set; }
		public string InitialsFontName { get; set; }
		public string PrintedName { get; set; }
		public string PrintedNameFontName { get; set; }
		public string SignatureText { get; set; }
		public string SignatureTextFontName { get; set; }
		public string Title { get; set; }
	}

	public class SubstituteUserDto
	{
		public string Id { get; set; }
		public string Name { get; set; }
	}

	public class UpdateAddressBookEntryRequest
	{
		public string CompanyName { get; set; }
		public string ContactName { get; set; }
		public string Email { get; set; }
		public string Fax { get; set; }
	}

	/// <summary>
	/// Scan settings travel as strings; only UseDeviceSoftware is a nullable flag.
	/// </summary>
	public class UpdateDirectScanSettingsRequest
	{
		public string DeviceSourceName { get; set; }
		public string DuplexType { get; set; }
		public string InputSource { get; set; }
		public string PixelType { get; set; }
		public string Resolution { get; set; }
		public string Size { get; set; }
		public bool? UseDeviceSoftware { get; set; }
	}

	public class UpdateDocTypeFieldsRequest
	{
		public List<string> SelectedFieldIds { get; set; }
	}

	/// <summary>
	/// OrderedFieldKeys gives the full column order, scoped by BrowsePath and DocumentTypeId.
	/// </summary>
	public class UpdateGridColumnOrderRequest
	{
		public string BrowsePath { get; set; }
		public string DocumentTypeId { get; set; }
		public List<string> OrderedFieldKeys { get; set; }
	}

	/// <summary>
	/// PreserveColumnOrder is a plain bool, so a request that omits it gets false; ChangedFieldKeys
	/// travels separately from the full SelectedFieldKeys.
	/// </summary>
	public class UpdateGridConfigRequest
	{
		public List<string> ChangedFieldKeys { get; set; }
		public bool PreserveColumnOrder { get; set; }
		public List<string> SelectedFieldKeys { get; set; }
	}

	/// <summary>
	/// The layout travels as raw JSON text; Version is a plain int, so it is 0 when omitted.
	/// </summary>
	public class UpdateGridLayoutRequest
	{
		public string GridKey { get; set; }
		public string LayoutJson { get; set; }
		public string[] MergePropertyNames { get; set; }
		public int Version { get; set; }
	}

	public class UpdatePinRequest
	{
		public string NewPin { get; set; }
		public string OldPin { get; set; }
	}

	/// <summary>
	/// Every flag is nullable so an omitted preference stays null; ContentViewerEnabled from
	/// UserPreferencesDto has no counterpart here.
	/// </summary>
	public class UpdatePreferencesRequest
	{
		public bool? AutoExecuteSearches { get; set; }
		public bool? AutoOpenFirstDoc { get; set; }
		public bool? AutoPrintQCards { get; set; }
		public bool? AutoPrintQCardsUseDefaultPrinter { get; set; }
		public string ContentMode { get; set; }
		public string DefaultCaptureCatalogId { get; set; }
		public bool? DisablePDFStreaming { get; set; }
		public bool? DoubleClickOpen { get; set; }
		public bool? EnableSubstitute { get; set; }
		public string Language { get; set; }
		public bool? NotifyApprovalQueue { get; set; }
		public bool? NotifyUnprocessed { get; set; }
		public bool? NotifyWorkQueue { get; set; }
		public bool? NotifyZonalRecognition { get; set; }
		public bool? OpenDocumentsInNewTab { get; set; }
		public bool? RefreshGridOnDocPropChange { get; set; }
		public bool? SendCopyToEmail { get; set; }
		public SignaturePreferencesDto Signature { get; set; }
		public bool? UseClassicMode { get; set; }
		public bool? UseContentViewer { get; set; }
	}

	/// <summary>
	/// Password fields ride along with the profile fields in the same request.
	/// </summary>
	public class UpdateProfileRequest
	{
		public string ConfirmPassword { get; set; }
		public string CurrentPassword { get; set; }
		public string Email { get; set; }
		public string FirstName { get; set; }
		public string LastName { get; set; }
		public string NewPassword { get; set; }
	}

	/// <summary>
	/// Enabled is a plain bool, so omitting it sends false; dates are strings whose format is not
	/// fixed here.
	/// </summary>
	public class UpdateSubstitutesRequest
	{
		public bool Enabled { get; set; }
		public string FromDate { get; set; }
		public List<string> SubstituteUserIds { get; set; }
		public string ToDate { get; set; }
	}

	public class UserMessageDto
	{
		public string BodyHtml { get; set; }
		public string FromName { get; set; }
		public string Id { get; set; }
		public bool IsRead { get; set; }
		public DateTime ReceivedDate { get; set; }
		public string Subject { get; set; }
	}

	/// <summary>
	/// UnreadCount and TotalCount are separate values, not derived from Messages.
	/// </summary>
	public class UserMessagesDto
	{
		public UserMessageDto[] Messages { get; set; }
		public int TotalCount { get; set; }
		public int UnreadCount { get; set; }
	}

	/// <summary>
	/// Mirrors UpdatePreferencesRequest as plain values and adds ContentViewerEnabled beside
	/// UseContentViewer.
	/// </summary>
	public class UserPreferencesDto
	{
		public bool AutoExecuteSearches { get; set; }
		public bool AutoOpenFirstDoc { get; set; }
		public bool AutoPrintQCards { get; set; }
		public bool AutoPrintQCardsUseDefaultPrinter { get; set; }
		public string ContentMode { get; set; }
		public bool ContentViewerEnabled { get; set; }
		public string DefaultCaptureCatalogId { get; set; }
		public bool DisablePDFStreaming { get; set; }
		public bool DoubleClickOpen { get; set; }
		public bool EnableSubstitute { get; set; }
		public string Language { get; set; }
		public bool NotifyApprovalQueue { get; set; }
		public bool NotifyUnprocessed { get; set; }
		public bool NotifyWorkQueue { get; set; }
		public bool NotifyZonalRecognition { get; set; }
		public bool OpenDocumentsInNewTab { get; set; }
		public bool RefreshGridOnDocPropChange { get; set; }
		public bool SendCopyToEmail { get; set; }
		public SignaturePreferencesDto Signature { get; set; }
		public bool UseClassicMode { get; set; }
		public bool UseContentViewer { get; set; }
	}

	/// <summary>
	/// LastLoginDate is null when no login date is given.
	/// </summary>
	public class UserProfileDto
	{
		public bool AllowChangePassword { get; set; }
		public bool AllowUpdateProfile { get; set; }
		public string Email { get; set; }
		public string FirstName { get; set; }
		public string FullName { get; set; }
		public string Id { get; set; }
		public bool IsActive { get; set; }
		public bool IsActiveDirectory { get; set; }
		public bool IsAdmin { get; set; }
		public DateTime? LastLoginDate { get; set; }
		public string LastName { get; set; }
		public string UserName { get; set; }
	}

	/// <summary>
	/// SystemEnabled is reported separately from the user's own Enabled flag; the dates are
	/// strings, as in UpdateSubstitutesRequest.
	/// </summary>
	public class UserSubstitutionDto
	{
		public SubstituteUserDto[] AvailableUsers { get; set; }
		public bool Enabled { get; set; }
		public string FromDate { get; set; }
		public SubstituteUserDto[] Substitutes { get; set; }
		public bool SystemEnabled { get; set; }
		public string ToDate { get; set; }
	}
}
