/*
 * Private helpers on the admin API controller that create, label, read and write integration
 * application records for each supported ApplicationType. CreateIntegrationApplication inserts a
 * record through the type's own business class and reloads it through LoadIntegrationApplication.
 * GetIntegrationDisplayName and GetIntegrationDescription draw labels from the assembly's
 * Properties.Resources and fall back to text built in code, while GetIntegrationTypeDisplayName
 * uses fixed strings. BuildIntegrationSettings flattens a type's settings object into a
 * string-keyed dictionary, sending secret fields through AddMaskedSetting.
 * ApplyIntegrationSettings reads largely the same keys back and writes only those present, so a
 * key renamed in one method needs the same change in the other. The switch-based methods cover the
 * same eight ApplicationType members; for any other type they give null, an empty dictionary or
 * the enum name, or do nothing.
 */
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Integration.Epicor.API;
using Dravobex.ContentCentral.BusinessObjects.Integration.Workday;
using Dravobex.ContentCentral.BusinessObjects.Integration.MDCRM;
using Dravobex.ContentCentral.BusinessObjects.Integration.Sage50Canada;
using Dravobex.ContentCentral.BusinessObjects.Integration.SageX3;
using Dravobex.ContentCentral.WebUI.Model.Utility;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Reflection;
using System.Resources;
using System.Web.Http;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    public partial class AdminController : ReactApiController
    {
        #region helper methods

        /// <summary>
        /// Create a new IntegrationApplication row (with required settings children) for the provided type.
        /// </summary>
        private IntegrationApplication CreateIntegrationApplication(
            IntegrationApplication.ApplicationType appType)
        {
            // Each case inserts the new row through that integration's own business class, then
            // reloads it by the returned id so the caller gets a loaded IntegrationApplication; a
            // null id or a failed load yields null through LoadIntegrationApplication.
            switch (appType)
            {
                case IntegrationApplication.ApplicationType.QuickBooksOnline:
                    {
                        // QuickBooksOnline's insert lives on the integration class itself, not on
                        // a nested IntegrationApplication type as for QuickBooksDesktop and Sage50
                        // below.
                        Guid? id = Dravobex.ContentCentral.BusinessObjects.Integration.QuickBooksOnline.AddNewAndReturnId();
                        return LoadIntegrationApplication(id);
                    }
                case IntegrationApplication.ApplicationType.QuickBooksDesktop:
                    {
                        Guid? id = IntegrationApplication.QuickBooksDesktop.AddNewAndReturnId();
                        return LoadIntegrationApplication(id);
                    }
                case IntegrationApplication.ApplicationType.Sage50:
                    {
                        Guid? id = IntegrationApplication.Sage50.AddNewAndReturnId();
                        return LoadIntegrationApplication(id);
                    }
                case IntegrationApplication.ApplicationType.Sage50Canada:
                    {
                        Guid? id = Dravobex.ContentCentral.BusinessObjects.Integration.Sage50Canada.Sage50Canada.AddNewAndReturnId();
                        return LoadIntegrationApplication(id);
                    }
                case IntegrationApplication.ApplicationType.SageX3:
                    {
                        Guid? id = Dravobex.ContentCentral.BusinessObjects.Integration.SageX3.SageX3.AddNewAndReturnId();
                        return LoadIntegrationApplication(id);
                    }
                case IntegrationApplication.ApplicationType.Epicor:
                    {
                        Guid? id = Dravobex.ContentCentral.BusinessObjects.Integration.Epicor.Epicor.AddNewAndReturnId();
                        return LoadIntegrationApplication(id);
                    }
                case IntegrationApplication.ApplicationType.Workday:
                    {
                        // Workday's class hands back the IntegrationApplication directly, so this
                        // path does no reload by id.
                        return Dravobex.ContentCentral.BusinessObjects.Integration.Workday.Workday
                            .AddNewIntegrationApplicationAndReturn();
                    }
                case IntegrationApplication.ApplicationType.MDCRM:
                    {
                        Guid? id = Dravobex.ContentCentral.BusinessObjects.Integration.MDCRM.MDCRM.AddNewAndReturnId();
                        return LoadIntegrationApplication(id);
                    }
                // Types without a creation routine return null, which the caller must treat as
                // nothing created.
                default:
                    return null;
            }
        }

        /// <summary>
        /// Turns an optional primary key into a loaded row and returns null both when there is no
        /// key and when no row matches, so callers need only one null check.
        /// </summary>
        private IntegrationApplication LoadIntegrationApplication(Guid? id)
        {
            if (!id.HasValue) return null;
            var app = new IntegrationApplication();
            // LoadByPrimaryKey fills the new instance in place and reports whether a row was
            // found; on false the half-built instance is dropped.
            return app.LoadByPrimaryKey(id.Value) ? app : null;
        }

        /// <summary>
        /// Tries a name in this order: a fixed Sage50 label, then a resource string keyed by the
        /// type, then the enum's localized description, then the enum member name, which is never
        /// blank.
        /// </summary>
        private string GetIntegrationDisplayName(IntegrationApplication.ApplicationType appType)
        {
            Assembly assembly = typeof(AdminController).Assembly;
            // The resource base name follows the assembly's own name plus .Properties.Resources; a
            // new ResourceManager is built on every call, before the Sage50 check, even though
            // Sage50 never reads it.
            ResourceManager rm = new ResourceManager(assembly.GetName().Name + ".Properties.Resources", assembly);
            // Sage50 returns before the resource lookup, so a resource string for Sage50 has no
            // effect on this label.
            if (appType == IntegrationApplication.ApplicationType.Sage50)
                return "Sage 50 - U.S. Edition";

            // For Epicor the key is
            // ContentCardCollectionIntegrationApplicationsDataSource_IntegrationApplication_Epicor;
            // a missing key makes GetString return null, which drops through to the next fallback.
            var resourceKey = $"ContentCardCollectionIntegrationApplicationsDataSource_IntegrationApplication_{appType}";
            var name = rm.GetString(resourceKey);
            if (!string.IsNullOrWhiteSpace(name)) return name;

            // Fallback: enum localized description.
            name = appType.GetLocalizedDescription(false);
            // A blank localized description counts as missing, just like a blank resource string
            // above.
            if (!string.IsNullOrWhiteSpace(name)) return name;
            return appType.ToString();
        }

        /// <summary>
        /// Gives the card's secondary text: a resource string named after the type, or else a
        /// sentence built from displayName, which may be the output of GetIntegrationDisplayName.
        /// </summary>
        private string GetIntegrationDescription(
            IntegrationApplication.ApplicationType appType,
            string displayName)
        {
            Assembly assembly = typeof(AdminController).Assembly;
            ResourceManager rm = new ResourceManager(assembly.GetName().Name + ".Properties.Resources", assembly);
            // For SageX3 the key is IntegrationApplication_SageX3_SecondaryText; a whitespace-only
            // resource value is ignored like a missing one.
            var resourceKey = $"IntegrationApplication_{appType}_SecondaryText";
            var text = rm.GetString(resourceKey);
            if (!string.IsNullOrWhiteSpace(text)) return text;

            // A blank displayName is replaced by the enum name, so with displayName null and
            // appType Epicor the result is Configure Epicor integration.
            if (string.IsNullOrWhiteSpace(displayName))
                displayName = appType.ToString();
            return "Configure " + displayName + " integration.";
        }

        /// <summary>
        /// Returns what tells one configured instance apart: the connection name for SageX3, Epicor
        /// and Workday, the Company setting for both QuickBooks types, and the company name for
        /// Sage50, Sage50Canada and MDCRM.
        /// </summary>
        private string GetIntegrationInstanceName(IntegrationApplication.ApplicationType appType, IntegrationApplication integrationApp)
        {
            // Without a saved row id there is nothing to load settings by, so null is returned
            // before any settings object is built.
            if (integrationApp == null || !integrationApp.Id.HasValue) return null;

            // Any exception while building or reading a settings object is caught, so this method
            // does not throw for a record whose settings can't be read.
            try
            {
                switch (appType)
                {
                    case IntegrationApplication.ApplicationType.SageX3:
                        var sageX3Settings = new Dravobex.ContentCentral.BusinessObjects.IntegrationApplication.SageX3.Settings(integrationApp.Id.Value);
                        return sageX3Settings.ConnectionName;

                    case IntegrationApplication.ApplicationType.Epicor:
                        var epicorSettings = new Dravobex.ContentCentral.BusinessObjects.IntegrationApplication.Epicor.Settings(integrationApp.Id.Value);
                        return epicorSettings.ConnectionName;

                    case IntegrationApplication.ApplicationType.Workday:
                        // Workday has a custom settings class
                        var workdayApp = new Dravobex.ContentCentral.BusinessObjects.Integration.Workday.Workday(integrationApp.Id.Value);
                        return workdayApp.ConnectionName;

                    // Both QuickBooks types read Company through GetIntegrationSettingValue on the
                    // application row, not through a typed settings class;
                    // ApplyIntegrationSettings likewise writes Company through ApplyStringSetting.
                    case IntegrationApplication.ApplicationType.QuickBooksOnline:
                        return GetIntegrationSettingValue(integrationApp, "Company");

                    case IntegrationApplication.ApplicationType.QuickBooksDesktop:
                        return GetIntegrationSettingValue(integrationApp, "Company");

                    case IntegrationApplication.ApplicationType.Sage50:
                        // Sage50, Sage50Canada and MDCRM identify an instance by CompanyName, each
                        // read from its own Settings class loaded by row id.
                        var sage50Settings = new Dravobex.ContentCentral.BusinessObjects.IntegrationApplication.Sage50.Settings(integrationApp.Id.Value);
                        return sage50Settings.CompanyName;

                    case IntegrationApplication.ApplicationType.Sage50Canada:
                        var sage50CanadaSettings = new Dravobex.ContentCentral.BusinessObjects.IntegrationApplication.Sage50Canada.Settings(integrationApp.Id.Value);
                        return sage50CanadaSettings.CompanyName;

                    case IntegrationApplication.ApplicationType.MDCRM:
                        var mdcrmSettings = new Dravobex.ContentCentral.BusinessObjects.IntegrationApplication.MDCRM.Settings(integrationApp.Id.Value);
                        return mdcrmSettings.CompanyName;

                    default:
                        return null;
                }
            }
            catch
            {
                // A failed read and a type with no instance name both come back as null, so
                // callers can't tell them apart.
                return null;
            }
        }

        /// <summary>
        /// Static labels that need no resources; they can differ from GetIntegrationDisplayName,
        /// which has its own Sage50 label and resource strings.
        /// </summary>
        private static string GetIntegrationTypeDisplayName(IntegrationApplication.ApplicationType appType)
        {
            switch (appType)
            {
                case IntegrationApplication.ApplicationType.Workday:
                    return "Workday";
                case IntegrationApplication.ApplicationType.QuickBooksOnline:
                    return "QuickBooks Online";
                case IntegrationApplication.ApplicationType.QuickBooksDesktop:
                    return "QuickBooks Desktop";
                case IntegrationApplication.ApplicationType.Sage50:
                    return "Sage 50";
                case IntegrationApplication.ApplicationType.Sage50Canada:
                    return "Sage 50 Canada";
                case IntegrationApplication.ApplicationType.Epicor:
                    return "Epicor";
                case IntegrationApplication.ApplicationType.SageX3:
                    return "Sage X3";
                case IntegrationApplication.ApplicationType.MDCRM:
                    return "Dynamics CRM";
                default:
                    // Unlisted types fall back to the enum member name rather than null.
                    return appType.ToString();
            }
        }

        /// <summary>
        /// Loads the integration application's configuration and exposes it in a simple key/value format.
        /// Sensitive settings return a sentinel placeholder when present.
        /// </summary>
        private Dictionary<string, object> BuildIntegrationSettings(
            IntegrationApplication.ApplicationType appType,
            IntegrationApplication integrationApp)
        {
            // The dictionary starts empty and stays empty for a type without a case, so the caller
            // always gets a dictionary, never null.
            var settings = new Dictionary<string, object>();
            // Every case reads integrationApp.Id.Value directly, so callers must pass a non-null
            // application whose Id is set.
            switch (appType)
            {
                case IntegrationApplication.ApplicationType.QuickBooksOnline:
                    {
                        // QuickBooksOnline reads from the integration class itself rather than a
                        // separate Settings class, as Workday does below.
                        var qbo = new Dravobex.ContentCentral.BusinessObjects.Integration.QuickBooksOnline(integrationApp.Id.Value);
                        AddSetting(settings, "Company", qbo.Company);
                        AddSetting(settings, "UseSandbox", qbo.UseSandbox);
                        // IsConnected is derived, not stored: it is true only when connection data
                        // exists and the refresh token has not expired, so data present with an
                        // expired token reports false. ApplyIntegrationSettings does not read this
                        // key back.
                        AddSetting(settings, "IsConnected", qbo.ConnectionDataIsPresent && !qbo.RefreshTokenExpired);
                        break;
                    }
                case IntegrationApplication.ApplicationType.QuickBooksDesktop:
                    {
                        // QuickBooksDesktop's typed Settings object is loaded by row id; the idle
                        // timeout returned here comes back through UpdatePositiveIntSetting in
                        // ApplyIntegrationSettings.
                        var qbd = new IntegrationApplication.QuickBooksDesktop.Settings(integrationApp.Id.Value);
                        AddSetting(settings, "Company", qbd.Company);
                        AddSetting(settings, "CompanyFileLocation", qbd.CompanyFileLocation);
                        AddSetting(settings, "ConnectionIdleTimeoutInSeconds", qbd.ConnectionIdleTimeoutInSeconds);

                        // "connected" for desktop == configuration data present
                        var isConnected = qbd.ConfigurationDataIsPresent;
                        AddSetting(settings, "IsConnected", isConnected);
                        break;
                    }
                case IntegrationApplication.ApplicationType.Sage50:
                    {
                        var sage50Settings = new IntegrationApplication.Sage50.Settings(integrationApp.Id.Value);
                        AddSetting(settings, "CompanyName", sage50Settings.CompanyName);
                        AddSetting(settings, "CompanyUserName", sage50Settings.CompanyUserName);
                        // Secrets go to AddMaskedSetting instead of AddSetting; any new secret
                        // field needs the same treatment so its raw value is handed only to that
                        // helper.
                        AddMaskedSetting(settings, "CompanyPassword", sage50Settings.CompanyPassword);
                        break;
                    }
                case IntegrationApplication.ApplicationType.Sage50Canada:
                    {
                        var settingsValues = new IntegrationApplication.Sage50Canada.Settings(integrationApp.Id.Value);
                        AddSetting(settings, "CompanyName", settingsValues.CompanyName);
                        AddSetting(settings, "CompanyUserName", settingsValues.CompanyUserName);
                        AddMaskedSetting(settings, "CompanyPassword", settingsValues.CompanyPassword);
                        AddSetting(settings, "CompanySaiFilePath", settingsValues.CompanySaiFilePath);
                        break;
                    }
                case IntegrationApplication.ApplicationType.SageX3:
                    {
                        // SageX3 exposes eight keys, with Password as its only masked one.
                        var sageX3Settings = new Dravobex.ContentCentral.BusinessObjects.IntegrationApplication.SageX3.Settings(integrationApp.Id.Value);
                        AddSetting(settings, "ConnectionName", sageX3Settings.ConnectionName);
                        AddSetting(settings, "ServerName", sageX3Settings.ServerName);
                        AddSetting(settings, "Port", sageX3Settings.Port);
                        AddSetting(settings, "UserName", sageX3Settings.UserName);
                        AddSetting(settings, "UseHttps", sageX3Settings.UseHttps);
                        AddMaskedSetting(settings, "Password", sageX3Settings.Password);
                        AddSetting(settings, "WebServicePoolAlias", sageX3Settings.WebServicePoolAlias);
                        AddSetting(settings, "EnableLogging", sageX3Settings.EnableLogging);
                        break;
                    }
                case IntegrationApplication.ApplicationType.Epicor:
                    {
                        var epicorSettings = new Dravobex.ContentCentral.BusinessObjects.IntegrationApplication.Epicor.Settings(integrationApp.Id.Value);
                        AddSetting(settings, "ConnectionName", epicorSettings.ConnectionName);
                        AddSetting(settings, "AppPoolHost", epicorSettings.AppPoolHost);
                        AddSetting(settings, "AppPoolInstance", epicorSettings.AppPoolInstance);
                        AddSetting(settings, "UserName", epicorSettings.UserName);
                        AddMaskedSetting(settings, "Password", epicorSettings.Password);
                        AddMaskedSetting(settings, "ApiKey", epicorSettings.ApiKey);
                        AddSetting(settings, "ApiVersion", epicorSettings.ApiVersion);
                        // expose license as template string
                        var licenseEnum = Dravobex.ContentCentral.BusinessObjects.Integration.Epicor.API.EpicorLicenseTypeExtensions
                            .GetEnumValueFromGuid(epicorSettings.License);
                        // License is stored as a GUID; it is mapped to its EpicorLicenseType
                        // member and sent as that member's name, which ApplyIntegrationSettings
                        // parses back into a GUID.
                        AddSetting(settings, "License", licenseEnum.ToString());
                        AddSetting(settings, "LogRequests", epicorSettings.LogRequests);
                        break;
                    }
                case IntegrationApplication.ApplicationType.Workday:
                    {
                        // Workday reads its values from the Workday integration object, and the
                        // password handed to AddMaskedSetting comes from PasswordClearText.
                        var workdaySettings = new Dravobex.ContentCentral.BusinessObjects.Integration.Workday.Workday(integrationApp.Id.Value);
                        AddSetting(settings, "ConnectionName", workdaySettings.ConnectionName);
                        AddSetting(settings, "TenantId", workdaySettings.TenantId);
                        AddSetting(settings, "UserName", workdaySettings.UserName);
                        AddMaskedSetting(settings, "Password", workdaySettings.PasswordClearText);
                        AddSetting(settings, "ApiVersion", workdaySettings.ApiVersion);
                        AddSetting(settings, "BaseURL", workdaySettings.BaseURL);
                        break;
                    }
                case IntegrationApplication.ApplicationType.MDCRM:
                    {
                        var mdcrmSettings = new Dravobex.ContentCentral.BusinessObjects.IntegrationApplication.MDCRM.Settings(integrationApp.Id.Value);
                        AddSetting(settings, "ServerAddress", mdcrmSettings.ServerAddress);
                        AddSetting(settings, "CompanyName", mdcrmSettings.CompanyName);
                        AddSetting(settings, "CompanyUserName", mdcrmSettings.CompanyUserName);
                        AddMaskedSetting(settings, "CompanyPassword", mdcrmSettings.CompanyPassword);
                        break;
                    }
            }
            // The key names used here form the contract with ApplyIntegrationSettings; a renamed
            // key must also be renamed in its TryGetSetting lookup, or edits to it are silently
            // ignored.
            return settings;
        }

        /// <summary>
        /// Apply updated integration settings into the underlying tables.
        /// Secrets only update when a non-placeholder value is provided.
        /// </summary>
        private void ApplyIntegrationSettings(
            IntegrationApplication.ApplicationType appType,
            IntegrationApplication integrationApp,
            Dictionary<string, object> settings)
        {
            // A missing row, id or payload makes the call do nothing rather than raise an error.
            if (integrationApp == null || !integrationApp.Id.HasValue || settings == null) return;

            // Updates are partial: each key is applied only when TryGetSetting finds it, so
            // omitted keys keep their stored values, and types without a case write nothing.
            switch (appType)
            {
                case IntegrationApplication.ApplicationType.QuickBooksOnline:
                    {
                        // QuickBooksOnline accepts only UseSandbox and Company; the IsConnected
                        // value from BuildIntegrationSettings is output only.
                        var qbo = new Dravobex.ContentCentral.BusinessObjects.Integration.QuickBooksOnline(integrationApp.Id.Value);
                        if (TryGetSetting(settings, "UseSandbox", out var useSandboxValue))
                        {
                            // GetSettingBool yields a nullable bool; a value it can't turn into a
                            // bool leaves UseSandbox unchanged rather than forcing false.
                            var boolValue = GetSettingBool(useSandboxValue);
                            if (boolValue.HasValue)
                                qbo.UseSandbox = boolValue.Value;
                        }
                        // Company is written through ApplyStringSetting on the application row,
                        // not through the qbo object.
                        if (TryGetSetting(settings, "Company", out var companyValue))
                            ApplyStringSetting(integrationApp, "Company", companyValue);
                        break;
                    }
                case IntegrationApplication.ApplicationType.QuickBooksDesktop:
                    {
                        var qbd = new IntegrationApplication.QuickBooksDesktop.Settings(integrationApp.Id.Value);
                        // String updates pass the row, the key, the raw value and a setter lambda,
                        // so UpdateStringSetting decides whether to assign while the lambda
                        // targets the qbd instance loaded above.
                        if (TryGetSetting(settings, "CompanyFileLocation", out var companyFileLocationValue))
                            UpdateStringSetting(
                                integrationApp,
                                "CompanyFileLocation",
                                companyFileLocationValue,
                                value => qbd.CompanyFileLocation = value);
                        // The idle timeout is keyed by the typed QuickBooksDesktop_Key instead of
                        // a string and goes through UpdatePositiveIntSetting with an integer
                        // setter.
                        if (TryGetSetting(settings, "ConnectionIdleTimeoutInSeconds", out var idleTimeoutValue))
                            UpdatePositiveIntSetting(
                                integrationApp,
                                IntegrationApplication.QuickBooksDesktop_Key.ConnectionIdleTimeoutInSeconds,
                                idleTimeoutValue,
                                value => qbd.ConnectionIdleTimeoutInSeconds = value);
                        // Company follows the same row-level path as for QuickBooksOnline and is
                        // not written through qbd.
                        if (TryGetSetting(settings, "Company", out var companyValue))
                            ApplyStringSetting(integrationApp, "Company", companyValue);
                        break;
                    }
                case IntegrationApplication.ApplicationType.Sage50:
                    {
                        var sage50Settings = new IntegrationApplication.Sage50.Settings(integrationApp.Id.Value);
                        if (TryGetSetting(settings, "CompanyName", out var companyNameValue))
                            UpdateStringSetting(
                                integrationApp,
                                "CompanyName",
                                companyNameValue,
                                value => sage50Settings.CompanyName = value);
                        if (TryGetSetting(settings, "CompanyUserName", out var companyUserValue))
                            UpdateStringSetting(
                                integrationApp,
                                "CompanyUserName",
                                companyUserValue,
                                value => sage50Settings.CompanyUserName = value);
                        // Passwords go through UpdateSecureSetting, which takes no row, only the
                        // key, the raw value and a setter; any new secret should be routed through
                        // it rather than UpdateStringSetting.
                        if (TryGetSetting(settings, "CompanyPassword", out var companyPasswordValue))
                            UpdateSecureSetting(
                                "CompanyPassword",
                                companyPasswordValue,
                                value => sage50Settings.CompanyPassword = value);
                        break;
                    }
                case IntegrationApplication.ApplicationType.Sage50Canada:
                    {
                        // Sage50Canada mirrors Sage50 and adds CompanySaiFilePath, the one key
                        // Sage50 lacks.
                        var sage50Canada = new IntegrationApplication.Sage50Canada.Settings(integrationApp.Id.Value);
                        if (TryGetSetting(settings, "CompanyName", out var companyValue))
                            UpdateStringSetting(
                                integrationApp,
                                "CompanyName",
                                companyValue,
                                value => sage50Canada.CompanyName = value);
                        if (TryGetSetting(settings, "CompanyUserName", out var companyUserValue))
                            UpdateStringSetting(
                                integrationApp,
                                "CompanyUserName",
                                companyUserValue,
                                value => sage50Canada.CompanyUserName = value);
                        if (TryGetSetting(settings, "CompanyPassword", out var companyPasswordValue))
                            UpdateSecureSetting(
                                "CompanyPassword",
                                companyPasswordValue,
                                value => sage50Canada.CompanyPassword = value);
                        if (TryGetSetting(settings, "CompanySaiFilePath", out var saiFilePathValue))
                            UpdateStringSetting(
                                integrationApp,
                                "CompanySaiFilePath",
                                saiFilePathValue,
                                value => sage50Canada.CompanySaiFilePath = value);
                        break;
                    }
                case IntegrationApplication.ApplicationType.SageX3:
                    {
                        var sageX3Settings = new Dravobex.ContentCentral.BusinessObjects.IntegrationApplication.SageX3.Settings(integrationApp.Id.Value);
                        if (TryGetSetting(settings, "ConnectionName", out var connectionNameValue))
                            UpdateStringSetting(
                                integrationApp,
                                "ConnectionName",
                                connectionNameValue,
                                value => sageX3Settings.ConnectionName = value);
                        if (TryGetSetting(settings, "ServerName", out var serverNameValue))
                            UpdateStringSetting(
                                integrationApp,
                                "ServerName",
                                serverNameValue,
                                value => sageX3Settings.ServerName = value);
                        // Port goes through the string update path like the other text fields of
                        // SageX3.
                        if (TryGetSetting(settings, "Port", out var portValue))
                            UpdateStringSetting(
                                integrationApp,
                                "Port",
                                portValue,
                                value => sageX3Settings.Port = value);
                        if (TryGetSetting(settings, "UserName", out var userNameValue))
                            UpdateStringSetting(
                                integrationApp,
                                "UserName",
                                userNameValue,
                                value => sageX3Settings.UserName = value);
                        // UseHttps and EnableLogging take the nullable-bool path, so input that
                        // can't be read as a bool leaves them as they were.
                        if (TryGetSetting(settings, "UseHttps", out var useHttpsValue))
                        {
                            var boolValue = GetSettingBool(useHttpsValue);
                            if (boolValue.HasValue)
                                sageX3Settings.UseHttps = boolValue.Value;
                        }
                        if (TryGetSetting(settings, "Password", out var passwordValue))
                            UpdateSecureSetting(
                                "Password",
                                passwordValue,
                                value => sageX3Settings.Password = value);
                        if (TryGetSetting(settings, "WebServicePoolAlias", out var aliasValue))
                            UpdateStringSetting(
                                integrationApp,
                                "WebServicePoolAlias",
                                aliasValue,
                                value => sageX3Settings.WebServicePoolAlias = value);
                        if (TryGetSetting(settings, "EnableLogging", out var loggingValue))
                        {
                            var boolValue = GetSettingBool(loggingValue);
                            if (boolValue.HasValue)
                                sageX3Settings.EnableLogging = boolValue.Value;
                        }
                        break;
                    }
                case IntegrationApplication.ApplicationType.Epicor:
                    {
                        // Epicor has two secrets, Password and ApiKey, and both go through
                        // UpdateSecureSetting.
                        var epicorSettings = new Dravobex.ContentCentral.BusinessObjects.IntegrationApplication.Epicor.Settings(integrationApp.Id.Value);
                        if (TryGetSetting(settings, "ConnectionName", out var connectionNameValue))
                            UpdateStringSetting(
                                integrationApp,
                                "ConnectionName",
                                connectionNameValue,
                                value => epicorSettings.ConnectionName = value);
                        if (TryGetSetting(settings, "AppPoolHost", out var appPoolHostValue))
                            UpdateStringSetting(
                                integrationApp,
                                "AppPoolHost",
                                appPoolHostValue,
                                value => epicorSettings.AppPoolHost = value);
                        if (TryGetSetting(settings, "AppPoolInstance", out var appPoolInstanceValue))
                            UpdateStringSetting(
                                integrationApp,
                                "AppPoolInstance",
                                appPoolInstanceValue,
                                value => epicorSettings.AppPoolInstance = value);
                        if (TryGetSetting(settings, "UserName", out var userNameValue))
                            UpdateStringSetting(
                                integrationApp,
                                "UserName",
                                userNameValue,
                                value => epicorSettings.UserName = value);
                        if (TryGetSetting(settings, "Password", out var passwordValue))
                            UpdateSecureSetting(
                                "Password",
                                passwordValue,
                                value => epicorSettings.Password = value);
                        if (TryGetSetting(settings, "ApiKey", out var apiKeyValue))
                            UpdateSecureSetting(
                                "ApiKey",
                                apiKeyValue,
                                value => epicorSettings.ApiKey = value);
                        // License arrives as an EpicorLicenseType member name, the form
                        // BuildIntegrationSettings sends out.
                        if (TryGetSetting(settings, "License", out var licenseValue))
                        {
                            var licenseString = licenseValue?.ToString();
                            // Blank strings and names that this Enum.TryParse overload can't
                            // match, for example a name in different letter case, are skipped, so
                            // the stored license stays as it was.
                            if (!string.IsNullOrWhiteSpace(licenseString) &&
                                Enum.TryParse<EpicorLicenseType>(licenseString, out var licenseEnum))
                            {
                                // GetId turns the member back into the GUID that License stores,
                                // closing the round trip begun by GetEnumValueFromGuid.
                                epicorSettings.License = licenseEnum.GetId();
                            }
                        }
                        if (TryGetSetting(settings, "LogRequests", out var logRequestsValue))
                        {
                            var boolValue = GetSettingBool(logRequestsValue);
                            if (boolValue.HasValue)
                                epicorSettings.LogRequests = boolValue.Value;
                        }
                        break;
                    }
                case IntegrationApplication.ApplicationType.Workday:
                    {
                        // Workday writes through the integration object, and the password goes to
                        // PasswordClearText, the same property BuildIntegrationSettings reads.
                        var workdaySettings = new Dravobex.ContentCentral.BusinessObjects.Integration.Workday.Workday(integrationApp.Id.Value);
                        if (TryGetSetting(settings, "ConnectionName", out var connectionNameValue))
                            UpdateStringSetting(
                                integrationApp,
                                "ConnectionName",
                                connectionNameValue,
                                value => workdaySettings.ConnectionName = value);
                        if (TryGetSetting(settings, "TenantId", out var tenantIdValue))
                            UpdateStringSetting(
                                integrationApp,
                                "TenantId",
                                tenantIdValue,
                                value => workdaySettings.TenantId = value);
                        if (TryGetSetting(settings, "UserName", out var userNameValue))
                            UpdateStringSetting(
                                integrationApp,
                                "UserName",
                                userNameValue,
                                value => workdaySettings.UserName = value);
                        if (TryGetSetting(settings, "Password", out var passwordValue))
                            UpdateSecureSetting(
                                "Password",
                                passwordValue,
                                value => workdaySettings.PasswordClearText = value);
                        if (TryGetSetting(settings, "ApiVersion", out var apiVersionValue))
                            UpdateStringSetting(
                                integrationApp,
                                "ApiVersion",
                                apiVersionValue,
                                value => workdaySettings.ApiVersion = value);
                        if (TryGetSetting(settings, "BaseURL", out var baseUrlValue))
                            UpdateStringSetting(
                                integrationApp,
                                "BaseURL",
                                baseUrlValue,
                                value => workdaySettings.BaseURL = value);
                        break;
                    }
                case IntegrationApplication.ApplicationType.MDCRM:
                    {
                        // MDCRM accepts the four keys BuildIntegrationSettings exposes, with
                        // CompanyPassword as its one secret.
                        var mdcrmSettings = new Dravobex.ContentCentral.BusinessObjects.IntegrationApplication.MDCRM.Settings(integrationApp.Id.Value);
                        if (TryGetSetting(settings, "ServerAddress", out var serverAddressValue))
                            UpdateStringSetting(
                                integrationApp,
                                "ServerAddress",
                                serverAddressValue,
                                value => mdcrmSettings.ServerAddress = value);
                        if (TryGetSetting(settings, "CompanyName", out var companyNameValue))
                            UpdateStringSetting(
                                integrationApp,
                                "CompanyName",
                                companyNameValue,
                                value => mdcrmSettings.CompanyName = value);
                        if (TryGetSetting(settings, "CompanyUserName", out var companyUserNameValue))
                            UpdateStringSetting(
                                integrationApp,
                                "CompanyUserName",
                                companyUserNameValue,
                                value => mdcrmSettings.CompanyUserName = value);
                        if (TryGetSetting(settings, "CompanyPassword", out var companyPasswordValue))
                            UpdateSecureSetting(
                                "CompanyPassword",
                                companyPasswordValue,
                                value => mdcrmSettings.CompanyPassword = value);
                        break;
                    }
            }
        }
        #endregion
    }
}
