/*
 * Loads system-wide settings into controls nested inside an explorer bar and writes them back when
 * Apply is clicked. On the first request, OnLoad reads each settings object into its controls. On
 * every request it sets group visibility by edition, rebuilds the catalog admin permission table,
 * recomputes dependent row visibility and binds the business-hours and holiday grids. The weekly
 * schedule and the holiday list are kept in fields that round-trip through view state between grid
 * events and Apply. Apply validates its input, saves each settings object in turn with a few more
 * checks along the way, and then redirects to the admin main menu.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
 
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Licensing;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;
using Dravobex.ContentCentral.SearchEngine;
using Dravobex.ContentCentral.WebUI.Admin;
using Dravobex.ContentCentral.WebUI.Controls;
using EntitySpaces.Interfaces;
using Infragistics.WebUI.WebDataInput;
using Infragistics.Web.UI.NavigationControls;
using Infragistics.Web.UI.EditorControls;
using Dravobex.ContentCentral.WebUI.Classic;
using Dravobex.ContentCentral.BusinessObjects.Imaging.Barcoding;
using EntitySpaces.Core;
 
namespace Dravobex.ContentCentral.WebUI.Classic.Admin {
    /// <summary>
    /// Every control used here sits inside the explorer bar barSettings. Handlers therefore reach
    /// each one by group value, item value and control ID through FindControl and a cast. Renaming
    /// an ID or value in the markup breaks the matching string here at run time, not at compile
    /// time. Some items are reached through Items[0] of a parent item, so that nesting has to be
    /// kept as well.
    /// </summary>
    public class AdminSystemSettings : AdminBasePage {
        #region private members
 
        /// <summary>
        /// Catalog admin permission data for this request. OnLoad loads it and builds its check-box
        /// table. ibApply_Click then reads those check boxes back into this same instance and saves
        /// it.
        /// </summary>
        private CatalogAdminPermission catAdmPermissions = new CatalogAdminPermission();
 
        /// <summary>
        /// View-state keys for the business-hours and holiday lists. The Bind methods write under
        /// these keys, and OnLoad reads them back on postback.
        /// </summary>
        const string VS_BusinessHours = "VS_BusinessHours";
        const string VS_BusinessHoursHolidays = "VS_BusinessHoursHolidays";
        /// <summary>
        /// Working copies of the weekly schedule and the holiday list. On postback OnLoad restores
        /// them from view state. The grid events and SaveBusinessHours change them in place, and
        /// ibApply_Click saves them. Because they are stored in view state, their element types
        /// have to be serializable.
        /// </summary>
        List<BusinessHoursSettings.DaySettings> _businessHours;
        List<BusinessHoursSettings.HolidaySettings> _businessHoursHolidays;
 
        #endregion
 
        /// <summary>
        /// Fields named after control IDs in the markup; ASP.NET assigns them when the page is
        /// built. Of these, only barSettings, panelError and labelError are referenced by the code
        /// below.
        /// </summary>
        protected HtmlHead Head1;
        protected HtmlForm form1;
        protected Infragistics.Web.UI.WebScriptManager WebScriptManager1;
        protected wucAdminTop WucAdminTop1;
        protected Label Label4;
        protected WebExplorerBar barSettings;
        protected Panel panelError;
        protected Label labelError;
        protected Infragistics.WebUI.WebDataInput.WebImageButton ibApply;
        protected Infragistics.WebUI.WebDataInput.WebImageButton ibCancel;
 
        /// <summary>
        /// Both grids get their columns here, before view state and posted data are processed.
        /// Dynamically added columns have to exist on every request for a GridView to recreate its
        /// rows on postback, so this step cannot move to a first-load-only branch.
        /// PagePermissionType is assigned before base.OnInit is called.
        /// </summary>
        protected override void OnInit(EventArgs e) {
            PrepareBusinessHoursGrid();
            PrepareBusinessHoursHolidaysGrid();
            PagePermissionType = AdminPermission.PermissionType.NotAllowed;
            base.OnInit(e);
        }
 
        /// <summary>
        /// Runs on every request. It resolves the explorer-bar items and sets group visibility by
        /// edition. On the first request only, it fills the controls from stored settings. Then, on
        /// every request, it regenerates the permission table, recomputes dependent visibility and
        /// binds both business-hours grids.
        /// </summary>
        protected override void OnLoad(EventArgs e) {
            base.OnLoad(e);
 
            #region get all controls from the different explorer bar items...
 
            // ibApply_Click repeats these same group and item lookups. Keep the value strings
            // identical in both methods and in the markup.
            ExplorerBarItem ebiAdminPermission = (ExplorerBarItem)barSettings.Groups.FromValue("groupAdminPermissionSettings").Items.FromValue("itemAdminPermissionSettings");
            ExplorerBarItem ebiAPSettings = (ExplorerBarItem)barSettings.Groups.FromValue("groupApprovalProcessSettings").Items.FromValue("itemApprovalProcessSettings");
            ExplorerBarItem ebiCaptureSettings = (ExplorerBarItem)barSettings.Groups.FromValue("groupCaptureSettings").Items.FromValue("itemCaptureSettings");
            // Image capture, OCR and PDF capture controls sit one level deeper. The named item is
            // a parent whose first child item holds the controls, which is why Items[0] is used
            // here and in ibApply_Click.
            ExplorerBarItem ebiImageCaptureSettings = (ExplorerBarItem)barSettings.Groups.FromValue("groupCaptureSettings").Items.FromValue("itemImageCaptureSettings").Items[0];
            ExplorerBarItem ebiOcrSettings = (ExplorerBarItem)barSettings.Groups.FromValue("groupCaptureSettings").Items.FromValue("itemOcrSettings").Items[0];
            ExplorerBarItem ebiPdfCaptureSettings = (ExplorerBarItem)barSettings.Groups.FromValue("groupCaptureSettings").Items.FromValue("itemPDFElectronicCaptureSettings").Items[0];
            ExplorerBarItem ebiContentViewerSettings = (ExplorerBarItem)barSettings.Groups.FromValue("groupContentViewerSettings").Items.FromValue("itemContentViewerSettings");
            ExplorerBarItem ebiConversionSettings = (ExplorerBarItem)barSettings.Groups.FromValue("groupConversionSettings").Items.FromValue("itemConversionSettings");
            ExplorerBarItem ebiDataTableSettings = (ExplorerBarItem)barSettings.Groups.FromValue("groupDataTableSettings").Items.FromValue("itemDataTableSettings");
            ExplorerBarItem ebiDocProps = (ExplorerBarItem)barSettings.Groups.FromValue("groupDocPropsSettings").Items.FromValue("itemDocPropsSettings");
            ExplorerBarItem ebiDocTypeAdmin = (ExplorerBarItem)barSettings.Groups.FromValue("groupDocTypeAdminSettings").Items.FromValue("itemDocTypeAdminSettings");
            ExplorerBarItem ebiDragAndDrop = (ExplorerBarItem)barSettings.Groups.FromValue("groupDragAndDropSettings").Items.FromValue("itemDragAndDropSettings");
            ExplorerBarItem ebiEmail = (ExplorerBarItem)barSettings.Groups.FromValue("groupEmailSettings").Items.FromValue("itemEmailSettings");
            ExplorerBarItem ebiEmailServer = (ExplorerBarItem)barSettings.Groups.FromValue("groupEmailServerSettings").Items.FromValue("itemEmailServerSettings");
            ExplorerBarItem ebiEventLog = (ExplorerBarItem)barSettings.Groups.FromValue("groupEventLogSettings").Items.FromValue("itemEventLogSettings");
            ExplorerBarItem ebiFax = (ExplorerBarItem)barSettings.Groups.FromValue("groupFaxSettings").Items.FromValue("itemFaxSettings");
            ExplorerBarItem ebiFieldLookup = (ExplorerBarItem)barSettings.Groups.FromValue("groupFieldLookupSettings").Items.FromValue("itemFieldLookupSettings");
            ExplorerBarItem ebiFolder = (ExplorerBarItem)barSettings.Groups.FromValue("groupFolderSettings").Items.FromValue("itemFolderSettings");
            ExplorerBarItem ebiGrid = (ExplorerBarItem)barSettings.Groups.FromValue("groupGridResultsSettings").Items.FromValue("itemGridResultsSettings");
            ExplorerBarItem ebiLoginLogout = (ExplorerBarItem)barSettings.Groups.FromValue("groupLoginLogoutSettings").Items.FromValue("itemLoginLogoutSettings");
            ExplorerBarItem ebiNotification = (ExplorerBarItem)barSettings.Groups.FromValue("groupNotificationSettings").Items.FromValue("itemNotificationSettings");
            ExplorerBarItem ebiSearch = (ExplorerBarItem)barSettings.Groups.FromValue("groupSearchSettings").Items.FromValue("itemSearchSettings");
            ExplorerBarItem ebiUser = (ExplorerBarItem)barSettings.Groups.FromValue("groupUserSettings").Items.FromValue("itemUserSettings");
            ExplorerBarItem ebiViewer = (ExplorerBarItem)barSettings.Groups.FromValue("groupViewerSettings").Items.FromValue("itemViewerSettings");
            ExplorerBarItem ebiWorkflow = (ExplorerBarItem)barSettings.Groups.FromValue("groupWorkflowSettings").Items.FromValue("itemWorkflowSettings");
            ExplorerBarItem ebiWorkQueue = (ExplorerBarItem)barSettings.Groups.FromValue("groupWorkQueueSettings").Items.FromValue("itemWorkQueueSettings");
            #endregion
 
            // Set the group visibility
            barSettings.Groups.FromValue("groupAdminPermissionSettings").Visible = false;
            barSettings.Groups.FromValue("groupApprovalProcessSettings").Visible = false;
            barSettings.Groups.FromValue("groupDocTypeAdminSettings").Visible = false;
            barSettings.Groups.FromValue("groupWorkQueueSettings").Visible = false;
            ((Label)ebiEmailServer.FindControl("labelConfirmPassword")).Visible = false;
            ((Label)ebiFax.FindControl("labelConfirmationConfirmPassword")).Visible = false;
            // These groups are shown only in the Hosting and Enterprise editions. Document
            // type admin is hidden only in the Workgroup edition. This runs on every request, so
            // visibility does not depend on view state.
            if (_edition == ContentCentralEdition.Hosting || _edition == ContentCentralEdition.Enterprise) {
                barSettings.Groups.FromValue("groupAdminPermissionSettings").Visible = true;
                barSettings.Groups.FromValue("groupApprovalProcessSettings").Visible = true;
                barSettings.Groups.FromValue("groupWorkQueueSettings").Visible = true;
            }
            // The content viewer group is hidden unconditionally. Its controls are still filled on
            // the first request, and ibApply_Click still reads and saves them.
            barSettings.Groups.FromValue("groupContentViewerSettings").Visible = false;
            if (_edition != ContentCentralEdition.Workgroup) {
                barSettings.Groups.FromValue("groupDocTypeAdminSettings").Visible = true;
            }
 
            // On postback the lists come back from view state rather than from settings, so
            // unsaved holiday edits survive between requests. The holiday error panel is hidden on
            // every postback. A message from an earlier add attempt disappears unless the add
            // handler on this request shows it again.
            if (IsPostBack) {
                _businessHours = (List<BusinessHoursSettings.DaySettings>)ViewState[VS_BusinessHours];
                _businessHoursHolidays = (List<BusinessHoursSettings.HolidaySettings>)ViewState[VS_BusinessHoursHolidays];
                ((Panel)ebiWorkflow.FindControl("panelBusinessHoursHolidaysError")).Visible = false;
            }
            else {
                #region load setting values into the UI
 
                // This branch runs only on the first request. On postbacks the controls keep their
                // values through view state and posted data; reloading them here would overwrite
                // what the user just entered.
                AdminPermissionSettings AdminPermissionSettings = new AdminPermissionSettings();
                ((CheckBox)ebiAdminPermission.FindControl("checkLimitGroupAdminGroupAccessByGroupMembership")).Checked = AdminPermissionSettings.LimitGroupAdminGroupAccessByGroupMembership;
                ((CheckBox)ebiAdminPermission.FindControl("checkLimitCatalogAdminCatalogAccessByCatalogMembership")).Checked = AdminPermissionSettings.LimitCatalogAdminCatalogAccessByCatalogMembership;
                ((CheckBox)ebiAdminPermission.FindControl("checkLimitCatalogAdminMemberAccessByGroupMembership")).Checked = AdminPermissionSettings.LimitCatalogAdminMemberAccessByGroupMembership;
 
                ApprovalProcessSettings ApprovalProcessSettings = new ApprovalProcessSettings();
                ((CheckBox)ebiAPSettings.FindControl("checkAllowCheckOut")).Checked = ApprovalProcessSettings.AllowCheckOut;
                ((CheckBox)ebiAPSettings.FindControl("checkHideWhenCheckedOut")).Checked = ApprovalProcessSettings.HideWhenCheckedOut;
                ((CheckBox)ebiAPSettings.FindControl("checkHideAPDocumentsFromSystem")).Checked = ApprovalProcessSettings.HideFromSystem;
                ((CheckBox)ebiAPSettings.FindControl("checkRequirePINForApproval")).Checked = ApprovalProcessSettings.RequirePINForApproval;
                ((WebNumericEditor)ebiAPSettings.FindControl("wnePINLength")).Text = ApprovalProcessSettings.PINLength.ToString();
                ((CheckBox)ebiAPSettings.FindControl("checkAllowFieldEditLimiter")).Checked = ApprovalProcessSettings.AllowFieldEditLimiter;    // #7568 
                ((CheckBox)ebiAPSettings.FindControl("checkAllowDeleteInApprovalQueue")).Checked = ApprovalProcessSettings.AllowDelete;
 
                CaptureUISettings captureUISettings = new CaptureUISettings();
                ((CheckBox)ebiCaptureSettings.FindControl("checkCaptureUIShowDirectScan")).Checked = captureUISettings.CaptureUIShowDirectScan;
                ((CheckBox)ebiCaptureSettings.FindControl("checkCaptureUIShowQCard")).Checked = captureUISettings.CaptureUIShowQCard;
                ((CheckBox)ebiCaptureSettings.FindControl("checkCaptureUIShowQCardPacket")).Checked = captureUISettings.CaptureUIShowQCardPacket;
                ((CheckBox)ebiCaptureSettings.FindControl("checkCaptureUIShowDocTypeQCard")).Checked = captureUISettings.CaptureUIShowDocTypeQCard;
                ((CheckBox)ebiCaptureSettings.FindControl("checkCaptureUIShowElectronic")).Checked = captureUISettings.CaptureUIShowElectronic;
                ((CheckBox)ebiCaptureSettings.FindControl("checkCaptureUIShowForm")).Checked = captureUISettings.CaptureUIShowForm;
                ((CheckBox)ebiCaptureSettings.FindControl("checkCaptureUIShowZonal")).Checked = captureUISettings.CaptureUIShowZonal;
 
                ImageCaptureSettings imageCaptureSettings = new ImageCaptureSettings();
                ((CheckBox)ebiImageCaptureSettings.FindControl("checkEnableBlankPageRemoval")).Checked = imageCaptureSettings.EnableBlankPageRemoval;
                ((TextBox)ebiImageCaptureSettings.FindControl("textBlankPageRemovalSize")).Text = imageCaptureSettings.BlankPageRemovalSize.ToString();
                ((CheckBox)ebiImageCaptureSettings.FindControl("checkEnableCaptureThrottling")).Checked = imageCaptureSettings.EnableCaptureThrottling;
                ((TextBox)ebiImageCaptureSettings.FindControl("textThrottleMBSize")).Text = imageCaptureSettings.ThrottleSize.ToString();
                ((CheckBox)ebiImageCaptureSettings.FindControl("checkGeneratePDFA")).Checked = imageCaptureSettings.GeneratePDFA;
                ((WebNumericEditor)ebiImageCaptureSettings.FindControl("wneOneBitPDFSplitThreshold")).ValueInt = imageCaptureSettings.OneBitPDFSplitThreshold;
                ((WebNumericEditor)ebiImageCaptureSettings.FindControl("wneCcittGroup4PdfSplitDpi")).ValueInt = imageCaptureSettings.CcittGroup4PdfSplitDpi;
 
                // The three OCR thread-count editors sit on the image capture item, not on the OCR
                // item. ibApply_Click reads them from the same place.
                OcrSettings ocrSettings = new OcrSettings();
                ((WebNumericEditor)ebiImageCaptureSettings.FindControl("wneMaxImageSplitThreads")).ValueInt = ocrSettings.MaxImageSplitThreads;
                ((WebNumericEditor)ebiImageCaptureSettings.FindControl("wneMaxOcrThreads")).ValueInt = ocrSettings.MaxOcrThreads;
                ((WebNumericEditor)ebiImageCaptureSettings.FindControl("wneMaxQCardThreads")).ValueInt = ocrSettings.MaxQCardThreads;
                // Each label's markup text works as a format string whose {0} receives a limit
                // from the user license. The first label shows the license value unchanged. Each
                // of the other three shows that value minus 2, so a license value of 8 displays 8
                // and then 6 three times. Formatting happens only on the first request. On
                // postbacks the labels keep the already-formatted text, which no longer contains
                // {0}.
                UserLicense ul = new UserLicense();
                Label labelMax;
                labelMax = (Label)ebiImageCaptureSettings.FindControl("labelMaxProcessingThreads");
                labelMax.Text = string.Format(labelMax.Text, ul.MaxCaptureServiceProcessingThreads.ToString());
                labelMax = (Label)ebiImageCaptureSettings.FindControl("labelMaxImageSplitThreads");
                labelMax.Text = string.Format(labelMax.Text, (ul.MaxCaptureServiceProcessingThreads - 2).ToString());
                labelMax = (Label)ebiImageCaptureSettings.FindControl("labelMaxOcrThreads");
                labelMax.Text = string.Format(labelMax.Text, (ul.MaxCaptureServiceProcessingThreads - 2).ToString());
                labelMax = (Label)ebiImageCaptureSettings.FindControl("labelMaxQCardThreads");
                labelMax.Text = string.Format(labelMax.Text, (ul.MaxCaptureServiceProcessingThreads - 2).ToString());
                ((CheckBox)ebiOcrSettings.FindControl("checkOcrAndRotateEnabled")).Checked = ocrSettings.OcrAndRotateEnabled;
                ((CheckBox)ebiOcrSettings.FindControl("checkStoreOcrInDb")).Checked = ocrSettings.StoreOcrInDatabase;
                ((CheckBox)ebiOcrSettings.FindControl("checkOcrSplitProcessing")).Checked = ocrSettings.SplitProcessing;
                ((CheckBox)ebiOcrSettings.FindControl("checkAdvancedImagePreparation")).Checked = ocrSettings.AdvancedImagePreparationEnabled;
                // The drop-down is optional: here and in ibApply_Click, the code does nothing when
                // the markup lacks it. If the stored engine name has no matching item, Legacy is
                // selected instead. Setting SelectedValue to a value missing from the list would
                // otherwise fail.
                var ddlBarcodeEngine = (DropDownList)ebiOcrSettings.FindControl("ddlBarcodeEngine");
                if (ddlBarcodeEngine != null)
                {
                    var barcodeEngineValue = ocrSettings.BarcodeEngine.ToString();
                    var barcodeEngineListItem = ddlBarcodeEngine.Items.FindByValue(barcodeEngineValue);
                    ddlBarcodeEngine.SelectedValue = (barcodeEngineListItem != null) ? barcodeEngineValue : BarcodeEngineKind.Legacy.ToString();
                }
 
                PdfCaptureSettings pdfCaptureSettings = new PdfCaptureSettings();
                ((CheckBox)ebiPdfCaptureSettings.FindControl("checkPdfCaptureOriginal")).Checked = pdfCaptureSettings.PdfCaptureOriginal;
                ((CheckBox)ebiPdfCaptureSettings.FindControl("checkPdfCaptureMakeSearchable")).Checked = pdfCaptureSettings.PdfCaptureMakeSearchable;
                ((CheckBox)ebiPdfCaptureSettings.FindControl("checkPdfCaptureMakeSearchableOriginalForm")).Checked = pdfCaptureSettings.PdfCaptureMakeSearchableOriginalForm;
 
                WorkflowSettings workflowSettings = new WorkflowSettings();
                ((CheckBox)ebiWorkflow.FindControl("checkAllowCaptureFormSubmissionsFromEmailRecipients")).Checked = workflowSettings.AllowCaptureFormSubmissionsFromEmailRecipients;
 
                // EnsureWebServerInfoIsInitialized is given the current HttpContext before the two
                // parts are read. The text box shows them joined as one URL, and ibApply_Click
                // later splits that text back into scheme-and-host and path.
                ServerInfo serverInfo = new ServerInfo();
                serverInfo.EnsureWebServerInfoIsInitialized(Context);
                ((TextBox)ebiWorkflow.FindControl("textServerUrlForWorkflow")).Text = serverInfo.WebServerSchemeAndServer + serverInfo.WebServerApplicationPath;
 
                // Only the holidays are taken from this object. The weekly schedule is loaded by
                // BindBusinessHoursGrid at the end of OnLoad on every request. The holidays are
                // copied into a separate List, so grid edits change the field rather than the
                // settings object's collection.
                BusinessHoursSettings businessHoursSettings = new BusinessHoursSettings();
                _businessHoursHolidays = new List<BusinessHoursSettings.HolidaySettings>(businessHoursSettings.Holidays);
 
                ((CheckBox)ebiWorkflow.FindControl("checkUseBusinessHours")).Checked = businessHoursSettings.Enabled;
                #endregion
 
                ContentViewerSettings contentViewerSettings = new ContentViewerSettings();
                ((TextBox)ebiContentViewerSettings.FindControl("textCVServiceLocation")).Text = contentViewerSettings.ServiceLocation;
                ((CheckBox)ebiContentViewerSettings.FindControl("checkUseContentViewer")).Checked = contentViewerSettings.UseContentViewer;
                ((CheckBox)ebiContentViewerSettings.FindControl("checkGuestViewerAccessOnly")).Checked = contentViewerSettings.GuestsViewerOnlyAccess;
                SetSupportedExentions(contentViewerSettings, (TextBox)ebiContentViewerSettings.FindControl("textCVSupportedExtensions"));
                // Remove the cache item so that current settings are pulled next time the Content Viewer service is requested.
                this.Cache.Remove("ContentViewerSettings");
 
                ConversionSettings conversionSettings = new ConversionSettings();
                ((CheckBox)ebiConversionSettings.FindControl("checkEnableConversionFileBuilding")).Checked = conversionSettings.EnableConversionFileBuilding;
                ((CheckBox)ebiConversionSettings.FindControl("checkDisableQCardDetectionGlobally")).Checked = conversionSettings.DisableQCardDetectionGlobally;
 
                DataTableSettings dataTableSettings = new DataTableSettings();
                ((TextBox)ebiDataTableSettings.FindControl("textDataTablePageSize")).Text = dataTableSettings.DataTablePageSize.ToString();
 
                DocPropsSettings docPropsSettings = new DocPropsSettings();
                ((CheckBox)ebiDocProps.FindControl("checkAllowDocPropsUpdateDuringCheckOut")).Checked = docPropsSettings.AllowUpdateDuringCheckOut;
                ((CheckBox)ebiDocProps.FindControl("checkAllowEmptyValues")).Checked = docPropsSettings.AllowEmptyValues;
                ((CheckBox)ebiDocProps.FindControl("checkAllowDocTypeChangeAfterCapture")).Checked = docPropsSettings.AllowDocTypeChangeAfterCapture;
                ((CheckBox)ebiDocProps.FindControl("checkAllowAutoCaptureDateEdit")).Checked = docPropsSettings.AllowAutoCaptureDateEdit;
                ((CheckBox)ebiDocProps.FindControl("checkAlwaysAllowCaptureFormChanges")).Checked = docPropsSettings.AlwaysAllowCaptureFormFieldChanges;
                ((CheckBox)ebiDocProps.FindControl("checkAllowAdminOnlySystemFieldsForUsers")).Checked = docPropsSettings.AllowAdminOnlySystemFieldsForUsers;
                ((CheckBox)ebiDocProps.FindControl("checkEnableMultipleSelectionDropDownLists")).Checked = docPropsSettings.AllowMultipleSelectionDropDownLists;
                ((CheckBox)ebiDocProps.FindControl("checkEnableOnDemandDropDownLists")).Checked = docPropsSettings.AllowOnDemandDropDownLists;
                ((WebNumericEditor)ebiDocProps.FindControl("wneDropDownChoiceItemsPerPage")).ValueInt = docPropsSettings.DropDownChoiceItemsPerPage;
                ((CheckBox)ebiDocProps.FindControl("checkAllowFieldMappingToOutlook")).Checked = docPropsSettings.AllowFieldMappingToOutlook;
                ((CheckBox)ebiDocProps.FindControl("checkHoldCommittedFieldValuesInCodingQueue")).Checked = docPropsSettings.HoldCommittedValuesInCodingQueue;
 
                DocTypeAdminSettings docTypeAdminSettings = new DocTypeAdminSettings();
                ((CheckBox)ebiDocTypeAdmin.FindControl("checkAllowDocTypeAdminManageDocTypeMembership")).Checked = docTypeAdminSettings.AllowManageDocTypeMembership;
 
                DragDropSettings dragAndDropSettings = new DragDropSettings();
                ((CheckBox)ebiDragAndDrop.FindControl("checkEnableDragDrop")).Checked = dragAndDropSettings.EnableDragDrop;
 
                EmailSettings emailSettings = new EmailSettings();
                ((CheckBox)ebiEmail.FindControl("checkForceZipOfAllEmailAttachments")).Checked = emailSettings.ForceZipOfAllEmailAttachments;
                // The password-protection sub-panel is visible only while force-zip is on.
                // checkForceZipOfAllEmailAttachments_CheckedChanged keeps the two in step on later
                // postbacks.
                ebiEmail.FindControl("panelForceEncryptedPasswordProtectionOfZippedAttachments").Visible = emailSettings.ForceZipOfAllEmailAttachments;
                ((CheckBox)ebiEmail.FindControl("checkForceEncryptedPasswordProtectionOfZippedAttachments")).Checked = emailSettings.ForceEncryptedPasswordOfZippedAttachments;
 
                MailSettings mailSettings = new MailSettings();
                ((TextBox)ebiEmailServer.FindControl("textFromName")).Text = mailSettings.FromName;
                ((TextBox)ebiEmailServer.FindControl("textFromAddress")).Text = mailSettings.FromAddress;
                ((TextBox)ebiEmailServer.FindControl("textSmtpHost")).Text = mailSettings.SmtpHost;
                ((TextBox)ebiEmailServer.FindControl("textUsername")).Text = mailSettings.Username;
                ((TextBox)ebiEmailServer.FindControl("textPort")).Text = mailSettings.Port.ToString();
                ((CheckBox)ebiEmailServer.FindControl("checkUseSSL")).Checked = mailSettings.UseSSL;
                ((CheckBox)ebiEmailServer.FindControl("checkUseTLS")).Checked = mailSettings.UseTLS;
 
                EventLog eventLog = new EventLog();
                // The purge-days pattern is set in code on first load and accepts one to six
                // digits. RegularExpressionValidator has to match the whole input, so "30" passes
                // while "30d" and "1234567" fail. ibApply_Click checks IsValid before saving
                // PurgeDays, which is stored as text.
                RegularExpressionValidator pdVal = ((RegularExpressionValidator)ebiEventLog.FindControl("valPurgeDays"));
                pdVal.ValidationExpression = "[0-9]{1,6}";
                ((TextBox)ebiEventLog.FindControl("textPurgeDays")).Text = eventLog.PurgeDays;
 
                FaxSettings faxSettings = new FaxSettings();
                // Each FaxServerType name becomes an item: its value is the name and its text is
                // localized. Because values are enum names, SelectedValue can be set from
                // ServerType.ToString() and turned back with Enum.Parse on save. The switch
                // further down can also compare against a plain name string. Items are added only
                // on the first request, so postbacks do not duplicate them.
                foreach (string serverType in Enum.GetNames(typeof(FaxServerType))) {
                    FaxServerType fst = (FaxServerType)Enum.Parse(typeof(FaxServerType), serverType);
                    ((DropDownList)ebiFax.FindControl("listFaxServerType")).Items.Add(new ListItem(fst.ToLocalizedString<FaxServerType>(), serverType));
                }
                ((DropDownList)ebiFax.FindControl("listFaxServerType")).SelectedValue = faxSettings.ServerType.ToString();
                ((TextBox)ebiFax.FindControl("textRFAddress")).Text = faxSettings.ServerAddress;
                ((TextBox)ebiFax.FindControl("textRFSuffix")).Text = faxSettings.FaxNumberSuffix;
                ((CheckBox)ebiFax.FindControl("checkEnableFaxNumberInSubject")).Checked = faxSettings.EnableFaxNumberInSubject;
                ((CheckBox)ebiFax.FindControl("checkRFUseSendAccount")).Checked = faxSettings.UseSendAccount;
                ((TextBox)ebiFax.FindControl("textRFSendEmailAddress")).Text = faxSettings.SendEmailAddress;
                ((CheckBox)ebiFax.FindControl("checkRFEnableConfirmations")).Checked = faxSettings.EnableConfirmation;
                ((TextBox)ebiFax.FindControl("textConfirmationHostname")).Text = faxSettings.ConfirmationPop3Host;
                ((TextBox)ebiFax.FindControl("textConfirmationUsername")).Text = faxSettings.ConfirmationUsername;
                ((TextBox)ebiFax.FindControl("textConfirmationPort")).Text = faxSettings.ConfirmationPort.ToString("N0");
                ((CheckBox)ebiFax.FindControl("checkConfirmationUseSPA")).Checked = faxSettings.ConfirmationUseSPA;
                ((CheckBox)ebiFax.FindControl("checkRFSendConfirmationToEmail")).Checked = faxSettings.SendConfirmationToEmail;
                // The confirmation encryption list uses the same name-as-value scheme.
                // listConfirmationEncryptionType_SelectedIndexChanged and ibApply_Click both parse
                // the selected value back with Enum.Parse.
                foreach (string encryption in Enum.GetNames(typeof(EmailEncryptionType))) {
                    EmailEncryptionType eet = (EmailEncryptionType)Enum.Parse(typeof(EmailEncryptionType), encryption);
                    ((DropDownList)ebiFax.FindControl("listConfirmationEncryptionType")).Items.Add(new ListItem(eet.ToLocalizedString<EmailEncryptionType>(), encryption));
                }
                ((DropDownList)ebiFax.FindControl("listConfirmationEncryptionType")).SelectedValue = faxSettings.ConfirmationEncryption.ToString();
 
                FieldLookupSettings fieldLookupSettings = new FieldLookupSettings();
                ((CheckBox)ebiFieldLookup.FindControl("checkBypassFieldLookupOnEmptyLookupItem")).Checked = fieldLookupSettings.BypassLookupOnEmptyLookupItemsInsideUI;
                ((CheckBox)ebiFieldLookup.FindControl("checkAllowEmptyValuesFromLookup")).Checked = fieldLookupSettings.AllowEmptyValues;
                ((CheckBox)ebiFieldLookup.FindControl("checkAllowValueUpdateAfterCleared")).Checked = fieldLookupSettings.AllowValueUpdateAfterCleared;
 
                FolderSettings folderSettings = new FolderSettings();
                ((CheckBox)ebiFolder.FindControl("checkDeleteEmptyFolder")).Checked = folderSettings.DeleteEmpty;
                ((CheckBox)ebiFolder.FindControl("checkTestFilesCreatedBy")).Checked = folderSettings.TestFilesCreatedBy;
                ((CheckBox)ebiFolder.FindControl("checkCheckCreatedByWhenLoadingCatalogList")).Checked = folderSettings.CheckCreatedByWhenLoadingCatalogList;
                ((CheckBox)ebiFolder.FindControl("checkEnablePagingInCatalogBrowser")).Checked = folderSettings.EnablePagingInCatalogBrowser;
                ((WebNumericEditor)ebiFolder.FindControl("wneCatalogBrowserPageSize")).ValueInt = folderSettings.PageSizeInCatalogBrowser;
                ((CheckBox)ebiFolder.FindControl("checkOpenDocumentPropertiesInCodingQueue")).Checked = folderSettings.OpenDocumentPropertiesInCodingQueue;
                ((TextBox)ebiFolder.FindControl("textCatalogBrowserNameOverride")).Text = folderSettings.CatalogBrowserNameOverride;
                ((CheckBox)ebiFolder.FindControl("checkEnableDocumentSecondary")).Checked = folderSettings.EnableDocumentSecondary;
 
                // This local variable shares its name with the type. Besides the grid item, it
                // also fills textMaxFilesToRetrieve on the search item further down. ibApply_Click
                // writes that value back into grid settings, not search settings.
                GridSettings GridSettings = new GridSettings();
                ((TextBox)ebiGrid.FindControl("textGridPageSize")).Text = GridSettings.GridPageSize.ToString();
                ((TextBox)ebiGrid.FindControl("textMaxPagesForNumericPager")).Text = GridSettings.MaxPagesForNumericPager.ToString();
                ((CheckBox)ebiGrid.FindControl("checkEnableTextWrapping")).Checked = GridSettings.EnableTextWrapping;
                ((CheckBox)ebiGrid.FindControl("checkSizeColumnsToFitOnAll")).Checked = GridSettings.SizeColumnsToFitOnAll;
                ((CheckBox)ebiGrid.FindControl("checkUseComboBoxForPaging")).Checked = GridSettings.UseComboBoxForPaging;
                ((CheckBox)ebiGrid.FindControl("checkEnableThumbnails")).Checked = GridSettings.EnableThumbnails;
                ((WebNumericEditor)ebiGrid.FindControl("wneThumbnailHeight")).ValueInt = GridSettings.ThumbnailWidth;
                ((WebNumericEditor)ebiGrid.FindControl("wneMinimumColumnWidth")).ValueInt = GridSettings.MinimumColumnWidth;
 
                LoginLogoutSettings LoginLogoutSettings = new LoginLogoutSettings();
                ((CheckBox)ebiLoginLogout.FindControl("checkRememberUserName")).Checked = LoginLogoutSettings.RememberUserName;
                ((CheckBox)ebiLoginLogout.FindControl("checkAllowRememberUserNameAndPassword")).Checked = LoginLogoutSettings.AllowRemeberUserNameAndPassword;
                ((WebNumericEditor)ebiLoginLogout.FindControl("wneLogoutTimerDelayInMinutes")).ValueInt = LoginLogoutSettings.LogoutTimerDelayInMinutes;
                ((CheckBox)ebiLoginLogout.FindControl("checkLogoutSameUserOnLicenseException")).Checked = LoginLogoutSettings.LogoutSameUserOnLicenseException;
 
                NotificationSettings NotificationSettings = new NotificationSettings();
                ((CheckBox)ebiNotification.FindControl("checkOverrideServerURL")).Checked = NotificationSettings.OverrideServerURL;
                ((Panel)ebiNotification.FindControl("panelOverrideServerURL")).Visible = NotificationSettings.OverrideServerURL;
                // The override URL is filled in only while the override is on; otherwise the text
                // box stays empty. ibApply_Click saves the text box content, trimmed, whatever
                // state the flag is in.
                if (NotificationSettings.OverrideServerURL) {
                    ((TextBox)ebiNotification.FindControl("textServerURLOverride")).Text = NotificationSettings.ServerURL;
                }
 
                SearchSettings searchSettings = new SearchSettings();
                ((TextBox)ebiSearch.FindControl("textMaxFilesToRetrieve")).Text = GridSettings.MaxFilesToRetrieve.ToString();
                ((CheckBox)ebiSearch.FindControl("checkAlwaysUseDtSearch")).Checked = searchSettings.AlwaysUseDtSearch;
                ((CheckBox)ebiSearch.FindControl("checkAllowStemming")).Checked = searchSettings.AllowStemming;
                ((CheckBox)ebiSearch.FindControl("checkAppendWildcardToChoiceListFields")).Checked = searchSettings.AppendWildcardToChoiceLists;
                ((WebNumericEditor)ebiSearch.FindControl("textCatalogDropDownSize")).Text = searchSettings.CatalogDropDownSize.ToString();
                ((CheckBox)ebiSearch.FindControl("checkUseExactMatchWithFieldOnlySearch")).Checked = searchSettings.UseExactMatchWithFieldOnlySearch;
                ((CheckBox)ebiSearch.FindControl("checkUseWholeWordMatchWithFieldOnlySearch")).Checked = searchSettings.UseWholeWordMatchWithFieldOnlySearch;
                ((CheckBox)ebiSearch.FindControl("checkIgnoreBooleanKeywordsWithFieldOnlySearch")).Checked = searchSettings.IgnoreBooleanKeywordsWithFieldOnlySearch;
                ((TextBox)ebiSearch.FindControl("synonymChar")).Text = searchSettings.SynonymCharacter;
 
                UserSettings userSettings = new UserSettings();
                ((CheckBox)ebiUser.FindControl("checkAllowUserSubstitution")).Checked = userSettings.AllowUserSubstitution;
                ((CheckBox)ebiUser.FindControl("checkAllowUsersToDefineSubstitutes")).Checked = userSettings.AllowUsersToDefineSubstitutes;
 
                ViewerSettings viewerSettings = new ViewerSettings();
                ((CheckBox)ebiViewer.FindControl("checkEnablePDFStreaming")).Checked = viewerSettings.EnablePDFStreaming;
                ((CheckBox)ebiViewer.FindControl("checkEnablePDFStreamingByPageCount")).Checked = viewerSettings.EnablePDFStreamingByPageCount;
                ((WebNumericEditor)ebiViewer.FindControl("wnePDFStreamingPageCount")).ValueInt = viewerSettings.PDFStreamingPageCount;
                ((CheckBox)ebiViewer.FindControl("checkEnablePDFStreamingBookmarks")).Checked = viewerSettings.AddBookmarks;
 
                WorkQueueSettings workQueueSettings = new WorkQueueSettings();
                ((CheckBox)ebiWorkQueue.FindControl("checkHideWorkQueueDocumentsFromSystem")).Checked = workQueueSettings.HideFromSystem;
                ((CheckBox)ebiWorkQueue.FindControl("checkLimitWorkQueueExpiration")).Checked = workQueueSettings.LimitExpiration;
                ((WebNumericEditor)ebiWorkQueue.FindControl("wneWorkQueueMaxExpirationMultiplier")).ValueInt = workQueueSettings.MaxExpirationMultiplier;
                // Items are listed via Enum.GetValues and stored under the member name, which
                // ibApply_Click turns back with Enum.Parse. The stored MaxExpirationInterval is
                // selected after the loop, so it has to be one of the items that were added.
                foreach (WorkQueueIntervalType wqIntervalType in Enum.GetValues(typeof(WorkQueueIntervalType))) {
                    string localizedWqIntervalType = "";
                    wqIntervalType.TryToLocalizedString<WorkQueueIntervalType>(true, out localizedWqIntervalType);
                    // Only add interval types that exist as localization values - e.g. the "ToBeDeleted" (9999) value in the enum should not be used in the dropdown
                    if (!string.IsNullOrEmpty(localizedWqIntervalType)) {
                        ((DropDownList)ebiWorkQueue.FindControl("listWorkQueueMaxExpirationInterval")).Items.Add(new ListItem(localizedWqIntervalType, wqIntervalType.ToString()));
                    }
                }
                ((DropDownList)ebiWorkQueue.FindControl("listWorkQueueMaxExpirationInterval")).SelectedValue = workQueueSettings.MaxExpirationInterval.ToString();
                ((Panel)ebiWorkQueue.FindControl("panelWorkQueueExpiration")).Visible = ((CheckBox)ebiWorkQueue.FindControl("checkLimitWorkQueueExpiration")).Checked;
            }
 
            // Set the AdminPermission controls
            catAdmPermissions.Load();
            // This runs on every request, unlike the first-load block. The generated permission
            // check boxes therefore exist on postback, and ibApply_Click can read them from the
            // same panel with SetValuesFromUICheckBoxes.
            catAdmPermissions.GenerateTableForUI(ebiAdminPermission.FindControl("panelCatalogAdminPermissions"));
 
            // Fax row visibility is recomputed on every request from the selected server type. The
            // RelayFax branch shows the relay rows. It ties the send-address row to the
            // send-account box and the confirmation rows to the confirmations box. The default
            // branch hides the rows it names. The case label has to equal the FaxServerType member
            // name, because list values come from Enum.GetNames.
            string faxServerType = ((DropDownList)ebiFax.FindControl("listFaxServerType")).SelectedValue;
            switch (faxServerType) {
            case "RelayFax":
                ((HtmlControl)ebiFax.FindControl("rfServerAddress")).Visible = true;
                ((HtmlControl)ebiFax.FindControl("rfUseSendAccount")).Visible = true;
                ((HtmlControl)ebiFax.FindControl("rfFaxNumberSuffix")).Visible = true;
                ((HtmlControl)ebiFax.FindControl("rfEnableFaxNumberInSubject")).Visible = true;
                ((HtmlControl)ebiFax.FindControl("rfSendEmailAddress")).Visible = ((CheckBox)ebiFax.FindControl("checkRFUseSendAccount")).Checked;
                ((HtmlControl)ebiFax.FindControl("rfEnableConfirmation")).Visible = true;
                ((HtmlControl)ebiFax.FindControl("rfConfirmationHostname")).Visible = ((CheckBox)ebiFax.FindControl("checkRFEnableConfirmations")).Checked;
                ((HtmlControl)ebiFax.FindControl("rfConfirmationUsername")).Visible = ((CheckBox)ebiFax.FindControl("checkRFEnableConfirmations")).Checked;
                ((HtmlControl)ebiFax.FindControl("rfConfirmationPassword")).Visible = ((CheckBox)ebiFax.FindControl("checkRFEnableConfirmations")).Checked;
                ((HtmlControl)ebiFax.FindControl("rfConfirmationConfirmPassword")).Visible = ((CheckBox)ebiFax.FindControl("checkRFEnableConfirmations")).Checked;
                ((HtmlControl)ebiFax.FindControl("rfConfirmationClearPassword")).Visible = ((CheckBox)ebiFax.FindControl("checkRFEnableConfirmations")).Checked;
                ((HtmlControl)ebiFax.FindControl("rfConfirmationPort")).Visible = ((CheckBox)ebiFax.FindControl("checkRFEnableConfirmations")).Checked;
                ((HtmlControl)ebiFax.FindControl("rfConfirmationEncryption")).Visible = ((CheckBox)ebiFax.FindControl("checkRFEnableConfirmations")).Checked;
                ((HtmlControl)ebiFax.FindControl("rfConfirmationUseSPA")).Visible = ((CheckBox)ebiFax.FindControl("checkRFEnableConfirmations")).Checked;
                ((HtmlControl)ebiFax.FindControl("rfSendConfirmationToEmail")).Visible = ((CheckBox)ebiFax.FindControl("checkRFEnableConfirmations")).Checked;
                break;
            default:
                ((HtmlControl)ebiFax.FindControl("rfServerAddress")).Visible = false;
                ((HtmlControl)ebiFax.FindControl("rfUseSendAccount")).Visible = false;
                ((HtmlControl)ebiFax.FindControl("rfFaxNumberSuffix")).Visible = false;
                ((HtmlControl)ebiFax.FindControl("rfSendEmailAddress")).Visible = false;
                ((HtmlControl)ebiFax.FindControl("rfEnableConfirmation")).Visible = false;
                ((HtmlControl)ebiFax.FindControl("rfConfirmationHostname")).Visible = false;
                ((HtmlControl)ebiFax.FindControl("rfConfirmationUsername")).Visible = false;
                ((HtmlControl)ebiFax.FindControl("rfConfirmationPassword")).Visible = false;
                ((HtmlControl)ebiFax.FindControl("rfConfirmationConfirmPassword")).Visible = false;
                ((HtmlControl)ebiFax.FindControl("rfConfirmationClearPassword")).Visible = false;
                ((HtmlControl)ebiFax.FindControl("rfConfirmationPort")).Visible = false;
                ((HtmlControl)ebiFax.FindControl("rfConfirmationEncryption")).Visible = false;
                ((HtmlControl)ebiFax.FindControl("rfConfirmationUseSPA")).Visible = false;
                ((HtmlControl)ebiFax.FindControl("rfSendConfirmationToEmail")).Visible = false;
                break;
            }
            ((HtmlTableRow)ebiAPSettings.FindControl("rowHideWhenCheckedOut")).Visible = ((CheckBox)ebiAPSettings.FindControl("checkAllowCheckOut")).Checked;
            ((HtmlTableRow)ebiAPSettings.FindControl("rowHideWhenNoPin")).Visible = ((CheckBox)ebiAPSettings.FindControl("checkRequirePINForApproval")).Checked;
            ((HtmlTableRow)ebiViewer.FindControl("trPDFStreamingEnabled")).Visible = ((CheckBox)ebiViewer.FindControl("checkEnablePDFStreaming")).Checked;
            ((HtmlTableRow)ebiFolder.FindControl("trEnablePagingInCatalogBrowser")).Visible = ((CheckBox)ebiFolder.FindControl("checkEnablePagingInCatalogBrowser")).Checked;
            ((HtmlTableRow)ebiGrid.FindControl("trEnableThumbnails")).Visible = ((CheckBox)ebiGrid.FindControl("checkEnableThumbnails")).Checked;
            bool enableMultipleSelect = ((CheckBox)ebiDocProps.FindControl("checkEnableMultipleSelectionDropDownLists")).Checked;
            // The on-demand flag drives the items-per-page row. The two search rows after it hide
            // each other: checking whole-word match hides the exact-match row, and checking exact
            // match hides the whole-word row.
            bool enableOnDemandDropDowns = ((CheckBox)ebiDocProps.FindControl("checkEnableOnDemandDropDownLists")).Checked;
            ((HtmlTableRow)ebiDocProps.FindControl("trDropDownChoiceItemsPerPage")).Visible = enableOnDemandDropDowns;
            ((HtmlTableRow)ebiSearch.FindControl("trUseExactMatch")).Visible = !((CheckBox)ebiSearch.FindControl("checkUseWholeWordMatchWithFieldOnlySearch")).Checked;
            ((HtmlTableRow)ebiSearch.FindControl("trUseWholeWordMatch")).Visible = !((CheckBox)ebiSearch.FindControl("checkUseExactMatchWithFieldOnlySearch")).Checked;
            ((HtmlTableRow)ebiWorkflow.FindControl("rowHideWhenNotUsingBusinessHours")).Visible = ((CheckBox)ebiWorkflow.FindControl("checkUseBusinessHours")).Checked;
            ebiUser.FindControl("divAllowUsersToDefineSubstitutes").Visible = ((CheckBox)ebiUser.FindControl("checkAllowUserSubstitution")).Checked;
            // Both grids are bound last, on every request. BindBusinessHoursGrid reloads
            // _businessHours from stored settings, replacing the list restored from view state
            // earlier in this method. BindBusinessHoursHolidaysGrid re-sorts and rebinds the
            // holiday list as it currently stands.
            BindBusinessHoursGrid();
            BindBusinessHoursHolidaysGrid();
        }
        /// <summary>
        /// Sorts the settings object's own extension list in place, then writes it one extension
        /// per line, each followed by Environment.NewLine. A non-empty list therefore always ends
        /// with a newline, and an empty list leaves the text box empty. ibApply_Click splits the
        /// text back on the same newline characters.
        /// </summary>
        private void SetSupportedExentions(ContentViewerSettings ContentViewerSettings, TextBox textBox) {
            StringBuilder sb = new StringBuilder();
            ContentViewerSettings.SupportedFileExtensions.Sort();
            ContentViewerSettings.SupportedFileExtensions.ForEach(s => {
                sb.Append(s + Environment.NewLine);
            });
 
            textBox.Text = sb.ToString();
        }
 
        /// <summary>
        /// Postback handler that shows the zipped-attachment password panel only while force-zip is
        /// checked. It looks the item up again because OnLoad keeps its item references in locals.
        /// </summary>
        protected void checkForceZipOfAllEmailAttachments_CheckedChanged(object sender, EventArgs e) {
            ExplorerBarItem ebiEmail = (ExplorerBarItem)barSettings.Groups.FromValue("groupEmailSettings").Items.FromValue("itemEmailSettings");
            ebiEmail.FindControl("panelForceEncryptedPasswordProtectionOfZippedAttachments").Visible = ((CheckBox)ebiEmail.FindControl("checkForceZipOfAllEmailAttachments")).Checked;
        }
 
        /// <summary>
        /// Shows the expiration sub-panel only while the limit-expiration box is checked. The
        /// first-load code applies the same rule to the stored value.
        /// </summary>
        protected void checkLimitWorkQueueExpiration_CheckedChanged(object sender, EventArgs e) {
            ExplorerBarItem ebiWorkQueue = (ExplorerBarItem)barSettings.Groups.FromValue("groupWorkQueueSettings").Items.FromValue("itemWorkQueueSettings");
            ((Panel)ebiWorkQueue.FindControl("panelWorkQueueExpiration")).Visible = ((CheckBox)ebiWorkQueue.FindControl("checkLimitWorkQueueExpiration")).Checked;
        }
 
        /// <summary>
        /// Shows the override URL panel only while the override box is checked. The URL text itself
        /// is left as it is.
        /// </summary>
        protected void checkOverrideServerURL_CheckedChanged(object sender, EventArgs e) {
            ExplorerBarItem ebiNotification = (ExplorerBarItem)barSettings.Groups.FromValue("groupNotificationSettings").Items.FromValue("itemNotificationSettings");
            ((Panel)ebiNotification.FindControl("panelOverrideServerURL")).Visible = ((CheckBox)ebiNotification.FindControl("checkOverrideServerURL")).Checked;
        }
 
        /// <summary>
        /// Selecting an encryption type fills the port box with the standard POP3 port: 110 for
        /// None and 995 for SslTls. Any value without a case here leaves the port as typed, and the
        /// user can still change it before Apply.
        /// </summary>
        protected void listConfirmationEncryptionType_SelectedIndexChanged(object sender, EventArgs e) {
            ExplorerBarItem ebiFax = (ExplorerBarItem)barSettings.Groups.FromValue("groupFaxSettings").Items.FromValue("itemFaxSettings");
            switch ((EmailEncryptionType)Enum.Parse(typeof(EmailEncryptionType), ((DropDownList)ebiFax.FindControl("listConfirmationEncryptionType")).SelectedValue)) {
            case EmailEncryptionType.None:
                ((TextBox)ebiFax.FindControl("textConfirmationPort")).Text = "110";
                break;
            case EmailEncryptionType.SslTls:
                ((TextBox)ebiFax.FindControl("textConfirmationPort")).Text = "995";
                break;
            }
        }
 
        /// <summary>
        /// Validation comes first. Each failure returns with the relevant item expanded or the page
        /// error panel shown, before anything is saved. Each section is then saved in order, and
        /// two further checks in the save phase can still stop the handler. On success the handler
        /// redirects to the admin main menu.
        /// </summary>
        protected void ibApply_Click(object sender, ButtonEventArgs e) {
            ExplorerBarItem ebiAdminPermission = (ExplorerBarItem)barSettings.Groups.FromValue("groupAdminPermissionSettings").Items.FromValue("itemAdminPermissionSettings");
            ExplorerBarItem ebiAPSettings = (ExplorerBarItem)barSettings.Groups.FromValue("groupApprovalProcessSettings").Items.FromValue("itemApprovalProcessSettings");
            ExplorerBarItem ebiCaptureSettings = (ExplorerBarItem)barSettings.Groups.FromValue("groupCaptureSettings").Items.FromValue("itemCaptureSettings");
            ExplorerBarItem ebiImageCaptureSettings = (ExplorerBarItem)barSettings.Groups.FromValue("groupCaptureSettings").Items.FromValue("itemImageCaptureSettings").Items[0];
            ExplorerBarItem ebiOcrSettings = (ExplorerBarItem)barSettings.Groups.FromValue("groupCaptureSettings").Items.FromValue("itemOcrSettings").Items[0];
            ExplorerBarItem ebiPdfCaptureSettings = (ExplorerBarItem)barSettings.Groups.FromValue("groupCaptureSettings").Items.FromValue("itemPDFElectronicCaptureSettings").Items[0];
            ExplorerBarItem ebiContentViewerSettings = (ExplorerBarItem)barSettings.Groups.FromValue("groupContentViewerSettings").Items.FromValue("itemContentViewerSettings");
            ExplorerBarItem ebiConversionSettings = (ExplorerBarItem)barSettings.Groups.FromValue("groupConversionSettings").Items.FromValue("itemConversionSettings");
            ExplorerBarItem ebiDataTableSettings = (ExplorerBarItem)barSettings.Groups.FromValue("groupDataTableSettings").Items.FromValue("itemDataTableSettings");
            ExplorerBarItem ebiDocProps = (ExplorerBarItem)barSettings.Groups.FromValue("groupDocPropsSettings").Items.FromValue("itemDocPropsSettings");
            ExplorerBarItem ebiDocTypeAdmin = (ExplorerBarItem)barSettings.Groups.FromValue("groupDocTypeAdminSettings").Items.FromValue("itemDocTypeAdminSettings");
            ExplorerBarItem ebiDragAndDrop = (ExplorerBarItem)barSettings.Groups.FromValue("groupDragAndDropSettings").Items.FromValue("itemDragAndDropSettings");
            ExplorerBarItem ebiEmail = (ExplorerBarItem)barSettings.Groups.FromValue("groupEmailSettings").Items.FromValue("itemEmailSettings");
            ExplorerBarItem ebiEmailServer = (ExplorerBarItem)barSettings.Groups.FromValue("groupEmailServerSettings").Items.FromValue("itemEmailServerSettings");
            ExplorerBarItem ebiEventLog = (ExplorerBarItem)barSettings.Groups.FromValue("groupEventLogSettings").Items.FromValue("itemEventLogSettings");
            ExplorerBarItem ebiFax = (ExplorerBarItem)barSettings.Groups.FromValue("groupFaxSettings").Items.FromValue("itemFaxSettings");
            ExplorerBarItem ebiFieldLookup = (ExplorerBarItem)barSettings.Groups.FromValue("groupFieldLookupSettings").Items.FromValue("itemFieldLookupSettings");
            ExplorerBarItem ebiFolder = (ExplorerBarItem)barSettings.Groups.FromValue("groupFolderSettings").Items.FromValue("itemFolderSettings");
            ExplorerBarItem ebiGrid = (ExplorerBarItem)barSettings.Groups.FromValue("groupGridResultsSettings").Items.FromValue("itemGridResultsSettings");
            ExplorerBarItem ebiLoginLogout = (ExplorerBarItem)barSettings.Groups.FromValue("groupLoginLogoutSettings").Items.FromValue("itemLoginLogoutSettings");
            ExplorerBarItem ebiNotification = (ExplorerBarItem)barSettings.Groups.FromValue("groupNotificationSettings").Items.FromValue("itemNotificationSettings");
            ExplorerBarItem ebiSearch = (ExplorerBarItem)barSettings.Groups.FromValue("groupSearchSettings").Items.FromValue("itemSearchSettings");
            ExplorerBarItem ebiUser = (ExplorerBarItem)barSettings.Groups.FromValue("groupUserSettings").Items.FromValue("itemUserSettings");
            ExplorerBarItem ebiViewer = (ExplorerBarItem)barSettings.Groups.FromValue("groupViewerSettings").Items.FromValue("itemViewerSettings");
            ExplorerBarItem ebiWorkflow = (ExplorerBarItem)barSettings.Groups.FromValue("groupWorkflowSettings").Items.FromValue("itemWorkflowSettings");
            ExplorerBarItem ebiWorkQueue = (ExplorerBarItem)barSettings.Groups.FromValue("groupWorkQueueSettings").Items.FromValue("itemWorkQueueSettings");
 
            // Validate PDF capture settings always have at least one selected.
            if (!((CheckBox)ebiPdfCaptureSettings.FindControl("checkPdfCaptureOriginal")).Checked &&
                !((CheckBox)ebiPdfCaptureSettings.FindControl("checkPdfCaptureMakeSearchable")).Checked &&
                !((CheckBox)ebiPdfCaptureSettings.FindControl("checkPdfCaptureMakeSearchableOriginalForm")).Checked) {
                // The early returns in this region render the page again with the message or
                // validator shown and with no settings saved.
                this.labelError.Text = GetLocalResourceObject("SR_AtLeastOnePdfOption").ToString();
                this.panelError.Visible = true;
                return;
            }
 
            #region perform some validation
 
            // there needs to be a confirm password if pass is specified.
            Label labelConfirmPassword = (Label)ebiEmailServer.FindControl("labelConfirmPassword");
            labelConfirmPassword.Visible = false;
 
            // A new password without its confirmation stops here and expands the email server
            // item. An empty password box passes this check, and the save step then leaves the
            // stored password unchanged.
            if (((TextBox)ebiEmailServer.FindControl("textPassword")).Text != string.Empty
                && ((TextBox)ebiEmailServer.FindControl("textConfirmPassword")).Text == string.Empty) {
                labelConfirmPassword.Visible = true;
                ebiEmailServer.Expanded = true;
                return;
            }
 
            string smtpHostRaw = ((TextBox)ebiEmailServer.FindControl("textSmtpHost")).Text;
            // Host text that is empty or whitespace-only counts as not configured. In that case
            // the port range validator and the port parsing check below are skipped.
            // CompareValidatorPass is checked whatever the host holds.
            bool emailSmtpHostConfigured = !string.IsNullOrWhiteSpace(smtpHostRaw);
            if (!((CompareValidator)ebiEmailServer.FindControl("CompareValidatorPass")).IsValid ||
                (emailSmtpHostConfigured && !((RangeValidator)ebiEmailServer.FindControl("RangeValidator1")).IsValid)) {
                ebiEmailServer.Expanded = true;
                return;
            }
 
            // there needs to be a confirm password if pass is specified.
            if (((TextBox)ebiFax.FindControl("textConfirmationPassword")).Text != string.Empty
                && ((TextBox)ebiFax.FindControl("textConfirmationConfirmPassword")).Text == string.Empty) {
                ((Label)ebiFax.FindControl("labelConfirmationConfirmPassword")).Visible = true;
                ebiFax.Expanded = true;
                return;
            }
            // Both fax validators are checked even when confirmations are turned off. A failure
            // expands the fax item.
            if (!((CompareValidator)ebiFax.FindControl("CompareValidatorRelayFaxConfirmation")).IsValid ||
                !((RangeValidator)ebiFax.FindControl("RangeValidatorForRelayFaxConfirmation")).IsValid) {
                ebiFax.Expanded = true;
                return;
            }
 
            // validate that the chosen synonym character is available to use.
            if (!SearchEngine.Engine.BinaryFilterTextChars.Contains(((TextBox)ebiSearch.FindControl("synonymChar")).Text)) {
                this.labelError.Text = GetLocalResourceObject("SR_SynonymCharacterNotAllowed").ToString();
                this.panelError.Visible = true;
                return;
            }
 
            bool emailUseSsl = ((CheckBox)ebiEmailServer.FindControl("checkUseSSL")).Checked;
            bool emailUseTls = ((CheckBox)ebiEmailServer.FindControl("checkUseTLS")).Checked;
            // The port defaults to 25 when its text does not parse. With a host configured, a port
            // that fails to parse or that IsValidPort rejects is refused before this fallback
            // matters. With no host, text such as "abc" is saved as 25.
            int emailPortNum = 25;
            int parsedPort;
            bool emailPortParsed = Int32.TryParse(((TextBox)ebiEmailServer.FindControl("textPort")).Text, out parsedPort);
            if (emailSmtpHostConfigured) {
                if (!emailPortParsed || !SmtpConnectionSecurityMap.IsValidPort(parsedPort)) {
                    this.labelError.Text = "SMTP port must be between 1 and 65535.";
                    this.panelError.Visible = true;
                    ebiEmailServer.Expanded = true;
                    return;
                }
            }
            if (emailPortParsed) {
                emailPortNum = parsedPort;
            }

            // TryParseEndpoint checks the raw host text together with emailPortNum and yields a
            // port of its own, which only the SSL/TLS check below uses. The saved SmtpHost remains
            // the raw text, and the saved Port remains emailPortNum. On failure, the error text it
            // returns is shown unchanged.
            int parsedEmailPortAfterPrefix = emailPortNum;
            if (emailSmtpHostConfigured &&
                !SmtpConnectionSecurityMap.TryParseEndpoint(
                    smtpHostRaw,
                    emailPortNum,
                    out string normalizedEmailHostLabel,
                    out parsedEmailPortAfterPrefix,
                    out string emailHostError)) {
                this.labelError.Text = emailHostError;
                this.panelError.Visible = true;
                ebiEmailServer.Expanded = true;
                return;
            }

            // With both SSL and TLS checked, saving continues only if TryFromFlags can pick a mode
            // from the port returned above. Otherwise the message names that port and asks for a
            // single option.
            if (emailSmtpHostConfigured &&
                emailUseSsl &&
                emailUseTls &&
                !SmtpConnectionSecurityMap.TryFromFlags(true, true, parsedEmailPortAfterPrefix, out _)) {
                this.labelError.Text =
                    $"Both SSL and TLS are enabled, and SMTP port {parsedEmailPortAfterPrefix} does not identify which mode to use. Select only SSL or only TLS.";
                this.panelError.Visible = true;
                ebiEmailServer.Expanded = true;
                return;
            }
            #endregion
 
            #region save the settings
 
            // From here on, each section is written by its own SaveSettings call. An early return
            // further down leaves every section above it already saved.
            AdminPermissionSettings AdminPermissionSettings = new AdminPermissionSettings();
            AdminPermissionSettings.LimitGroupAdminGroupAccessByGroupMembership = ((CheckBox)ebiAdminPermission.FindControl("checkLimitGroupAdminGroupAccessByGroupMembership")).Checked;
            AdminPermissionSettings.LimitCatalogAdminCatalogAccessByCatalogMembership = ((CheckBox)ebiAdminPermission.FindControl("checkLimitCatalogAdminCatalogAccessByCatalogMembership")).Checked;
            AdminPermissionSettings.LimitCatalogAdminMemberAccessByGroupMembership = ((CheckBox)ebiAdminPermission.FindControl("checkLimitCatalogAdminMemberAccessByGroupMembership")).Checked;
            AdminPermissionSettings.SaveSettings();
 
            // Reads the check boxes that OnLoad generated into this panel on the current request,
            // then saves them.
            catAdmPermissions.SetValuesFromUICheckBoxes(ebiAdminPermission.FindControl("panelCatalogAdminPermissions"));
            catAdmPermissions.Save();
 
            ApprovalProcessSettings ApprovalProcessSettings = new ApprovalProcessSettings();
            ApprovalProcessSettings.AllowCheckOut = ((CheckBox)ebiAPSettings.FindControl("checkAllowCheckOut")).Checked;
            ApprovalProcessSettings.HideWhenCheckedOut = ((CheckBox)ebiAPSettings.FindControl("checkHideWhenCheckedOut")).Checked;
            ApprovalProcessSettings.HideFromSystem = ((CheckBox)ebiAPSettings.FindControl("checkHideAPDocumentsFromSystem")).Checked;
            ApprovalProcessSettings.RequirePINForApproval = ((CheckBox)ebiAPSettings.FindControl("checkRequirePINForApproval")).Checked;
            // PINLength is read only when a PIN is required; otherwise the value the newly
            // constructed object holds is saved unchanged. int.Parse throws if the editor text is
            // not an integer.
            if (ApprovalProcessSettings.RequirePINForApproval) {
                ApprovalProcessSettings.PINLength = int.Parse(((WebNumericEditor)ebiAPSettings.FindControl("wnePINLength")).Text);
            }
            ApprovalProcessSettings.AllowFieldEditLimiter = ((CheckBox)ebiAPSettings.FindControl("checkAllowFieldEditLimiter")).Checked;
            ApprovalProcessSettings.AllowDelete = ((CheckBox)ebiAPSettings.FindControl("checkAllowDeleteInApprovalQueue")).Checked;
            ApprovalProcessSettings.SaveSettings();
 
            CaptureUISettings captureUISettings = new CaptureUISettings();
            captureUISettings.CaptureUIShowDirectScan = ((CheckBox)ebiCaptureSettings.FindControl("checkCaptureUIShowDirectScan")).Checked;
            captureUISettings.CaptureUIShowQCard = ((CheckBox)ebiCaptureSettings.FindControl("checkCaptureUIShowQCard")).Checked;
            captureUISettings.CaptureUIShowQCardPacket = ((CheckBox)ebiCaptureSettings.FindControl("checkCaptureUIShowQCardPacket")).Checked;
            captureUISettings.CaptureUIShowDocTypeQCard = ((CheckBox)ebiCaptureSettings.FindControl("checkCaptureUIShowDocTypeQCard")).Checked;
            captureUISettings.CaptureUIShowElectronic = ((CheckBox)ebiCaptureSettings.FindControl("checkCaptureUIShowElectronic")).Checked;
            captureUISettings.CaptureUIShowForm = ((CheckBox)ebiCaptureSettings.FindControl("checkCaptureUIShowForm")).Checked;
            captureUISettings.CaptureUIShowZonal = ((CheckBox)ebiCaptureSettings.FindControl("checkCaptureUIShowZonal")).Checked;
            captureUISettings.SaveSettings();
 
            // currentValue is shared by the TryParse calls below. A field whose text does not
            // parse keeps the value the new settings object already holds, so a blank throttle
            // size leaves ThrottleSize as stored.
            int currentValue = 0;
            ImageCaptureSettings imageCaptureSettings = new ImageCaptureSettings();
            imageCaptureSettings.EnableBlankPageRemoval = ((CheckBox)ebiImageCaptureSettings.FindControl("checkEnableBlankPageRemoval")).Checked;
            if (Int32.TryParse(((TextBox)ebiImageCaptureSettings.FindControl("textBlankPageRemovalSize")).Text, out currentValue)) {
                imageCaptureSettings.BlankPageRemovalSize = currentValue;
            }
            imageCaptureSettings.EnableCaptureThrottling = ((CheckBox)ebiImageCaptureSettings.FindControl("checkEnableCaptureThrottling")).Checked;
            if (Int32.TryParse(((TextBox)ebiImageCaptureSettings.FindControl("textThrottleMBSize")).Text, out currentValue)) {
                imageCaptureSettings.ThrottleSize = currentValue;
            }
            imageCaptureSettings.GeneratePDFA = ((CheckBox)ebiImageCaptureSettings.FindControl("checkGeneratePDFA")).Checked;
            imageCaptureSettings.OneBitPDFSplitThreshold = (int)((WebNumericEditor)ebiImageCaptureSettings.FindControl("wneOneBitPDFSplitThreshold")).ValueInt;
            imageCaptureSettings.CcittGroup4PdfSplitDpi = (int)((WebNumericEditor)ebiImageCaptureSettings.FindControl("wneCcittGroup4PdfSplitDpi")).ValueInt;
            imageCaptureSettings.SaveSettings();
 
            OcrSettings ocrSettings = new OcrSettings();
            // The stored flag is read before the new one is assigned, so only a switch from off to
            // on triggers the marking. The marking flags the documents of every document type in
            // every catalog as needing indexing. Turning the option off, or saving while it is
            // already on, does none of this.
            if (!ocrSettings.StoreOcrInDatabase && ((CheckBox)ebiOcrSettings.FindControl("checkStoreOcrInDb")).Checked) {
                // user is enabling storing ocr, we must set requires indexing
                CatalogCollection catalogColl = new CatalogCollection();
                // Only the catalog Id column is loaded. Each catalog's document types are reached
                // through DocTypeCollectionByCatalogId.
                CatalogQuery q = catalogColl.Query;
                q.Select(q.Id);
                q.Load();
                foreach (Catalog cat in catalogColl) {
                    foreach (DocType dt in cat.DocTypeCollectionByCatalogId) {
                        DocumentCollection.SetRequiresIndexingForDocs(dt.Id.Value, true);
                    }
                }
            }
            // Thread counts start at 1 and are replaced only by editor text that parses, so a
            // blank or non-numeric editor saves 1. The editors are read here through their Text as
            // WebTextEditor, while the first-load code set them through ValueInt.
            ocrSettings.MaxImageSplitThreads = 1;
            ocrSettings.MaxOcrThreads = 1;
            ocrSettings.MaxQCardThreads = 1;
            currentValue = 0;
            if (int.TryParse(((WebTextEditor)ebiImageCaptureSettings.FindControl("wneMaxImageSplitThreads")).Text, out currentValue)) {
                ocrSettings.MaxImageSplitThreads = currentValue;
            }
            currentValue = 0;
            if (int.TryParse(((WebTextEditor)ebiImageCaptureSettings.FindControl("wneMaxOcrThreads")).Text, out currentValue)) {
                ocrSettings.MaxOcrThreads = currentValue;
            }
            currentValue = 0;
            if (int.TryParse(((WebTextEditor)ebiImageCaptureSettings.FindControl("wneMaxQCardThreads")).Text, out currentValue)) {
                ocrSettings.MaxQCardThreads = currentValue;
            }
            ocrSettings.OcrAndRotateEnabled = ((CheckBox)ebiOcrSettings.FindControl("checkOcrAndRotateEnabled")).Checked;
            ocrSettings.StoreOcrInDatabase = ((CheckBox)ebiOcrSettings.FindControl("checkStoreOcrInDb")).Checked;
            ocrSettings.SplitProcessing = ((CheckBox)ebiOcrSettings.FindControl("checkOcrSplitProcessing")).Checked;
            ocrSettings.AdvancedImagePreparationEnabled = ((CheckBox)ebiOcrSettings.FindControl("checkAdvancedImagePreparation")).Checked;
            var ddlBarcodeEngine = (DropDownList)ebiOcrSettings.FindControl("ddlBarcodeEngine");
            if (ddlBarcodeEngine != null)
            {
                // Enum.TryParse also accepts numeric strings, so "42" would parse even if no
                // member has that value. IsDefined rejects such values, and on rejection the
                // previously stored engine stays unchanged.
                if (Enum.TryParse<BarcodeEngineKind>(ddlBarcodeEngine.SelectedValue, true, out var parsedBarcodeEngine) &&
                    Enum.IsDefined(typeof(BarcodeEngineKind), parsedBarcodeEngine))
                {
                    ocrSettings.BarcodeEngine = parsedBarcodeEngine;
                }
            }
            ocrSettings.SaveSettings();
 
            PdfCaptureSettings pdfCaptureSettings = new PdfCaptureSettings();
            pdfCaptureSettings.PdfCaptureOriginal = ((CheckBox)ebiPdfCaptureSettings.FindControl("checkPdfCaptureOriginal")).Checked;
            pdfCaptureSettings.PdfCaptureMakeSearchable = ((CheckBox)ebiPdfCaptureSettings.FindControl("checkPdfCaptureMakeSearchable")).Checked;
            pdfCaptureSettings.PdfCaptureMakeSearchableOriginalForm = ((CheckBox)ebiPdfCaptureSettings.FindControl("checkPdfCaptureMakeSearchableOriginalForm")).Checked;
            pdfCaptureSettings.SaveSettings();
 
            ContentViewerSettings ContentViewerSettings = new ContentViewerSettings();
            ContentViewerSettings.ServiceLocation = ((TextBox)ebiContentViewerSettings.FindControl("textCVServiceLocation")).Text;
            ContentViewerSettings.UseContentViewer = ((CheckBox)ebiContentViewerSettings.FindControl("checkUseContentViewer")).Checked;
            // Guest viewer-only access is saved as true only when the content viewer itself is
            // enabled.
            ContentViewerSettings.GuestsViewerOnlyAccess = ((CheckBox)ebiContentViewerSettings.FindControl("checkGuestViewerAccessOnly")).Checked && ContentViewerSettings.UseContentViewer;
            ContentViewerSettings.SupportedFileExtensions = new List<string>();
            // The list is rebuilt from the text box. Splitting on both '\r' and '\n' produces
            // empty pieces between them, and the Trim test drops those. Each entry has all
            // non-word characters removed and is lower-cased, so " .TIF " becomes "tif".
            foreach (string ext in ((TextBox)ebiContentViewerSettings.FindControl("textCVSupportedExtensions")).Text.Split(Environment.NewLine.ToCharArray())) {
                if (ext.Trim() != String.Empty) {
                    ContentViewerSettings.SupportedFileExtensions.Add(System.Text.RegularExpressions.Regex.Replace(ext, @"\W*", "").Trim().ToLower());
                }
            }
            ContentViewerSettings.SaveSettings();
 
            ConversionSettings conversionSettings = new ConversionSettings();
            conversionSettings.EnableConversionFileBuilding = ((CheckBox)ebiConversionSettings.FindControl("checkEnableConversionFileBuilding")).Checked;
            conversionSettings.DisableQCardDetectionGlobally = ((CheckBox)ebiConversionSettings.FindControl("checkDisableQCardDetectionGlobally")).Checked;
            conversionSettings.SaveSettings();
 
            DataTableSettings dataTableSettings = new DataTableSettings();
            // dtCurrentValue is reused for the grid and search numbers further down. Each field is
            // written only when its text parses.
            int dtCurrentValue = 0;
            if (Int32.TryParse(((TextBox)ebiDataTableSettings.FindControl("textDataTablePageSize")).Text, out dtCurrentValue)) {
                dataTableSettings.DataTablePageSize = dtCurrentValue;
            }
            dataTableSettings.SaveSettings();
 
            DocPropsSettings docPropsSettings = new DocPropsSettings();
            docPropsSettings.AllowUpdateDuringCheckOut = ((CheckBox)ebiDocProps.FindControl("checkAllowDocPropsUpdateDuringCheckOut")).Checked;
            docPropsSettings.AllowEmptyValues = ((CheckBox)ebiDocProps.FindControl("checkAllowEmptyValues")).Checked;
            docPropsSettings.AllowDocTypeChangeAfterCapture = ((CheckBox)ebiDocProps.FindControl("checkAllowDocTypeChangeAfterCapture")).Checked;
            docPropsSettings.AllowAutoCaptureDateEdit = ((CheckBox)ebiDocProps.FindControl("checkAllowAutoCaptureDateEdit")).Checked;
            docPropsSettings.AlwaysAllowCaptureFormFieldChanges = ((CheckBox)ebiDocProps.FindControl("checkAlwaysAllowCaptureFormChanges")).Checked;
            docPropsSettings.AllowAdminOnlySystemFieldsForUsers = ((CheckBox)ebiDocProps.FindControl("checkAllowAdminOnlySystemFieldsForUsers")).Checked;
            docPropsSettings.AllowMultipleSelectionDropDownLists = ((CheckBox)ebiDocProps.FindControl("checkEnableMultipleSelectionDropDownLists")).Checked;
            docPropsSettings.AllowOnDemandDropDownLists = ((CheckBox)ebiDocProps.FindControl("checkEnableOnDemandDropDownLists")).Checked;
            docPropsSettings.DropDownChoiceItemsPerPage = (int)((WebNumericEditor)ebiDocProps.FindControl("wneDropDownChoiceItemsPerPage")).ValueInt;
            docPropsSettings.AllowFieldMappingToOutlook = ((CheckBox)ebiDocProps.FindControl("checkAllowFieldMappingToOutlook")).Checked;
            docPropsSettings.HoldCommittedValuesInCodingQueue = ((CheckBox)ebiDocProps.FindControl("checkHoldCommittedFieldValuesInCodingQueue")).Checked;
            docPropsSettings.SaveSettings();
 
            DocTypeAdminSettings docTypeAdminSettings = new DocTypeAdminSettings();
            docTypeAdminSettings.AllowManageDocTypeMembership = ((CheckBox)ebiDocTypeAdmin.FindControl("checkAllowDocTypeAdminManageDocTypeMembership")).Checked;
            docTypeAdminSettings.SaveSettings();
 
            DragDropSettings dragAndDropSettings = new DragDropSettings();
            dragAndDropSettings.EnableDragDrop = ((CheckBox)ebiDragAndDrop.FindControl("checkEnableDragDrop")).Checked;
            dragAndDropSettings.SaveSettings();
 
            EmailSettings emailSettings = new EmailSettings();
            emailSettings.ForceZipOfAllEmailAttachments = ((CheckBox)ebiEmail.FindControl("checkForceZipOfAllEmailAttachments")).Checked;
            emailSettings.ForceEncryptedPasswordOfZippedAttachments =
                ((CheckBox)ebiEmail.FindControl("checkForceEncryptedPasswordProtectionOfZippedAttachments")).Checked;
            emailSettings.SaveSettings();
 
            MailSettings mailSettings = new MailSettings();
            mailSettings.FromName = ((TextBox)ebiEmailServer.FindControl("textFromName")).Text;
            mailSettings.FromAddress = ((TextBox)ebiEmailServer.FindControl("textFromAddress")).Text;
            mailSettings.SmtpHost = ((TextBox)ebiEmailServer.FindControl("textSmtpHost")).Text;
            mailSettings.Username = ((TextBox)ebiEmailServer.FindControl("textUsername")).Text;
            mailSettings.Port = emailPortNum;
            mailSettings.UseSSL = ((CheckBox)ebiEmailServer.FindControl("checkUseSSL")).Checked;
            mailSettings.UseTLS = ((CheckBox)ebiEmailServer.FindControl("checkUseTLS")).Checked;
            // A typed password replaces the stored one, and a blank box leaves it unchanged. The
            // clear-password check box overrides both and stores an empty password.
            if (((TextBox)ebiEmailServer.FindControl("textPassword")).Text.Length > 0) {
                mailSettings.PassWordClearText = ((TextBox)ebiEmailServer.FindControl("textPassword")).Text;
            }
            if (((CheckBox)ebiEmailServer.FindControl("checkClearPassword")).Checked) {
                mailSettings.PassWordClearText = "";
            }
            mailSettings.SaveSettings();
 
            RegularExpressionValidator pdVal = ((RegularExpressionValidator)ebiEventLog.FindControl("valPurgeDays"));
            // Purge days are saved only if the validator set up on first load passes. On failure
            // the handler returns here without a redirect. The sections above are already saved,
            // and the ones below are not.
            if (!pdVal.IsValid) return;    
            EventLog eventLog = new EventLog();
            eventLog.PurgeDays = ((TextBox)ebiEventLog.FindControl("textPurgeDays")).Text;
            eventLog.SaveSettings();
 
            FaxSettings faxSettings = new FaxSettings();
            faxSettings.ServerType = (FaxServerType)Enum.Parse(typeof(FaxServerType), ((DropDownList)ebiFax.FindControl("listFaxServerType")).SelectedValue);
            faxSettings.ServerAddress = ((TextBox)ebiFax.FindControl("textRFAddress")).Text;
            faxSettings.FaxNumberSuffix = ((TextBox)ebiFax.FindControl("textRFSuffix")).Text;
            faxSettings.UseSendAccount = ((CheckBox)ebiFax.FindControl("checkRFUseSendAccount")).Checked;
            // The send address and the confirmation fields are overwritten only while their
            // feature is on. Switching a feature off keeps the values stored before.
            if (faxSettings.UseSendAccount) {
                faxSettings.SendEmailAddress = ((TextBox)ebiFax.FindControl("textRFSendEmailAddress")).Text;
            }
            faxSettings.EnableConfirmation = ((CheckBox)ebiFax.FindControl("checkRFEnableConfirmations")).Checked;
            if (faxSettings.EnableConfirmation) {
                faxSettings.ConfirmationPop3Host = ((TextBox)ebiFax.FindControl("textConfirmationHostname")).Text.Trim();
                faxSettings.ConfirmationUsername = ((TextBox)ebiFax.FindControl("textConfirmationUsername")).Text.Trim();
                faxSettings.ConfirmationPort = int.Parse(((TextBox)ebiFax.FindControl("textConfirmationPort")).Text.Trim());
                faxSettings.ConfirmationEncryption = (EmailEncryptionType)Enum.Parse(typeof(EmailEncryptionType), ((DropDownList)ebiFax.FindControl("listConfirmationEncryptionType")).SelectedValue);
                if (!string.IsNullOrEmpty(((TextBox)ebiFax.FindControl("textConfirmationPassword")).Text)) {
                    faxSettings.ConfirmationPasswordClearText = ((TextBox)ebiFax.FindControl("textConfirmationPassword")).Text.Trim();
                }
                // Clearing wins over a newly typed confirmation password, because it is applied
                // after the typed value.
                if (((CheckBox)ebiFax.FindControl("checkConfirmationClearPassword")).Checked) {
                    faxSettings.ConfirmationPasswordClearText = "";
                }
                faxSettings.ConfirmationUseSPA = ((CheckBox)ebiFax.FindControl("checkConfirmationUseSPA")).Checked;
                faxSettings.SendConfirmationToEmail = ((CheckBox)ebiFax.FindControl("checkRFSendConfirmationToEmail")).Checked;
            }
            faxSettings.EnableFaxNumberInSubject = ((CheckBox)ebiFax.FindControl("checkEnableFaxNumberInSubject")).Checked;
            faxSettings.SaveSettings();
 
            FieldLookupSettings fieldLookupSettings = new FieldLookupSettings();
            fieldLookupSettings.BypassLookupOnEmptyLookupItemsInsideUI = ((CheckBox)ebiFieldLookup.FindControl("checkBypassFieldLookupOnEmptyLookupItem")).Checked;
            fieldLookupSettings.AllowEmptyValues = ((CheckBox)ebiFieldLookup.FindControl("checkAllowEmptyValuesFromLookup")).Checked;
            fieldLookupSettings.AllowValueUpdateAfterCleared = ((CheckBox)ebiFieldLookup.FindControl("checkAllowValueUpdateAfterCleared")).Checked;
            fieldLookupSettings.SaveSettings();
 
            FolderSettings folderSettings = new FolderSettings();
            folderSettings.DeleteEmpty = ((CheckBox)ebiFolder.FindControl("checkDeleteEmptyFolder")).Checked;
            folderSettings.TestFilesCreatedBy = ((CheckBox)ebiFolder.FindControl("checkTestFilesCreatedBy")).Checked;
            folderSettings.CheckCreatedByWhenLoadingCatalogList = ((CheckBox)ebiFolder.FindControl("checkCheckCreatedByWhenLoadingCatalogList")).Checked;
            folderSettings.EnablePagingInCatalogBrowser = ((CheckBox)ebiFolder.FindControl("checkEnablePagingInCatalogBrowser")).Checked;
            folderSettings.PageSizeInCatalogBrowser = (int)((WebNumericEditor)ebiFolder.FindControl("wneCatalogBrowserPageSize")).ValueInt;
            folderSettings.OpenDocumentPropertiesInCodingQueue = ((CheckBox)ebiFolder.FindControl("checkOpenDocumentPropertiesInCodingQueue")).Checked;
            folderSettings.CatalogBrowserNameOverride = ((TextBox)ebiFolder.FindControl("textCatalogBrowserNameOverride")).Text.Trim();
            folderSettings.EnableDocumentSecondary = ((CheckBox)ebiFolder.FindControl("checkEnableDocumentSecondary")).Checked;
            folderSettings.SaveSettings();
 
            GridSettings grdSettings = new GridSettings();
            dtCurrentValue = 0;
            // MaxFilesToRetrieve is typed on the search item but saved in GridSettings, matching
            // how OnLoad filled it.
            if (Int32.TryParse(((TextBox)ebiSearch.FindControl("textMaxFilesToRetrieve")).Text, out dtCurrentValue)) {
                grdSettings.MaxFilesToRetrieve = dtCurrentValue;
            }
            if (Int32.TryParse(((TextBox)ebiGrid.FindControl("textGridPageSize")).Text, out dtCurrentValue)) {
                grdSettings.GridPageSize = dtCurrentValue;
            }
            if (Int32.TryParse(((TextBox)ebiGrid.FindControl("textMaxPagesForNumericPager")).Text, out dtCurrentValue)) {
                grdSettings.MaxPagesForNumericPager = dtCurrentValue;
            }
            grdSettings.EnableTextWrapping = ((CheckBox)ebiGrid.FindControl("checkEnableTextWrapping")).Checked;
            grdSettings.SizeColumnsToFitOnAll = ((CheckBox)ebiGrid.FindControl("checkSizeColumnsToFitOnAll")).Checked;
            grdSettings.UseComboBoxForPaging = ((CheckBox)ebiGrid.FindControl("checkUseComboBoxForPaging")).Checked;
            grdSettings.EnableThumbnails = ((CheckBox)ebiGrid.FindControl("checkEnableThumbnails")).Checked;
            grdSettings.ThumbnailWidth = (int)((WebNumericEditor)ebiGrid.FindControl("wneThumbnailHeight")).ValueInt;
            grdSettings.MinimumColumnWidth = (int)((WebNumericEditor)ebiGrid.FindControl("wneMinimumColumnWidth")).ValueInt;
            grdSettings.SaveSettings();
 
            LoginLogoutSettings LoginLogoutSettings = new LoginLogoutSettings();
            LoginLogoutSettings.AllowRemeberUserNameAndPassword = ((CheckBox)ebiLoginLogout.FindControl("checkAllowRememberUserNameAndPassword")).Checked;
            LoginLogoutSettings.RememberUserName = ((CheckBox)ebiLoginLogout.FindControl("checkRememberUserName")).Checked;
            LoginLogoutSettings.LogoutTimerDelayInMinutes = (int)((WebNumericEditor)ebiLoginLogout.FindControl("wneLogoutTimerDelayInMinutes")).ValueInt;
            LoginLogoutSettings.LogoutSameUserOnLicenseException = ((CheckBox)ebiLoginLogout.FindControl("checkLogoutSameUserOnLicenseException")).Checked;
            LoginLogoutSettings.SaveSettings();
 
            NotificationSettings NotificationSettings = new NotificationSettings();
            NotificationSettings.OverrideServerURL = ((CheckBox)ebiNotification.FindControl("checkOverrideServerURL")).Checked;
            NotificationSettings.ServerURL = ((TextBox)ebiNotification.FindControl("textServerURLOverride")).Text.Trim();
            NotificationSettings.SaveSettings();
 
            SearchSettings searchSettings = new SearchSettings();
            searchSettings.AlwaysUseDtSearch = ((CheckBox)ebiSearch.FindControl("checkAlwaysUseDtSearch")).Checked;
            searchSettings.UseExactMatchWithFieldOnlySearch = ((CheckBox)ebiSearch.FindControl("checkUseExactMatchWithFieldOnlySearch")).Checked;
            searchSettings.UseWholeWordMatchWithFieldOnlySearch = ((CheckBox)ebiSearch.FindControl("checkUseWholeWordMatchWithFieldOnlySearch")).Checked;
            searchSettings.IgnoreBooleanKeywordsWithFieldOnlySearch = ((CheckBox)ebiSearch.FindControl("checkIgnoreBooleanKeywordsWithFieldOnlySearch")).Checked;
            searchSettings.AllowStemming = ((CheckBox)ebiSearch.FindControl("checkAllowStemming")).Checked;
            searchSettings.AppendWildcardToChoiceLists = ((CheckBox)ebiSearch.FindControl("checkAppendWildcardToChoiceListFields")).Checked;
            dtCurrentValue = 0;
            // The catalog drop-down size is read as text through WebTextEditor. Text that does not
            // parse leaves the stored size unchanged.
            if (Int32.TryParse(((WebTextEditor)ebiSearch.FindControl("textCatalogDropDownSize")).Text, out dtCurrentValue)) {
                searchSettings.CatalogDropDownSize = dtCurrentValue;
            }
            // The synonym character saved here is the one already checked against
            // BinaryFilterTextChars during validation.
            searchSettings.SynonymCharacter = ((TextBox)ebiSearch.FindControl("synonymChar")).Text;
            searchSettings.SaveSettings();
 
            UserSettings userSettings = new UserSettings();
            userSettings.AllowUserSubstitution = ((CheckBox)ebiUser.FindControl("checkAllowUserSubstitution")).Checked;
            userSettings.AllowUsersToDefineSubstitutes = ((CheckBox)ebiUser.FindControl("checkAllowUsersToDefineSubstitutes")).Checked;
            userSettings.SaveSettings();
 
            ViewerSettings viewerSettings = new ViewerSettings();
            viewerSettings.EnablePDFStreaming = ((CheckBox)ebiViewer.FindControl("checkEnablePDFStreaming")).Checked;
            viewerSettings.EnablePDFStreamingByPageCount = ((CheckBox)ebiViewer.FindControl("checkEnablePDFStreamingByPageCount")).Checked;
            viewerSettings.PDFStreamingPageCount = (int)((WebNumericEditor)ebiViewer.FindControl("wnePDFStreamingPageCount")).ValueInt;
            viewerSettings.AddBookmarks = ((CheckBox)ebiViewer.FindControl("checkEnablePDFStreamingBookmarks")).Checked;
            viewerSettings.SaveSettings();
 
            WorkflowSettings workflowSettings = new WorkflowSettings();
            workflowSettings.AllowCaptureFormSubmissionsFromEmailRecipients = ((CheckBox)ebiWorkflow.FindControl("checkAllowCaptureFormSubmissionsFromEmailRecipients")).Checked;
            workflowSettings.SaveSettings();
 
            ServerInfo serverInfo = new ServerInfo();
            try {
                string urlForWorkflow = ((TextBox)ebiWorkflow.FindControl("textServerUrlForWorkflow")).Text.Trim();
                UriBuilder uriForWorkflow = new UriBuilder(urlForWorkflow);
                serverInfo.WebServerSchemeAndServer = uriForWorkflow.Scheme + System.Uri.SchemeDelimiter + uriForWorkflow.Host;
                serverInfo.WebServerApplicationPath = uriForWorkflow.Path;
                serverInfo.SaveSettings();
            } catch {
            }
 
            // SaveBusinessHours copies the grid's posted values into _businessHours before the
            // checks below read that list.
            SaveBusinessHours();
 
            byte businessHoursClosedCount = 0;
            // Days are checked in list order. A start later than its end is refused unless the end
            // is exactly midnight, so 09:00 to 12:00 AM passes while 17:00 to 08:00 fails. The
            // error names the day by passing the list index to GetLocalizedDayOfWeekString.
            for (int i = 0; i < _businessHours.Count; i++) {
                BusinessHoursSettings.DaySettings setting = _businessHours[i];
               
                if (setting.EndTime != TimeSpan.Zero && setting.StartTime > setting.EndTime) {
                    this.labelError.Text = string.Format(GetLocalResourceObject("SR_BusinessHourStartAfterEndFormat").ToString(), GetLocalizedDayOfWeekString(i));
                    this.panelError.Visible = true;
                    return;
                }
 
                // Count up the number of closed days in order to prevent disabling workflow by setting all days to Closed
                if (setting.IsClosed) {
                    businessHoursClosedCount++;
                }
            }
            // Seven closed days are refused; with six closed days the check passes.
            if (businessHoursClosedCount == 7) {
                this.labelError.Text = GetLocalResourceObject("SR_BusinessHourCantBeClosedOnAllDays").ToString();
                this.panelError.Visible = true;
                return;
            }
            // Save Business Hours settings
            BusinessHoursSettings businessHoursSettings = new BusinessHoursSettings();
            // Days are replaced wholesale with UTC copies of the local-time list. Holidays go into
            // a HashSet, so duplicates collapse according to whatever equality HolidaySettings
            // defines.
            businessHoursSettings.Enabled = ((CheckBox)ebiWorkflow.FindControl("checkUseBusinessHours")).Checked;
            businessHoursSettings.Days.Clear();
            businessHoursSettings.Days.AddRange(ConvertBusinessHoursToUtcTime(_businessHours));
            businessHoursSettings.Holidays = new HashSet<BusinessHoursSettings.HolidaySettings>(_businessHoursHolidays);
            businessHoursSettings.SaveSettings();
 
            WorkQueueSettings workQueueSettings = new WorkQueueSettings();
            workQueueSettings.HideFromSystem = ((CheckBox)ebiWorkQueue.FindControl("checkHideWorkQueueDocumentsFromSystem")).Checked;
            workQueueSettings.LimitExpiration = ((CheckBox)ebiWorkQueue.FindControl("checkLimitWorkQueueExpiration")).Checked;
            workQueueSettings.MaxExpirationMultiplier = (int)((WebNumericEditor)ebiWorkQueue.FindControl("wneWorkQueueMaxExpirationMultiplier")).ValueInt;
            workQueueSettings.MaxExpirationInterval = (WorkQueueIntervalType)Enum.Parse(typeof(WorkQueueIntervalType), ((DropDownList)ebiWorkQueue.FindControl("listWorkQueueMaxExpirationInterval")).SelectedValue);
            workQueueSettings.SaveSettings();
            #endregion
 
            // Reached only when every check above has passed. Response.Redirect ends the current
            // response.
            RemoveSessionParms();
            Response.Redirect("~/Classic/Admin/AdminMainMenu.aspx");
        }
 
        /// <summary>
        /// Takes an index into DayOfWeek values in value order, Sunday as 0 through Saturday as 6.
        /// It looks up the resource named "SR_BusinessHours_DayOfWeek_" plus the member name, so 1
        /// gives "SR_BusinessHours_DayOfWeek_Monday". An index outside 0 to 6 throws
        /// IndexOutOfRangeException.
        /// </summary>
        private string GetLocalizedDayOfWeekString(int dayOfWeekIndex) {
            string dayOfWeek = ((DayOfWeek[])Enum.GetValues(typeof(DayOfWeek)))[dayOfWeekIndex].ToString();
            return GetLocalResourceObject("SR_BusinessHours_DayOfWeek_" + dayOfWeek).ToString();
        }
 
        #region miscellaneous events
 
        /// <summary>
        /// Leaves without saving anything. Page edits are discarded, including holiday changes held
        /// only in view state.
        /// </summary>
        protected void ibCancel_Click(object sender, ButtonEventArgs e) {
            RemoveSessionParms();
            Response.Redirect("~/Classic/Admin/AdminMainMenu.aspx");
        }
 
        /// <summary>
        /// Empty override. Apply and Cancel both call it before redirecting, so anything added here
        /// runs on both exits.
        /// </summary>
        public override void RemoveSessionParms() {
        }
 
        #endregion
 
        #region Business Hours
 
        /// <summary>
        /// Creates one Label whose ID is "label" plus Type. The business-hours grid passes
        /// "DayOfWeek", giving the labelDayOfWeek that RowDataBound fills.
        /// </summary>
        private sealed class GridViewLabelTemplate : ITemplate {
            public GridViewLabelTemplate(string type) {
                Type = type;
            }
 
            public void InstantiateIn(Control container) {
                Label lbl = new Label();
                lbl.ID = "label" + Type;
                container.Controls.Add(lbl);
            }
 
            public string Type { get; private set; }
        }
 
        /// <summary>
        /// Creates one CheckBox whose ID is "cb" plus Type. The business-hours grid passes
        /// "BusinessHours", giving cbBusinessHours, which RowDataBound and SaveBusinessHours look
        /// up.
        /// </summary>
        private sealed class GridViewCheckboxTemplate : ITemplate {
            public GridViewCheckboxTemplate(string type) {
                Type = type;
            }
 
            public void InstantiateIn(Control container) {
                CheckBox checkbox = new CheckBox();
                checkbox.ID = "cb" + Type;
                container.Controls.Add(checkbox);
            }
 
            public string Type { get; private set; }
        }
 
        /// <summary>
        /// Builds a 12-hour time picker from three drop-downs whose IDs end in Type, so the Start
        /// and End columns of one row do not clash. Hours run "01" to "12", minutes "00" to "59",
        /// and the last list holds AM and PM. The two-digit text serves as both display and value.
        /// It matches the "D2" strings SetupBusinessHoursTimeControl selects and the strings
        /// GetBusinessHoursValue parses back.
        /// </summary>
        private sealed class GridViewWebDateTimeEditorTemplate : ITemplate {
            public GridViewWebDateTimeEditorTemplate(string type) {
                Type = type;
            }
 
            public void InstantiateIn(Control container) {
                DropDownList ddlBusinessHoursHour = new DropDownList();
                ddlBusinessHoursHour.ID = "ddlBusinessHoursHour" + Type;
                ddlBusinessHoursHour.CssClass = "dropDownNoMargin";
                ddlBusinessHoursHour.Width = 42;
                for (int i = 1; i <= 12; i++) {
                    ddlBusinessHoursHour.Items.Add(i.ToString("D2"));
                }
                container.Controls.Add(ddlBusinessHoursHour);
 
                Label lbl = new Label();
                lbl.Text = ":";
                container.Controls.Add(lbl);
                
                DropDownList ddlBusinessHoursMinute = new DropDownList();
                ddlBusinessHoursMinute.ID = "ddlBusinessHoursMinute" + Type;
                ddlBusinessHoursMinute.CssClass = "dropDownNoMargin";
                ddlBusinessHoursMinute.Width = 42;
                for (int i = 0; i <= 59; i++)
                {
                    ddlBusinessHoursMinute.Items.Add(i.ToString("D2"));
                }
                container.Controls.Add(ddlBusinessHoursMinute);
 
                lbl = new Label();
                // Label text is rendered without HTML encoding, so this entity shows as a
                // non-breaking space between the minute and AM/PM lists.
                lbl.Text = "&nbsp;";
                container.Controls.Add(lbl);
                
                DropDownList ddlBusinessHoursAmPm = new DropDownList();
                ddlBusinessHoursAmPm.ID = "ddlBusinessHoursAmPm" + Type;
                ddlBusinessHoursAmPm.CssClass = "dropDownNoMargin";
                ddlBusinessHoursAmPm.Width = 47;
                ddlBusinessHoursAmPm.Items.Add("AM");
                ddlBusinessHoursAmPm.Items.Add("PM");
                container.Controls.Add(ddlBusinessHoursAmPm);
            }
 
            public string Type { get; private set; }
        }
 
        /// <summary>
        /// Adds four template columns to the business-hours grid: day name, start, end and closed.
        /// The Type strings passed to the templates become control ID suffixes. They have to stay
        /// in step with the lookups in RowDataBound, SetupBusinessHoursTimeControl,
        /// GetBusinessHoursValue and SaveBusinessHours.
        /// </summary>
        private void PrepareBusinessHoursGrid() {
            ExplorerBarItem ebiWorkflow = (ExplorerBarItem)barSettings.Groups.FromValue("groupWorkflowSettings").Items.FromValue("itemWorkflowSettings");
            GridView gv = (GridView)ebiWorkflow.FindControl("uxBusinessHoursGrid");
 
            GridViewLabelTemplate dayOfWeek = new GridViewLabelTemplate("DayOfWeek");
            TemplateField tmplt = new TemplateField();
            tmplt.HeaderStyle.CssClass = "instrumentHeader";
            tmplt.ItemStyle.CssClass = "instrumentCell";
            tmplt.ItemStyle.HorizontalAlign = HorizontalAlign.Left;
            tmplt.ItemTemplate = dayOfWeek;
            tmplt.HeaderText = GetLocalResourceObject("SR_BusinessHours_DayOfWeek").ToString();
            gv.Columns.Add(tmplt);
 
            GridViewWebDateTimeEditorTemplate start = new GridViewWebDateTimeEditorTemplate("Start");
            tmplt = new TemplateField();
            tmplt.HeaderStyle.CssClass = "instrumentHeader";
            tmplt.ItemStyle.CssClass = "instrumentCell";
            tmplt.ItemStyle.HorizontalAlign = HorizontalAlign.Center;
            tmplt.ItemStyle.VerticalAlign = VerticalAlign.Middle;
            tmplt.ItemTemplate = start;
            tmplt.HeaderText = GetLocalResourceObject("SR_BusinessHours_Start").ToString();
            gv.Columns.Add(tmplt);
 
            GridViewWebDateTimeEditorTemplate end = new GridViewWebDateTimeEditorTemplate("End");
            tmplt = new TemplateField();
            tmplt.HeaderStyle.CssClass = "instrumentHeader";
            tmplt.ItemStyle.CssClass = "instrumentCell";
            tmplt.ItemStyle.HorizontalAlign = HorizontalAlign.Center;
            tmplt.ItemStyle.VerticalAlign = VerticalAlign.Middle;
            tmplt.ItemTemplate = end;
            tmplt.HeaderText = GetLocalResourceObject("SR_BusinessHours_End").ToString();
            gv.Columns.Add(tmplt);
 
            GridViewCheckboxTemplate closed = new GridViewCheckboxTemplate("BusinessHours");
            tmplt = new TemplateField();
            tmplt.HeaderStyle.CssClass = "instrumentHeader";
            tmplt.ItemStyle.CssClass = "instrumentCell";
            tmplt.ItemStyle.HorizontalAlign = HorizontalAlign.Center;
            tmplt.ItemTemplate = closed;
            tmplt.HeaderText = GetLocalResourceObject("SR_BusinessHours_Closed").ToString();
            gv.Columns.Add(tmplt);
        }
 
        /// <summary>
        /// Runs for each row as it is bound. Header and footer rows carry no DaySettings and are
        /// skipped. For a closed day, the six time drop-downs are set up disabled.
        /// </summary>
        protected void uxBusinessHoursGrid_RowDataBound(object sender, GridViewRowEventArgs e) {
            GridViewRow gvr = e.Row;
            if (gvr.RowType != DataControlRowType.DataRow) return;
 
            var businessHoursSetting = (BusinessHoursSettings.DaySettings)gvr.DataItem;
            bool disabled = businessHoursSetting.IsClosed;
 
            ((Label)gvr.FindControl("labelDayOfWeek")).Text = GetLocalizedDayOfWeekString(businessHoursSetting.DayOfWeek);
            var startDdl = SetupBusinessHoursTimeControl(gvr, "Start", businessHoursSetting.StartTime, disabled);
            var endDdl = SetupBusinessHoursTimeControl(gvr, "End", businessHoursSetting.EndTime, disabled);
            // The closed check box's onclick passes the client IDs of start hour, minute and
            // AM/PM, then end hour, minute and AM/PM, to the page script function
            // checkBusinessHoursClosed. The argument order follows the array order that
            // SetupBusinessHoursTimeControl returns.
            string onClickScript = string.Format("checkBusinessHoursClosed(this, '{0}', '{1}', '{2}', '{3}', '{4}', '{5}');",
                startDdl[0].ClientID, startDdl[1].ClientID, startDdl[2].ClientID, endDdl[0].ClientID, endDdl[1].ClientID, endDdl[2].ClientID);
            CheckBox checkbox = (CheckBox)gvr.FindControl("cbBusinessHours");
            checkbox.Checked = businessHoursSetting.IsClosed;
            checkbox.Attributes.Add("onclick", onClickScript);
        }
 
        /// <summary>
        /// Converts a TimeSpan to 12-hour form: 00:30 becomes 12:30 AM, 12:05 becomes 12:05 PM, and
        /// 17:45 becomes 05:45 PM. The selected strings have to exist in the lists the template
        /// built. It returns hour, minute and AM/PM in that order for the onclick script.
        /// </summary>
        private DropDownList[] SetupBusinessHoursTimeControl(GridViewRow row, string type, TimeSpan time, bool disabled) {
            DropDownList hour = (DropDownList)row.FindControl("ddlBusinessHoursHour" + type);
            DropDownList minute = (DropDownList)row.FindControl("ddlBusinessHoursMinute" + type);
            DropDownList amPm = (DropDownList)row.FindControl("ddlBusinessHoursAmPm" + type);
            bool isPm = time.Hours >= 12;
            int hourValue = isPm ? time.Hours - 12 : time.Hours;
            if (hourValue == 0) hourValue = 12;
            hour.SelectedValue = hourValue.ToString("D2");
            minute.SelectedValue = time.Minutes.ToString("D2");
            amPm.SelectedValue = isPm ?  "PM" : "AM";
            
            if (disabled) {
                hour.Attributes.Add("disabled", null);
                minute.Attributes.Add("disabled", null);
                amPm.Attributes.Add("disabled", null);
            }
 
            return new[] { hour, minute, amPm };
        }
 
        /// <summary>
        /// Reverses SetupBusinessHoursTimeControl. 12 AM becomes hour 0, 01 to 11 PM get 12 added,
        /// and 12 PM stays 12, so "05", "45", "PM" yields 17:45. Seconds are always zero.
        /// </summary>
        private TimeSpan GetBusinessHoursValue(GridViewRow row, string type) {
            DropDownList hour = (DropDownList)row.FindControl("ddlBusinessHoursHour" + type);
            DropDownList minute = (DropDownList)row.FindControl("ddlBusinessHoursMinute" + type);
            DropDownList amPm = (DropDownList)row.FindControl("ddlBusinessHoursAmPm" + type);
            bool isAm = amPm.SelectedValue == "AM";
            int hourValue = int.Parse(hour.SelectedValue);
            if (isAm) {
                if (hourValue == 12) hourValue = 0;
            }
            else {
                if (hourValue <= 11) hourValue += 12;
            }
 
            return new TimeSpan(hourValue, int.Parse(minute.SelectedValue), 0);
        }
 
        /// <summary>
        /// Writes each grid row's posted start time, end time and closed state into the matching
        /// DaySettings object of _businessHours, changing it in place. The row's DataItemIndex
        /// picks a day, and FindIndex then finds that day's entry.
        /// </summary>
        private void SaveBusinessHours() {
            ExplorerBarItem ebiWorkflow = (ExplorerBarItem)barSettings.Groups.FromValue("groupWorkflowSettings").Items.FromValue("itemWorkflowSettings");
            GridView gv = (GridView)ebiWorkflow.FindControl("uxBusinessHoursGrid");
            for (int i = 0; i < gv.Rows.Count; i++) {
                GridViewRow row = gv.Rows[i];
                var dayOfWeek = _businessHours[row.DataItemIndex].DayOfWeek;
                //capture the array index of the saved day in case things are out of order.
                var dayPos = _businessHours.FindIndex(x => x.DayOfWeek == dayOfWeek);
                var daySettings = _businessHours[dayPos];
                daySettings.StartTime = GetBusinessHoursValue(row, "Start");
                daySettings.EndTime = GetBusinessHoursValue(row, "End");
                daySettings.IsClosed = ((CheckBox)row.FindControl("cbBusinessHours")).Checked;
            }
        }
 
        #endregion
 
        #region Holidays
 
        /// <summary>
        /// Adds a date column formatted as month/day/year and a description column, then makes Date
        /// the data key. The DataKeyNames test adds the columns only while Date is not yet a key,
        /// so a second call on the same grid instance adds nothing.
        /// </summary>
        private void PrepareBusinessHoursHolidaysGrid() {
            ExplorerBarItem ebiWorkflow = (ExplorerBarItem)barSettings.Groups.FromValue("groupWorkflowSettings").Items.FromValue("itemWorkflowSettings");
            GridViewWithPageInfo gv = (GridViewWithPageInfo)ebiWorkflow.FindControl("gvBusinessHoursHolidays");
 
            if (Array.IndexOf(gv.DataKeyNames, "Date") == -1) {
                BoundField bfDate = new BoundField();
                bfDate.DataField = "Date";
                bfDate.DataFormatString = "{0:MM/dd/yyyy}";
                bfDate.SortExpression = bfDate.DataField;
                bfDate.HeaderText = base.GetLocalResourceObject("SR_Date").ToString();
                bfDate.ItemStyle.Font.Bold = true;
                gv.Columns.Add(bfDate);
 
                bfDate = new BoundField();
                bfDate.DataField = "Description";
                bfDate.HeaderText = GetLocalResourceObject("SR_Description").ToString();
                bfDate.ItemStyle.Font.Bold = true;
                gv.Columns.Add(bfDate);
 
                gv.DataKeyNames = new string[] { "Date" };
            }
        }
 
        /// <summary>
        /// Loads the stored week and adds a default for any missing day. It converts every day from
        /// UTC to server local time, puts the list in view state and binds it. Defaults are built
        /// in UTC by subtracting the local offset, so after conversion they read 08:00 to 17:00 on
        /// weekdays and closed at 00:00 on weekends. With an offset of -5 hours, 08:00 is held as
        /// 13:00 and then shown as 08:00.
        /// </summary>
        private void BindBusinessHoursGrid() {
            ExplorerBarItem ebiWorkflow = (ExplorerBarItem)barSettings.Groups.FromValue("groupWorkflowSettings").Items.FromValue("itemWorkflowSettings");
            GridView gv = (GridView)ebiWorkflow.FindControl("uxBusinessHoursGrid");
 
            BusinessHoursSettings BusinessHoursSettings = new BusinessHoursSettings();
            // _businessHours becomes the settings object's own Days list, so the added defaults
            // and the in-place conversion change that list directly. Nothing is written to storage
            // here.
            _businessHours = BusinessHoursSettings.Days;
            BusinessHoursSettings.DaySettings day;
            TimeSpan startTime, endTime;
            // DateTimeOffset.Now.Offset is the server's UTC offset at the moment of the request.
            // The same current offset is used for every weekday.
            var localOffset = DateTimeOffset.Now.Offset;
            
            foreach (DayOfWeek dow in Enum.GetValues(typeof(DayOfWeek))) {
                day = _businessHours.Find(x => x.DayOfWeek == (byte)dow);
                if (day == null) {
                    bool isClosed;
                    switch (dow) {
                        case DayOfWeek.Sunday:
                        case DayOfWeek.Saturday:
                            isClosed = true;
                            startTime = TimeSpan.Zero.Subtract(localOffset);
                            endTime = TimeSpan.Zero.Subtract(localOffset);
                            break;
                        default:
                            isClosed = false;
                            startTime = TimeSpan.FromHours(8).Subtract(localOffset);
                            endTime = TimeSpan.FromHours(17).Subtract(localOffset);
                            break;
                    }
                    day = new BusinessHoursSettings.DaySettings {
                        DayOfWeek = (byte)dow,
                        IsClosed = isClosed,
                        StartTime = startTime,
                        EndTime = endTime
                    };
                    _businessHours.Add(day);
                }
            }
 
            ConvertBusinessHoursToServerLocalTime(_businessHours);
 
            ViewState[VS_BusinessHours] = _businessHours;
 
            gv.DataSource = _businessHours;
            gv.DataBind();
        }
 
        /// <summary>
        /// Adds the current offset to each day's start and end, changing the DaySettings objects in
        /// place. Callers see the new values through the list they passed in.
        /// </summary>
        private static void ConvertBusinessHoursToServerLocalTime(List<BusinessHoursSettings.DaySettings> businessHours) {
            BusinessHoursSettings.DaySettings day;
            var localOffset = DateTimeOffset.Now.Offset;
            for (int i = businessHours.Count - 1; i >= 0; i--) {
                day = businessHours[i];
                day.StartTime = day.StartTime.Add(localOffset);
                day.EndTime = day.EndTime.Add(localOffset);
            }
        }
 
        /// <summary>
        /// Subtracts the current offset from copies of the days, reversing
        /// ConvertBusinessHoursToServerLocalTime when the offset is unchanged. With +2 hours, a
        /// local 09:00 start is saved as 07:00.
        /// </summary>
        private static List<BusinessHoursSettings.DaySettings> ConvertBusinessHoursToUtcTime(List<BusinessHoursSettings.DaySettings> businessHours) {
            // We must ensure that the original objects in businessHours are not modified
            // since this list is backed by the viewstate. So, we create a copy
            // of the business hours before proceeding.
            businessHours = businessHours.Select(x => new BusinessHoursSettings.DaySettings {
                DayOfWeek = x.DayOfWeek,
                IsClosed = x.IsClosed,
                StartTime = x.StartTime,
                EndTime = x.EndTime
            }).ToList();
 
            BusinessHoursSettings.DaySettings day;
            var localOffset = DateTimeOffset.Now.Offset;
            for (int i = businessHours.Count - 1; i >= 0; i--) {
                day = businessHours[i];
                day.StartTime = day.StartTime.Subtract(localOffset);
                day.EndTime = day.EndTime.Subtract(localOffset);
            }
            return businessHours;
        }
 
        /// <summary>
        /// Sorts holidays newest first and stores the sorted list in both the field and view state
        /// before binding. The row indexes the Remove command receives therefore refer to this
        /// order. The total count is passed to GridViewWithPageInfo.DataBind.
        /// </summary>
        private void BindBusinessHoursHolidaysGrid() {
            ExplorerBarItem ebiWorkflow = (ExplorerBarItem)barSettings.Groups.FromValue("groupWorkflowSettings").Items.FromValue("itemWorkflowSettings");
            GridViewWithPageInfo gv = (GridViewWithPageInfo)ebiWorkflow.FindControl("gvBusinessHoursHolidays");
 
            _businessHoursHolidays = _businessHoursHolidays.OrderByDescending(x => x.Date).ToList();
 
            ViewState[VS_BusinessHoursHolidays] = _businessHoursHolidays;
 
            gv.DataSource = _businessHoursHolidays;
            gv.DataBind(_businessHoursHolidays.Count);
        }
 
        /// <summary>
        /// CommandArgument has to parse as an integer; otherwise the command is ignored. "Remove"
        /// deletes that index from the sorted list and rebinds, which also rewrites view state. The
        /// change reaches storage only when Apply saves.
        /// </summary>
        protected void gvBusinessHoursHolidays_RowCommand(object sender, GridViewCommandEventArgs e) {
            int rowIndex = 0;
            if (!int.TryParse(e.CommandArgument.ToString(), out rowIndex)) return;
 
            if (e.CommandName == "Remove") {
                _businessHoursHolidays.RemoveAt(rowIndex);
                BindBusinessHoursHolidaysGrid();
            }
        }
 
        /// <summary>
        /// Sets the requested page and rebinds from the field, which on postback was restored from
        /// view state in OnLoad.
        /// </summary>
        protected void gvBusinessHoursHolidays_PageIndexChanging(object sender, GridViewPageEventArgs e) {
            ExplorerBarItem ebiWorkflow = (ExplorerBarItem)barSettings.Groups.FromValue("groupWorkflowSettings").Items.FromValue("itemWorkflowSettings");
            GridViewWithPageInfo gv = (GridViewWithPageInfo)ebiWorkflow.FindControl("gvBusinessHoursHolidays");
            gv.PageIndex = e.NewPageIndex;
            BindBusinessHoursHolidaysGrid();
        }
 
        /// <summary>
        /// A date and a description are both required. Each missing value shows the holiday error
        /// panel and stops the handler. After a successful add, both inputs are cleared once the
        /// grid is rebound.
        /// </summary>
        protected void igwibAddHolidayDate_Click(object sender, ButtonEventArgs e) {
            ExplorerBarItem ebiWorkflow = (ExplorerBarItem)barSettings.Groups.FromValue("groupWorkflowSettings").Items.FromValue("itemWorkflowSettings");
            WebDatePicker wdc = (WebDatePicker)ebiWorkflow.FindControl("wdcHolidayDate");
            TextBox tb = (TextBox)ebiWorkflow.FindControl("textHolidayDateDescription");
            GridViewWithPageInfo gv = (GridViewWithPageInfo)ebiWorkflow.FindControl("gvBusinessHoursHolidays");
 
            if (string.IsNullOrEmpty(wdc.Text)) {
                ShowBusinessHoursHolidaysError(ebiWorkflow, GetLocalResourceObject("SR_DateCannotBeBlank").ToString());
                return;
            }
            if (string.IsNullOrEmpty(tb.Text)) {
                ShowBusinessHoursHolidaysError(ebiWorkflow, GetLocalResourceObject("SR_DescriptionCannotBeBlank").ToString());
                return;
            }
 
            // The picked date is cut to midnight and marked as UTC without shifting its clock
            // value, so a date picked as the 5th stays the 5th. An existing entry with the same
            // date is removed first, so adding a date again replaces its description.
            var date = Convert.ToDateTime(wdc.Value).Date;
            date = DateTime.SpecifyKind(date, DateTimeKind.Utc);
            foreach (BusinessHoursSettings.HolidaySettings h in _businessHoursHolidays) {
                if (h.Date == date) {
                    _businessHoursHolidays.Remove(h);
                    break;
                }
            }
 
            _businessHoursHolidays.Add(new BusinessHoursSettings.HolidaySettings { Date = date, Description = tb.Text });
 
            BindBusinessHoursHolidaysGrid();
 
            wdc.Text = "";
            tb.Text = "";
        }
 
        /// <summary>
        /// Shows the message in the workflow item's own holiday error panel, not the page-level
        /// panelError. OnLoad hides this panel again on the next postback.
        /// </summary>
        private void ShowBusinessHoursHolidaysError(ExplorerBarItem ebiWorkflowSettings, string errorMessage) {
            Label labelBusinessHoursHolidaysError = (Label)ebiWorkflowSettings.FindControl("labelBusinessHoursHolidaysError");
            Panel panelBusinessHoursHolidaysError = (Panel)ebiWorkflowSettings.FindControl("panelBusinessHoursHolidaysError");
 
            labelBusinessHoursHolidaysError.Text = errorMessage;
            panelBusinessHoursHolidaysError.Visible = true;
        }
 
        #endregion
    }
}
