/*
 * Handles part of the admin API: it runs connection tests for configured integration applications,
 * turns loosely typed request setting values into stored integration settings, and builds the
 * lookups and list used by packet template screens. RunIntegrationTest picks a check by
 * application type; each check validates its saved settings before calling out, and any exception
 * becomes a failed result. The setting helpers share one convention: blank input means "remove the
 * setting", and the IntegrationMaskedValue placeholder, which AddMaskedSetting sends out in place
 * of a secret, means "leave the stored value alone" when it comes back. Packet template endpoints
 * call HasPacketTemplateAccess before building any response.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Web.Http;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Diagnostics;
using Dravobex.ContentCentral.BusinessObjects.Licensing;
using Dravobex.ContentCentral.WebUI.Properties;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    public partial class AdminController : ReactApiController
    {
        /// <summary>
        /// Returns Ok or Fail for one integration application. Each case checks its own
        /// prerequisites first, so a missing setting gives a specific message without any outbound
        /// call. Every case returns, so control reaches the final line only for types with no case.
        /// Exceptions from any branch, including settings loading, are caught and turned into Fail
        /// with the exception's message.
        /// </summary>
        private IntegrationTestResult RunIntegrationTest(IntegrationApplication.ApplicationType appType, IntegrationApplication integrationApp)
        {
            try
            {
                switch (appType)
                {
                    case IntegrationApplication.ApplicationType.QuickBooksOnline:
                        Dravobex.ContentCentral.BusinessObjects.Integration.QuickBooksOnline qboInt
                            = new Dravobex.ContentCentral.BusinessObjects.Integration.QuickBooksOnline((Guid)integrationApp.Id);
                        // Without stored connection data there is nothing to test, so this fails
                        // early with a fixed message.
                        if (!qboInt.ConnectionDataIsPresent)
                            return IntegrationTestResult.Fail("Authorization required before testing.");
                        // The companies result is discarded. The call only has to complete, and
                        // any exception it throws goes to the catch below. RefreshTokenExpired is
                        // read only after this call has run.
                        qboInt.GetCompanies();
                        if (qboInt.RefreshTokenExpired)
                            return IntegrationTestResult.Fail("Refresh token expired.");
                        return IntegrationTestResult.Ok("Connection test succeeded.");

                    case IntegrationApplication.ApplicationType.QuickBooksDesktop:
                        {
                            var qbdSettings = new IntegrationApplication.QuickBooksDesktop.Settings((Guid)integrationApp.Id);
                            // AuthorizationCompleted is compared with true, so both false and null
                            // fail here.
                            if (qbdSettings.AuthorizationCompleted != true)
                                return IntegrationTestResult.Fail(Properties.Resources.messagebox_body_AuthorizeInQuickBooksDesktopBeforeTest);
                            // The token is the current UTC tick count as text. The check below
                            // requires the reply to echo this exact string, so a reply carrying
                            // any other token counts as a failure even when TestSucceeded is true.
                            string token = DateTime.UtcNow.Ticks.ToString();
                            var proxy = new BusinessObjects.Integration.QuickBooksDesktop.QuickBooksDesktopProxy((Guid)integrationApp.Id);
                            var qbdResponse = proxy.TestConnection(DateTime.UtcNow, token);
                            if (qbdResponse.Token == token && qbdResponse.TestSucceeded)
                                return IntegrationTestResult.Ok("Connection test succeeded.");
                            // The reply's own message is preferred. A blank one is replaced so the
                            // caller never gets an empty failure text.
                            string message = qbdResponse.TestMessage;
                            if (string.IsNullOrWhiteSpace(message))
                                message = "Connection test failed or timed out.";
                            return IntegrationTestResult.Fail(message);
                        }

                    case IntegrationApplication.ApplicationType.Sage50:
                        {
                            var s50Settings = new IntegrationApplication.Sage50.Settings((Guid)integrationApp.Id);
                            if (s50Settings.AuthorizationCompleted != true)
                                return IntegrationTestResult.Fail(Properties.Resources.messagebox_body_AuthorizeInSage50BeforeTest);
                            // Same echo-token check as the case above, against this type's proxy.
                            string token = DateTime.UtcNow.Ticks.ToString();
                            var proxy = new BusinessObjects.Integration.Sage50.Sage50Proxy((Guid)integrationApp.Id);
                            var s50Response = proxy.TestConnection(DateTime.UtcNow, token);
                            if (s50Response.Token == token && s50Response.TestSucceeded)
                                return IntegrationTestResult.Ok("Connection test succeeded.");
                            string message = s50Response.TestMessage;
                            if (string.IsNullOrWhiteSpace(message))
                                message = "Connection test failed or timed out.";
                            return IntegrationTestResult.Fail(message);
                        }

                    case IntegrationApplication.ApplicationType.Sage50Canada:
                        {
                            var sage50CaSettings = new IntegrationApplication.Sage50Canada.Settings((Guid)integrationApp.Id);
                            // The three required settings are checked in order, and only the first
                            // missing one is reported. For example, a missing file path and a
                            // missing password yield only the file path message.
                            if (string.IsNullOrWhiteSpace(sage50CaSettings.CompanySaiFilePath))
                                return IntegrationTestResult.Fail("SAI File Path is required before testing.");
                            if (string.IsNullOrWhiteSpace(sage50CaSettings.CompanyUserName))
                                return IntegrationTestResult.Fail("Username is required before testing.");
                            if (string.IsNullOrWhiteSpace(sage50CaSettings.CompanyPassword))
                                return IntegrationTestResult.Fail("Password is required before testing.");
                            string token = DateTime.UtcNow.Ticks.ToString();
                            var proxy = new BusinessObjects.Integration.Sage50Canada.Sage50CanadaProxy((Guid)integrationApp.Id);
                            var sage50CaResponse = proxy.TestConnection(DateTime.UtcNow, token);
                            if (sage50CaResponse.Token == token && sage50CaResponse.TestSucceeded)
                                return IntegrationTestResult.Ok("Connection test succeeded.");
                            string message = sage50CaResponse.TestMessage;
                            if (string.IsNullOrWhiteSpace(message))
                                message = "Connection test failed or timed out.";
                            return IntegrationTestResult.Fail(message);
                        }

                    case IntegrationApplication.ApplicationType.SageX3:
                        {
                            var sageX3Int = new BusinessObjects.Integration.SageX3.SageX3((Guid)integrationApp.Id);
                            string sageX3Error;
                            // The client reports success as its return value and the reason for a
                            // failure through the out parameter. A blank reason gets a generic
                            // text.
                            if (sageX3Int.TestConnection(out sageX3Error))
                                return IntegrationTestResult.Ok("Connection test succeeded.");
                            if (string.IsNullOrWhiteSpace(sageX3Error))
                                sageX3Error = "Connection test failed.";
                            return IntegrationTestResult.Fail(sageX3Error);
                        }

                    case IntegrationApplication.ApplicationType.Epicor:
                        {
                            // Only read-only settings are loaded here. The REST client is built
                            // from them through its factory, not constructed directly.
                            var epicorSettings = new IntegrationApplication.Epicor.SettingsReadOnly((Guid)integrationApp.Id);
                            var epicorClient = BusinessObjects.Integration.Epicor.API.RestClient.Create(epicorSettings);
                            string epicorError;
                            if (epicorClient.TestConnection(out epicorError))
                                return IntegrationTestResult.Ok("Connection test succeeded.");
                            if (string.IsNullOrWhiteSpace(epicorError))
                                epicorError = "Connection test failed.";
                            return IntegrationTestResult.Fail(epicorError);
                        }

                    case IntegrationApplication.ApplicationType.Workday:
                        {
                            var workdayInt = new Dravobex.ContentCentral.BusinessObjects.Integration.Workday.Workday((Guid)integrationApp.Id);
                            // The four identifying settings share one message. The password is
                            // checked separately so that a missing password gets its own message.
                            if (string.IsNullOrWhiteSpace(workdayInt.ConnectionName)
                                || string.IsNullOrWhiteSpace(workdayInt.TenantId)
                                || string.IsNullOrWhiteSpace(workdayInt.UserName)
                                || string.IsNullOrWhiteSpace(workdayInt.BaseURL))
                                return IntegrationTestResult.Fail("Missing required Workday settings.");
                            if (string.IsNullOrWhiteSpace(workdayInt.PasswordClearText))
                                return IntegrationTestResult.Fail("Workday password is required.");

                            // The test runs against a newly created integration application inside
                            // a DatabaseTransactionScope. The saved settings, including the
                            // clear-text password, are copied onto it one by one, so the lookup
                            // below sees the same connection values.
                            using (new DatabaseTransactionScope())
                            {
                                var workdayApp = BusinessObjects.Integration.Workday.Workday.AddNewIntegrationApplicationAndReturn();
                                var workdayIntTest = new Dravobex.ContentCentral.BusinessObjects.Integration.Workday.Workday((Guid)workdayApp.Id);
                                workdayIntTest.ConnectionName = workdayInt.ConnectionName;
                                workdayIntTest.TenantId = workdayInt.TenantId;
                                workdayIntTest.UserName = workdayInt.UserName;
                                workdayIntTest.PasswordClearText = workdayInt.PasswordClearText;
                                workdayIntTest.ApiVersion = workdayInt.ApiVersion;
                                workdayIntTest.BaseURL = workdayInt.BaseURL;

                                // Builds an in-memory field definition aimed at the supplier
                                // lookup operation. LastCacheRefreshUtc is set to the minimum date
                                // the helper returns, the oldest refresh time it can hold.
                                var docTypeField = new DocTypeFieldListWorkday
                                {
                                    IntegrationApplicationId = (Guid)workdayApp.Id,
                                    Service = IntegrationApplication.Workday.ServiceService.Resource_Management.ToString(),
                                    ServiceField = "CustomProperty__Supplier_Connection_ID",
                                    ServiceOperation = IntegrationApplication.Workday.Services.Resource_ManagementOperation.Get_Suppliers.ToString(),
                                    ServiceType = 0,
                                    LastCacheRefreshUtc = DateHelper.GetMinimumTSqlDateUtc()
                                };
                                IEnumerable<string> workdayChoices;
                                // Runs a field-choice lookup with a search value whose own text
                                // says it will return nothing. The returned choices are ignored,
                                // so only whether the call throws matters.
                                DocTypeField.LoadFieldChoicesFromIntegration_Workday(
                                    "{1754BB5D-1898-45B4-97A5-7F848F052B77} Some value that won't return anything.",
                                    docTypeField,
                                    true,
                                    out workdayChoices);
                            }

                            // Reached only when the lookup threw nothing. No result from it is
                            // inspected.
                            return IntegrationTestResult.Ok("Connection test succeeded.");
                        }

                    case IntegrationApplication.ApplicationType.MDCRM:
                        {
                            var mdcrmSettings = new IntegrationApplication.MDCRM.Settings((Guid)integrationApp.Id);
                            if (string.IsNullOrWhiteSpace(mdcrmSettings.ServerAddress))
                                return IntegrationTestResult.Fail("Server Address is required before testing.");
                            if (string.IsNullOrWhiteSpace(mdcrmSettings.CompanyUserName))
                                return IntegrationTestResult.Fail("Username is required before testing.");
                            if (string.IsNullOrWhiteSpace(mdcrmSettings.CompanyPassword))
                                return IntegrationTestResult.Fail("Password is required before testing.");
                            var proxy = new Dravobex.ContentCentral.BusinessObjects.Integration.MDCRM.MDCRMProxy((Guid)integrationApp.Id);
                            string errorMessage;
                            // The server address and credentials are passed explicitly, taken from
                            // the settings already validated above.
                            if (proxy.TestConnection(mdcrmSettings.ServerAddress, mdcrmSettings.CompanyUserName, mdcrmSettings.CompanyPassword, out errorMessage))
                                return IntegrationTestResult.Ok("Connection test succeeded.");
                            if (string.IsNullOrWhiteSpace(errorMessage))
                                errorMessage = "Connection test failed.";
                            return IntegrationTestResult.Fail(errorMessage);
                        }
                }
            }
            catch (Exception ex)
            {
                // Turns any exception from settings loading, proxies or clients into a failed
                // result instead of an error response.
                return IntegrationTestResult.Fail(ex.Message);
            }

            // Reached only for application types that have no case in the switch.
            return IntegrationTestResult.Fail("Connection test not supported for this integration.");
        }

        /// <summary>
        /// Treats a null dictionary the same as a missing key. The out value is always null when
        /// the method returns false.
        /// </summary>
        private static bool TryGetSetting(
            Dictionary<string, object> settings,
            string key,
            out object value)
        {
            if (settings != null && settings.TryGetValue(key, out value))
                return true;
            value = null;
            return false;
        }

        /// <summary>
        /// Converts any value with ToString, so the integer 5 becomes "5". Null, empty and
        /// whitespace-only text all become null, which the callers treat as "not set". Non-blank
        /// text is not trimmed, so " a " is returned unchanged.
        /// </summary>
        private static string GetSettingString(object value)
        {
            if (value == null)
                return null;
            var stringValue = value.ToString();
            return string.IsNullOrWhiteSpace(stringValue) ? null : stringValue;
        }

        /// <summary>
        /// Accepts a real bool, or text that bool.TryParse understands, such as "True" or "false",
        /// ignoring case. Values like "1" or "yes" give null, not false.
        /// </summary>
        private static bool? GetSettingBool(object value)
        {
            if (value == null)
                return null;
            if (value is bool)
                return (bool)value;
            bool parsed;
            if (bool.TryParse(value.ToString(), out parsed))
                return parsed;
            return null;
        }

        /// <summary>
        /// Returns null for anything that is not a positive whole number. For example, "15" gives
        /// 15, while "0", "-3" and "2.5" give null. Non-int numbers are parsed from their ToString
        /// text, so a long 7 gives 7.
        /// </summary>
        private static int? GetSettingPositiveInt(object value)
        {
            if (value == null)
                return null;
            if (value is int)
            {
                int direct = (int)value;
                return direct > 0 ? direct : (int?)null;
            }
            int parsed;
            if (int.TryParse(value.ToString(), out parsed) && parsed > 0)
                return parsed;
            return null;
        }

        /// <summary>
        /// A missing, unparsable or non-positive value deletes the stored setting under key instead
        /// of assigning it. assign is called only with a value greater than zero.
        /// </summary>
        private static void UpdatePositiveIntSetting<T>(
            IntegrationApplication integrationApp,
            T key,
            object value,
            Action<int> assign)
        {
            if (integrationApp == null)
                return;
            int? intValue = GetSettingPositiveInt(value);
            if (!intValue.HasValue)
            {
                integrationApp.DeleteSettingByKey(key);
                return;
            }
            assign(intValue.Value);
        }

        /// <summary>
        /// Skips null values and blank strings, so the key is absent rather than empty. A later
        /// call with the same key overwrites the earlier value.
        /// </summary>
        private static void AddSetting(
            Dictionary<string, object> settings,
            string key,
            object value)
        {
            if (settings == null)
                return;
            if (value == null)
                return;
            var stringValue = value as string;
            if (stringValue != null)
            {
                if (string.IsNullOrWhiteSpace(stringValue))
                    return;
                settings[key] = stringValue;
            }
            else
            {
                settings[key] = value;
            }
        }

        /// <summary>
        /// Puts the placeholder IntegrationMaskedValue into the outgoing settings in place of a
        /// secret, and only when a secret exists. A blank secret leaves the key absent, so the
        /// caller can tell "set" from "not set" without seeing the value.
        /// </summary>
        private static void AddMaskedSetting(
            Dictionary<string, object> settings,
            string key,
            string value)
        {
            if (settings == null)
                return;
            if (!string.IsNullOrWhiteSpace(value))
                settings[key] = IntegrationMaskedValue;
        }

        /// <summary>
        /// Compares ToString output ordinally, so the match is exact and case-sensitive, and a
        /// non-string value only matches if its text equals the placeholder.
        /// </summary>
        private static bool IsMaskedValue(object value)
        {
            return value != null && string.Equals(value.ToString(), IntegrationMaskedValue, StringComparison.Ordinal);
        }

        /// <summary>
        /// Any exception from GetSetting gives null, so a missing setting and a failed read look
        /// the same to callers.
        /// </summary>
        private static string GetIntegrationSettingValue(IntegrationApplication integrationApp, string key)
        {
            try
            {
                var setting = integrationApp.GetSetting<string>(key);
                return setting == null ? null : setting.ValueString;
            }
            catch
            {
                return null;
            }
        }

        private static void ApplyStringSetting(IntegrationApplication integrationApp, string key, object value)
        {
            if (integrationApp == null)
                return;

            // A placeholder that comes back unchanged from the client leaves the stored value as
            // it is. Blank input deletes the setting, and anything else is written under key.
            if (IsMaskedValue(value))
                return;

            var stringValue = GetSettingString(value);
            if (stringValue == null)
            {
                integrationApp.DeleteSettingByKey(key);
                return;
            }

            integrationApp.UpdateSettingByKey(key, stringValue);
        }

        /// <summary>
        /// Same rules as ApplyStringSetting, but a non-blank value goes to the assign callback
        /// rather than straight to UpdateSettingByKey.
        /// </summary>
        private static void UpdateStringSetting(
            IntegrationApplication integrationApp,
            string key,
            object value,
            Action<string> assign)
        {
            if (integrationApp == null)
                return;

            if (IsMaskedValue(value))
                return;

            var stringValue = GetSettingString(value);
            if (stringValue == null)
            {
                integrationApp.DeleteSettingByKey(key);
                return;
            }

            assign(stringValue);
        }

        /// <summary>
        /// Unlike the other update helpers, blank input here never deletes anything. Both the
        /// placeholder and an empty value leave the stored secret unchanged, so a secret can only
        /// be replaced, not cleared. No application is involved, so there is no null check.
        /// </summary>
        private static void UpdateSecureSetting(
            string key,
            object value,
            Action<string> assign)
        {
            if (IsMaskedValue(value))
                return;

            var stringValue = GetSettingString(value);
            if (stringValue == null)
                return;

            assign(stringValue);
        }

        /// <summary>
        /// Runs three checks in order and stops at the first failure, setting accessDeniedResult. A
        /// missing user gives Unauthorized. A user who is neither an administrator nor holds the
        /// PacketTemplates permission gives Forbidden. A Workgroup edition license gives Forbidden.
        /// On success accessDeniedResult stays null.
        /// </summary>
        private bool HasPacketTemplateAccess(out User currentUser, out IHttpActionResult accessDeniedResult)
        {
            currentUser = GetCurrentUser();
            accessDeniedResult = null;

            if (currentUser == null)
            {
                accessDeniedResult = UnauthorizedError("Unauthorized");
                return false;
            }

            if (!currentUser.IsAdministrator() &&
                !AdminPermission.UserHasSpecifiedPermissions(
                    currentUser.Id.Value,
                    AdminPermission.PermissionType.PacketTemplates))
            {
                accessDeniedResult = ForbiddenError("Access denied");
                return false;
            }

            var userLicense = new UserLicense();
            if (userLicense.Edition == ContentCentralEdition.Workgroup)
            {
                accessDeniedResult = ForbiddenError("Packet templates are not available in Workgroup edition");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Lists global non-line-item fields. The label is the trimmed Name, falling back to the
        /// trimmed DisplayName, and fields with neither are skipped. Values are GUIDs in "N"
        /// format, 32 hex digits without hyphens. A failed load returns an empty list, and the
        /// result is sorted by label.
        /// </summary>
        private static List<LookupOptionResponse> BuildKeyFieldOptions()
        {
            var keyFieldOptions = new List<LookupOptionResponse>();
            var fieldCollection = new DocTypeFieldCollection();
            if (!fieldCollection.LoadGlobalFields(DocTypeFieldLineItemType.NonLineItem))
                return keyFieldOptions;

            foreach (var field in fieldCollection)
            {
                if (!field.Id.HasValue)
                    continue;

                var name = (field.Name ?? "").Trim();
                if (string.IsNullOrEmpty(name))
                    name = (field.DisplayName ?? "").Trim();
                if (string.IsNullOrEmpty(name))
                    continue;

                keyFieldOptions.Add(new LookupOptionResponse
                {
                    Value = field.Id.Value.ToString("N"),
                    Label = name
                });
            }

            return keyFieldOptions
                .OrderBy(option => option.Label)
                .ToList();
        }

        /// <summary>
        /// Differs from BuildKeyFieldOptions in that only DisplayName is used, untrimmed. Fields
        /// without a display name are skipped, even if they have a Name.
        /// </summary>
        private static List<LookupOptionResponse> BuildGlobalFieldOptions()
        {
            var fieldOptions = new List<LookupOptionResponse>();
            var fieldCollection = new DocTypeFieldCollection();
            if (!fieldCollection.LoadGlobalFields(DocTypeFieldLineItemType.NonLineItem))
                return fieldOptions;

            foreach (var field in fieldCollection)
            {
                if (!field.Id.HasValue || string.IsNullOrWhiteSpace(field.DisplayName))
                    continue;

                fieldOptions.Add(new LookupOptionResponse
                {
                    Value = field.Id.Value.ToString("N"),
                    Label = field.DisplayName
                });
            }

            return fieldOptions
                .OrderBy(option => option.Label)
                .ToList();
        }

        /// <summary>
        /// Lists document types that contain the key field and are not already in
        /// selectedDocTypeIds. selectedDocTypeIds must not be null. A failed load returns an empty
        /// list. Each item carries its own sort field options, loaded with a separate query per
        /// type.
        /// </summary>
        private static List<PacketTemplateAvailableDocTypeResponse> BuildAvailableDocTypes(
            Guid keyFieldId,
            HashSet<Guid> selectedDocTypeIds)
        {
            var items = new List<PacketTemplateAvailableDocTypeResponse>();
            var docTypes = new DocTypeCollection();
            if (!docTypes.LoadByGlobalFieldPresence(keyFieldId))
                return items;

            foreach (var docType in docTypes)
            {
                if (!docType.Id.HasValue || selectedDocTypeIds.Contains(docType.Id.Value))
                    continue;

                var catalogName = "";
                // Any failure loading the catalog leaves the catalog name empty instead of
                // dropping the document type.
                try
                {
                    catalogName = docType.UpToCatalogByCatalogId?.Name ?? "";
                }
                catch
                {
                }

                items.Add(new PacketTemplateAvailableDocTypeResponse
                {
                    DocTypeId = docType.Id.Value.ToString("N"),
                    Name = docType.Name ?? "",
                    CatalogName = catalogName,
                    FinalSortFieldOptions = BuildFinalSortFieldOptions(docType.Id.Value)
                });
            }

            // Sorted by catalog name, then by type name. Types whose catalog could not be read
            // have an empty catalog name and sort first.
            return items
                .OrderBy(item => item.CatalogName)
                .ThenBy(item => item.Name)
                .ToList();
        }

        /// <summary>
        /// Lists the non-memo fields of one document type in load order, unsorted. The label falls
        /// back from DisplayName to Name to empty. The load result is not checked, so a failed load
        /// just yields an empty list.
        /// </summary>
        private static List<LookupOptionResponse> BuildFinalSortFieldOptions(Guid docTypeId)
        {
            var fieldOptions = new List<LookupOptionResponse>();
            var fieldCollection = new DocTypeFieldCollection();
            fieldCollection.LoadNonMemoByDocTypeId(docTypeId);

            foreach (var field in fieldCollection)
            {
                if (!field.Id.HasValue)
                    continue;

                fieldOptions.Add(new LookupOptionResponse
                {
                    Value = field.Id.Value.ToString("N"),
                    Label = field.DisplayName ?? field.Name ?? ""
                });
            }

            return fieldOptions;
        }

        /// <summary>
        /// Returns every packet template sorted by name. The access check runs inside the try, so
        /// an exception there is logged and reported like any other load error.
        /// </summary>
        [HttpGet]
        [Route("packet-templates")]
        public IHttpActionResult GetPacketTemplates()
        {
            IHttpActionResult accessDeniedResult;
            User currentUser;

            try
            {
                if (!HasPacketTemplateAccess(out currentUser, out accessDeniedResult))
                    return accessDeniedResult;

                var templates = new PacketTemplateCollection();
                templates.Query.OrderBy(templates.Query.Name.Ascending);
                templates.LoadAll();

                var items = new List<PacketTemplateListItemResponse>();
                foreach (var template in templates)
                {
                    string primaryDocTypeName = null;
                    // Each template with a primary document type costs one extra load. A document
                    // type that no longer loads leaves the name empty rather than failing the
                    // list.
                    if (template.PrimaryDocTypeId.HasValue)
                    {
                        var primaryDocType = new BusinessObjects.DocType();
                        if (primaryDocType.LoadByPrimaryKey(template.PrimaryDocTypeId.Value))
                            primaryDocTypeName = primaryDocType.Name;
                    }

                    // Ids here use the default hyphenated GUID format, unlike the "N" format in
                    // the option builders above. A null Enabled is reported as false.
                    items.Add(new PacketTemplateListItemResponse
                    {
                        Id = template.Id.Value.ToString(),
                        Name = template.Name,
                        Description = template.Description ?? "",
                        Enabled = template.Enabled ?? false,
                        PrimaryDocTypeId = template.PrimaryDocTypeId.HasValue ? template.PrimaryDocTypeId.Value.ToString() : null,
                        PrimaryDocTypeName = primaryDocTypeName ?? ""
                    });
                }

                return Success(new PacketTemplateListResponse
                {
                    Templates = items
                });
            }
            catch (Exception ex)
            {
                // The exception is only logged. The caller receives a fixed error code and its
                // generic message, not the exception text.
                LogException(ex);
                return Error(
                    "PACKET_TEMPLATES_LOAD_ERROR",
                    ErrorCodes.GenericMessageFor("PACKET_TEMPLATES_LOAD_ERROR"));
            }
        }
    }
}
