/*
 * Edits a single Workday custom report that is stored as XML in an integration application
 * setting. The integration application and report ids come from the form data. The constructor
 * loads both, and on a full page load it also fills the view. Later AJAX posts are routed by event
 * type to cancel, save, remove with confirmation, or refresh the field list. A refresh reads
 * report metadata and CSV headers from Workday and returns new ReportFieldContainer markup. A save
 * merges the view values and the posted field rows into the loaded report and writes its XML back.
 */
using Dravobex.ASPNET.Controls.MaterialDesign;
using Dravobex.ASPNET.Controls.MaterialDesign.Components;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Integration.Workday;
using Dravobex.ContentCentral.BusinessObjects.Integration.Workday.API.CustomReports;
using Dravobex.ContentCentral.BusinessObjects.ResourceFiles;
using Dravobex.ContentCentral.BusinessObjects.Web;
using Dravobex.ContentCentral.WebUI.Admin.Integration.Workday.CustomReports.Controls;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Base;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;

namespace Dravobex.ContentCentral.WebUI.Admin.Integration.Workday.CustomReports
{
    //============================================================================
    public class CustomReportPresenter : LocalMaterialDesignPresenter
    {
        /// <summary>
        /// Both fields are set by LoadWorkdayCustomReportFromDatabase. _customReport stays null if
        /// the integration application cannot be loaded during an AJAX post.
        /// </summary>
        private IntegrationApplication _intApp;
        private Report _customReport;

        private CustomReportView_I _localView { get; set; }
        /// <summary>
        /// On AJAX posts, missing records do not throw, and the view is not filled. An exception
        /// raised while loading is logged and shown through the view instead of being passed on.
        /// </summary>
        public CustomReportPresenter(CustomReportView_I view, NameValueCollection formData = null, bool isAjax = false) : base(view, formData, isAjax)
        {
            _localView = view;
            view._formData = formData;

            try
            {
                LoadWorkdayCustomReportFromDatabase(!isAjax);
                if (!isAjax) { Initialize(); }
            }
            catch (Exception ex)
            {
                _localView.LogAndShowException(ex);
            }
        }

        /// <summary>
        /// Needs _intApp and _customReport to be loaded. Output fields are split by
        /// IsCsvSpecificField into the regular rows and the CSV-only list.
        /// </summary>
        private void Initialize()
        {
            var workdaySettings = GetWorkdayIntegrationSettingsFromDatabase();

            _localView.ShowRemoveButton = true;

            _localView.Name = _customReport.Name;
            _localView.BaseURL = workdaySettings.BaseURL;
            _localView.RelativeURL = _customReport.RelativeUrl;

            var outputFields = _customReport.OutputFields;
            if (outputFields != null)
            {
                var outputFieldsNormal = outputFields.Where(x => x.IsCsvSpecificField == false).ToArray();
                _localView.ReportFieldsItemsDataSource = outputFieldsNormal;
                _localView.ReportFieldsOutputFieldNamesJson = outputFieldsNormal.Select(x => x.Name).ToArray().ClientDataToJson();

                var outputFieldsCsvSpecific = outputFields.Where(x => x.IsCsvSpecificField == true).ToArray();
                if (outputFieldsCsvSpecific != null)
                {
                    _localView.ReportFieldsOutputFieldNamesCsvSpecificJson = outputFieldsCsvSpecific.Select(x => x.Name).ToArray().ClientDataToJson();
                    // CSV-only names are joined with CRLF, one per line, so ["X","Y"] becomes
                    // "X\r\nY" in the text box.
                    _localView.ReportFieldsOutputFieldNamesCsvSpecific = string.Join("\r\n", outputFieldsCsvSpecific.Select(x => x.Name));
                }
            }

            var inputFields = _customReport.InputFields;
            if (inputFields != null)
            {
                // The same input names serve as the combo box choices and as the JSON posted back
                // for saving.
                var inputFieldDataSourceAsStrings = inputFields.Select(x => x.Name).ToArray();
                _localView.ReportFieldsInputFieldDataSource = inputFieldDataSourceAsStrings;
                _localView.ReportFieldsInputFieldNamesJson = inputFieldDataSourceAsStrings.ClientDataToJson();
            }
        }

