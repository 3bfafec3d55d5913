/*
 * Wraps one stored integration application so its Workday connection settings are read and written
 * as keyed settings, and stores custom report definitions as XML under per-report setting keys.
 * The constructor loads the application by ID and throws a localized exception when none is found.
 * After that, each property calls GetSetting or UpdateSettingByKey on every access, so the object
 * caches no values. Static helpers create an application with a default connection name, add a
 * report serialized with ToXml, and read reports back with FromXml. Reports are read either singly
 * by key or all together by a key prefix, and GetCustomReportSettingKey builds the key that both
 * the saving and reading paths share.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dravobex.ContentCentral.BusinessObjects.Integration.Workday.API;
using Dravobex.ContentCentral.BusinessObjects.Integration.Workday.API.CustomReports;
using Dravobex.ContentCentral.BusinessObjects.ResourceFiles;
using Dravobex.NetExt;

namespace Dravobex.ContentCentral.BusinessObjects.Integration.Workday
{
    public class Workday
    {
        /// <summary>
        /// Set once in the constructor; every property goes through it, so each get performs a
        /// fresh setting lookup.
        /// </summary>
        private IntegrationApplication _app { get; set; }

        #region Properties: API

        /// <summary>
        /// Tenant ID.
        /// </summary>
        public string TenantId
        {
            get { return _app.GetSetting(IntegrationApplication.Workday.Key.TenantId).ValueString; }
            set { _app.UpdateSettingByKey(IntegrationApplication.Workday.Key.TenantId, value); }
        }

        /// <summary>
        /// Integration System User Name
        /// </summary>
        public string UserName
        {
            get { return _app.GetSetting(IntegrationApplication.Workday.Key.UserName).ValueString; }
            set { _app.UpdateSettingByKey(IntegrationApplication.Workday.Key.UserName, value); }
        }

        /// <summary>
        /// Gets or sets the Api Version
        /// </summary>
        public string ApiVersion
        {
            get { return _app.GetSetting(IntegrationApplication.Workday.Key.ApiVersion).ValueString; }
            set { _app.UpdateSettingByKey(IntegrationApplication.Workday.Key.ApiVersion, value); }
        }

        /// <summary>
        /// Gets or sets the Api Version Enum
        /// </summary>
        public API.Versions ApiVersionEnum
        {
            // Derived from the ApiVersion string on every read rather than stored on its own, so
            // ApiVersion and ApiVersionEnum always share one setting.
            get { return EnumExtensions.Parse<API.Versions>(ApiVersion); }
            // The cast to object selects a different UpdateSettingByKey overload from the string
            // setters; how the enum value is stored depends on that overload.
            set { _app.UpdateSettingByKey(IntegrationApplication.Workday.Key.ApiVersion, (object)value); }
        }

        /// <summary>
        /// Gets or sets the Base URL.
        /// </summary>
        public string BaseURL
        {
            get { return _app.GetSetting(IntegrationApplication.Workday.Key.BaseURL).ValueString; }
            set { _app.UpdateSettingByKey(IntegrationApplication.Workday.Key.BaseURL, value); }
        }

        /// <summary>
        /// Returns the stored Password value as it is, while PasswordClearText reads
        /// ValueString_Secured from the same setting.
        /// </summary>
        public string PasswordEncrypted => _app.GetSetting(IntegrationApplication.Workday.Key.Password).ValueString;

        public string PasswordClearText
        {
            get => _app.GetSetting(IntegrationApplication.Workday.Key.Password).ValueString_Secured;
            // Writes the given clear-text value under the same Password key that PasswordEncrypted
            // reads.
            set { _app.UpdateSettingByKey(IntegrationApplication.Workday.Key.Password, value); }
        }
        #endregion

        #region Properties: Misc

        /// <summary>
        /// Gets or sets the connection name in the Integration Management list.
        /// </summary>
        public string ConnectionName
        {
            get { return _app.GetSetting(IntegrationApplication.Workday.Key.ConnectionName).ValueString; }
            set { _app.UpdateSettingByKey(IntegrationApplication.Workday.Key.ConnectionName, value); }
        }
        #endregion

        #region Constructor and Methods

        /// <summary>
        /// Create Integration Instance
        /// </summary>
        /// <param name="integrationApplicationId"></param>
        public Workday(Guid integrationApplicationId)
        {
            _app = new IntegrationApplication();

            // LoadByPrimaryKey reports whether a record matched; throwing here means an instance
            // never exists without a loaded application.
            if (!_app.LoadByPrimaryKey(integrationApplicationId)) {
                throw new Exception(LocalizedResources
                    .exception_integrations_Workday_CannotFindIntegrationApplication);
            }
        }

        /// <summary>
        /// Add New Integration Application and return.
        /// </summary>
        /// <returns></returns>
        public static IntegrationApplication AddNewIntegrationApplicationAndReturn()
        {
            var newApp = new IntegrationApplication();
            newApp.AddNew();
            newApp.ApplicationEnum = IntegrationApplication.ApplicationType.Workday;
            // Saved before the default connection name is written, so that setting is added to an
            // application record that is already stored.
            newApp.Save();

            // set default settings
            newApp.UpdateSettingByKey(IntegrationApplication.Workday.Key.ConnectionName,
                LocalizedResources.SR_Default);

            return newApp;
        }

        /// <summary>
        /// Create new custom report and add to databse.
        /// </summary>
        public static Report AddNewIntegrationApplicationCustomReportAndReturn(Guid integrationApplicationId,
            string name,
            KeyValuePair<string, string>[] outputFieldNamesAndMappings,
            string[] inputFieldNames)
        {
            // A new Guid both identifies the report and forms its setting key, so each call adds a
            // new setting instead of replacing an existing one.
            var reportId = Guid.NewGuid();

            // Each output pair maps Key to the field Name and Value to InputFieldName, so
            // ("Employee", "Worker_ID") becomes Name "Employee" with InputFieldName "Worker_ID". A
            // null array throws from Select before the application is looked up.
            var thisReport = new Report {
                Id = reportId,
                Name = name,
                OutputFields = outputFieldNamesAndMappings
                    .Select(x => new OutputReportField() { Name = x.Key, InputFieldName = x.Value })
                    .ToArray(),
                InputFields = inputFieldNames
                    .Select(x => new InputReportField() { Name = x })
                    .ToArray()
            };

            var app = new IntegrationApplication();
            // The report object is built first, but nothing is stored until the application loads;
            // a missing application throws and leaves the database unchanged.
            if (!app.LoadByPrimaryKey(integrationApplicationId)) {
                throw new Exception(LocalizedResources
                    .exception_integrations_Workday_CannotFindIntegrationApplication);
            }

            // save to DB
            var reportSettingKeyName = GetCustomReportSettingKey(reportId);
            // The whole report, including its field lists, is stored as one XML string in a single
            // setting.
            app.UpdateSettingByKey(reportSettingKeyName, thisReport.ToXml());
            return thisReport;
        }

        /// <summary>
        /// Returns all reports associated with the 
        /// specified integration application ID.
        /// </summary>
        public static ReportCollection GetAllReportsFromDatabase(Guid integrationApplicationId)
        {
            var app = new IntegrationApplication();
            if (!app.LoadByPrimaryKey(integrationApplicationId)) {
                throw new Exception(LocalizedResources
                    .exception_integrations_Workday_CannotFindIntegrationApplication);
            }

            // The loaded record only confirms that the application exists; the overload selects
            // settings by integrationApplicationId.
            return GetAllReportsFromDatabase(app, integrationApplicationId);
        }

        /// <summary>
        /// Returns all reports associated with the 
        /// specified integration application ID.
        /// </summary>
        public static ReportCollection GetAllReportsFromDatabase(IntegrationApplication app, Guid integrationApplicationId)
        {
            var settingsCollection = new IntegrationApplicationKeyValuePairCollection();
            // The prefix with a trailing underscore matches exactly the keys that
            // GetCustomReportSettingKey produces, so only custom-report settings are loaded.
            settingsCollection
                .LoadByIntegrationApplicationAndKeyStart(integrationApplicationId,
                    IntegrationApplication.Workday.Key.CustomReports + "_");

            var reports = new ReportCollection();
            foreach (IntegrationApplicationKeyValuePair settingPair in settingsCollection) {
                var thisReport = Report.FromXml(settingPair.ValueString);
                // Entries are keyed by the Id parsed from each XML value, not by the setting key
                // they were read from.
                reports.Add(thisReport.Id, thisReport);
            }

            return reports;
        }

        /// <summary>
        /// Get report from database.
        /// </summary>
        public static Report GetReportFromDatabaseById(Guid integrationApplicationId, Guid reportId)
        {
            // The key depends only on the report ID and has the same form used when the report was
            // saved.
            var reportSettingKeyName = GetCustomReportSettingKey(reportId);

            var app = new IntegrationApplication();
            if (!app.LoadByPrimaryKey(integrationApplicationId)) {
                throw new Exception(LocalizedResources
                    .exception_integrations_Workday_CannotFindIntegrationApplication);
            }

            var reportXml = app.GetSetting(reportSettingKeyName).ValueString;
            return Report.FromXml(reportXml);
        }

        /// <summary>
        /// Returns custom report ID as string.
        /// </summary>
        public static string GetCustomReportIdAsString(Guid reportId) => reportId.ToString();

        /// <summary>
        /// Returns custom report setting key.
        /// </summary>
        public static string GetCustomReportSettingKey(Guid reportId)
        {
            // Joins the custom-reports key, an underscore and the Guid's default string form (32
            // hex digits in hyphenated groups), producing keys of the form
            // prefix_xxxxxxxx-xxxx-xxxx-xxxx-xxxxxxxxxxxx.
            return IntegrationApplication.Workday.Key.CustomReports + "_" + GetCustomReportIdAsString(reportId);
        }
        #endregion
    }
}
