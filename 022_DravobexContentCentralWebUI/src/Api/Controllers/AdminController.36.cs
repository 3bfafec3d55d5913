/*
 * Serves an administrator-only GET endpoint that creates a fresh set of settings objects on each
 * request and projects their properties into one nested anonymous response, grouped by admin area.
 * Before that projection, the stored SMTP host, port and SSL/TLS flags are checked and reduced to
 * one connection-security value, or to an error string when that cannot be done. One helper shifts
 * business-hours days from stored UTC times to server-local "HH:mm" text and supplies a default
 * week when nothing is stored; a second helper performs the inverse shift for saving. Any
 * exception inside the endpoint is logged and replaced by a generic error code.
 */
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Licensing;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Web;
using System.Web.Http;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    public partial class AdminController : ReactApiController
    {
        /// <summary>
        /// The checks run in a fixed order: a missing user gets the unauthorized result, a
        /// non-administrator gets the forbidden result, and only after both pass are the settings
        /// objects constructed. A refused caller therefore returns before any settings instance is
        /// created.
        /// </summary>
        [HttpGet]
        [Route("system-settings")]
        public IHttpActionResult GetSystemSettings()
        {
            // The authorization checks, every settings constructor and every property read all sit
            // inside this try. A throw anywhere produces the single GET_SETTINGS_ERROR response
            // rather than a partial payload.
            try
            {
                // A null result from GetCurrentUser is treated as a caller who is not signed in.
                User currentUser = GetCurrentUser();
                if (currentUser == null)
                    return UnauthorizedError("Unauthorized");

                // IsAdministrator is reached only after the null test above, so it is never called
                // on a null user.
                if (!currentUser.IsAdministrator())
                    return ForbiddenError("Only administrators can view system settings");

                // Only Edition is read from the license, and it is sent as text through ToString.
                var license = new UserLicense();
                // Each settings object is a plain new instance created without arguments. Nothing
                // here caches them, so every call to this endpoint builds its own set.
                var adminPermSettings = new AdminPermissionSettings();
                // In the response, the approve and reject label modes are cast to int, and their
                // custom texts default to empty strings when null.
                var approvalSettings = new ApprovalProcessSettings();
                var captureUISettings = new CaptureUISettings();
                var captureSettings = new CaptureSettings();
                var checkOutSettings = new CheckOutSettings();
                // SupportedFileExtensions is joined with commas into one string. A null collection
                // is replaced by an empty list, so it is sent as an empty string.
                var contentViewerSettings = new ContentViewerSettings();
                var conversionSettings = new ConversionSettings();
                var dataTableSettings = new DataTableSettings();
                // docPropsSettings feeds two response groups. Its drop-down paging and filter
                // values appear in both dataTableSettings and documentProperties, read from the
                // same properties, so both copies always agree within one response.
                var docPropsSettings = new DocPropsSettings();
                var docTypeAdminSettings = new DocTypeAdminSettings();
                var dragDropSettings = new DragDropSettings();
                var emailSettings = new EmailSettings();
                // Only PurgeDays is read from this object. It is a string parsed further down, and
                // any value int.TryParse rejects, including null, is reported as a retention of 30
                // days.
                var eventLogSettings = new EventLog();
                // The fax confirmation password, like the mail password, leaves this method only
                // as a boolean saying whether the encrypted value is non-empty. The encrypted text
                // itself is not included.
                var faxSettings = new FaxSettings();
                var fieldLookupSettings = new FieldLookupSettings();
                // Some response keys differ from the property they read. For example,
                // restrictBrowsingToDocsYouAreNamed comes from TestFilesCreatedBy and
                // catalogRenameLabel comes from CatalogBrowserNameOverride; the client sees only
                // the response keys.
                var folderSettings = new FolderSettings();
                // gridSettings is read by two groups: its MaxFilesToRetrieve is reported inside
                // searchSettings as well as inside gridSettings.
                var gridSettings = new GridSettings();
                // imageCaptureSettings supplies the blank-page removal, throttling, PDF/A and
                // split values. The response puts these in captureSettings alongside values from
                // captureUISettings, ocrSettings and pdfCaptureSettings.
                var imageCaptureSettings = new ImageCaptureSettings();
                var loginLogoutSettings = new LoginLogoutSettings();
                // mailSettings is used twice: first for the SMTP endpoint and security checks just
                // below, then for the mailSettings response group. That group's port is the raw
                // stored Port, not the smtpPort derived below.
                var mailSettings = new MailSettings();

                // This starts as None although TryFromFlags receives it as out. Its value only
                // reaches the response when the backfill succeeds.
                SmtpConnectionSecurity connectionSecurity = SmtpConnectionSecurity.None;
                // smtpPort starts as the stored port. In the host branch, TryParseEndpoint
                // overwrites it through its out parameter, and that resulting value is what
                // TryFromFlags and the fallback error message use, not mailSettings.Port.
                int smtpPort = mailSettings.Port;
                // These are not initialized here because both branches of the following if assign
                // both of them before the reads further down, which satisfies definite assignment.
                string legacySmtpEndpointError;
                bool smtpEndpointValid;
                // With no host, only the port can be checked. A port that IsValidPort rejects sets
                // smtpEndpointValid to false and the error to the fixed range message; an accepted
                // port leaves the error null.
                if (string.IsNullOrWhiteSpace(mailSettings.SmtpHost))
                {
                    smtpEndpointValid = SmtpConnectionSecurityMap.IsValidPort(mailSettings.Port);
                    legacySmtpEndpointError = smtpEndpointValid
                        ? null
                        : "SMTP port must be between 1 and 65535.";
                }
                else
                {
                    // With a host present, host and port are validated together. The first out
                    // value is discarded, the second replaces smtpPort, and the third supplies the
                    // error text reported when validation fails.
                    smtpEndpointValid = SmtpConnectionSecurityMap.TryParseEndpoint(
                        mailSettings.SmtpHost,
                        mailSettings.Port,
                        out _,
                        out smtpPort,
                        out legacySmtpEndpointError);
                }

                // The && short-circuits, so TryFromFlags runs only for a valid endpoint. In the
                // response exactly one of connectionSecurity and connectionSecurityError is
                // non-null. On success it is the mode's text. Otherwise it is the endpoint error,
                // or, when no endpoint error text was produced, the formatted message naming
                // smtpPort.
                bool legacySmtpModeBackfilled = 
                    smtpEndpointValid
                    && SmtpConnectionSecurityMap.TryFromFlags(
                        mailSettings.UseSSL,
                        mailSettings.UseTLS,
                        smtpPort,
                        out connectionSecurity);
                // notificationSettings supplies the override flag and the base URL; a null
                // ServerURL is sent as an empty string.
                var notificationSettings = new NotificationSettings();
                // The OCR thread counts and flags go into the captureSettings group, and
                // BarcodeEngine is sent as its ToString text.
                var ocrSettings = new OcrSettings();
                var pdfCaptureSettings = new PdfCaptureSettings();
                var printSettings = new PrintSettings();
                // A null SynonymCharacter is reported as "&" rather than as an empty string,
                // unlike most string settings here, which fall back to "".
                var searchSettings = new SearchSettings();
                var signatureSettings = new SignatureSettings();
                var userSettings = new UserSettings();
                var viewerSettings = new ViewerSettings();
                // In the response, workflowSettings is merged with businessHoursSettings and the
                // derived server URL into a single workflowSettings group.
                var workflowSettings = new WorkflowSettings();
                var workQueueSettings = new WorkQueueSettings();
                // Business-hours days go through ConvertBusinessHoursDaysToLocal. Holidays become
                // date/description pairs with dates written as "yyyy-MM-dd" and are sorted
                // descending on that text. Because the format is fixed-width, this string order is
                // newest-first by date. A null holiday list becomes an empty list.
                var businessHoursSettings = new BusinessHoursSettings();

                // Null strings are generally replaced with "", and a null SafeReferrerDomains with
                // an empty array, so those keys never carry null. Secrets appear only as
                // passwordSet-style booleans. purgeSearchResultsRowLimit is the constant 0, and
                // DiagnosticsSettings is created inline here rather than with the other settings
                // objects.
                return Success(new
                {
                    // License Information (Read-only, edition from license; for edit-gating)
                    licenseEdition = license.Edition.ToString(),

                    // Administration & Management Settings
                    administration = new
                    {
                        limitGroupAdminGroupAccessByGroupMembership = adminPermSettings.LimitGroupAdminGroupAccessByGroupMembership,
                        limitCatalogAdminCatalogAccessByCatalogMembership = adminPermSettings.LimitCatalogAdminCatalogAccessByCatalogMembership,
                        limitCatalogAdminMemberAccessByGroupMembership = adminPermSettings.LimitCatalogAdminMemberAccessByGroupMembership
                    },

                    // Email (from MailSettings)
                    mailSettings = new
                    {
                        smtpHost = mailSettings.SmtpHost ?? "",
                        port = mailSettings.Port,
                        connectionSecurity = legacySmtpModeBackfilled
                            ? connectionSecurity.ToString()
                            : null,
                        connectionSecurityError = !legacySmtpModeBackfilled
                            ? legacySmtpEndpointError ?? string.Format(
                                "The legacy SMTP settings enable both SSL and TLS, and port {0} requires an explicit connection-security choice.",
                                smtpPort)
                            : null,
                        username = mailSettings.Username ?? "",
                        passwordSet = !string.IsNullOrEmpty(mailSettings.PassWordEncrypted),
                        fromName = mailSettings.FromName ?? "",
                        fromAddress = mailSettings.FromAddress ?? "",
                        alwaysUseServerDefinedFromAddress = mailSettings.AlwaysUseServerDefinedFromAddress,
                        emailServerType = mailSettings.EmailServerType ?? "",
                        oauth2Provider = mailSettings.OAuth2Provider ?? "",
                        oauth2DirectoryId = mailSettings.OAuth2DirectoryId ?? "",
                        oauth2ApplicationId = mailSettings.OAuth2ApplicationId ?? ""
                    },

                    // Logout & Authentication (from LoginLogoutSettings)
                    loginLogoutSettings = new
                    {
                        allowRemeberUserNameAndPassword = loginLogoutSettings.AllowRemeberUserNameAndPassword,
                        rememberUserName = loginLogoutSettings.RememberUserName,
                        logoutTimerDelayInMinutes = loginLogoutSettings.LogoutTimerDelayInMinutes,
                        logoutSameUserOnLicenseException = loginLogoutSettings.LogoutSameUserOnLicenseException,
                        enableSelfServicePasswordReset = loginLogoutSettings.AllowForgottenPasswordHandler,
                        useQuestionAnswerChallenge = loginLogoutSettings.UseQuestionAnswerChallenge,
                        // Account lockout / password policy / MFA parity
                        lockUserAccountsAfterFailedAttempts = loginLogoutSettings.LockUserAccountsAfterFailedAttempts,
                        lockUserAccountsAfterFailedAttemptsCount = loginLogoutSettings.LockUserAccountsAfterFailedAttemptsCount,
                        safeReferrerDomains = loginLogoutSettings.SafeReferrerDomains ?? new string[0],
                        loginPageStaticLink1Url = loginLogoutSettings.LoginPageStaticLink1Url ?? "",
                        loginPageStaticLink1InnerHtml = loginLogoutSettings.LoginPageStaticLink1InnerHtml ?? "",
                        passwordPolicyEnabled = loginLogoutSettings.PasswordPolicyEnabled,
                        passwordPolicyMinimumLength = loginLogoutSettings.PasswordPolicyMinimumLength,
                        passwordPolicyEnforceComplexity = loginLogoutSettings.PasswordPolicyEnforceComplexity,
                        passwordPolicyComplexityNumberCount = loginLogoutSettings.PasswordPolicyComplexityNumberCount,
                        passwordPolicyComplexityUpperCaseCount = loginLogoutSettings.PasswordPolicyComplexityUpperCaseCount,
                        passwordPolicyComplexityLowerCaseCount = loginLogoutSettings.PasswordPolicyComplexityLowerCaseCount,
                        passwordPolicyComplexitySpecialCharCount = loginLogoutSettings.PasswordPolicyComplexitySpecialCharCount,
                        passwordPolicyExpirationDays = loginLogoutSettings.PasswordPolicyExpirationDays,
                        mfaRequired = loginLogoutSettings.MfaRequired,
                        ssoPrimary = loginLogoutSettings.SsoPrimary,
                        removeCustomMetadataFromPdfDownloads = loginLogoutSettings.RemoveCustomMetadataFromPdfDownloads,
                        removeStandardPropertiesFromPdfDownloads = loginLogoutSettings.RemoveStandardPropertiesFromPdfDownloads
                    },

                    // Search & Indexing (from SearchSettings)
                    searchSettings = new
                    {
                        allowStemming = searchSettings.AllowStemming,
                        appendWildcardToChoiceLists = searchSettings.AppendWildcardToChoiceLists,
                        catalogDropDownSize = searchSettings.CatalogDropDownSize,
                        synonymCharacter = searchSettings.SynonymCharacter ?? "&",
                        alwaysUseDataTableSearching = searchSettings.AlwaysUseDtSearch,
                        useExactMatchWithFieldOnlySearch = searchSettings.UseExactMatchWithFieldOnlySearch,
                        useWholeWordMatchWithFieldOnlySearch = searchSettings.UseWholeWordMatchWithFieldOnlySearch,
                        ignoreBooleanKeywordsWithFieldOnlySearch = searchSettings.IgnoreBooleanKeywordsWithFieldOnlySearch,
                        targetSpecificNumberOfFullTextSearchResults = searchSettings.TargetSpecificNumberOfFullTextSearchResults,
                        fullTextSearchResultsToTarget = searchSettings.FullTextSearchResultsToTarget,
                        semanticSearchEnabled = searchSettings.SemanticSearchEnabled,
                        semanticSearchTier = searchSettings.SemanticSearchTier,
                        semanticSearchCandidateCount = searchSettings.SemanticSearchCandidateCount,
                        maxFilesToRetrieve = gridSettings.MaxFilesToRetrieve
                    },

                    // Grid & List Settings (from GridSettings)
                    gridSettings = new
                    {
                        maxFilesToRetrieve = gridSettings.MaxFilesToRetrieve,
                        gridPageSize = gridSettings.GridPageSize,
                        sizeColumnsToFitOnAll = gridSettings.SizeColumnsToFitOnAll,
                        enableTextWrapping = gridSettings.EnableTextWrapping,
                        minimumColumnWidth = gridSettings.MinimumColumnWidth,
                        maxPagesForNumericPager = gridSettings.MaxPagesForNumericPager,
                        useComboBoxForPaging = gridSettings.UseComboBoxForPaging,
                        enableThumbnails = gridSettings.EnableThumbnails,
                        thumbnailWidth = gridSettings.ThumbnailWidth,
                        useTableViewInsteadOfCardView = gridSettings.UseTableViewInsteadOfCardView,
                        tableViewColumnWidth = gridSettings.TableViewColumnWidth
                    },

                    // Data Table & Drop-Down Settings (from DataTableSettings + DocPropsSettings)
                    dataTableSettings = new
                    {
                        dataTablePageSize = dataTableSettings.DataTablePageSize,
                        allowOnDemandDropDownLists = docPropsSettings.AllowOnDemandDropDownLists,
                        dropDownChoiceItemsPerPage = docPropsSettings.DropDownChoiceItemsPerPage,
                        useContainsFilterStyleInOnDemandComboBox = docPropsSettings.UseContainsFilterStyleInOnDemandComboBox,
                        allowMultipleSelectionDropDownLists = docPropsSettings.AllowMultipleSelectionDropDownLists,
                        purgeSearchResultsRowLimit = 0
                    },

                    // Document Handling (from FolderSettings)
                    documentHandling = new
                    {
                        deleteEmptyFolders = folderSettings.DeleteEmpty,
                        restrictBrowsingToDocsYouAreNamed = folderSettings.TestFilesCreatedBy,
                        checkCreatedByWhenLoadingCatalogList = folderSettings.CheckCreatedByWhenLoadingCatalogList,
                        enableResultPaging = folderSettings.EnablePagingInCatalogBrowser,
                        pageSizeResultPaging = folderSettings.PageSizeInCatalogBrowser,
                        openDocumentPropertiesInCodingQueue = folderSettings.OpenDocumentPropertiesInCodingQueue,
                        catalogRenameLabel = folderSettings.CatalogBrowserNameOverride ?? "",
                        enableDocumentSecondary = folderSettings.EnableDocumentSecondary
                    },

                    // Approval Process (from ApprovalProcessSettings)
                    approvalProcess = new
                    {
                        enableCheckOut = approvalSettings.AllowCheckOut,
                        hideDocumentsWhenCheckedOut = approvalSettings.HideWhenCheckedOut,
                        hideDocumentsFromSystem = approvalSettings.HideFromSystem,
                        requirePIN = approvalSettings.RequirePINForApproval,
                        pinLength = approvalSettings.PINLength,
                        allowFieldEditLimiter = approvalSettings.AllowFieldEditLimiter,
                        allowDelete = approvalSettings.AllowDelete,
                        approveLabel = (int)approvalSettings.ApproveLabelMode,
                        approveLabelText = approvalSettings.ApproveLabelCustomText ?? "",
                        denyLabel = (int)approvalSettings.RejectLabelMode,
                        denyLabelText = approvalSettings.RejectLabelCustomText ?? ""
                    },

                    // Work Queue (from WorkQueueSettings)
                    workQueue = new
                    {
                        hideFromSystem = workQueueSettings.HideFromSystem,
                        limitExpiration = workQueueSettings.LimitExpiration,
                        maxExpirationMultiplier = workQueueSettings.MaxExpirationMultiplier,
                        maxExpirationInterval = workQueueSettings.MaxExpirationInterval
                    },

                    // Capture & Scanning Settings
                    captureSettings = new
                    {
                        excludeVersionNumberFromFileNameOfFirstDocVersion =
                            captureSettings.ExcludeVersionNumberFromFileNameOfFirstDocVersion,
                        captureShowPreCapture =
                            captureUISettings.CaptureUIShowMethodPreCapture,
                        captureShowPostCapture =
                            captureUISettings.CaptureUIShowMethodPostCapture,
                        captureShowVersatile =
                            captureUISettings.CaptureUIShowMethodVersatile,
                        captureShowOcrOnly =
                            captureUISettings.CaptureUIShowMethodOcrOnly,
                        captureShowDirectScan =
                            captureUISettings.CaptureUIShowDirectScan,
                        captureShowZonal =
                            captureUISettings.CaptureUIShowZonal,
                        captureShowQCardCapture =
                            captureUISettings.CaptureUIShowQCard,
                        captureShowQCardPacketCapture =
                            captureUISettings.CaptureUIShowQCardPacket,
                        captureShowDocTypeQCardCapture =
                            captureUISettings.CaptureUIShowDocTypeQCard,
                        captureShowElectronic =
                            captureUISettings.CaptureUIShowElectronic,
                        captureShowForm =
                            captureUISettings.CaptureUIShowForm,
                        captureUpdateFormPreviewOnFieldTab =
                            captureUISettings.CaptureUIUpdateFormPreviewOnFieldTab,
                        captureUpdateFormPreviewOnFieldEnter =
                            captureUISettings.CaptureUIUpdateFormPreviewOnFieldEnter,
                        captureIncludeSubmitButtonOnDownloadAction =
                            captureUISettings.CaptureUIIncludeSubmitButtonOnDownloadAction,
                        captureDisplayInternalSubmitFeedback =
                            captureUISettings.CaptureUIDisplayInternalSubmitFeedback,
                        autoRemoveBlankPages =
                            imageCaptureSettings.EnableBlankPageRemoval,
                        blankPageSize =
                            imageCaptureSettings.BlankPageRemovalSize,
                        captureThrottling =
                            imageCaptureSettings.EnableCaptureThrottling,
                        throttleAtDocCount =
                            imageCaptureSettings.ThrottleSize,
                        generatePdfA =
                            imageCaptureSettings.GeneratePDFA,
                        oneBitPdfSplitThreshold =
                            imageCaptureSettings.OneBitPDFSplitThreshold,
                        ccittGroup4PdfSplitDpi =
                            imageCaptureSettings.CcittGroup4PdfSplitDpi,
                        ocrMaxThreads =
                            ocrSettings.MaxImageSplitThreads,
                        conversionMaxThreads =
                            ocrSettings.MaxOcrThreads,
                        qcardMaxThreads =
                            ocrSettings.MaxQCardThreads,
                        ocrAndRotate =
                            ocrSettings.OcrAndRotateEnabled,
                        storeOcrInDatabase =
                            ocrSettings.StoreOcrInDatabase,
                        splitProcessing =
                            ocrSettings.SplitProcessing,
                        advancedImagePreparation =
                            ocrSettings.AdvancedImagePreparationEnabled,
                        barcodeEngine =
                            ocrSettings.BarcodeEngine.ToString(),
                        pdfCaptureKeepCharacterRecognitionZonesInPdf =
                            pdfCaptureSettings.PdfCaptureOriginal,
                        pdfCaptureMakeNewPdfsSearchable =
                            pdfCaptureSettings.PdfCaptureMakeSearchable,
                        pdfCaptureKeepOriginalFormForSearchablePdfs =
                            pdfCaptureSettings.PdfCaptureMakeSearchableOriginalForm,
                        pdfCaptureAllowAppendingAtBeginningOfDocument =
                            pdfCaptureSettings.PdfAllowAppendingAtBeginningOfDoc,
                        pdfCaptureUseExistingTextInPdf =
                            pdfCaptureSettings.PdfUseExistingTextInPdf
                    },

                    // Notifications
                    notificationSettings = new
                    {
                        overrideWebApplicationBaseUrl = notificationSettings.OverrideServerURL,
                        webApplicationBaseUrl = notificationSettings.ServerURL ?? ""
                    },

                    // Diagnostics Settings
                    diagnosticsSettings = new
                    {
                        enabled = new DiagnosticsSettings().Enabled
                    },

                    // Event Log Purge Settings (from EventLog XmlKeyedSection)
                    eventLogSettings = new
                    {
                        eventLogRetentionDays = int.TryParse(eventLogSettings.PurgeDays, out int purgeDays) ? purgeDays : 30,
                    },

                    // Viewer Settings (from ViewerSettings)
                    viewerSettings = new
                    {
                        enablePDFStreaming = viewerSettings.EnablePDFStreaming,
                        enablePDFStreamingByPageCount = viewerSettings.EnablePDFStreamingByPageCount,
                        pdfStreamingPageCount = viewerSettings.PDFStreamingPageCount,
                        addBookmarks = viewerSettings.AddBookmarks,
                        forceDownloadOfHtmlDocuments = viewerSettings.ForceDownloadOfHtmlDocuments
                    },

                    // Document Properties (from DocPropsSettings)
                    documentProperties = new
                    {
                        allowCatalogChangeAfterCapture = docPropsSettings.AllowCatalogChangeAfterCapture,
                        allowDocTypeChangeAfterCapture = docPropsSettings.AllowDocTypeChangeAfterCapture,
                        allowAutoCaptureDateEdit = docPropsSettings.AllowAutoCaptureDateEdit,
                        displayTimeComponentOfDateInDocumentLists = docPropsSettings.DisplayTimeComponentOfDateInDocumentLists,
                        allowUpdateDuringCheckOut = docPropsSettings.AllowUpdateDuringCheckOut,
                        allowEmptyValues = docPropsSettings.AllowEmptyValues,
                        allowMetadataEditPermissionWithoutViewPermission = docPropsSettings.AllowMetadataEditPermissionWithoutViewPermission,
                        alwaysAllowCaptureFormFieldChanges = docPropsSettings.AlwaysAllowCaptureFormFieldChanges,
                        allowAdminOnlySystemFieldsForUsers = docPropsSettings.AllowAdminOnlySystemFieldsForUsers,
                        allowFieldMappingToOutlook = docPropsSettings.AllowFieldMappingToOutlook,
                        holdCommittedValuesInCodingQueue = docPropsSettings.HoldCommittedValuesInCodingQueue,
                        allowMultipleSelectionDropDownLists = docPropsSettings.AllowMultipleSelectionDropDownLists,
                        allowOnDemandDropDownLists = docPropsSettings.AllowOnDemandDropDownLists,
                        useContainsFilterStyleInOnDemandComboBox = docPropsSettings.UseContainsFilterStyleInOnDemandComboBox,
                        dropDownChoiceItemsPerPage = docPropsSettings.DropDownChoiceItemsPerPage,
                        enableFieldForLimitingPermissions = docPropsSettings.EnableFieldForLimitingPermissions,
                        globalDocTypeFieldIdForLimitingPermissions = docPropsSettings.GlobalDocTypeFieldIdForLimitingPermissions?.ToString() ?? "",
                        hideFolderWhenNoVisibleFilesWithin = docPropsSettings.HideFolderWhenNoVisibleFilesWithin
                    },

                    // Doc Type Administration (from DocTypeAdminSettings)
                    docTypeAdministration = new
                    {
                        allowManageDocTypeMembership = docTypeAdminSettings.AllowManageDocTypeMembership
                    },

                    // Check Out Settings
                    checkOutSettings = new
                    {
                        checkOutLimit = checkOutSettings.CheckOutLimit
                    },

                    // Content Viewer Settings
                    contentViewerSettings = new
                    {
                        useContentViewer = contentViewerSettings.UseContentViewer,
                        serviceLocation = contentViewerSettings.ServiceLocation ?? "",
                        supportedFileExtensions = string.Join(",", contentViewerSettings.SupportedFileExtensions ?? new List<string>()),
                        anonymousViewerAccess = contentViewerSettings.GuestsViewerOnlyAccess
                    },

                    // Conversion Settings
                    conversionSettings = new
                    {
                        enableConversionFileBuilding = conversionSettings.EnableConversionFileBuilding,
                        disableQCardDetectionGlobally = conversionSettings.DisableQCardDetectionGlobally
                    },

                    // Drag & Drop Settings
                    dragDropSettings = new
                    {
                        enableDragDrop = dragDropSettings.EnableDragDrop
                    },

                    // Email Settings
                    emailSettings = new
                    {
                        forceZipOfEmailAttachments = emailSettings.ForceZipOfAllEmailAttachments,
                        forceEncryptedZip = emailSettings.ForceEncryptedPasswordOfZippedAttachments
                    },

                    // Fax Settings
                    faxSettings = new
                    {
                        serverType = faxSettings.ServerType.ToString(),
                        serverAddress = faxSettings.ServerAddress ?? "",
                        faxNumberSuffix = faxSettings.FaxNumberSuffix ?? "",
                        enableFaxNumberInSubject = faxSettings.EnableFaxNumberInSubject,
                        useSendAccount = faxSettings.UseSendAccount,
                        sendEmailAddress = faxSettings.SendEmailAddress ?? "",
                        enableConfirmation = faxSettings.EnableConfirmation,
                        confirmationPop3Host = faxSettings.ConfirmationPop3Host ?? "",
                        confirmationUsername = faxSettings.ConfirmationUsername ?? "",
                        confirmationPasswordSet = !string.IsNullOrEmpty(faxSettings.ConfirmationPasswordEncrypted),
                        confirmationPort = faxSettings.ConfirmationPort,
                        confirmationEncryption = faxSettings.ConfirmationEncryption.ToString(),
                        confirmationUseSPA = faxSettings.ConfirmationUseSPA,
                        sendConfirmationToEmail = faxSettings.SendConfirmationToEmail
                    },

                    // Field Lookup Settings
                    fieldLookupSettings = new
                    {
                        bypassLookupOnEmptyLookupItemsInsideUI = fieldLookupSettings.BypassLookupOnEmptyLookupItemsInsideUI,
                        bypassLookupOnEmptyLookupItemsOutsideUI = fieldLookupSettings.BypassLookupOnEmptyLookupItemsOutsideUI,
                        allowEmptyValues = fieldLookupSettings.AllowEmptyValues,
                        allowValueUpdateAfterCleared = fieldLookupSettings.AllowValueUpdateAfterCleared
                    },

                    // Print Settings
                    printSettings = new
                    {
                        maxPrintDocuments = printSettings.MaxPrintDocuments
                    },

                    // Signature Settings
                    signatureSettings = new
                    {
                        requireAdminPrivilegeToDefineUpdateSignatureLocations = signatureSettings.RequireAdminPrivilegeToDefineUpdateSignatureLocations,
                        flattenToPdfAfterEachSignatorySigns = signatureSettings.FlattenToPdfAfterEachSignatorySigns,
                        outgoingSignatureRequestEmailSubject = signatureSettings.OutgoingSignatureRequestEmailSubject ?? "",
                        outgoingSignatureRequestEmailBody = signatureSettings.OutgoingSignatureRequestEmailBody ?? ""
                    },

                    // User Settings
                    userSettings = new
                    {
                        allowUserSubstitution = userSettings.AllowUserSubstitution,
                        allowUsersToDefineSubstitutes = userSettings.AllowUsersToDefineSubstitutes,
                        disableFirstRunGuidedTour = userSettings.DisableFirstRunGuidedTour
                    },

                    // Workflow & Business Hours Settings
                    workflowSettings = new
                    {
                        allowCaptureFormSubmissionsFromEmailRecipients = workflowSettings.AllowCaptureFormSubmissionsFromEmailRecipients,
                        emailFaxRetryAttempts = workflowSettings.EmailFaxRetryAttempts,
                        // Read-only: Inherited server URL (from AppServer settings)
                        serverUrlForWorkflow = GetServerUrlForWorkflow(),
                        hideUserOnWorkflowGeneratedDocumentHistoryEntries = workflowSettings.HideUserOnWorkflowGeneratedDocumentHistoryEntries,
                        businessHoursEnabled = businessHoursSettings.Enabled,
                        businessHoursDays = ConvertBusinessHoursDaysToLocal(businessHoursSettings.Days),
                        businessHoursHolidays = businessHoursSettings.Holidays == null
                            ? (object)new List<object>()
                            : businessHoursSettings.Holidays
                                .Select(h => new { date = h.Date.ToString("yyyy-MM-dd"), description = h.Description ?? "" })
                                .OrderByDescending(h => h.date)
                                .ToList()
                    }
                });
            }
            catch (Exception ex)
            {
                // The exception is logged on the server and its message is not returned. The
                // client receives only the GET_SETTINGS_ERROR code with the generic text that
                // ErrorCodes.GenericMessageFor supplies for it.
                LogException(ex);
                return Error("GET_SETTINGS_ERROR", BusinessObjects.Diagnostics.ErrorCodes.GenericMessageFor("GET_SETTINGS_ERROR"));
            }
        }

        /// <summary>
        /// Read the workflow-generated document server URL.
        /// Inherited from AppServer settings (not configurable in admin UI).
        /// </summary>
        private string GetServerUrlForWorkflow()
        {
            // Any failure yields an empty string, so a problem resolving the server address blanks
            // serverUrlForWorkflow instead of failing the whole settings request.
            try
            {
                var serverInfo = new ServerInfo();
                // EnsureWebServerInfoIsInitialized is given the current request's context before
                // the web-server properties are read on the next line.
                serverInfo.EnsureWebServerInfoIsInitialized(HttpContext.Current);
                return serverInfo.WebServerSchemeAndServer + serverInfo.WebServerApplicationPath;
            }
            catch
            {
                // This untyped catch also swallows every exception thrown by ServerInfo, including
                // one from the initialization call.
                return "";
            }
        }

        /// <summary>
        /// Converts stored business hours day settings (UTC) to server-local time for the Admin UI.
        /// Returns defaults for all 7 days (Sunday(0) through Saturday(6)) when none are stored.
        /// </summary>
        private static object ConvertBusinessHoursDaysToLocal(
            List<BusinessHoursSettings.DaySettings> days)
        {
            // Both null and an empty list fall to the default week, so callers get seven entries
            // even before any days have been saved.
            if (days == null || days.Count == 0)
            {
                // Return defaults: Mon-Fri 8:00 AM–5:00 PM, Sat-Sun closed
                var defaults = new List<object>();
                // dow counts 0 through 6, matching the Sunday-first numbering described in the
                // summary.
                for (int dow = 0; dow < 7; dow++)
                {
                    // Only 0 (Sunday) and 6 (Saturday) count as weekend. Those days are marked
                    // closed but still carry "00:00" times, so every entry has the same shape.
                    bool isWeekend = (dow == 0 || dow == 6);
                    defaults.Add(new
                    {
                        dayOfWeek = dow,
                        startTime = isWeekend ? "00:00" : "08:00",
                        endTime = isWeekend ? "00:00" : "17:00",
                        isClosed = isWeekend
                    });
                }
                // The method returns object so that this list and the projected list below, whose
                // element types differ, share one return type.
                return defaults;
            }

            // Stored StartTime/EndTime values are UTC; the wire format is server-local "HH:mm".
            var serverLocalOffset = DateTimeOffset.Now.Offset;

            // The offset is read once from DateTimeOffset.Now, so all days use the offset in
            // effect when the call is made. Each stored time is shifted by adding it: a stored
            // 13:00 with an offset of -05:00 becomes 08:00. The "hh\:mm" format writes the
            // TimeSpan's hours and minutes, with the colon escaped as a literal.
            var result = days
                .Select(d =>
                {
                    // DayOfWeek is cast to int for the client, keeping the stored numbering.
                    // IsClosed passes through unchanged, and closed days still get converted
                    // times.
                    return new
                    {
                        dayOfWeek = (int)d.DayOfWeek,
                        startTime = (d.StartTime + serverLocalOffset).ToString(@"hh\:mm"),
                        endTime = (d.EndTime + serverLocalOffset).ToString(@"hh\:mm"),
                        isClosed = d.IsClosed
                    };
                })
                .ToList();

            // Unlike the default branch, this returns only the stored days, so the list can have
            // fewer than seven entries.
            return result;
        }

        /// <summary>
        /// Converts business hours day settings from server-local time (wire format) to UTC for storage.
        /// </summary>
        private static List<BusinessHoursSettings.DaySettings> ConvertBusinessHoursDaysToUtc(BusinessHoursDayDto[] days)
        {
            // Wire format is server-local "HH:mm".
            var serverLocalOffset = DateTimeOffset.Now.Offset;

            // This is the inverse of ConvertBusinessHoursDaysToLocal: it reads the current offset
            // from DateTimeOffset.Now and subtracts it. A null days array makes Select throw
            // ArgumentNullException, which leaves the error to the caller.
            return days.Select(d =>
            {
                // TimeSpan.Parse throws on text it cannot read, so one malformed time stops the
                // whole conversion. For example, "08:00" parses to eight hours.
                TimeSpan start = TimeSpan.Parse(d.StartTime);
                // The end time follows the same parsing rules; nothing here checks that it falls
                // after the start time.
                TimeSpan end = TimeSpan.Parse(d.EndTime);

                // Subtracting the offset undoes the addition done on the read path. Local 08:00 at
                // offset -05:00 gives 08:00 - (-05:00) = 13:00 stored, which the read path turns
                // back into 08:00 while the offset is unchanged. DayOfWeek is narrowed to byte for
                // storage.
                return new BusinessHoursSettings.DaySettings
                {
                    DayOfWeek = (byte)d.DayOfWeek,
                    StartTime = start - serverLocalOffset,
                    EndTime = end - serverLocalOffset,
                    IsClosed = d.IsClosed
                };
            }).ToList();
        }
    }
}