        private BusinessObjects.Integration.Workday.Workday GetWorkdayIntegrationSettingsFromDatabase()
        {
            return new BusinessObjects.Integration.Workday.Workday(_intApp.Id.Value);
        }

        /// <summary>
        /// A missing id in the form data throws whatever the flag is. The flag only controls
        /// whether a missing application or missing report setting throws.
        /// </summary>
        private void LoadWorkdayCustomReportFromDatabase(bool throwIfUnableToLoad)
        {
            var intAppId = GetIntegrationApplicationFromFormData();
            var customReportId = GetCustomReportIdFromFormData();

            _intApp = new IntegrationApplication();
            if (!_intApp.LoadByPrimaryKey(intAppId))
            {
                if (throwIfUnableToLoad) { throw new Exception(LocalizedResources.exception_integrations_CannotFindIntegrationApplication); }
                return;
            }

            // The setting key is derived from the report id, and UpdateSettings and Remove compute
            // the same key, so all three reach the same stored value.
            var customReportSettingKey = BusinessObjects.Integration.Workday.Workday.GetCustomReportSettingKey(customReportId);
            var customReportString = _intApp.GetSetting<string>(customReportSettingKey).ValueString;

            if (string.IsNullOrEmpty(customReportString))
            {
                if (throwIfUnableToLoad) { throw new Exception(LocalizedResources.exception_integrations_Workday_CannotFindCustomReport); }
            }

            _customReport = Report.FromXml(customReportString);
        }

        private Guid GetIntegrationApplicationFromFormData()
        {
            var integrationAppIdOptional = IntegrationHelper.GetIntegrationApplicationFromFormData(_formData);

            if (!integrationAppIdOptional.HasValue) { throw new Exception(Properties.Resources.exception_Integration_CannotDetermineIntegrationApplication); }

            return integrationAppIdOptional.Value;
        }

        private Guid GetCustomReportIdFromFormData()
        {
            var customReportIdOptional = IntegrationHelper.GetWorkdayCustomReportFromFormData(_formData);

            if (!customReportIdOptional.HasValue) { throw new Exception(Properties.Resources.exception_Integration_CannotDetermineIntegrationApplication_Workday_CustomReport); }

            return customReportIdOptional.Value;
        }

        /// <summary>
        /// Name and relative URL are the only required values. They are checked before saving and
        /// before the Workday calls in a refresh.
        /// </summary>
        private void ValidateSettings()
        {
            if (string.IsNullOrEmpty(_localView.Name) || string.IsNullOrEmpty(_localView.RelativeURL)) { throw new Exception(Properties.Resources.exception_Workday_CustomReports_AllFieldsRequired); }
        }

        /// <summary>
        /// Saves to the key derived from _customReport.Id, so the report keeps its identity even if
        /// its name changes.
        /// </summary>
        public void UpdateSettings()
        {
            ValidateSettings();

            UpdateSettingsToInstance(_customReport);

            var customReportSettingKey = BusinessObjects.Integration.Workday.Workday.GetCustomReportSettingKey(_customReport.Id);
            _intApp.UpdateSettingByKey<string>(customReportSettingKey, _customReport.ToXml());
        }

        private void UpdateSettingsToInstance(Report customReport)
        {
            customReport.Name = _localView.Name;
            customReport.RelativeUrl = _localView.RelativeURL;

            OutputReportField[] outputPassThroughOnlyFields;
            InputReportField[] inputFields;
            // The regular output fields come with the input field chosen in each row. The CSV-only
            // fields come from their own hidden JSON.
            OutputReportField[] outputFields = ReportFieldContainerPresenter.GetFieldsFromFormData(_formData, out outputPassThroughOnlyFields, out inputFields);

            // Regular output fields are stored first, followed by the CSV-only ones. Initialize
            // splits them apart again by their flag.
            customReport.OutputFields = outputFields.Concat(outputPassThroughOnlyFields).ToArray();
            customReport.InputFields = inputFields;
        }

