/*
 * Gives each value the site keeps in the ASP.NET session one shared name, so that the code that
 * writes a value and the code that reads it use the same key. Utility.GetUserId reads the
 * logged-in user's id from WebSession_AuthenticatedUser_Id_Guid_nullable.
 * Utility.ExceptionToEventLogString reads the domain user name from here for the header of its log
 * entries.
 */
namespace Dravobex.ContentCentral.WebUI.Base
{
	/// <summary>
	/// Names of the values kept in the ASP.NET session. The suffix of a name tells the type stored
	/// under it (Guid_nullable, string, bool, DateTime...); each value is the name itself.
	/// </summary>
	public static class WebSessionKeys
	{
		/// <summary>
		/// Each const string is copied into every assembly that uses it when that assembly is
		/// built, so another assembly only sees a changed value after it is rebuilt. A changed
		/// value also means later reads no longer find entries already stored in a running session
		/// under the old string.
		/// </summary>
		public const string WebSession_AuthTokenRotatedUtc_DateTime = "WebSession_AuthTokenRotatedUtc_DateTime";
		public const string WebSession_AuthToken_Guid = "WebSession_AuthToken_Guid";
		/// <summary>
		/// Utility.ExceptionToEventLogString writes this value on the "User: " line of an event log
		/// entry. When nothing is stored here, the line ends right after the colon, because string
		/// concatenation turns null into an empty string.
		/// </summary>
		public const string WebSession_AuthenticatedUser_DomainUsername_string = "WebSession_AuthenticatedUser_DomainUsername_string";
		/// <summary>
		/// Utility.GetUserId returns Guid.Empty for anything here that is not a boxed Guid,
		/// including a missing entry. GetCurrentUser then returns null without loading a User. A
		/// user id stored in any other form, such as its string, would make both helpers report
		/// that nobody is logged in.
		/// </summary>
		public const string WebSession_AuthenticatedUser_Id_Guid_nullable = "WebSession_AuthenticatedUser_Id_Guid_nullable";
		public const string WebSession_CaptureForm_FieldsDict = "WebSession_CaptureForm_FieldsDict";
		public const string WebSession_DocInfoList = "WebSession_DocInfoList";
		public const string WebSession_Download_AvailableDownloadsStringDownloadEntryDict = "WebSession_Download_AvailableDownloadsStringDownloadEntryDict";
		public const string WebSession_Edition_contentcentraledition = "WebSession_Edition_contentcentraledition";
		public const string WebSession_EventViewer_ColumnFilters = "WebSession_EventViewer_ColumnFilters";
		public const string WebSession_EventViewer_SortedColumns = "WebSession_EventViewer_SortedColumns";
		public const string WebSession_IpAddress_string = "WebSession_IpAddress_string";
		public const string WebSession_KeepLoggedIn_bool = "WebSession_KeepLoggedIn_bool";
		public const string WebSession_MfaSetupRequired_bool = "WebSession_MfaSetupRequired_bool";
		public const string WebSession_MultiOdbcResultValueClearers_GuidStringDict = "WebSession_MultiOdbcResultValueClearers_GuidStringDict";
		public const string WebSession_MultiOdbcResultValueSetters_FieldValueSetterDict = "WebSession_MultiOdbcResultValueSetters_FieldValueSetterDict";
		public const string WebSession_MultiOdbcResults_ContinueMultiPassLookupClientMethodName = "WebSession_MultiOdbcResults_ContinueMultiPassLookupClientMethodName";
		public const string WebSession_MultiOdbcResults_LookupResult = "WebSession_MultiOdbcResults_LookupResult";
		public const string WebSession_PasswordVerified_bool = "WebSession_PasswordVerified_bool";
		public const string WebSession_PrevAuthToken_Guid = "WebSession_PrevAuthToken_Guid";
		public const string WebSession_RecentSensitiveAuthenticationUtc_DateTime = "WebSession_RecentSensitiveAuthenticationUtc_DateTime";
		public const string WebSession_SearchResults = "WebSession_SearchResults";
		public const string WebSession_SearchResults_CatalogIdsAndNamesForFiltering = "WebSession_SearchResults_CatalogIdsAndNamesForFiltering";
		public const string WebSession_SearchResults_DocTypeIdsAndNamesForFiltering = "WebSession_SearchResults_DocTypeIdsAndNamesForFiltering";
		public const string WebSession_SearchResults_FilteredCatalogIds = "WebSession_SearchResults_FilteredCatalogIds";
		public const string WebSession_SearchResults_FullTextValue = "WebSession_SearchResults_FullTextValue";
		public const string WebSession_SearchResults_ReactLastCriteria_v1 = "WebSession_SearchResults_ReactLastCriteria_v1";
		public const string WebSession_SearchResults_SelectedCatalogIds = "WebSession_SearchResults_SelectedCatalogIds";
		public const string WebSession_SearchResults_SelectedCatalogNamesById = "WebSession_SearchResults_SelectedCatalogNamesById";
		public const string WebSession_SearchResults_SelectedDocTypeFieldNamesAndValues = "WebSession_SearchResults_SelectedDocTypeFieldNamesAndValues";
		public const string WebSession_SearchResults_SelectedDocTypeIds = "WebSession_SearchResults_SelectedDocTypeIds";
		public const string WebSession_SearchResults_SelectedDocTypeNames = "WebSession_SearchResults_SelectedDocTypeNames";
		public const string WebSession_SearchResults_SelectedSecondaryDocTypeFieldNamesAndValues = "WebSession_SearchResults_SelectedSecondaryDocTypeFieldNamesAndValues";
		public const string WebSession_SearchResults_SelectedSystemFieldKeysAndValues = "WebSession_SearchResults_SelectedSystemFieldKeysAndValues";
		public const string WebSession_SsoMfaPending_Domain = "WebSession_SsoMfaPending_Domain";
		public const string WebSession_SsoMfaPending_UserName = "WebSession_SsoMfaPending_UserName";
		public const string WebSession_ThemeCssLink = "WebSession_ThemeCssLink";
		public const string WebSession_ThemeId = "WebSession_ThemeId";
		public const string WebSession_ThemeLogoImageLocation = "WebSession_ThemeLogoImageLocation";
		public const string WebSession_TypeOfGrid_PrimaryGridType = "WebSession_TypeOfGrid_PrimaryGridType";
		public const string WebSession_Upload_AvailableUploadsStringUploadedFileMetadataDict = "WebSession_Upload_AvailableUploadsStringUploadedFileMetadataDict";
		public const string WebSession_UserAgent_string = "WebSession_UserAgent_string";
	}
}
