/*
 * Builds and runs a control for choosing a Workday data source for a document field: a service
 * type (service or report), a service or report, an operation on it, and a property of that
 * operation. The choices cascade. The radio buttons reload the service list, a service change
 * reloads the operation list, and an operation change reloads the field list from
 * API.Util.GetPropertiesForServiceObject, with the first entry of each list in effect. Selections
 * move between the controls and a DocTypeFieldListWorkday record through SetControlsFromField,
 * SetFieldFromControls and LoadStateFromPostBackData. The integration application id is kept in a
 * field and in ViewState so a postback can initialize again. OperationUsage limits which services
 * and operations are offered, and Mode hides parts of the markup and changes what
 * AllFieldsHaveSelections requires.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;
using Dravobex.ContentCentral.BusinessObjects.Integration.Workday.API;
using Dravobex.ContentCentral.BusinessObjects.Integration.Workday.API.CustomReports;
using Dravobex.ContentCentral.BusinessObjects.ResourceFiles;
using static Dravobex.ContentCentral.BusinessObjects.IntegrationApplication.Workday;
using static Dravobex.ContentCentral.BusinessObjects.IntegrationApplication.Workday.Services;
using static Dravobex.ContentCentral.BusinessObjects.IntegrationApplication.Workday.Reports;

namespace Dravobex.ContentCentral.BusinessObjects.Integration.Workday.UI {
    
    /// <summary>
    /// Represents the FieldDetailsIntegrationWorkday control.
    /// </summary>
    public class FieldDetailsIntegrationWorkday : System.Web.UI.TemplateControl {
        
        /// <summary>
        /// Constructor for the FieldDetailsIntegrationWorkday class.
        /// </summary>
        public FieldDetailsIntegrationWorkday() {
            // The child controls are created here, before the control joins a page, so every
            // control field is set once the constructor returns; the Load handler routes the Load
            // event into the overridden OnLoad.
            BuildControlTree(this);
            this.Load += new System.EventHandler(this.FieldDetailsIntegrationWorkday_Load);
        }

        /// <summary>
        /// Adds two top-level divs separated by a line break: divAllOtherControls with the type,
        /// service and operation pickers, then divFieldContainer with the field picker, so Mode can
        /// show or hide each as a unit.
        /// </summary>
        private void BuildControlTree(FieldDetailsIntegrationWorkday thisControl) {
            System.Web.UI.HtmlControls.HtmlGenericControl allOtherControls;
            System.Web.UI.HtmlControls.HtmlGenericControl fieldContainer;
            allOtherControls = this.BuildControldivAllOtherControls();
            thisControl.Controls.Add(allOtherControls);
            thisControl.Controls.Add(new System.Web.UI.LiteralControl("\r\n"));
            fieldContainer = this.BuildControldivFieldContainer();
            thisControl.Controls.Add(fieldContainer);
        }
        
        /// <summary>
        /// Lays out the type label and both radio buttons on one row, then the service row and the
        /// operation row, with literal spaces and line breaks between them; each Build method also
        /// stores its control in the matching field.
        /// </summary>
        private System.Web.UI.HtmlControls.HtmlGenericControl BuildControldivAllOtherControls() {
            System.Web.UI.HtmlControls.HtmlGenericControl container;
            System.Web.UI.LiteralControl literal1;
            System.Web.UI.WebControls.Label labelWorkdayServiceType1;
            System.Web.UI.LiteralControl literal2;
            System.Web.UI.WebControls.RadioButton radioServiceTypeService1;
            System.Web.UI.LiteralControl literal3;
            System.Web.UI.WebControls.RadioButton radioServiceTypeReport1;
            System.Web.UI.LiteralControl literal4;
            System.Web.UI.WebControls.Label labelWorkdayService1;
            System.Web.UI.LiteralControl literal5;
            System.Web.UI.WebControls.DropDownList uxWorkdayService1;
            System.Web.UI.LiteralControl literal6;
            System.Web.UI.WebControls.Label labelServiceOperation1;
            System.Web.UI.LiteralControl literal7;
            System.Web.UI.WebControls.DropDownList uxServiceOperation1;
            System.Web.UI.LiteralControl literal8;
            container = new System.Web.UI.HtmlControls.HtmlGenericControl("div");
            this.divAllOtherControls = container;
            container.ID = "divAllOtherControls";
            literal1 = new System.Web.UI.LiteralControl(" ");
            container.Controls.Add(literal1);
            labelWorkdayServiceType1 = this.BuildControllabelWorkdayServiceType();
            container.Controls.Add(labelWorkdayServiceType1);
            literal2 = new System.Web.UI.LiteralControl(" ");
            container.Controls.Add(literal2);
            radioServiceTypeService1 = this.BuildControlradioServiceTypeService();
            container.Controls.Add(radioServiceTypeService1);
            literal3 = new System.Web.UI.LiteralControl(" ");
            container.Controls.Add(literal3);
            radioServiceTypeReport1 = this.BuildControlradioServiceTypeReport();
            container.Controls.Add(radioServiceTypeReport1);
            literal4 = new System.Web.UI.LiteralControl(" <br /> ");
            container.Controls.Add(literal4);
            labelWorkdayService1 = this.BuildControllabelWorkdayService();
            container.Controls.Add(labelWorkdayService1);
            literal5 = new System.Web.UI.LiteralControl(" ");
            container.Controls.Add(literal5);
            uxWorkdayService1 = this.BuildControluxWorkdayService();
            container.Controls.Add(uxWorkdayService1);
            literal6 = new System.Web.UI.LiteralControl(" <br /> ");
            container.Controls.Add(literal6);
            labelServiceOperation1 = this.BuildControllabelServiceOperation();
            container.Controls.Add(labelServiceOperation1);
            literal7 = new System.Web.UI.LiteralControl(" ");
            container.Controls.Add(literal7);
            uxServiceOperation1 = this.BuildControluxServiceOperation();
            container.Controls.Add(uxServiceOperation1);
            literal8 = new System.Web.UI.LiteralControl("\r\n");
            container.Controls.Add(literal8);
            return container;
        }
        
        /// <summary>
        /// Holds only the field label and the field list, kept apart so Mode can show the field
        /// picker alone or hide it alone.
        /// </summary>
        private System.Web.UI.HtmlControls.HtmlGenericControl BuildControldivFieldContainer() {
            System.Web.UI.HtmlControls.HtmlGenericControl container;
            System.Web.UI.LiteralControl literal1;
            System.Web.UI.WebControls.Label labelServiceOperationField1;
            System.Web.UI.LiteralControl literal2;
            System.Web.UI.WebControls.DropDownList uxServiceOperationField1;
            container = new System.Web.UI.HtmlControls.HtmlGenericControl("div");
            this.divFieldContainer = container;
            container.ID = "divFieldContainer";
            literal1 = new System.Web.UI.LiteralControl(" ");
            container.Controls.Add(literal1);
            labelServiceOperationField1 = this.BuildControllabelServiceOperationField();
            container.Controls.Add(labelServiceOperationField1);
            literal2 = new System.Web.UI.LiteralControl(" ");
            container.Controls.Add(literal2);
            uxServiceOperationField1 = this.BuildControluxServiceOperationField();
            container.Controls.Add(uxServiceOperationField1);
            return container;
        }
        
        /// <summary>
        /// divAllOtherControls control.
        /// </summary>
        private global::System.Web.UI.HtmlControls.HtmlGenericControl divAllOtherControls;
        
        private System.Web.UI.WebControls.Label BuildControllabelWorkdayServiceType() {
            System.Web.UI.WebControls.Label @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.Label();
            this.labelWorkdayServiceType = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this.Page);
            @__ctrl.ID = "labelWorkdayServiceType";
            @__ctrl.CssClass = "labelSmall";
            @__ctrl.Controls.Add(new System.Web.UI.LiteralControl(global::Dravobex.ContentCentral.BusinessObjects.ResourceFiles.LocalizedResources.SR_FieldDetailsIntegrationWorkday_labelWorkdayServiceTypeResource1_Text));
            return @__ctrl;
        }
        
        /// <summary>
        /// labelWorkdayServiceType control.
        /// </summary>
        private global::System.Web.UI.WebControls.Label labelWorkdayServiceType;
        
        /// <summary>
        /// Both radio buttons share the group name WorkdayServiceType, which
        /// LoadStateFromPostBackData uses to find the posted choice, and both post back on change
        /// into the same handler.
        /// </summary>
        private System.Web.UI.WebControls.RadioButton BuildControlradioServiceTypeService() {
            System.Web.UI.WebControls.RadioButton @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.RadioButton();
            this.radioServiceTypeService = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this.Page);
            @__ctrl.ID = "radioServiceTypeService";
            @__ctrl.GroupName = "WorkdayServiceType";
            @__ctrl.CssClass = "labelSmall";
            @__ctrl.AutoPostBack = true;
            // Removing before adding keeps at most one subscription of the handler; the drop-down
            // lists use the same pattern.
            @__ctrl.CheckedChanged -= new System.EventHandler(this.radioServiceType_CheckedChanged);
            @__ctrl.CheckedChanged += new System.EventHandler(this.radioServiceType_CheckedChanged);
            @__ctrl.Text = global::Dravobex.ContentCentral.BusinessObjects.ResourceFiles.LocalizedResources.SR_FieldDetailsIntegrationWorkday_radioServiceTypeServiceResource1_Text;
            return @__ctrl;
        }
        
        /// <summary>
        /// radioServiceTypeService control.
        /// </summary>
        private global::System.Web.UI.WebControls.RadioButton radioServiceTypeService;
        
        private System.Web.UI.WebControls.RadioButton BuildControlradioServiceTypeReport() {
            System.Web.UI.WebControls.RadioButton @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.RadioButton();
            this.radioServiceTypeReport = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this.Page);
            @__ctrl.ID = "radioServiceTypeReport";
            @__ctrl.GroupName = "WorkdayServiceType";
            @__ctrl.CssClass = "labelSmall";
            @__ctrl.AutoPostBack = true;
            @__ctrl.CheckedChanged -= new System.EventHandler(this.radioServiceType_CheckedChanged);
            @__ctrl.CheckedChanged += new System.EventHandler(this.radioServiceType_CheckedChanged);
            @__ctrl.Text = global::Dravobex.ContentCentral.BusinessObjects.ResourceFiles.LocalizedResources.SR_FieldDetailsIntegrationWorkday_radioServiceTypeReportResource1_Text;
            return @__ctrl;
        }
        
        /// <summary>
        /// radioServiceTypeReport control.
        /// </summary>
        private global::System.Web.UI.WebControls.RadioButton radioServiceTypeReport;
        
        private System.Web.UI.WebControls.Label BuildControllabelWorkdayService() {
            System.Web.UI.WebControls.Label @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.Label();
            this.labelWorkdayService = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this.Page);
            @__ctrl.ID = "labelWorkdayService";
            @__ctrl.CssClass = "labelSmall";
            @__ctrl.Controls.Add(new System.Web.UI.LiteralControl(global::Dravobex.ContentCentral.BusinessObjects.ResourceFiles.LocalizedResources.SR_FieldDetailsIntegrationWorkday_labelWorkdayServiceResource1_Text));
            return @__ctrl;
        }
        
        /// <summary>
        /// labelWorkdayService control.
        /// </summary>
        private global::System.Web.UI.WebControls.Label labelWorkdayService;
        
        /// <summary>
        /// Posts back on selection so the operation list can be rebuilt for the chosen service or
        /// report.
        /// </summary>
        private System.Web.UI.WebControls.DropDownList BuildControluxWorkdayService() {
            System.Web.UI.WebControls.DropDownList @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.DropDownList();
            this.uxWorkdayService = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this.Page);
            @__ctrl.ID = "uxWorkdayService";
            @__ctrl.CssClass = "dropDownNoMargin";
            @__ctrl.AutoPostBack = true;
            @__ctrl.SelectedIndexChanged -= new System.EventHandler(this.uxWorkdayService_SelectedIndexChanged);
            @__ctrl.SelectedIndexChanged += new System.EventHandler(this.uxWorkdayService_SelectedIndexChanged);
            return @__ctrl;
        }
        
        /// <summary>
        /// uxWorkdayService control.
        /// </summary>
        private global::System.Web.UI.WebControls.DropDownList uxWorkdayService;
        
        private System.Web.UI.WebControls.Label BuildControllabelServiceOperation() {
            System.Web.UI.WebControls.Label @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.Label();
            this.labelServiceOperation = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this.Page);
            @__ctrl.ID = "labelServiceOperation";
            @__ctrl.CssClass = "labelSmall";
            @__ctrl.Controls.Add(new System.Web.UI.LiteralControl(global::Dravobex.ContentCentral.BusinessObjects.ResourceFiles.LocalizedResources.SR_FieldDetailsIntegrationWorkday_labelServiceOperationResource1_Text));
            return @__ctrl;
        }
        
        /// <summary>
        /// labelServiceOperation control.
        /// </summary>
        private global::System.Web.UI.WebControls.Label labelServiceOperation;
        
        /// <summary>
        /// Posts back on selection so the field list can be rebuilt for the chosen operation.
        /// </summary>
        private System.Web.UI.WebControls.DropDownList BuildControluxServiceOperation() {
            System.Web.UI.WebControls.DropDownList @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.DropDownList();
            this.uxServiceOperation = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this.Page);
            @__ctrl.ID = "uxServiceOperation";
            @__ctrl.CssClass = "dropDownNoMargin";
            @__ctrl.AutoPostBack = true;
            @__ctrl.SelectedIndexChanged -= new System.EventHandler(this.uxServiceOperation_SelectedIndexChanged);
            @__ctrl.SelectedIndexChanged += new System.EventHandler(this.uxServiceOperation_SelectedIndexChanged);
            return @__ctrl;
        }
        
        /// <summary>
        /// uxServiceOperation control.
        /// </summary>
        private global::System.Web.UI.WebControls.DropDownList uxServiceOperation;
        
        /// <summary>
        /// divFieldContainer control.
        /// </summary>
        private global::System.Web.UI.HtmlControls.HtmlGenericControl divFieldContainer;
        
        private System.Web.UI.WebControls.Label BuildControllabelServiceOperationField() {
            System.Web.UI.WebControls.Label @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.Label();
            this.labelServiceOperationField = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this.Page);
            @__ctrl.ID = "labelServiceOperationField";
            @__ctrl.CssClass = "labelSmall";
            @__ctrl.Controls.Add(new System.Web.UI.LiteralControl("Field:"));
            // Passing null applies the localized default caption to this label as soon as it
            // exists; callers can replace it later through FieldLabelOverride.
            this.FieldLabelOverride = null;
            return @__ctrl;
        }
        
        /// <summary>
        /// labelServiceOperationField control.
        /// </summary>
        private global::System.Web.UI.WebControls.Label labelServiceOperationField;
        
        private System.Web.UI.WebControls.DropDownList BuildControluxServiceOperationField() {
            System.Web.UI.WebControls.DropDownList @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.DropDownList();
            this.uxServiceOperationField = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this.Page);
            @__ctrl.ID = "uxServiceOperationField";
            @__ctrl.CssClass = "dropDownNoMargin";
            // No postback here: the chosen field is only read when selections are saved or
            // checked, and no other list depends on it.
            @__ctrl.AutoPostBack = false;
            return @__ctrl;
        }
        
        /// <summary>
        /// uxServiceOperationField control.
        /// </summary>
        private global::System.Web.UI.WebControls.DropDownList uxServiceOperationField;
        
        /// <summary>
        /// These must stay equal to the IDs given to the radio buttons in their Build methods,
        /// because the posted radio group carries the checked button's ID as its value and
        /// LoadStateFromPostBackData compares against these strings.
        /// </summary>
        private const string RadioServiceTypeServiceId = "radioServiceTypeService";
        private const string RadioServiceTypeReportId = "radioServiceTypeReport";
        
        /// <summary>
        /// Child IDs and the radio group name used to build the form keys read by
        /// LoadStateFromPostBackData; DropDownListWorkdayServiceGroupName holds the radio group
        /// name, not a list ID.
        /// </summary>
        private const string DropDownListWorkdayServiceId = "uxWorkdayService";
        private const string DropDownListServiceOperationId = "uxServiceOperation";
        private const string DropDownListWorkdayServiceGroupName = "WorkdayServiceType";
        private const string DropDownListServiceOperationFieldId = "uxServiceOperationField";
        /// <summary>
        /// ViewState key under which Initialize stores the integration application id and OnLoad
        /// reads it back on postback.
        /// </summary>
        const string ViewStateIdIntegrationApplicationId = "_integrationApplicationId";
        
        /// <summary>
        /// API version read from the Workday integration application during Initialize and passed
        /// to GetPropertiesForServiceObject; it stays null until an initialization with
        /// initResourceTypes reaches that step.
        /// </summary>
        private string _apiVersionEnumName;
        
        /// <summary>
        /// Makes the OnLoad body run once per instance, whether it is reached from the page
        /// lifecycle or from the Load event raised by RaiseOnLoad.
        /// </summary>
        private bool _onLoadProcessed;
        private object _onLoadProcessedLockObject = new object();
        /// <summary>
        /// Set once Initialize has run for the current integration application id and cleared when
        /// a different id arrives, so the next call initializes again; GetServiceObjectProperties
        /// returns nothing while it is false.
        /// </summary>
        private bool _initialized;
        private object _initializeLockObject = new object();
        
        /// <summary>
        /// Guid.Empty until Initialize receives a record; with that value the API version lookup is
        /// skipped.
        /// </summary>
        private Guid _integrationApplicationId;
        
        /// <summary>
        /// Defaults to AllControls, the first member of ControlMode, until Mode is set.
        /// </summary>
        private ControlMode _mode;

        /// <summary>
        /// ReloadServiceDropDown throws for any value except FilterData, PopulateFieldData and
        /// ExportData, so this should be set through OperationUsage before any list is loaded.
        /// </summary>
        private OperationUsage _operationUsage;
        
        /// <summary>
        /// Handler wired in the constructor; it forwards the Load event to the overridden OnLoad.
        /// </summary>
        private void FieldDetailsIntegrationWorkday_Load(object sender, EventArgs e)
        {
            OnLoad(e);
        }

        /// <summary>
        /// Overrides OnLoad without calling the base method, so the Load event itself is raised
        /// only through RaiseOnLoad; the once-only flag absorbs the second entry when both paths
        /// run.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            // The check and the set happen under one lock, so only the first caller goes on.
            lock (_onLoadProcessedLockObject)
            {
                if (_onLoadProcessed)
                {
                    return;
                }

                _onLoadProcessed = true;
            }

            // On a first request there is nothing to restore; on postback the id saved in
            // ViewState restores the initialization state that GetServiceObjectProperties and the
            // event handlers rely on.
            if (Page.IsPostBack)
            {
                // A missing entry casts to a null Guid?, and then nothing is initialized.
                var integrationApplicationId = (Guid?)ViewState[ViewStateIdIntegrationApplicationId];

                if (integrationApplicationId.HasValue)
                {
                    // A record carrying only the id is enough, because Initialize reads nothing
                    // else from it.
                    var fieldList = new DocTypeFieldListWorkday()
                    {
                        IntegrationApplicationId = integrationApplicationId.Value
                    };

                    Initialize(fieldList, true);
                }
            }
        }

        /// <summary>
        /// Rebuilds the selections from raw posted form values instead of from the controls' own
        /// post data. If the radio group value is absent or unknown, it returns false and leaves
        /// the controls untouched. Otherwise it fills a record and applies it through
        /// SetControlsFromField, which reloads every list.
        /// </summary>
        public bool LoadStateFromPostBackData(NameValueCollection postBackData,
            Guid integrationApplicationId)
        {
            var dataLoaded = false;

            // Each key is the control's ID, a dollar sign and the child ID or group name; for an
            // ID of fieldWd the service list key is fieldWd$uxWorkdayService.
            var idPrefix = ID;
            var radioServiceTypeUniqueId = idPrefix + "$" + DropDownListWorkdayServiceGroupName;
            var dropDownListWorkdayServiceUniueId = idPrefix + "$" + DropDownListWorkdayServiceId;
            var dropDownListServiceOperationUniqueId = idPrefix + "$" + DropDownListServiceOperationId;
            var dropDownListServiceOperationFieldUniqueId = idPrefix + "$" + DropDownListServiceOperationFieldId;

            ServiceType serviceType;
            // The matched values are the two radio ID constants; the default branch gives
            // serviceType a value that the rest of the method never reads, because dataLoaded
            // stays false.
            switch (postBackData[radioServiceTypeUniqueId])
            {
                case RadioServiceTypeReportId:
                    serviceType = ServiceType.Report;
                    dataLoaded = true;
                    break;
                case RadioServiceTypeServiceId:
                    serviceType = ServiceType.Service;
                    dataLoaded = true;
                    break;
                default:
                    serviceType = ServiceType.Service;
                    break;
            }

            //only attempt to load the rest of the data if we could log the serviceType
            if (dataLoaded)
            {
                //handle cases where it's non-existant - e.g. value null
                string service;
                // A list that posted nothing falls back to the value of its current first item, or
                // to null when the list is empty; the operation and field lists below follow the
                // same rule.
                if (postBackData[dropDownListWorkdayServiceUniueId] == null)
                {
                    service = uxWorkdayService.Items.Count == 0 ? null : uxWorkdayService.Items[0].Value;
                }
                else
                {
                    service = postBackData[dropDownListWorkdayServiceUniueId];
                }

                string serviceOperation;
                if (postBackData[dropDownListServiceOperationUniqueId] == null)
                {
                    serviceOperation = uxServiceOperation.Items.Count == 0 ? null : uxServiceOperation.Items[0].Value;
                }
                else
                {
                    serviceOperation = postBackData[dropDownListServiceOperationUniqueId];
                }

                string serviceOperationField;
                if (postBackData[dropDownListServiceOperationFieldUniqueId] == null)
                {
                    serviceOperationField = uxServiceOperationField.Items.Count == 0
                        ? null
                        : uxServiceOperationField.Items[0].Value;
                }
                else
                {
                    serviceOperationField = postBackData[dropDownListServiceOperationFieldUniqueId];
                }

                // IntegrationApplicationId comes from the caller because the posted data carries
                // no id.
                var fieldList = new DocTypeFieldListWorkday()
                {
                    IntegrationApplicationId = integrationApplicationId,
                    ServiceType = (int)serviceType,
                    Service = service,
                    ServiceOperation = serviceOperation,
                    ServiceField = serviceOperationField
                };
                
                // Passing false selects the posted values instead of the defaults for a new list;
                // each value must match an item of its list as reloaded, since SelectedValue is
                // set on each list in turn.
                SetControlsFromField(fieldList, false);
            }

            return dataLoaded;
        }

        /// <summary>
        /// Records the integration application id from fieldList, in the field and in ViewState,
        /// and then runs the one-time setup for that id. A null fieldList keeps the current id and
        /// runs the setup only if it has not run yet.
        /// </summary>
        private void Initialize(DocTypeFieldListWorkday fieldList, bool initResourceTypes)
        {
            lock (_initializeLockObject)
            {
                if (fieldList != null)
                {
                    // IntegrationApplicationId must have a value here; an id different from the
                    // stored one resets _initialized so that setup runs again for the new
                    // application.
                    if (_integrationApplicationId != fieldList.IntegrationApplicationId.Value)
                    {
                        _initialized = false;
                    }

                    _integrationApplicationId = fieldList.IntegrationApplicationId.Value;

                    // Saved so that OnLoad can recreate the initialization on the next postback.
                    ViewState[ViewStateIdIntegrationApplicationId] = _integrationApplicationId;
                }

                //ensure we only process this once
                if (_initialized)
                {
                    return;
                }

                _initialized = true;
            }

            // Only the call that set _initialized reaches this point, so the initResourceTypes
            // value of that call decides whether _apiVersionEnumName is read; later calls for the
            // same id return above. An empty id skips the lookup and leaves the version as it was.
            if (initResourceTypes && _integrationApplicationId != Guid.Empty)
            {
                Workday workday = new Workday(_integrationApplicationId);
                _apiVersionEnumName = workday.ApiVersion;
            }
        }

        /// <summary>
        /// Raises the Load event through the base implementation; the control's own handler then
        /// enters the overridden OnLoad, which runs its body only if it has not run already.
        /// </summary>
        public void RaiseOnLoad()
        {
            base.OnLoad(EventArgs.Empty);
        }

        /// <summary>
        /// Clears and refills the service list for serviceType under the current _operationUsage,
        /// selects the first entry if there is one, and can cascade into the operation list. For
        /// services the only entry is Resource_Management, with the enum name as both text and
        /// value. For reports each entry shows the report name and carries its key as the value,
        /// which GetServiceObjectProperties later parses as a Guid.
        /// </summary>
        private void ReloadServiceDropDown(ServiceType serviceType, bool triggerSelectionChanged)
        {
            uxWorkdayService.Items.Clear();

            if (serviceType == ServiceType.Service)
            {
                switch (_operationUsage)
                {
                    case OperationUsage.FilterData:
                    case OperationUsage.PopulateFieldData:
                    case OperationUsage.ExportData:
                        uxWorkdayService.Items.Add(new ListItem(ServiceService.Resource_Management.ToString()));
                        break;

                    default:
                        // Any usage other than the three listed throws, so OperationUsage must
                        // hold one of them first.
                        throw new NotImplementedException();
                }
            }
            else
            {
                switch (_operationUsage)
                {
                    case OperationUsage.FilterData:
                    case OperationUsage.PopulateFieldData:
                        // Reports are read from the database for the current integration
                        // application id, so Initialize must have recorded that id beforehand.
                        foreach (var reportEntry in Workday.GetAllReportsFromDatabase(_integrationApplicationId))
                        {
                            uxWorkdayService.Items.Add(new ListItem(reportEntry.Value.Name, reportEntry.Key.ToString())
                            );
                        }

                        break;
                    // With ExportData the list stays empty; the cascade below then clears the
                    // operation list and leaves the field list as it was.
                    case OperationUsage.ExportData:
                        //reports are not an option for exporting
                        break;
                    default:
                        throw new NotImplementedException();
                }
            }

            //ensure there's a selection
            if (uxWorkdayService.Items.Count > 0)
            {
                uxWorkdayService.SelectedIndex = 0;
            }

            // When triggered, the operation and field lists are rebuilt for the newly selected
            // first entry; with no entries only the operation list is cleared.
            if (triggerSelectionChanged)
            {
                RaiseServiceSelectedIndexChanged();
            }
        }

        private void RaiseServiceSelectedIndexChanged()
        {
            uxWorkdayService_SelectedIndexChanged(uxWorkdayService, EventArgs.Empty);
        }

        /// <summary>
        /// Applies a stored record to the controls. The id is registered first through Initialize,
        /// because the report list and the field lookup need it. With initializingNewList the
        /// record's other values are ignored and Report is chosen, with the first report, operation
        /// and field in effect.
        /// </summary>
        public void SetControlsFromField(DocTypeFieldListWorkday fieldList, bool initializingNewList)
        {
            Initialize(fieldList, true);

            if (initializingNewList)
            {
                //pick Report as the default by setting the Report radio
                //  button and reloading the service drop down
                radioServiceTypeReport.Checked = true;
                ReloadServiceDropDown(ServiceType.Report, true);
            }
            else
            {
                // Any stored type other than Service loads the report list, but a radio button is
                // checked only for an exact Service or Report match.
                var serviceType = (ServiceType)fieldList.ServiceType;
                radioServiceTypeService.Checked = serviceType == ServiceType.Service;
                radioServiceTypeReport.Checked = serviceType == ServiceType.Report;

                // Each stage is reloaded before its stored value is selected, and each selection
                // is followed by a rebuild of the next list, because a value can be selected only
                // once it is among the items: type, then service, then operation, then field.
                ReloadServiceDropDown((ServiceType)fieldList.ServiceType, true);

                uxWorkdayService.SelectedValue = fieldList.Service;
                // Rebuilds the operations for the stored service, replacing those built for the
                // first entry during the reload.
                RaiseServiceChanged();

                uxServiceOperation.SelectedValue = fieldList.ServiceOperation;
                RaiseServiceOperationChanged();

                uxServiceOperationField.SelectedValue = fieldList.ServiceField;
            }
        }

        /// <summary>
        /// Reports whether the pickers that Mode shows hold a choice. A DropDownList with items
        /// reports its first item as selected, so these tests in effect check that the lists are
        /// not empty. For example, in HideServiceOperationField mode with Report checked, one
        /// report and Execute listed, the result is true even when the field list is empty.
        /// </summary>
        public bool AllFieldsHaveSelections()
        {
            var allFieldsHaveSelections = (radioServiceTypeReport.Checked || radioServiceTypeService.Checked) &&
                                          uxWorkdayService.SelectedIndex != -1 &&
                                          uxServiceOperation.SelectedIndex != -1;

            var thisControlsSelectionIsValid = uxServiceOperationField.SelectedIndex != -1;

            switch (_mode)
            {
                case ControlMode.AllControls:
                    return allFieldsHaveSelections && thisControlsSelectionIsValid;

                case ControlMode.HideServiceOperationField:
                    return allFieldsHaveSelections;

                case ControlMode.OnlyShowServiceOperationField:
                    return thisControlsSelectionIsValid;

                default:
                    // Reached only by a ControlMode value outside the three declared members.
                    throw new Exception();
            }
        }

        /// <summary>
        /// Copies the current selections into fieldList. Initialize runs with initResourceTypes
        /// false, so no API version is read, but a first initialization for this id still marks the
        /// control as initialized.
        /// </summary>
        public void SetFieldFromControls(DocTypeFieldListWorkday fieldList)
        {
            Initialize(fieldList, false);
            
            fieldList.IntegrationApplicationId = _integrationApplicationId;

            fieldList.Service = uxWorkdayService.SelectedValue;
            // Anything except a checked Service radio is saved as Report, including the case where
            // neither radio is checked.
            fieldList.ServiceType = !radioServiceTypeService.Checked
                ? (int)IntegrationApplication.Workday.ServiceType.Report
                : (int)IntegrationApplication.Workday.ServiceType.Service;
            // An empty list gives an empty string, because SelectedValue has no selection to
            // return.
            fieldList.ServiceOperation = uxServiceOperation.SelectedValue;
            fieldList.ServiceField = uxServiceOperationField.SelectedValue;
        }

        /// <summary>
        /// Rebuilds the operation list for the selected service and, when operations were added,
        /// rebuilds the field list for the first one. Service versus report follows the Service
        /// radio, so with neither radio checked the report branch runs.
        /// </summary>
        protected void uxWorkdayService_SelectedIndexChanged(object sender, EventArgs e)
        {
            uxServiceOperation.Items.Clear();

            // No selection means the service list is empty; the operation list stays cleared and
            // the field list keeps its items.
            if (uxWorkdayService.SelectedIndex == -1)
            {
                return;
            }

            ServiceType serviceType = radioServiceTypeService.Checked ? ServiceType.Service : ServiceType.Report;

            if (serviceType == ServiceType.Service)
            {
                // The value is parsed back into ServiceService, which works for the entries
                // ReloadServiceDropDown adds because their value is the enum name.
                var serviceService = (ServiceService)Enum.Parse(typeof(ServiceService), uxWorkdayService.SelectedValue);

                switch (_operationUsage)
                {
                    case OperationUsage.FilterData:
                    case OperationUsage.PopulateFieldData:
                        // The operations offered are the Resource_ManagementOperation members
                        // whose attribute allows the current usage, in enum value order.
                        if (serviceService == ServiceService.Resource_Management)
                        {
                            foreach (
                                var operationName in
                                GetOperationNamesBasedOnOperationUsage<Resource_ManagementOperation>(
                                    _operationUsage))
                            {
                                uxServiceOperation.Items.Add(new ListItem(operationName));
                            }

                            // No explicit selection is made; the first operation is in effect, so
                            // the field list is built for it.
                            uxServiceOperation_SelectedIndexChanged(uxServiceOperation, EventArgs.Empty);
                        }

                        break;

                    // Same steps as the branch above; both branches filter by the attribute and
                    // differ only in the usage value passed.
                    case OperationUsage.ExportData:
                        if (serviceService == ServiceService.Resource_Management)
                        {
                            foreach (
                                var operationName in
                                GetOperationNamesBasedOnOperationUsage<Resource_ManagementOperation>(
                                    _operationUsage))
                            {
                                uxServiceOperation.Items.Add(new ListItem(operationName));
                            }

                            uxServiceOperation_SelectedIndexChanged(uxServiceOperation, EventArgs.Empty);
                        }

                        break;

                    default:
                        break;
                }
            }
            else
            {
                //serviceType == ServiceType.Report

                switch (_operationUsage)
                {
                    case OperationUsage.FilterData:
                    case OperationUsage.PopulateFieldData:
                        // Reports offer the single operation Execute.
                        uxServiceOperation.Items.Add(new ListItem(AllReportsOperation.Execute.ToString()));
                        uxServiceOperation_SelectedIndexChanged(uxServiceOperation, EventArgs.Empty);
                        break;

                    // With ExportData no operation is listed and the field list is not rebuilt.
                    case OperationUsage.ExportData:
                        //reports are not an option for exporting
                        break;

                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Collects the names of the TEnum members whose WorkdayServiceOperationAttribute allows
        /// operationUsage. The first such attribute of each member is used, so every member is
        /// expected to carry one. A member is kept when every bit set in operationUsage is also set
        /// in the attribute's OperationUsage, so asking for a combined usage needs all of its parts
        /// on the attribute. Names come back in the order Enum.GetValues returns them, which is by
        /// underlying value.
        /// </summary>
        private static string[] GetOperationNamesBasedOnOperationUsage<TEnum>(OperationUsage operationUsage)
        {
            var enumType = typeof(TEnum);

            List<string> operationNames = new List<string>();

            foreach (var enumVal in Enum.GetValues(enumType))
            {
                var theAttribute =
                    ((Enum)enumVal).GetMemberCustomAttributes<WorkdayServiceOperationAttribute>(false)[0];
                if ((theAttribute.OperationUsage & operationUsage) == operationUsage)
                {
                    operationNames.Add(enumVal.ToString());
                }
            }

            return operationNames.ToArray();
        }

        /// <summary>
        /// Rebuilds the field list from the properties of the selected operation, showing each
        /// property's DisplayName and storing its Name as the value. In HideServiceOperationField
        /// mode the field list is left as it was, since it is not shown.
        /// </summary>
        protected void uxServiceOperation_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_mode == ControlMode.AllControls || _mode == ControlMode.OnlyShowServiceOperationField)
            {
                var props = GetServiceObjectProperties();

                var objectPropertyListItems = props.Select(x => new ListItem(x.DisplayName, x.Name)).ToArray();
                uxServiceOperationField.Items.Clear();
                uxServiceOperationField.Items.AddRange(objectPropertyListItems);
            }
        }

        /// <summary>
        /// Asks API.Util for the properties of the selected service and operation, passing the
        /// integration application id, the usage and the API version from initialization. Before
        /// any initialization it returns an empty array without calling the API.
        /// </summary>
        public ServiceOperationPropertyMetadata[] GetServiceObjectProperties()
        {
            if (!_initialized)
            {
                return new ServiceOperationPropertyMetadata[0];
            }

            // Here only a checked Report radio means reports, so with neither radio checked this
            // method treats the choice as a service.
            var serviceType = radioServiceTypeReport.Checked ? ServiceType.Report : ServiceType.Service;
            // For reports the service list value is the report key and must parse as a Guid; for
            // services no report id is passed.
            Guid? reportId = !radioServiceTypeReport.Checked ? (Guid?)null : Guid.Parse(uxWorkdayService.SelectedValue);
            return API.Util.GetPropertiesForServiceObject(_integrationApplicationId, serviceType, uxWorkdayService.SelectedValue, uxServiceOperation.SelectedValue, _operationUsage, _apiVersionEnumName, reportId);
        }

        /// <summary>
        /// Replays a radio change for code that sets the radios directly; the handler ignores the
        /// sender and reads the radios itself.
        /// </summary>
        public void RaiseServiceTypeChanged()
        {
            radioServiceType_CheckedChanged(
                radioServiceTypeService.Checked ? (object)radioServiceTypeService : radioServiceTypeReport,
                EventArgs.Empty);
        }

        /// <summary>
        /// Replays a service selection so that the operation and field lists match the service
        /// list.
        /// </summary>
        public void RaiseServiceChanged()
        {
            uxWorkdayService_SelectedIndexChanged(uxWorkdayService, EventArgs.Empty);
        }

        /// <summary>
        /// Replays an operation selection so that the field list matches the operation list.
        /// </summary>
        public void RaiseServiceOperationChanged()
        {
            uxServiceOperation_SelectedIndexChanged(uxServiceOperation, EventArgs.Empty);
        }

        /// <summary>
        /// Shared by both radio buttons. The Service radio decides, so any state other than Service
        /// checked reloads the report list, and the cascade resets service, operation and field to
        /// their first entries.
        /// </summary>
        protected void radioServiceType_CheckedChanged(object sender, EventArgs e)
        {
            if (radioServiceTypeService.Checked)
            {
                ReloadServiceDropDown(ServiceType.Service, true);
            }
            else
            {
                ReloadServiceDropDown(ServiceType.Report, true);
            }
        }

        /// <summary>
        /// Deletes the Workday record whose primary key is the field's IntegrationDataSource value,
        /// regardless of the control's selections; nothing happens when no such record loads, and
        /// IntegrationDataSource must have a value.
        /// </summary>
        public void RemoveFromDatabase(DocTypeField field)
        {
            var fieldList = new DocTypeFieldListWorkday();
            if (fieldList.LoadByPrimaryKey(field.IntegrationDataSource.Value))
            {
                fieldList.MarkAsDeleted();
                fieldList.Save();
            }
        }

        /// <summary>
        /// Shows or hides the two divs with an inline display:none style, and also decides whether
        /// the field list is rebuilt and which pickers AllFieldsHaveSelections checks; setting it
        /// reloads no list.
        /// </summary>
        public ControlMode Mode
        {
            get { return _mode; }
            set
            {
                _mode = value;
                // A value outside the three members changes _mode but leaves both divs as they
                // were.
                switch (value)
                {
                    case ControlMode.AllControls:
                        divAllOtherControls.Style.Remove(HtmlTextWriterStyle.Display);
                        divFieldContainer.Style.Remove(HtmlTextWriterStyle.Display);
                        break;

                    case ControlMode.HideServiceOperationField:
                        divAllOtherControls.Style.Remove(HtmlTextWriterStyle.Display);
                        divFieldContainer.Style.Add(HtmlTextWriterStyle.Display, "none");
                        break;

                    case ControlMode.OnlyShowServiceOperationField:
                        divAllOtherControls.Style.Add(HtmlTextWriterStyle.Display, "none");
                        divFieldContainer.Style.Remove(HtmlTextWriterStyle.Display);
                        break;
                }
            }
        }

        /// <summary>
        /// Reads Report only when the Report radio is checked. Setting it checks exactly one radio
        /// and reloads the service list, so the service, operation and field selections reset to
        /// their first entries.
        /// </summary>
        public ServiceType ServiceType
        {
            get
            {
                return radioServiceTypeReport.Checked ? ServiceType.Report : ServiceType.Service;
            }
            set
            {
                var isReport = value == ServiceType.Report;

                radioServiceTypeReport.Checked = isReport;
                radioServiceTypeService.Checked = !isReport;

                RaiseServiceTypeChanged();
            }
        }

        /// <summary>
        /// Setting selects a service by value and rebuilds the operation and field lists for it;
        /// the value must be one of the service list's items.
        /// </summary>
        public string Service
        {
            get { return uxWorkdayService.SelectedValue; }
            set { uxWorkdayService.SelectedValue = value; RaiseServiceChanged(); }
        }

        /// <summary>
        /// Setting selects an operation by value and rebuilds the field list for it.
        /// </summary>
        public string ServiceOperation
        {
            get { return uxServiceOperation.SelectedValue; }
            set { uxServiceOperation.SelectedValue = value; RaiseServiceOperationChanged(); }
        }

        /// <summary>
        /// Selects a field by value only; no other list depends on it.
        /// </summary>
        public string Field
        {
            get { return uxServiceOperationField.SelectedValue; }
            set { uxServiceOperationField.SelectedValue = value; }
        }

        /// <summary>
        /// Changing the usage only enables or disables the Report radio, without unchecking it;
        /// lists already loaded are not rebuilt until the next reload.
        /// </summary>
        public OperationUsage OperationUsage
        {
            get { return _operationUsage; }
            set
            {
                _operationUsage = value;

                //reports are not an option for exporting
                radioServiceTypeReport.Enabled = !(_operationUsage == OperationUsage.ExportData);
            }
        }

        /// <summary>
        /// Write-only caption for the field label; null restores the localized default text.
        /// </summary>
        public string FieldLabelOverride
        {
            set
            {
                if (value == null)
                {
                    this.labelServiceOperationField.Text = Dravobex.ContentCentral.BusinessObjects.ResourceFiles.LocalizedResources.SR_FieldDetailsIntegrationWorkday_labelServiceOperationFieldResource1_Text;
                }
                else
                {
                    this.labelServiceOperationField.Text = value;
                }
            }
        }

        /// <summary>
        /// Which parts the control shows: everything, everything except the field picker, or only
        /// the field picker.
        /// </summary>
        public enum ControlMode
        {
            AllControls,
            HideServiceOperationField,
            OnlyShowServiceOperationField
        }
    }
}