        //============================================================================
        #region —— SERVER-SIDE AJAX —————————————————————————————————————————————

        public enum EventType
        {
            /// <summary>
            /// The member names must match the posted event type text exactly, because
            /// Enum.TryParse is given the raw string. ConfirmRemove puts "Remove" into its
            /// confirmation script.
            /// </summary>
            Cancel
          , UpdateProperties
          , ConfirmRemove
          , Remove
          , RefreshReportFields
        }

        /// <summary>
        /// An unknown event type returns null. So does ConfirmRemove when the integration
        /// application id is empty.
        /// </summary>
        public override string Ajax_GetContent(string targetTypeOptional)
        {
            var eventType = _formData.GetEventTypeFromCollection();

            EventType parsedEventType;
            if (Enum.TryParse<EventType>(eventType, out parsedEventType))
            {
                // This depends only on whether the integration application id is non-empty, not on
                // whether the report setting exists.
                var valueAlreadyExists = (_intApp.Id.Value != Guid.Empty);

                switch (parsedEventType)
                {
                    case EventType.Cancel:
                        {
                            return GetRedirectBackToCustomReportCollectionPageScript(_intApp.Id.Value);
                        }
                    case EventType.UpdateProperties:
                        {
                            UpdateSettings();
                            return GetRedirectBackToCustomReportCollectionPageScript(_intApp.Id.Value);
                        }
                    case EventType.ConfirmRemove:
                        {
                            if (valueAlreadyExists)
                            {
                                string customReportRequestIdAsString = BusinessObjects.Integration.Workday.Workday.GetCustomReportIdAsString(_customReport.Id);

                                // Removal is refused while any document type field lookup or field
                                // list still refers to this report. In that case an error message
                                // box script is returned instead.
                                if (DocTypeFieldExternalLookup.DoAnyReferenceWorkdayIntegrationCustomReport(_intApp.Id.Value, customReportRequestIdAsString))
                                {
                                    return Core.Ajax_GetShowExceptionMessageBoxScript(Properties.Resources.exception_integration_FieldLookupsExists, string.Empty);
                                }

                                DocTypeFieldCollection dtfColl = new DocTypeFieldCollection();
                                if (dtfColl.LoadByWorkdayIntegrationApplicationIdAndService(_intApp.Id.Value, customReportRequestIdAsString))
                                {
                                    return Core.Ajax_GetShowExceptionMessageBoxScript(Properties.Resources.exception_integration_FieldListsExists, string.Empty);
                                }

                                // Nothing is deleted here. Confirming posts __eventType=Remove,
                                // which reaches the Remove case.
                                return Core.Ajax_GetShowConfirmationMessageBoxScript
                                (
                                    Properties.Resources.messagebox_title_DeleteCustomReport
                                  , Properties.Resources.messagebox_body_ConfirmDeleteCustomReport
                                  , string.Format("{0}={1}", "__eventType", EventType.Remove.ToString())
                                );
                            }

                            break;
                        }
                    case EventType.Remove:
                        {
                            if (valueAlreadyExists)
                            {
                                var customReportSettingKey = BusinessObjects.Integration.Workday.Workday.GetCustomReportSettingKey(_customReport.Id);
                                // Deletes only the XML setting for this report. The redirect below
                                // happens whether or not anything was deleted.
                                _intApp.DeleteSettingByKey<string>(customReportSettingKey);
                            }

                            return GetRedirectBackToCustomReportCollectionPageScript(_intApp.Id.Value);
                        }
                    case EventType.RefreshReportFields:
                        {
                            return RefreshReportFieldsAndReturnNewContent();
                        }
                }
            }

            return null;
        }

