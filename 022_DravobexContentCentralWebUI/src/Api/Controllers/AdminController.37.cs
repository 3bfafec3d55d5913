/*
 * Handles the admin endpoint that writes system-wide settings from a partial request. Each request
 * section that is present maps to one or more settings objects. Those objects get only the request
 * fields that are non-null and are then persisted with SaveSettings. Control runs in a fixed
 * order: caller and body checks, a diagnostics service probe, all outgoing-mail validation, then
 * section-by-section writes from mail through data tables. Failures in the diagnostics and mail
 * checks return before anything is written. Failures found later (semantic search, business hours,
 * parse exceptions) return after earlier sections have already been saved, and unexpected
 * exceptions are logged and reported as UPDATE_SETTINGS_ERROR.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Web;
using System.Web.Http;
using Dravobex.ContentCentral.BusinessObjects;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;
using Dravobex.ContentCentral.CCWebServices;
using Dravobex.NetExt;
using Newtonsoft.Json;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    public partial class AdminController : ReactApiController
    {
        /// <summary>
        /// POST /api/react/admin/system-settings/update — applies any non-null fields
        /// from the request body to the corresponding XmlKeyedSection records. Settings
        /// not included in the request are left untouched.
        ///
        /// Admin-only. Returns 403 (FORBIDDEN) for non-admin callers.
        /// </summary>
        [HttpPost]
        [Route("system-settings/update")]
        public IHttpActionResult UpdateSystemSettings([FromBody] SystemSettingsUpdateRequest request)
        {
            try
            {
                var currentUser = GetCurrentUser();
                // These checks run in this order. A missing user gets the unauthorized response
                // even when the body is absent, and a signed-in non-administrator gets 403 before
                // the body is looked at.
                if (currentUser == null)
                    return UnauthorizedError();
                if (!currentUser.IsAdministrator())
                    return ForbiddenError("Only administrators can modify system settings");
                // Every later step dereferences request, so this check must stay ahead of them. It
                // catches a call where no body was bound.
                if (request == null)
                    return Error("BAD_REQUEST", "Request body is required");
                // The probe happens before any write. A diagnostics change requested while the
                // service is not running therefore rejects the whole request, including unrelated
                // sections. Only a non-null Enabled triggers it; a Diagnostics object without
                // Enabled skips the probe.
                if (request.Diagnostics?.Enabled != null)
                {
                    try
                    {
                        // The using block disposes the ServiceController. Reading Status queries
                        // the service control manager, which throws when the named service is not
                        // installed or cannot be reached. The catch below maps that case to the
                        // same error.
                        using (var healthSvc = new System.ServiceProcess.ServiceController("AdmCCHealthSvc"))
                        {
                            // Any state other than Running counts as unavailable, including
                            // Stopped or StartPending.
                            if (healthSvc.Status != System.ServiceProcess.ServiceControllerStatus.Running)
                                return Error("DIAGNOSTICS_SETTING_UNAVAILABLE", "Diagnostic service could not be changed.");
                        }
                    }
                    catch (Exception)
                    {
                        // A failed lookup and a service that is not running return the same code
                        // and message, so the client cannot tell them apart.
                        return Error("DIAGNOSTICS_SETTING_UNAVAILABLE", "Diagnostic service could not be changed.");
                    }
                }

                // Stays null unless the request carries an OAuth2 token. It is handed to
                // SaveMailSettingsUpdate either way.
                string effectiveTokenGeneration = null;
                // Receives the mode parsed from the explicit request string, or the mode derived
                // from the legacy flags in the SMTP branch. Both assignments happen through out
                // arguments.
                SmtpConnectionSecurity connectionSecurity = default(SmtpConnectionSecurity);
                // All mail validation sits in this block and finishes before the first write. An
                // invalid mail field therefore leaves every settings section in this request
                // unwritten.
                if (request.Email != null)
                {
                    // Its values serve as fallbacks for every mail field the request omits.
                    // Validation thus judges the combination that will exist after the update, not
                    // only the submitted fields.
                    Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection.MailSettings currentMailSettings =
                        new Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection.MailSettings();
                    // Example: a request that sets only OAuth2Provider is checked against the
                    // stored server type. If that stored name does not parse, the request fails
                    // with INVALID_EMAIL_SERVER_TYPE even though the client never sent a server
                    // type.
                    string requestedEmailServerTypeName =
                        request.Email.EmailServerType ?? currentMailSettings.EmailServerType;

                    if (!TryParseNamedEnum(
                            requestedEmailServerTypeName,
                            out OutgoingEmailServerType requestedEmailServerType))
                        return Error(
                            "INVALID_EMAIL_SERVER_TYPE",
                            "Outgoing email server type must be SMTP or OAuth2.");

                    // The provider is checked only when the effective server type is OAuth2. An
                    // SMTP configuration accepts any provider string, or none.
                    if (requestedEmailServerType == OutgoingEmailServerType.OAuth2)
                    {
                        // Same fallback rule as the server type: an omitted provider is replaced
                        // by the stored one before parsing.
                        string requestedProvider =
                            request.Email.OAuth2Provider
                            ?? currentMailSettings.OAuth2Provider;
                        if (!TryParseNamedEnum(
                                requestedProvider,
                                out OAuth2ProviderType parsedProvider))
                            return Error(
                                "INVALID_OAUTH2_PROVIDER",
                                "OAuth2 provider must be Azure or Gmail.");
                    }

                    // An explicit connection security string is parsed for every server type, not
                    // only SMTP. A blank or whitespace value skips the parse and leaves the mode
                    // to be derived from the legacy flags in the SMTP branch.
                    if (!string.IsNullOrWhiteSpace(
                            request.Email.ConnectionSecurity) &&
                        !TryParseNamedEnum(
                            request.Email.ConnectionSecurity,
                            out connectionSecurity))
                        return Error(
                            "INVALID_CONNECTION_SECURITY",
                            "Connection security must be None, StartTls or SslTls.");

                    // Host, port and the SSL/TLS flags are validated only when the effective type
                    // is SMTP. For OAuth2 they are passed on to the save without these checks.
                    bool saveSmtp = requestedEmailServerType ==
                        OutgoingEmailServerType.SMTP;
                    if (saveSmtp)
                    {
                        // Each of these four values falls back to the stored setting. An SMTP
                        // change that sends only a port is validated against the stored host and
                        // flags.
                        bool requestedUseSsl =
                            request.Email.UseSsl ?? currentMailSettings.UseSSL;
                        bool requestedUseTls =
                            request.Email.UseTls ?? currentMailSettings.UseTLS;
                        string requestedHost =
                            request.Email.SmtpHost ?? currentMailSettings.SmtpHost;
                        int requestedPort =
                            request.Email.Port ?? currentMailSettings.Port;

                        // A blank effective host skips both the endpoint validation and the flag
                        // derivation, so a configuration without a host can still be saved.
                        if (!string.IsNullOrWhiteSpace(requestedHost))
                        {
                            // TryParseEndpoint supplies the error text returned to the client. The
                            // flag check below uses its validated port, not the raw requested one.
                            if (!SmtpConnectionSecurityMap.TryParseEndpoint(
                                    requestedHost,
                                    requestedPort,
                                    out string validatedHost,
                                    out int validatedPort,
                                    out string validationError))
                                return Error("INVALID_SMTP_ENDPOINT", validationError);

                            // Flag derivation runs only when no explicit mode was sent; otherwise
                            // the explicit parse above decides and the legacy flags are not
                            // consulted. According to the message, the failing case is both flags
                            // on with a port that does not settle which mode applies.
                            if (string.IsNullOrWhiteSpace(
                                    request.Email.ConnectionSecurity) &&
                                !SmtpConnectionSecurityMap.TryFromFlags(
                                    requestedUseSsl,
                                    requestedUseTls,
                                    validatedPort,
                                    out connectionSecurity))
                                return Error(
                                    "INVALID_CONNECTION_SECURITY",
                                    string.Format(
                                        "The legacy SMTP settings enable both SSL and "
                                        + "TLS, and port {0} does not identify which "
                                        + "mode to use. Select STARTTLS or SSL/TLS.",
                                        validatedPort));
                        }
                    }

                    // A non-null token counts as supplied, even an empty string. The generation
                    // value comes from the mail settings object created at the start of
                    // validation, before SaveMailSettingsUpdate runs.
                    if (request.Email.OAuth2AccessToken != null
                        || request.Email.OAuth2RefreshToken != null)
                        effectiveTokenGeneration =
                            currentMailSettings.OAuthTokenGeneration;
                }

                // Kept outside the validation block so the save happens only after every mail
                // check above has passed.
                if (request.Email != null)
                    SaveMailSettingsUpdate(request.Email, effectiveTokenGeneration);

                // Capture fans out to up to five settings objects. The capture UI object is saved
                // whenever Capture is present. Each of the others is created and saved only when
                // at least one of its own fields is non-null.
                if (request.Capture != null)
                {
                    CaptureUISettings captureUi = new CaptureUISettings();
                    if (request.Capture.ShowMethodPreCapture != null) captureUi.CaptureUIShowMethodPreCapture = request.Capture.ShowMethodPreCapture.Value;
                    if (request.Capture.ShowMethodPostCapture != null) captureUi.CaptureUIShowMethodPostCapture = request.Capture.ShowMethodPostCapture.Value;
                    if (request.Capture.ShowMethodVersatile != null) captureUi.CaptureUIShowMethodVersatile = request.Capture.ShowMethodVersatile.Value;
                    if (request.Capture.ShowMethodOcrOnly != null) captureUi.CaptureUIShowMethodOcrOnly = request.Capture.ShowMethodOcrOnly.Value;
                    if (request.Capture.ShowDirectScan != null) captureUi.CaptureUIShowDirectScan = request.Capture.ShowDirectScan.Value;
                    // The request's ShowDirectScanZonal is stored as CaptureUIShowZonal. Request
                    // and settings names differ here and in several later sections, so match them
                    // by these assignments, not by name.
                    if (request.Capture.ShowDirectScanZonal != null) captureUi.CaptureUIShowZonal = request.Capture.ShowDirectScanZonal.Value;
                    if (request.Capture.ShowQCard != null) captureUi.CaptureUIShowQCard = request.Capture.ShowQCard.Value;
                    if (request.Capture.ShowQCardPacket != null) captureUi.CaptureUIShowQCardPacket = request.Capture.ShowQCardPacket.Value;
                    if (request.Capture.ShowDocTypeQCard != null) captureUi.CaptureUIShowDocTypeQCard = request.Capture.ShowDocTypeQCard.Value;
                    if (request.Capture.ShowElectronic != null) captureUi.CaptureUIShowElectronic = request.Capture.ShowElectronic.Value;
                    if (request.Capture.ShowForm != null) captureUi.CaptureUIShowForm = request.Capture.ShowForm.Value;
                    if (request.Capture.UpdateFormPreviewOnFieldTab != null) captureUi.CaptureUIUpdateFormPreviewOnFieldTab = request.Capture.UpdateFormPreviewOnFieldTab.Value;
                    if (request.Capture.UpdateFormPreviewOnFieldEnter != null) captureUi.CaptureUIUpdateFormPreviewOnFieldEnter = request.Capture.UpdateFormPreviewOnFieldEnter.Value;
                    if (request.Capture.IncludeSubmitButtonOnDownloadAction != null) captureUi.CaptureUIIncludeSubmitButtonOnDownloadAction = request.Capture.IncludeSubmitButtonOnDownloadAction.Value;
                    if (request.Capture.DisplayInternalSubmitFeedback != null) captureUi.CaptureUIDisplayInternalSubmitFeedback = request.Capture.DisplayInternalSubmitFeedback.Value;
                    // Saved even when every capture UI field in the request is null.
                    captureUi.SaveSettings();

                    // Each guard lists exactly the fields assigned inside its block. If a field is
                    // added to a block but not to its guard, a request carrying only that field
                    // never saves it.
                    if (request.Capture.EnableBlankPageRemoval != null
                        || request.Capture.BlankPageRemovalSize != null
                        || request.Capture.EnableCaptureThrottling != null
                        || request.Capture.ThrottleMBSize != null
                        || request.Capture.GeneratePDFA != null
                        || request.Capture.OneBitPDFSplitThreshold != null
                        || request.Capture.CcittGroup4PdfSplitDpi != null)
                    {
                        ImageCaptureSettings image = new ImageCaptureSettings();
                        if (request.Capture.EnableBlankPageRemoval != null) image.EnableBlankPageRemoval = request.Capture.EnableBlankPageRemoval.Value;
                        if (request.Capture.BlankPageRemovalSize != null) image.BlankPageRemovalSize = request.Capture.BlankPageRemovalSize.Value;
                        if (request.Capture.EnableCaptureThrottling != null) image.EnableCaptureThrottling = request.Capture.EnableCaptureThrottling.Value;
                        // ThrottleMBSize is copied into ThrottleSize as is; this method does no
                        // unit conversion.
                        if (request.Capture.ThrottleMBSize != null) image.ThrottleSize = request.Capture.ThrottleMBSize.Value;
                        if (request.Capture.GeneratePDFA != null) image.GeneratePDFA = request.Capture.GeneratePDFA.Value;
                        if (request.Capture.OneBitPDFSplitThreshold != null) image.OneBitPDFSplitThreshold = request.Capture.OneBitPDFSplitThreshold.Value;
                        if (request.Capture.CcittGroup4PdfSplitDpi != null) image.CcittGroup4PdfSplitDpi = request.Capture.CcittGroup4PdfSplitDpi.Value;
                        image.SaveSettings();
                    }

                    if (request.Capture.MaxImageSplitThreads != null
                        || request.Capture.MaxOcrThreads != null
                        || request.Capture.MaxQCardThreads != null
                        || request.Capture.OcrAndRotateEnabled != null
                        || request.Capture.StoreOcrInDb != null
                        || request.Capture.OcrSplitProcessing != null
                        || request.Capture.AdvancedImagePreparation != null
                        || request.Capture.BarcodeEngine != null)
                    {
                        // Thread counts and the other OCR values are copied without any lower or
                        // upper bound checked here.
                        OcrSettings ocr = new OcrSettings();
                        if (request.Capture.MaxImageSplitThreads != null) ocr.MaxImageSplitThreads = request.Capture.MaxImageSplitThreads.Value;
                        if (request.Capture.MaxOcrThreads != null) ocr.MaxOcrThreads = request.Capture.MaxOcrThreads.Value;
                        if (request.Capture.MaxQCardThreads != null) ocr.MaxQCardThreads = request.Capture.MaxQCardThreads.Value;
                        if (request.Capture.OcrAndRotateEnabled != null) ocr.OcrAndRotateEnabled = request.Capture.OcrAndRotateEnabled.Value;
                        if (request.Capture.StoreOcrInDb != null) ocr.StoreOcrInDatabase = request.Capture.StoreOcrInDb.Value;
                        if (request.Capture.OcrSplitProcessing != null) ocr.SplitProcessing = request.Capture.OcrSplitProcessing.Value;
                        if (request.Capture.AdvancedImagePreparation != null) ocr.AdvancedImagePreparationEnabled = request.Capture.AdvancedImagePreparation.Value;
                        // Parsing is case-insensitive and is followed by IsDefined. A name in any
                        // letter case is accepted, while a numeric string that parses to a value
                        // outside the enum is rejected. A rejected value is dropped silently: the
                        // other OCR fields still save and no error reaches the client.
                        if (request.Capture.BarcodeEngine != null
                            && Enum.TryParse(
                                request.Capture.BarcodeEngine,
                                true,
                                out Dravobex.ContentCentral.BusinessObjects.Imaging.Barcoding.BarcodeEngineKind barcodeEngine)
                            && Enum.IsDefined(
                                typeof(Dravobex.ContentCentral.BusinessObjects.Imaging.Barcoding.BarcodeEngineKind),
                                barcodeEngine))
                            ocr.BarcodeEngine = barcodeEngine;

                        ocr.SaveSettings();
                    }

                    if (request.Capture.PdfCaptureOriginal != null
                        || request.Capture.PdfCaptureMakeSearchable != null
                        || request.Capture.PdfCaptureMakeSearchableOriginalForm != null
                        || request.Capture.PdfAllowAppendingAtBeginningOfDoc != null
                        || request.Capture.UseExistingTextInPdfsBypassingOcr != null)
                    {
                        PdfCaptureSettings pdf = new PdfCaptureSettings();
                        if (request.Capture.PdfCaptureOriginal != null) pdf.PdfCaptureOriginal = request.Capture.PdfCaptureOriginal.Value;
                        if (request.Capture.PdfCaptureMakeSearchable != null) pdf.PdfCaptureMakeSearchable = request.Capture.PdfCaptureMakeSearchable.Value;
                        if (request.Capture.PdfCaptureMakeSearchableOriginalForm != null) pdf.PdfCaptureMakeSearchableOriginalForm = request.Capture.PdfCaptureMakeSearchableOriginalForm.Value;
                        if (request.Capture.PdfAllowAppendingAtBeginningOfDoc != null) pdf.PdfAllowAppendingAtBeginningOfDoc = request.Capture.PdfAllowAppendingAtBeginningOfDoc.Value;
                        if (request.Capture.UseExistingTextInPdfsBypassingOcr != null) pdf.PdfUseExistingTextInPdf = request.Capture.UseExistingTextInPdfsBypassingOcr.Value;
                        pdf.SaveSettings();
                    }

                    // CaptureSettings holds just this one value here, so the block is saved only
                    // when that field is present.
                    if (request.Capture != null
                        && request.Capture.ExcludeVersionNumberFromFileNameOfFirstDocVersion != null)
                    {
                        CaptureSettings capture = new CaptureSettings();
                        capture.ExcludeVersionNumberFromFileNameOfFirstDocVersion =
                            request.Capture.ExcludeVersionNumberFromFileNameOfFirstDocVersion.Value;
                        capture.SaveSettings();
                    }
                }

                // The same pattern repeats in the sections below: construct, copy the non-null
                // fields, then call SaveSettings. This method does no range checks on the copied
                // values.
                if (request.AdminPermissions != null)
                {
                    AdminPermissionSettings ap = new AdminPermissionSettings();
                    if (request.AdminPermissions.LimitGroupAdminGroupAccessByGroupMembership != null) ap.LimitGroupAdminGroupAccessByGroupMembership = request.AdminPermissions.LimitGroupAdminGroupAccessByGroupMembership.Value;
                    if (request.AdminPermissions.LimitCatalogAdminCatalogAccessByCatalogMembership != null) ap.LimitCatalogAdminCatalogAccessByCatalogMembership = request.AdminPermissions.LimitCatalogAdminCatalogAccessByCatalogMembership.Value;
                    if (request.AdminPermissions.LimitCatalogAdminMemberAccessByGroupMembership != null) ap.LimitCatalogAdminMemberAccessByGroupMembership = request.AdminPermissions.LimitCatalogAdminMemberAccessByGroupMembership.Value;
                    ap.SaveSettings();
                }

                if (request.Security != null)
                {
                    // Besides login and logout behaviour, this object carries password policy,
                    // MFA, SSO and PDF download metadata flags, all written by the single
                    // SaveSettings call.
                    LoginLogoutSettings login = new LoginLogoutSettings();
                    // The settings property keeps its own spelling,
                    // AllowRemeberUserNameAndPassword, which differs from the request field name.
                    if (request.Security.AllowRememberUserNameAndPassword != null) login.AllowRemeberUserNameAndPassword = request.Security.AllowRememberUserNameAndPassword.Value;
                    if (request.Security.RememberUserName != null) login.RememberUserName = request.Security.RememberUserName.Value;
                    if (request.Security.LogoutTimerDelayInMinutes != null) login.LogoutTimerDelayInMinutes = request.Security.LogoutTimerDelayInMinutes.Value;
                    if (request.Security.LogoutSameUserOnLicenseException != null) login.LogoutSameUserOnLicenseException = request.Security.LogoutSameUserOnLicenseException.Value;
                    if (request.Security.AllowForgottenPasswordHandler != null) login.AllowForgottenPasswordHandler = request.Security.AllowForgottenPasswordHandler.Value;
                    if (request.Security.UseQuestionAnswerChallenge != null) login.UseQuestionAnswerChallenge = request.Security.UseQuestionAnswerChallenge.Value;
                    if (request.Security.LockUserAccountsAfterFailedAttempts != null) login.LockUserAccountsAfterFailedAttempts = request.Security.LockUserAccountsAfterFailedAttempts.Value;
                    if (request.Security.LockUserAccountsAfterFailedAttemptsCount != null) login.LockUserAccountsAfterFailedAttemptsCount = request.Security.LockUserAccountsAfterFailedAttemptsCount.Value;
                    // String fields are guarded by a null check, not a blank check. An empty
                    // string is assigned and written, while an omitted field skips the assignment.
                    // The same holds for the other string fields in this method.
                    if (request.Security.LoginPageStaticLinkUrl != null) login.LoginPageStaticLink1Url = request.Security.LoginPageStaticLinkUrl;
                    if (request.Security.LoginPageStaticLinkInnerHtml != null) login.LoginPageStaticLink1InnerHtml = request.Security.LoginPageStaticLinkInnerHtml;
                    // The domain list is assigned as the raw string; nothing here splits or
                    // validates it.
                    if (request.Security.SafeReferrerDomains != null) login.SafeReferrerDomains = request.Security.SafeReferrerDomains;
                    if (request.Security.PasswordPolicyEnabled != null) login.PasswordPolicyEnabled = request.Security.PasswordPolicyEnabled.Value;
                    if (request.Security.PasswordPolicyMinimumLength != null) login.PasswordPolicyMinimumLength = request.Security.PasswordPolicyMinimumLength.Value;
                    if (request.Security.PasswordPolicyEnforceComplexity != null) login.PasswordPolicyEnforceComplexity = request.Security.PasswordPolicyEnforceComplexity.Value;
                    if (request.Security.PasswordPolicyComplexityNumberCount != null) login.PasswordPolicyComplexityNumberCount = request.Security.PasswordPolicyComplexityNumberCount.Value;
                    if (request.Security.PasswordPolicyComplexityUpperCaseCount != null) login.PasswordPolicyComplexityUpperCaseCount = request.Security.PasswordPolicyComplexityUpperCaseCount.Value;
                    if (request.Security.PasswordPolicyComplexityLowerCaseCount != null) login.PasswordPolicyComplexityLowerCaseCount = request.Security.PasswordPolicyComplexityLowerCaseCount.Value;
                    if (request.Security.PasswordPolicyComplexitySpecialCharCount != null) login.PasswordPolicyComplexitySpecialCharCount = request.Security.PasswordPolicyComplexitySpecialCharCount.Value;
                    if (request.Security.PasswordPolicyExpirationDays != null) login.PasswordPolicyExpirationDays = request.Security.PasswordPolicyExpirationDays.Value;
                    if (request.Security.MfaRequired != null) login.MfaRequired = request.Security.MfaRequired.Value;
                    if (request.Security.SsoPrimary != null) login.SsoPrimary = request.Security.SsoPrimary.Value;
                    if (request.Security.RemoveCustomMetadataFromPdfDownloads != null) login.RemoveCustomMetadataFromPdfDownloads = request.Security.RemoveCustomMetadataFromPdfDownloads.Value;
                    if (request.Security.RemoveStandardPropertiesFromPdfDownloads != null) login.RemoveStandardPropertiesFromPdfDownloads = request.Security.RemoveStandardPropertiesFromPdfDownloads.Value;
                    login.SaveSettings();
                }

                if (request.Search != null)
                {
                    SearchSettings search = new SearchSettings();
                    if (request.Search.AllowStemming != null) search.AllowStemming = request.Search.AllowStemming.Value;
                    if (request.Search.AppendWildcardToChoiceLists != null) search.AppendWildcardToChoiceLists = request.Search.AppendWildcardToChoiceLists.Value;
                    if (request.Search.CatalogDropDownSize != null) search.CatalogDropDownSize = request.Search.CatalogDropDownSize.Value;
                    if (request.Search.SynonymCharacter != null) search.SynonymCharacter = request.Search.SynonymCharacter;
                    if (request.Search.AlwaysUseDtSearch != null) search.AlwaysUseDtSearch = request.Search.AlwaysUseDtSearch.Value;
                    if (request.Search.UseExactMatchWithFieldOnlySearch != null) search.UseExactMatchWithFieldOnlySearch = request.Search.UseExactMatchWithFieldOnlySearch.Value;
                    if (request.Search.UseWholeWordMatchWithFieldOnlySearch != null) search.UseWholeWordMatchWithFieldOnlySearch = request.Search.UseWholeWordMatchWithFieldOnlySearch.Value;
                    if (request.Search.IgnoreBooleanKeywordsWithFieldOnlySearch != null) search.IgnoreBooleanKeywordsWithFieldOnlySearch = request.Search.IgnoreBooleanKeywordsWithFieldOnlySearch.Value;
                    if (request.Search.TargetSpecificNumberOfFullTextSearchResults != null) search.TargetSpecificNumberOfFullTextSearchResults = request.Search.TargetSpecificNumberOfFullTextSearchResults.Value;
                    if (request.Search.FullTextSearchResultsToTarget != null) search.FullTextSearchResultsToTarget = request.Search.FullTextSearchResultsToTarget.Value;
                    // Only enabling is gated on the semantic search client configuration.
                    // Disabling skips the check, so search can be turned off even when that
                    // configuration reports it as not enabled.
                    if (request.Search.SemanticSearchEnabled != null)
                    {
                        if (request.Search.SemanticSearchEnabled.Value)
                        {
                            Dravobex.ContentCentral.SemanticSearch.Client
                                .SemanticClientConfiguration semanticConfig =
                                Dravobex.ContentCentral.SemanticSearch.Client
                                .SemanticClientConfiguration.Load(null);
                            // This return comes after earlier sections of the request have been
                            // saved. Those changes stay in effect when the client receives
                            // SMART_SEARCH_NOT_INSTALLED, and nothing from the Search section is
                            // saved.
                            if (!semanticConfig.Enabled)
                            {
                                return Error(
                                    "SMART_SEARCH_NOT_INSTALLED",
                                    "Search must be installed before it can be enabled. "
                                    + "Run installer Repair because Search is included "
                                    + "with Content Central.");
                            }

                            // The tier is copied from the client configuration, not from the
                            // request. HigherAccuracy maps to that string and any other tier maps
                            // to Fast. It is written only when enabling.
                            search.SemanticSearchTier = semanticConfig.Tier
                                == Dravobex.ContentCentral.SemanticSearch.Contracts
                                    .SemanticTier.HigherAccuracy
                                ? "HigherAccuracy"
                                : "Fast";
                        }

                        // Assigned after the tier, so the enabled flag and the tier go out
                        // together in the one SaveSettings call below.
                        search.SemanticSearchEnabled = request.Search.SemanticSearchEnabled.Value;
                    }
                    // The candidate count is copied without bounds checking.
                    if (request.Search.SemanticSearchCandidateCount != null) search.SemanticSearchCandidateCount = request.Search.SemanticSearchCandidateCount.Value;
                    search.SaveSettings();
                }

                if (request.Grid != null)
                {
                    GridSettings grid = new GridSettings();
                    if (request.Grid.MaxFilesToRetrieve != null) grid.MaxFilesToRetrieve = request.Grid.MaxFilesToRetrieve.Value;
                    if (request.Grid.GridPageSize != null) grid.GridPageSize = request.Grid.GridPageSize.Value;
                    if (request.Grid.SizeColumnsToFitOnAll != null) grid.SizeColumnsToFitOnAll = request.Grid.SizeColumnsToFitOnAll.Value;
                    if (request.Grid.EnableTextWrapping != null) grid.EnableTextWrapping = request.Grid.EnableTextWrapping.Value;
                    if (request.Grid.EnableThumbnails != null) grid.EnableThumbnails = request.Grid.EnableThumbnails.Value;
                    if (request.Grid.ThumbnailWidth != null) grid.ThumbnailWidth = request.Grid.ThumbnailWidth.Value;
                    if (request.Grid.MinimumColumnWidth != null) grid.MinimumColumnWidth = request.Grid.MinimumColumnWidth.Value;
                    // Another name change: MaxNumericPagerPages is stored as
                    // MaxPagesForNumericPager.
                    if (request.Grid.MaxNumericPagerPages != null) grid.MaxPagesForNumericPager = request.Grid.MaxNumericPagerPages.Value;
                    if (request.Grid.UseComboBoxForPaging != null) grid.UseComboBoxForPaging = request.Grid.UseComboBoxForPaging.Value;
                    if (request.Grid.UseGridTableViewInsteadOfCardView != null) grid.UseTableViewInsteadOfCardView = request.Grid.UseGridTableViewInsteadOfCardView.Value;
                    if (request.Grid.TableViewColumnWidth != null) grid.TableViewColumnWidth = request.Grid.TableViewColumnWidth.Value;
                    grid.SaveSettings();
                }

                if (request.Folder != null)
                {
                    FolderSettings folder = new FolderSettings();
                    if (request.Folder.DeleteEmptyFolder != null) folder.DeleteEmpty = request.Folder.DeleteEmptyFolder.Value;
                    if (request.Folder.TestFilesCreatedBy != null) folder.TestFilesCreatedBy = request.Folder.TestFilesCreatedBy.Value;
                    if (request.Folder.EnablePagingInCatalogBrowser != null) folder.EnablePagingInCatalogBrowser = request.Folder.EnablePagingInCatalogBrowser.Value;
                    // CatalogBrowserPageSize is stored as PageSizeInCatalogBrowser.
                    if (request.Folder.CatalogBrowserPageSize != null) folder.PageSizeInCatalogBrowser = request.Folder.CatalogBrowserPageSize.Value;
                    if (request.Folder.CheckCreatedByWhenLoadingCatalogList != null) folder.CheckCreatedByWhenLoadingCatalogList = request.Folder.CheckCreatedByWhenLoadingCatalogList.Value;
                    if (request.Folder.OpenDocumentPropertiesInCodingQueue != null) folder.OpenDocumentPropertiesInCodingQueue = request.Folder.OpenDocumentPropertiesInCodingQueue.Value;
                    if (request.Folder.CatalogBrowserNameOverride != null) folder.CatalogBrowserNameOverride = request.Folder.CatalogBrowserNameOverride;
                    if (request.Folder.EnableDocumentSecondary != null) folder.EnableDocumentSecondary = request.Folder.EnableDocumentSecondary.Value;
                    folder.SaveSettings();
                }

                if (request.Approval != null)
                {
                    ApprovalProcessSettings ap = new ApprovalProcessSettings();
                    if (request.Approval.AllowCheckOut != null) ap.AllowCheckOut = request.Approval.AllowCheckOut.Value;
                    if (request.Approval.HideWhenCheckedOut != null) ap.HideWhenCheckedOut = request.Approval.HideWhenCheckedOut.Value;
                    if (request.Approval.HideFromSystem != null) ap.HideFromSystem = request.Approval.HideFromSystem.Value;
                    if (request.Approval.RequirePINForApproval != null) ap.RequirePINForApproval = request.Approval.RequirePINForApproval.Value;
                    if (request.Approval.PinLength != null) ap.PINLength = request.Approval.PinLength.Value;
                    if (request.Approval.AllowFieldEditLimiter != null) ap.AllowFieldEditLimiter = request.Approval.AllowFieldEditLimiter.Value;
                    if (request.Approval.AllowDelete != null) ap.AllowDelete = request.Approval.AllowDelete.Value;
                    // The integer is cast straight to LabelMode. A C# enum cast does not check the
                    // value, so any integer reaches the settings object. The reject label below
                    // works the same way.
                    if (request.Approval.ApproveLabelMode != null) ap.ApproveLabelMode = (ApprovalProcessSettings.LabelMode)request.Approval.ApproveLabelMode.Value;
                    if (request.Approval.ApproveLabelCustomText != null) ap.ApproveLabelCustomText = request.Approval.ApproveLabelCustomText;
                    if (request.Approval.RejectLabelMode != null) ap.RejectLabelMode = (ApprovalProcessSettings.LabelMode)request.Approval.RejectLabelMode.Value;
                    if (request.Approval.RejectLabelCustomText != null) ap.RejectLabelCustomText = request.Approval.RejectLabelCustomText;
                    ap.SaveSettings();
                }

                if (request.Viewer != null)
                {
                    ViewerSettings viewer = new ViewerSettings();
                    if (request.Viewer.EnablePDFStreaming != null) viewer.EnablePDFStreaming = request.Viewer.EnablePDFStreaming.Value;
                    if (request.Viewer.EnablePDFStreamingByPageCount != null) viewer.EnablePDFStreamingByPageCount = request.Viewer.EnablePDFStreamingByPageCount.Value;
                    if (request.Viewer.PdfStreamingPageCountThreshold != null) viewer.PDFStreamingPageCount = request.Viewer.PdfStreamingPageCountThreshold.Value;
                    if (request.Viewer.EnablePDFStreamingBookmarks != null) viewer.AddBookmarks = request.Viewer.EnablePDFStreamingBookmarks.Value;
                    if (request.Viewer.ForceDownloadOfHtmlDocuments != null) viewer.ForceDownloadOfHtmlDocuments = request.Viewer.ForceDownloadOfHtmlDocuments.Value;
                    viewer.SaveSettings();
                }

                if (request.WorkQueue != null)
                {
                    WorkQueueSettings wq = new WorkQueueSettings();
                    if (request.WorkQueue.HideFromSystem != null) wq.HideFromSystem = request.WorkQueue.HideFromSystem.Value;
                    if (request.WorkQueue.LimitExpiration != null) wq.LimitExpiration = request.WorkQueue.LimitExpiration.Value;
                    if (request.WorkQueue.MaxExpirationMultiplier != null) wq.MaxExpirationMultiplier = request.WorkQueue.MaxExpirationMultiplier.Value;
                    // Same unchecked integer cast, here to WorkQueueIntervalType.
                    if (request.WorkQueue.MaxExpirationInterval != null) wq.MaxExpirationInterval = (WorkQueueIntervalType)request.WorkQueue.MaxExpirationInterval.Value;
                    wq.SaveSettings();
                }

                if (request.Notification != null)
                {
                    NotificationSettings notif = new NotificationSettings();
                    // OverrideServerURL and ServerURL are independent. Sending a URL does not turn
                    // the override on, and turning the override off does not clear the URL.
                    if (request.Notification.OverrideServerUrl != null) notif.OverrideServerURL = request.Notification.OverrideServerUrl.Value;
                    if (request.Notification.ServerUrlOverride != null) notif.ServerURL = request.Notification.ServerUrlOverride;
                    notif.SaveSettings();
                }

                // Reached only after the service probe at the top succeeded for this same Enabled
                // value.
                if (request.Diagnostics != null && request.Diagnostics.Enabled != null)
                {
                    DiagnosticsSettings dx = new DiagnosticsSettings();
                    dx.Enabled = request.Diagnostics.Enabled.Value;
                    dx.SaveSettings();
                }

                if (request.EventLog != null)
                {
                    // EventLog here resolves to the type from the imported business objects
                    // namespaces; System.Diagnostics is not imported in this file.
                    EventLog el = new EventLog();
                    // PurgeDays is stored as text, so an integer of 30 becomes "30".
                    if (request.EventLog.PurgeDays != null) el.PurgeDays = request.EventLog.PurgeDays.Value.ToString();
                    el.SaveSettings();
                }

                if (request.DocumentProperties != null)
                {
                    DocPropsSettings dp = new DocPropsSettings();
                    if (request.DocumentProperties.AllowCatalogChangeAfterCapture != null) dp.AllowCatalogChangeAfterCapture = request.DocumentProperties.AllowCatalogChangeAfterCapture.Value;
                    if (request.DocumentProperties.AllowDocTypeChangeAfterCapture != null) dp.AllowDocTypeChangeAfterCapture = request.DocumentProperties.AllowDocTypeChangeAfterCapture.Value;
                    if (request.DocumentProperties.AllowAutoCaptureDateEdit != null) dp.AllowAutoCaptureDateEdit = request.DocumentProperties.AllowAutoCaptureDateEdit.Value;
                    if (request.DocumentProperties.DisplayTimeComponentOfDateInDocumentLists != null) dp.DisplayTimeComponentOfDateInDocumentLists = request.DocumentProperties.DisplayTimeComponentOfDateInDocumentLists.Value;
                    if (request.DocumentProperties.AllowDocPropsUpdateDuringCheckOut != null) dp.AllowUpdateDuringCheckOut = request.DocumentProperties.AllowDocPropsUpdateDuringCheckOut.Value;
                    if (request.DocumentProperties.AllowEmptyValues != null) dp.AllowEmptyValues = request.DocumentProperties.AllowEmptyValues.Value;
                    if (request.DocumentProperties.AllowMetadataEditPermissionWithoutViewPermission != null) dp.AllowMetadataEditPermissionWithoutViewPermission = request.DocumentProperties.AllowMetadataEditPermissionWithoutViewPermission.Value;
                    if (request.DocumentProperties.AlwaysAllowCaptureFormChanges != null) dp.AlwaysAllowCaptureFormFieldChanges = request.DocumentProperties.AlwaysAllowCaptureFormChanges.Value;
                    if (request.DocumentProperties.AllowAdminOnlySystemFieldsForUsers != null) dp.AllowAdminOnlySystemFieldsForUsers = request.DocumentProperties.AllowAdminOnlySystemFieldsForUsers.Value;
                    if (request.DocumentProperties.AllowFieldMappingToOutlook != null) dp.AllowFieldMappingToOutlook = request.DocumentProperties.AllowFieldMappingToOutlook.Value;
                    if (request.DocumentProperties.HoldCommittedFieldValuesInCodingQueue != null) dp.HoldCommittedValuesInCodingQueue = request.DocumentProperties.HoldCommittedFieldValuesInCodingQueue.Value;
                    if (request.DocumentProperties.EnableMultipleSelectionDropDownLists != null) dp.AllowMultipleSelectionDropDownLists = request.DocumentProperties.EnableMultipleSelectionDropDownLists.Value;
                    if (request.DocumentProperties.EnableOnDemandDropDownLists != null) dp.AllowOnDemandDropDownLists = request.DocumentProperties.EnableOnDemandDropDownLists.Value;
                    if (request.DocumentProperties.UseContainsStyleFilteringInOnDemandComboBox != null) dp.UseContainsFilterStyleInOnDemandComboBox = request.DocumentProperties.UseContainsStyleFilteringInOnDemandComboBox.Value;
                    if (request.DocumentProperties.DropDownChoiceItemsPerPage != null) dp.DropDownChoiceItemsPerPage = request.DocumentProperties.DropDownChoiceItemsPerPage.Value;
                    if (request.DocumentProperties.EnableFieldForLimitingPermissions != null) dp.EnableFieldForLimitingPermissions = request.DocumentProperties.EnableFieldForLimitingPermissions.Value;
                    // Reads the property after the optional assignment above. It holds the
                    // requested value when one was sent, and the object's current value otherwise.
                    if (dp.EnableFieldForLimitingPermissions)
                    {
                        // An empty or unparsable id skips the assignment without an error, and the
                        // rest of the section still saves.
                        if (request.DocumentProperties.GlobalDocTypeFieldIdForLimitingPermissions != null
                            && !string.IsNullOrEmpty(request.DocumentProperties.GlobalDocTypeFieldIdForLimitingPermissions)
                            && Guid.TryParse(request.DocumentProperties.GlobalDocTypeFieldIdForLimitingPermissions, out Guid fieldId))
                        {
                            dp.GlobalDocTypeFieldIdForLimitingPermissions = fieldId;
                        }
                        if (request.DocumentProperties.HideFolderWhenNoVisibleFilesWithin != null) dp.HideFolderWhenNoVisibleFilesWithin = request.DocumentProperties.HideFolderWhenNoVisibleFilesWithin.Value;
                    }
                    else
                    {
                        // When field-based limiting is off, both dependent values are reset every
                        // time this section is saved, even if the request sent values for them.
                        dp.GlobalDocTypeFieldIdForLimitingPermissions = null;
                        dp.HideFolderWhenNoVisibleFilesWithin = false;
                    }
                    dp.SaveSettings();
                }

                if (request.DocTypeAdmin != null)
                {
                    DocTypeAdminSettings dt = new DocTypeAdminSettings();
                    if (request.DocTypeAdmin.AllowDocTypeAdminManageDocTypeMembership != null) dt.AllowManageDocTypeMembership = request.DocTypeAdmin.AllowDocTypeAdminManageDocTypeMembership.Value;
                    dt.SaveSettings();
                }

                if (request.CheckOut != null)
                {
                    CheckOutSettings co = new CheckOutSettings();
                    if (request.CheckOut.Limit != null) co.CheckOutLimit = request.CheckOut.Limit.Value;
                    co.SaveSettings();
                }

                if (request.ContentViewer != null)
                {
                    ContentViewerSettings cv = new ContentViewerSettings();
                    if (request.ContentViewer.UseContentViewer != null) cv.UseContentViewer = request.ContentViewer.UseContentViewer.Value;
                    if (request.ContentViewer.ServiceLocation != null) cv.ServiceLocation = request.ContentViewer.ServiceLocation;
                    // Splits on commas only and drops empty entries, without trimming. "pdf,,docx"
                    // gives pdf and docx, while "pdf, docx" keeps the leading space in " docx". An
                    // empty string produces an empty list.
                    if (request.ContentViewer.SupportedExtensions != null) cv.SupportedFileExtensions = new List<string>(
                        request.ContentViewer.SupportedExtensions.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries));
                    // GuestViewerAccessOnly is stored as GuestsViewerOnlyAccess.
                    if (request.ContentViewer.GuestViewerAccessOnly != null) cv.GuestsViewerOnlyAccess = request.ContentViewer.GuestViewerAccessOnly.Value;
                    cv.SaveSettings();
                }

                if (request.Conversion != null)
                {
                    ConversionSettings cs = new ConversionSettings();
                    if (request.Conversion.EnableConversionFileBuilding != null) cs.EnableConversionFileBuilding = request.Conversion.EnableConversionFileBuilding.Value;
                    if (request.Conversion.DisableQCardDetectionGlobally != null) cs.DisableQCardDetectionGlobally = request.Conversion.DisableQCardDetectionGlobally.Value;
                    cs.SaveSettings();
                }

                if (request.DragAndDrop != null)
                {
                    DragDropSettings dd = new DragDropSettings();
                    if (request.DragAndDrop.EnableDragDrop != null) dd.EnableDragDrop = request.DragAndDrop.EnableDragDrop.Value;
                    dd.SaveSettings();
                }

                if (request.EmailSettings != null)
                {
                    EmailSettings em = new EmailSettings();
                    if (request.EmailSettings.ForceZipOfAllEmailAttachments != null) em.ForceZipOfAllEmailAttachments = request.EmailSettings.ForceZipOfAllEmailAttachments.Value;
                    if (request.EmailSettings.ForceEncryptedPasswordProtectionOfZippedAttachments != null) em.ForceEncryptedPasswordOfZippedAttachments = request.EmailSettings.ForceEncryptedPasswordProtectionOfZippedAttachments.Value;
                    em.SaveSettings();
                }

                if (request.FaxServer != null)
                {
                    FaxSettings fs = new FaxSettings();
                    // Parsed case-sensitively because no ignoreCase argument is passed, unlike the
                    // encryption type below. A server type that does not parse is skipped without
                    // an error.
                    if (request.FaxServer.ServerType != null
                        && Enum.TryParse(request.FaxServer.ServerType, out FaxServerType faxServerType))
                        fs.ServerType = faxServerType;
                    // ServerEmailAddress is stored as ServerAddress, and ConfirmationHostname
                    // further down as ConfirmationPop3Host.
                    if (request.FaxServer.ServerEmailAddress != null) fs.ServerAddress = request.FaxServer.ServerEmailAddress;
                    if (request.FaxServer.FaxNumberSuffix != null) fs.FaxNumberSuffix = request.FaxServer.FaxNumberSuffix;
                    if (request.FaxServer.EnableFaxNumberInSubject != null) fs.EnableFaxNumberInSubject = request.FaxServer.EnableFaxNumberInSubject.Value;
                    if (request.FaxServer.UseSendAccount != null) fs.UseSendAccount = request.FaxServer.UseSendAccount.Value;
                    if (request.FaxServer.SendEmailAddress != null) fs.SendEmailAddress = request.FaxServer.SendEmailAddress;
                    if (request.FaxServer.EnableConfirmations != null) fs.EnableConfirmation = request.FaxServer.EnableConfirmations.Value;
                    if (request.FaxServer.ConfirmationHostname != null) fs.ConfirmationPop3Host = request.FaxServer.ConfirmationHostname;
                    if (request.FaxServer.ConfirmationUsername != null) fs.ConfirmationUsername = request.FaxServer.ConfirmationUsername;
                    // A null or empty password is not written. Only a non-empty value is assigned,
                    // through the clear-text property.
                    if (!string.IsNullOrEmpty(request.FaxServer.ConfirmationPassword))
                        fs.ConfirmationPasswordClearText = request.FaxServer.ConfirmationPassword;
                    // Only an explicit true clears; null and false skip this step. It runs after
                    // the clear-text assignment, so when a password and a clear request arrive
                    // together, the clear is the last write.
                    if (request.FaxServer.ConfirmationClearPassword == true)
                        fs.ConfirmationPasswordEncrypted = "";
                    if (request.FaxServer.ConfirmationPort != null) fs.ConfirmationPort = request.FaxServer.ConfirmationPort.Value;
                    // Case-insensitive parse; a name that does not parse is ignored.
                    if (request.FaxServer.ConfirmationEncryption != null
                        && Enum.TryParse(request.FaxServer.ConfirmationEncryption, true, out EmailEncryptionType confEncryption))
                        fs.ConfirmationEncryption = confEncryption;
                    if (request.FaxServer.ConfirmationUseSPA != null) fs.ConfirmationUseSPA = request.FaxServer.ConfirmationUseSPA.Value;
                    if (request.FaxServer.ConfirmationSendToEmail != null) fs.SendConfirmationToEmail = request.FaxServer.ConfirmationSendToEmail.Value;
                    fs.SaveSettings();
                }

                if (request.FieldLookup != null)
                {
                    FieldLookupSettings fls = new FieldLookupSettings();
                    if (request.FieldLookup.BypassFieldLookupInsideUiOnEmptyLookupItem != null) fls.BypassLookupOnEmptyLookupItemsInsideUI = request.FieldLookup.BypassFieldLookupInsideUiOnEmptyLookupItem.Value;
                    if (request.FieldLookup.BypassFieldLookupOutsideUiOnEmptyLookupItem != null) fls.BypassLookupOnEmptyLookupItemsOutsideUI = request.FieldLookup.BypassFieldLookupOutsideUiOnEmptyLookupItem.Value;
                    if (request.FieldLookup.AllowEmptyValuesFromLookup != null) fls.AllowEmptyValues = request.FieldLookup.AllowEmptyValuesFromLookup.Value;
                    if (request.FieldLookup.AllowValueUpdateAfterCleared != null) fls.AllowValueUpdateAfterCleared = request.FieldLookup.AllowValueUpdateAfterCleared.Value;
                    fls.SaveSettings();
                }

                if (request.Print != null)
                {
                    PrintSettings ps = new PrintSettings();
                    if (request.Print.MaxPrintDocuments != null) ps.MaxPrintDocuments = request.Print.MaxPrintDocuments.Value;
                    ps.SaveSettings();
                }

                if (request.Signature != null)
                {
                    SignatureSettings ss = new SignatureSettings();
                    if (request.Signature.RequireAdminPrivilegeToDefineUpdateSignatureLocations != null) ss.RequireAdminPrivilegeToDefineUpdateSignatureLocations = request.Signature.RequireAdminPrivilegeToDefineUpdateSignatureLocations.Value;
                    if (request.Signature.FlattenToPdfAfterEachSignatorySigns != null) ss.FlattenToPdfAfterEachSignatorySigns = request.Signature.FlattenToPdfAfterEachSignatorySigns.Value;
                    if (request.Signature.SignatureRequestEmailMessageSubject != null) ss.OutgoingSignatureRequestEmailSubject = request.Signature.SignatureRequestEmailMessageSubject;
                    if (request.Signature.SignatureRequestEmailMessageBody != null) ss.OutgoingSignatureRequestEmailBody = request.Signature.SignatureRequestEmailMessageBody;
                    ss.SaveSettings();
                }

                if (request.UserSettings != null)
                {
                    UserSettings us = new UserSettings();
                    if (request.UserSettings.AllowUserSubstitution != null) us.AllowUserSubstitution = request.UserSettings.AllowUserSubstitution.Value;
                    if (request.UserSettings.AllowUsersToDefineSubstitutes != null) us.AllowUsersToDefineSubstitutes = request.UserSettings.AllowUsersToDefineSubstitutes.Value;
                    if (request.UserSettings.DisableFirstRunGuidedTour != null) us.DisableFirstRunGuidedTour = request.UserSettings.DisableFirstRunGuidedTour.Value;
                    us.SaveSettings();
                }

                if (request.Workflow != null)
                {
                    WorkflowSettings wf = new WorkflowSettings();
                    if (request.Workflow.AllowCaptureFormSubmissionsFromEmailRecipients != null) wf.AllowCaptureFormSubmissionsFromEmailRecipients = request.Workflow.AllowCaptureFormSubmissionsFromEmailRecipients.Value;
                    // WorkflowEmailFaxRetryAttempts is stored as EmailFaxRetryAttempts, with no
                    // range check.
                    if (request.Workflow.WorkflowEmailFaxRetryAttempts != null) wf.EmailFaxRetryAttempts = request.Workflow.WorkflowEmailFaxRetryAttempts.Value;
                    if (request.Workflow.HideUserOnWorkflowGeneratedDocumentHistoryEntries != null) wf.HideUserOnWorkflowGeneratedDocumentHistoryEntries = request.Workflow.HideUserOnWorkflowGeneratedDocumentHistoryEntries.Value;
                    // Saved before business hours are validated. A VALIDATION_ERROR or parse
                    // failure below still leaves these three workflow settings written.
                    wf.SaveSettings();

                    // BusinessHours is a separate settings section. Only save when the
                    // request actually carries any BH field — otherwise a save
                    // click would clobber the existing list with an empty one.
                    BusinessHoursSettings bh = new BusinessHoursSettings();
                    // Set by any of the three business hours inputs. The section is saved once,
                    // after all three have been handled, only when one of them was present.
                    bool bhChanged = false;
                    if (request.Workflow.UseBusinessHours != null)
                    {
                        bh.Enabled = request.Workflow.UseBusinessHours.Value;
                        bhChanged = true;
                    }

                    // Validate local times before any BH section write.
                    if (request.Workflow.BusinessHoursDays != null)
                    {
                        // Validation runs only for an array of exactly seven entries. An array of
                        // any other length skips these checks and still goes to
                        // ConvertBusinessHoursDaysToUtc.
                        if (request.Workflow.BusinessHoursDays.Length == 7)
                        {
                            int closedDayCount = 0;
                            foreach (BusinessHoursDayDto day in request.Workflow.BusinessHoursDays)
                            {
                                if (day.IsClosed)
                                {
                                    ++closedDayCount;
                                    continue;
                                }
                                // TimeSpan.Parse throws on a null or malformed time. That
                                // exception reaches the outer catch and becomes
                                // UPDATE_SETTINGS_ERROR, after the workflow settings above were
                                // saved. Closed days skip parsing entirely.
                                TimeSpan start = TimeSpan.Parse(day.StartTime);
                                TimeSpan end = TimeSpan.Parse(day.EndTime);
                                // An end of 00:00 is exempt from the start-after-end rule, so
                                // 09:00 to 00:00 passes while 17:00 to 09:00 fails. Equal times,
                                // such as 09:00 to 09:00, also pass.
                                if (end != TimeSpan.Zero && start > end)
                                {
                                    // The integer is cast to System.DayOfWeek, where 0 is Sunday.
                                    // The day name in the message follows the server's current
                                    // culture.
                                    string dayName = System.Globalization.CultureInfo.CurrentCulture
                                        .DateTimeFormat.GetDayName((DayOfWeek)day.DayOfWeek);
                                    return Error(
                                        "VALIDATION_ERROR",
                                        string.Format("Business hours for {0} have start time after end time.", dayName));
                                }
                            }
                            // Seven entries all marked closed yield this error; six closed and one
                            // open pass.
                            if (closedDayCount == 7)
                                return Error(
                                    "VALIDATION_ERROR",
                                    "Business hours cannot be closed on all days.");
                        }
                        // The conversion receives the whole submitted array, including closed
                        // days.
                        bh.Days = ConvertBusinessHoursDaysToUtc(request.Workflow.BusinessHoursDays);
                        bhChanged = true;
                    }
                    if (request.Workflow.BusinessHoursHolidays != null)
                    {
                        // Replaces the holiday collection with the submitted list, and an empty
                        // array still marks the section changed. Each date keeps only its date
                        // part and is labeled UTC without any shift. DateTime.Parse throws on a
                        // malformed date, which ends in the outer catch.
                        bh.Holidays = new HashSet<BusinessHoursSettings.HolidaySettings>(
                            request.Workflow.BusinessHoursHolidays.Select(h =>
                                new BusinessHoursSettings.HolidaySettings
                                {
                                    Date = DateTime.SpecifyKind(DateTime.Parse(h.Date).Date, DateTimeKind.Utc),
                                    Description = h.Description ?? ""
                                }));
                        bhChanged = true;
                    }
                    if (bhChanged)
                        bh.SaveSettings();

                    // Split the submitted workflow server URL into the scheme/host
                    // and application path stored in the ServerInfo section.
                    if (!string.IsNullOrEmpty(request.Workflow.ServerUrlForWorkflow))
                    {
                        try
                        {
                            // Trimmed so that surrounding whitespace does not reach UriBuilder.
                            string target = request.Workflow.ServerUrlForWorkflow.Trim();
                            // UriBuilder assumes http when the string has no scheme, so a bare
                            // host with a path is accepted.
                            System.UriBuilder builder = new System.UriBuilder(target);

                            ServerInfo si = new ServerInfo();
                            si.WebServerSchemeAndServer = builder.Scheme + Uri.SchemeDelimiter + builder.Host;
                            si.WebServerApplicationPath = builder.Path;
                            si.SaveSettings();
                        }
                        catch (Exception)
                        {
                            // Malformed URL from the caller — skip. Other
                            // workflow settings in this same request still
                            // apply.
                        }
                    }
                }

                if (request.DataTable != null)
                {
                    DataTableSettings dt = new DataTableSettings();
                    if (request.DataTable.DataTablePageSize != null) dt.DataTablePageSize = request.DataTable.DataTablePageSize.Value;
                    dt.SaveSettings();
                }

                // Reached only after every present section has been saved. The response carries
                // just a message, not the resulting settings.
                return Success(new { message = "Settings updated successfully" });
            }
            catch (Exception ex)
            {
                // The exception is logged on the server, and the client gets only the generic text
                // for UPDATE_SETTINGS_ERROR, with no exception detail. Sections saved before the
                // failure remain saved.
                LogException(ex);
                return Error("UPDATE_SETTINGS_ERROR", Dravobex.ContentCentral.BusinessObjects.Diagnostics.ErrorCodes.GenericMessageFor("UPDATE_SETTINGS_ERROR"));
            }
        }
    }
}