        private string GetRedirectBackToCustomReportCollectionPageScript(Guid integrationApplicationId)
        {
            return Core.Ajax_GetRedirectScript
            (
                @"~/Admin/Integration/Workday/CustomReports/CustomReportCollection.aspx" + IntegrationHelper.GetQueryStringForIntegrationApplication(integrationApplicationId)
              , false
            );
        }

        /// <summary>
        /// Needs valid name and URL values in the view. It makes two calls to Workday: one reads
        /// the WSDL metadata, and the other reads the CSV header names.
        /// </summary>
        private string RefreshReportFieldsAndReturnNewContent()
        {
            ValidateSettings();

            var workdaySettings = GetWorkdayIntegrationSettingsFromDatabase();

            ReportRest.ReportRestMetadata reportMetadata = ReportRest.GetReportMetadataFromWsdl(_intApp.Id.Value, _localView.RelativeURL);
            var csvFormatFields = ReportRest.GetFieldNamesFromCsvReportFormat(_intApp.Id.Value, _localView.Name, _localView.RelativeURL);
            // CSV-only fields are the CSV columns that are missing from the metadata outputs. For
            // example, CSV [A,B,C] against metadata [A,B] gives [C].
            string[] csvSpecificFields = csvFormatFields.Where(x => !reportMetadata.OutputFields.Contains(x)).ToArray();

            // The container is built inside a delegate that is given a page. The rendering helper
            // calls it to produce the control's markup.
            Func<System.Web.UI.Page, Dravobex.ASPNET.Controls.MaterialDesign.Base.MaterialDesignUserControl> getContentFunc = (p) =>
            {
                OutputReportField[] reportOutputFieldDataSource = ReportMetadataToReportFieldDataSource(reportMetadata.OutputFields);

                ReportFieldContainer reportFieldContainer =
                    (ReportFieldContainer)((CustomReport)_view).LoadControl("~/Admin/Integration/Workday/CustomReports/Controls/ReportFieldContainer.ascx");
                reportFieldContainer.ItemsDataSource = reportOutputFieldDataSource;
                reportFieldContainer.InputFieldDataSource = reportMetadata.InputFields;
                reportFieldContainer.InputFieldNamesJson = reportMetadata.InputFields.ClientDataToJson();
                reportFieldContainer.OutputFieldNamesJson = reportMetadata.OutputFields.ClientDataToJson();
                reportFieldContainer.OutputFieldNamesCsvSpecificJson = csvSpecificFields.ClientDataToJson();
                reportFieldContainer.OutputFieldNamesCsvSpecific = string.Join("\r\n", csvSpecificFields);

                return reportFieldContainer;
            };

            var html1 = Dravobex.ASPNET.Controls.MaterialDesign.Base.MaterialDesignBaseUtility.Ajax_GetContentByUserControl(getContentFunc);
            var html2 = Dravobex.ASPNET.Controls.MaterialDesign.Utility.HtmlHelper.GetScriptElementAsString("customReport_removeExistingReportFieldsTable();");

            // The script that removes the old fields table comes before the new markup.
            return (html2 + html1);
        }

        /// <summary>
        /// Creates fields that only have a Name, so refreshed rows start with no input field
        /// selected. An empty array gives no rows.
        /// </summary>
        private static OutputReportField[] ReportMetadataToReportFieldDataSource(string[] reportOutputFields)
        {
            List<OutputReportField> outputReportFieldsList = new List<OutputReportField>(reportOutputFields.Length);
            foreach (string outputFieldName in reportOutputFields)
            {
                outputReportFieldsList.Add(new OutputReportField() { Name = outputFieldName });
            }

            return outputReportFieldsList.ToArray();
        }

        #endregion — SERVER-SIDE AJAX —————————————————————————————————————————————
    }
}
