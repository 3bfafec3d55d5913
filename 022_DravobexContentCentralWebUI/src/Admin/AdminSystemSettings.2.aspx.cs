/*
 * Fills the system settings admin page on load. It finds each settings panel inside the
 * barSettings explorer bar and shows or hides whole groups according to the licensed edition. On a
 * first request it copies every stored setting from its settings object into the matching
 * checkbox, text box, numeric editor or drop-down list. On a postback it skips that copy so the
 * posted values stand, and instead restores the business hours lists that were kept in ViewState.
 * In both cases it then rebuilds the catalog admin permission table, sets the visibility of
 * dependent rows from the current control values, and binds the two business hours grids.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Web.Mail;
using System.Data;
using System.Xml.Serialization;
using System.Data.SqlClient;
using System.Transactions;
using System.Net.Mail;
using System.Security;

using Microsoft.Win32;

using Dravobex;
using Dravobex.ASPNET.Controls;
using Dravobex.ContentCentral.BusinessObjects.Logging;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Licensing;
using Dravobex.ContentCentral.BusinessObjects.Imaging;
using Dravobex.ContentCentral.BusinessObjects.Imaging.Barcoding;
using EntitySpaces.DynamicQuery;
using Infragistics.WebUI.WebDataInput;
using Dravobex.ContentCentral.WebUI.Admin;
using Infragistics.Web.UI.NavigationControls;
using Infragistics.Web.UI.EditorControls;
using Infragistics.Web.UI.GridControls;

namespace Dravobex.ContentCentral.WebUI.Admin
{
    public partial class AdminSystemSettings : AdminBasePage
    {
        /// <summary>
        /// Runs on every request, first load and postback alike. It runs after ASP.NET has loaded
        /// posted data into the controls, so on a postback every Checked or SelectedValue read
        /// below reflects what the user submitted, not the stored setting. Controls are looked up
        /// by string id and cast directly, so each id and control type used here must match the
        /// page markup, or the cast or the member access that follows will throw.
        /// </summary>
        protected override void OnLoad(System.EventArgs e)
        {
            // Calls the base page's load handling before any control is touched, so that anything
            // it prepares is in place before this method reads or changes those controls.
            base.OnLoad(e);

            // Disable autocomplete on browser
            if (this.Page.Form != null)
                this.Page.Form.Attributes["autocomplete"] = "off";

            #region locate explorer bar sub controls

            // Each settings panel is an item inside a group of barSettings, found first by the
            // group's value and then by the item's value. The cast is needed because FromValue
            // returns a base item type. Every later FindControl call is scoped to one of these
            // items, so a control id only has to be unique within its own item.
            ExplorerBarItem itemAdminPermissionSettings = (ExplorerBarItem)
                this.barSettings.Groups.FromValue("groupAdminPermissionSettings").Items.FromValue(
                "itemAdminPermissionSettings");

            // Approval process panel. Its group is shown only for the Workgroup and Professional
            // editions further down, but the item is still looked up for every edition, because
            // the rows below read and set its controls regardless of whether the group is visible.
            ExplorerBarItem itemApprovalProcessSettings = (ExplorerBarItem)
                this.barSettings.Groups.FromValue("groupApprovalProcessSettings").Items.FromValue(
                "itemApprovalProcessSettings");

            // Three items of the capture group are direct children of the group: this one, the
            // next one, and generalCaptureSettings. The image capture, OCR and capture form items
            // are handled differently, because their controls live one level deeper.
            ExplorerBarItem itemCaptureMethodSettings = (ExplorerBarItem)
                this.barSettings.Groups.FromValue("groupCaptureSettings").Items.FromValue(
                "itemCaptureMethodSettings");

            ExplorerBarItem itemCaptureSettings = (ExplorerBarItem)
                this.barSettings.Groups.FromValue("groupCaptureSettings").Items.FromValue(
                "itemCaptureSettings");

            ExplorerBarItem generalCaptureSettings = (ExplorerBarItem)
                this.barSettings.Groups.FromValue("groupCaptureSettings").Items.FromValue(
                "generalCaptureSettings");

            // For image capture, the named item is only a container. Its controls sit in its first
            // child item, so the lookup takes Items[0] and casts it. The item must keep at least
            // one child, or this indexer throws.
            ExplorerBarItem itemImageCaptureSettings = (ExplorerBarItem)
                ((ExplorerBarItem)this.barSettings.Groups.FromValue("groupCaptureSettings").Items.FromValue(
                "itemImageCaptureSettings")).Items[0];

            // The OCR controls live in the first child of itemOcrSettings, the same nesting as
            // image capture.
            ExplorerBarItem itemOcrSettings = (ExplorerBarItem)
                ((ExplorerBarItem)this.barSettings.Groups.FromValue("groupCaptureSettings").Items.FromValue(
                "itemOcrSettings")).Items[0];

            // This item has two child items that are reached by position rather than by value.
            ExplorerBarItem itemPDFElectronicCaptureSettings = (ExplorerBarItem)
                this.barSettings.Groups.FromValue("groupCaptureSettings").Items.FromValue(
                "itemPDFElectronicCaptureSettings");
            // Position 0 holds the OCR-based PDF capture checkboxes and position 1 holds the
            // electronic PDF checkboxes. Reordering the children in the markup would swap which
            // panel each set of checkboxes is searched in.
            ExplorerBarItem subitemOcrPdfCapture = itemPDFElectronicCaptureSettings.Items[0];
            ExplorerBarItem subitemElectronicPdfCapture = itemPDFElectronicCaptureSettings.Items[1];

            // The capture form preview options sit in the first child of itemCaptureFormSettings,
            // the same pattern as the image capture and OCR items.
            ExplorerBarItem itemCaptureFormSettings = (ExplorerBarItem)
                ((ExplorerBarItem)this.barSettings.Groups.FromValue("groupCaptureSettings").Items.FromValue(
                "itemCaptureFormSettings")).Items[0];

            ExplorerBarItem itemCheckOutSettings = (ExplorerBarItem)
                this.barSettings.Groups.FromValue("groupCheckOutSettings").Items.FromValue(
                "itemCheckOutSettings");

            ExplorerBarItem itemContentViewerSettings = (ExplorerBarItem)
                this.barSettings.Groups.FromValue("groupContentViewerSettings").Items.FromValue(
                "itemContentViewerSettings");

            ExplorerBarItem itemConversionSettings = (ExplorerBarItem)
                this.barSettings.Groups.FromValue("groupConversionSettings").Items.FromValue(
                "itemConversionSettings");

            ExplorerBarItem itemDataTableSettings = (ExplorerBarItem)
                this.barSettings.Groups.FromValue("groupDataTableSettings").Items.FromValue(
                "itemDataTableSettings");

            ExplorerBarItem itemDocPropsSettings = (ExplorerBarItem)
                this.barSettings.Groups.FromValue("groupDocPropsSettings").Items.FromValue(
                "itemDocPropsSettings");

            ExplorerBarItem itemDocTypeAdminSettings = (ExplorerBarItem)
                this.barSettings.Groups.FromValue("groupDocTypeAdminSettings").Items.FromValue(
                "itemDocTypeAdminSettings");

            ExplorerBarItem itemDragAndDropSettings = (ExplorerBarItem)
                this.barSettings.Groups.FromValue("groupDragAndDropSettings").Items.FromValue(
                "itemDragAndDropSettings");

            ExplorerBarItem itemEmailSettings = (ExplorerBarItem)
                this.barSettings.Groups.FromValue("groupEmailSettings").Items.FromValue(
                "itemEmailSettings");

            ExplorerBarItem itemEmailServerSettings = (ExplorerBarItem)
                this.barSettings.Groups.FromValue("groupEmailServerSettings").Items.FromValue(
                "itemEmailServerSettings");

            ExplorerBarItem itemEventLogSettings = (ExplorerBarItem)
                this.barSettings.Groups.FromValue("groupEventLogSettings").Items.FromValue(
                "itemEventLogSettings");

            ExplorerBarItem itemFaxSettings = (ExplorerBarItem)
                this.barSettings.Groups.FromValue("groupFaxSettings").Items.FromValue(
                "itemFaxSettings");

            ExplorerBarItem itemFieldLookupSettings = (ExplorerBarItem)
                this.barSettings.Groups.FromValue("groupFieldLookupSettings").Items.FromValue(
                "itemFieldLookupSettings");

            ExplorerBarItem itemFolderSettings = (ExplorerBarItem)
                this.barSettings.Groups.FromValue("groupFolderSettings").Items.FromValue(
                "itemFolderSettings");

            ExplorerBarItem itemGridResultsSettings = (ExplorerBarItem)
                this.barSettings.Groups.FromValue("groupGridResultsSettings").Items.FromValue(
                "itemGridResultsSettings");

            ExplorerBarItem itemPrintSettings = (ExplorerBarItem)
                this.barSettings.Groups.FromValue("groupPrintSettings").Items.FromValue(
                "itemPrintSettings");

            ExplorerBarItem itemLoginLogoutSettings = (ExplorerBarItem)
                this.barSettings.Groups.FromValue("groupLoginLogoutSettings").Items.FromValue(
                "itemLoginLogoutSettings");

            // The password policy, MFA and login/logout panels are three separate items of the
            // same login group. Their controls are therefore searched for in different items, even
            // though the user sees them under one heading.
            ExplorerBarItem passwordPolicySettings = (ExplorerBarItem)
                this.barSettings.Groups.FromValue("groupLoginLogoutSettings").Items.FromValue(
                "passwordPolicySettings");
            ExplorerBarItem mfaSettings = (ExplorerBarItem)
                this.barSettings.Groups.FromValue("groupLoginLogoutSettings").Items.FromValue(
                "mfaSettings");

            ExplorerBarItem itemNotificationSettings = (ExplorerBarItem)
                this.barSettings.Groups.FromValue("groupNotificationSettings").Items.FromValue(
                "itemNotificationSettings");

            ExplorerBarItem itemSearchSettings = (ExplorerBarItem)
                this.barSettings.Groups.FromValue("groupSearchSettings").Items.FromValue(
                "itemSearchSettings");

            ExplorerBarItem itemSignatureSettingsGeneral = (ExplorerBarItem)
                this.barSettings.Groups.FromValue("groupSignatureSettings").Items.FromValue(
                "itemSignatureSettingsGeneral");

            ExplorerBarItem itemSignatureSettingsSignatureRequestEmailMessage = (ExplorerBarItem)
                this.barSettings.Groups.FromValue("groupSignatureSettings").Items.FromValue(
                "itemSignatureSettingsSignatureRequestEmailMessage");

            ExplorerBarItem itemUserSettings = (ExplorerBarItem)
                this.barSettings.Groups.FromValue("groupUserSettings").Items.FromValue(
                "itemUserSettings");

            ExplorerBarItem itemViewerSettings = (ExplorerBarItem)
                this.barSettings.Groups.FromValue("groupViewerSettings").Items.FromValue(
                "itemViewerSettings");

            ExplorerBarItem itemWorkflowSettings = (ExplorerBarItem)
                this.barSettings.Groups.FromValue("groupWorkflowSettings").Items.FromValue(
                "itemWorkflowSettings");

            ExplorerBarItem itemWorkQueueSettings = (ExplorerBarItem)
                this.barSettings.Groups.FromValue("groupWorkQueueSettings").Items.FromValue(
                "itemWorkQueueSettings");

            #endregion

            #region Init page

            // handle user edition restrictions on UI
            this.barSettings.Groups.FromValue("groupAdminPermissionSettings").Visible = false;
            // Four groups start hidden here, and some of them are turned back on below according
            // to the edition. The admin permission group is hidden on the line just above, in the
            // same way.
            this.barSettings.Groups.FromValue("groupApprovalProcessSettings").Visible = false;
            this.barSettings.Groups.FromValue("groupDocTypeAdminSettings").Visible = false;
            this.barSettings.Groups.FromValue("groupWorkQueueSettings").Visible = false;
            ((Label)itemEmailServerSettings.FindControl("labelConfirmPassword")).Visible = false;
            ((Label)itemFaxSettings.FindControl("labelConfirmationConfirmPassword")).Visible = false;

            // Edition rules as they play out. Professional shows admin permissions, approval
            // process, work queue and doc type admin. Workgroup shows the same first three but not
            // doc type admin. Any other edition shows only doc type admin. The content viewer
            // group is hidden for every edition.
            if (_edition == ContentCentralEdition.Workgroup ||
                _edition == ContentCentralEdition.Professional)
            {
                this.barSettings.Groups.FromValue("groupAdminPermissionSettings").Visible = true;
                this.barSettings.Groups.FromValue("groupApprovalProcessSettings").Visible = true;
                this.barSettings.Groups.FromValue("groupWorkQueueSettings").Visible = true;
            }

            // Hidden unconditionally, after the edition block, so no edition can bring this group
            // back. Its controls are still filled on first load and still read elsewhere.
            this.barSettings.Groups.FromValue("groupContentViewerSettings").Visible = false;

            // Doc type admin is the one group whose rule excludes an edition rather than including
            // one.
            if (_edition != ContentCentralEdition.Workgroup)
                this.barSettings.Groups.FromValue("groupDocTypeAdminSettings").Visible = true;

            // On a postback the business hours day and holiday lists come back from ViewState
            // instead of the database. Any edits made in the grids during earlier requests of this
            // page are carried forward this way. The casts assume the same list types were stored
            // under these keys.
            if (this.IsPostBack)
            {
                _businessHours = (List<BusinessHoursSettings.DaySettings>)
                    this.ViewState[VS_BusinessHours];

                _businessHoursHolidays = (List<BusinessHoursSettings.HolidaySettings>)
                    this.ViewState[VS_BusinessHoursHolidays];

                // The holiday error panel is hidden at the start of each postback. It therefore
                // only appears on a response where some later handler in the same request turns it
                // on again.
                itemWorkflowSettings.FindControl("panelBusinessHoursHolidaysError").Visible = false;
            }
            else
            {
                // First-load branch. Each settings object is created and its values are copied one
                // to one into controls. Nothing here is saved; it only fills the form so the
                // stored state is what the user sees first.
                AdminPermissionSettings adminPermissionSettings = new AdminPermissionSettings();
                ((CheckBox)itemAdminPermissionSettings.FindControl("checkLimitGroupAdminGroupAccessByGroupMembership"))
                    .Checked = adminPermissionSettings.LimitGroupAdminGroupAccessByGroupMembership;
                ((CheckBox)itemAdminPermissionSettings.FindControl("checkLimitCatalogAdminCatalogAccessByCatalogMembership"))
                    .Checked = adminPermissionSettings.LimitCatalogAdminCatalogAccessByCatalogMembership;
                ((CheckBox)itemAdminPermissionSettings.FindControl("checkLimitCatalogAdminMemberAccessByGroupMembership"))
                    .Checked = adminPermissionSettings.LimitCatalogAdminMemberAccessByGroupMembership;

                // Approval settings. The PIN length goes through the numeric editor's Text as a
                // string, while other numeric editors on the page set ValueInt. The label mode
                // lists are selected by the enum's integer value as text, so their item values in
                // the markup must be those integers.
                ApprovalProcessSettings apSettings = new ApprovalProcessSettings();
                ((CheckBox)itemApprovalProcessSettings.FindControl("checkAllowCheckOut")).Checked = apSettings.AllowCheckOut;
                ((CheckBox)itemApprovalProcessSettings.FindControl("checkHideWhenCheckedOut")).Checked =
                    apSettings.HideWhenCheckedOut;
                ((CheckBox)itemApprovalProcessSettings.FindControl("checkHideAPDocumentsFromSystem")).Checked =
                    apSettings.HideFromSystem;
                ((CheckBox)itemApprovalProcessSettings.FindControl("checkRequirePINForApproval")).Checked =
                    apSettings.RequirePINForApproval;

                ((WebTextEditor)((WebNumericEditor)itemApprovalProcessSettings.FindControl("wnePINLength"))).Text =
                    apSettings.PINLength.ToString();
                ((CheckBox)itemApprovalProcessSettings.FindControl("checkAllowFieldEditLimiter")).Checked =
                    apSettings.AllowFieldEditLimiter;
                ((CheckBox)itemApprovalProcessSettings.FindControl("checkAllowDeleteInApprovalQueue")).Checked =
                    apSettings.AllowDelete;
                ((DropDownList)itemApprovalProcessSettings.FindControl("listApproveLabelMode")).SelectedValue =
                    ((int)apSettings.ApproveLabelMode).ToString();
                ((TextBox)itemApprovalProcessSettings.FindControl("textApproveLabelCustomText")).Text =
                    apSettings.ApproveLabelCustomText;
                ((DropDownList)itemApprovalProcessSettings.FindControl("listRejectLabelMode")).SelectedValue =
                    ((int)apSettings.RejectLabelMode).ToString();
                ((TextBox)itemApprovalProcessSettings.FindControl("textRejectLabelCustomText")).Text =
                    apSettings.RejectLabelCustomText;

                // Called after both label mode lists and custom texts are filled, so the row
                // visibility it sets is based on the loaded modes rather than on the markup
                // defaults.
                UpdateApprovalLabelRowVisibility(itemApprovalProcessSettings);

                // One capture UI settings object feeds three panels: capture methods, capture
                // sources, and capture form preview options.
                CaptureUISettings captureUISettings = new CaptureUISettings();
                ((CheckBox)itemCaptureMethodSettings.FindControl("checkCaptureMethodUIShowPreCapture")).Checked =
                    captureUISettings.CaptureUIShowMethodPreCapture;
                ((CheckBox)itemCaptureMethodSettings.FindControl("checkCaptureMethodUIShowPostCapture")).Checked =
                    captureUISettings.CaptureUIShowMethodPostCapture;
                ((CheckBox)itemCaptureMethodSettings.FindControl("checkCaptureMethodUIShowVersatile")).Checked =
                    captureUISettings.CaptureUIShowMethodVersatile;
                ((CheckBox)itemCaptureMethodSettings.FindControl("checkCaptureMethodUIShowOcrOnly")).Checked =
                    captureUISettings.CaptureUIShowMethodOcrOnly;

                ((CheckBox)itemCaptureSettings.FindControl("checkCaptureUIShowDirectScan")).Checked =
                    captureUISettings.CaptureUIShowDirectScan;
                ((CheckBox)itemCaptureSettings.FindControl("checkCaptureUIShowDirectScanZonal")).Checked =
                    captureUISettings.CaptureUIShowZonal;
                ((CheckBox)itemCaptureSettings.FindControl("checkCaptureUIShowQCard")).Checked =
                    captureUISettings.CaptureUIShowQCard;
                ((CheckBox)itemCaptureSettings.FindControl("checkCaptureUIShowQCardPacket")).Checked =
                    captureUISettings.CaptureUIShowQCardPacket;
                ((CheckBox)itemCaptureSettings.FindControl("checkCaptureUIShowDocTypeQCard")).Checked =
                    captureUISettings.CaptureUIShowDocTypeQCard;
                ((CheckBox)itemCaptureSettings.FindControl("checkCaptureUIShowElectronic")).Checked =
                    captureUISettings.CaptureUIShowElectronic;
                ((CheckBox)itemCaptureSettings.FindControl("checkCaptureUIShowForm")).Checked =
                    captureUISettings.CaptureUIShowForm;

                ((CheckBox)itemCaptureFormSettings.FindControl("checkUpdateFormPreviewOnFieldTab")).Checked =
                    captureUISettings.CaptureUIUpdateFormPreviewOnFieldTab;
                ((CheckBox)itemCaptureFormSettings.FindControl("checkUpdateFormPreviewOnFieldEnter")).Checked =
                    captureUISettings.CaptureUIUpdateFormPreviewOnFieldEnter;
                ((CheckBox)itemCaptureFormSettings.FindControl("checkIncludeSubmitButtonOnDownloadAction")).Checked =
                    captureUISettings.CaptureUIIncludeSubmitButtonOnDownloadAction;
                ((CheckBox)itemCaptureFormSettings.FindControl("checkDisplayInternalSubmitFeedback")).Checked =
                    captureUISettings.CaptureUIDisplayInternalSubmitFeedback;

                // The variable named portalSettings holds CaptureSettings and supplies only the
                // flag about leaving the version number out of the first version's file name.
                CaptureSettings portalSettings = new CaptureSettings();
                ((CheckBox)generalCaptureSettings.FindControl("checkExcludeVersionNumberFromFileNameOfFirstDocVersion")).Checked =
                    portalSettings.ExcludeVersionNumberFromFileNameOfFirstDocVersion;

                // Blank page removal size and throttle size are shown in plain text boxes through
                // ToString. The two split settings use numeric editors through ValueInt.
                ImageCaptureSettings imageCaptureSettings = new ImageCaptureSettings();
                ((CheckBox)itemImageCaptureSettings.FindControl("checkEnableBlankPageRemoval")).Checked =
                    imageCaptureSettings.EnableBlankPageRemoval;
                ((TextBox)itemImageCaptureSettings.FindControl("textBlankPageRemovalSize")).Text =
                    imageCaptureSettings.BlankPageRemovalSize.ToString();
                ((CheckBox)itemImageCaptureSettings.FindControl("checkEnableCaptureThrottling")).Checked =
                    imageCaptureSettings.EnableCaptureThrottling;
                ((TextBox)itemImageCaptureSettings.FindControl("textThrottleMBSize")).Text =
                    imageCaptureSettings.ThrottleSize.ToString();
                ((CheckBox)itemImageCaptureSettings.FindControl("checkGeneratePDFA")).Checked = imageCaptureSettings.GeneratePDFA;
                ((WebNumericEditor)itemImageCaptureSettings.FindControl("wneOneBitPDFSplitThreshold")).ValueInt =
                    imageCaptureSettings.OneBitPDFSplitThreshold;
                ((WebNumericEditor)itemImageCaptureSettings.FindControl("wneCcittGroup4PdfSplitDpi")).ValueInt =
                    imageCaptureSettings.CcittGroup4PdfSplitDpi;

                // The OCR settings object is created before the OCR panel is filled because its
                // three thread limits are shown in the image capture panel, next to the
                // licence-based maxima below.
                OcrSettings ocrSettings = new OcrSettings();

                ((WebNumericEditor)itemImageCaptureSettings.FindControl("wneMaxImageSplitThreads")).ValueInt =
                    ocrSettings.MaxImageSplitThreads;
                ((WebNumericEditor)itemImageCaptureSettings.FindControl("wneMaxOcrThreads")).ValueInt =
                    ocrSettings.MaxOcrThreads;
                ((WebNumericEditor)itemImageCaptureSettings.FindControl("wneMaxQCardThreads")).ValueInt =
                    ocrSettings.MaxQCardThreads;

                // The licence's thread ceiling is put into four label texts. Each label's markup
                // text acts as a format string holding a {0} placeholder, so a label without one
                // would show no number.
                UserLicense userLicense = new UserLicense();
                Label label = (Label)itemImageCaptureSettings.FindControl("labelMaxProcessingThreads");
                label.Text = String.Format(label.Text, userLicense.MaxCaptureServiceProcessingThreads.ToString());
                label = (Label)itemImageCaptureSettings.FindControl("labelMaxImageSplitThreads");
                // The per-kind limit shown is the licence maximum minus 2. For example, a licence
                // allowing 8 processing threads makes the first label read 8 and the image split,
                // OCR and QCard labels read 6. A licence of 2 would show 0.
                label.Text = String.Format(label.Text, (userLicense.MaxCaptureServiceProcessingThreads - 2).ToString());
                label = (Label)itemImageCaptureSettings.FindControl("labelMaxOcrThreads");
                label.Text = String.Format(label.Text, (userLicense.MaxCaptureServiceProcessingThreads - 2).ToString());
                label = (Label)itemImageCaptureSettings.FindControl("labelMaxQCardThreads");
                label.Text = String.Format(label.Text, (userLicense.MaxCaptureServiceProcessingThreads - 2).ToString());

                ((CheckBox)itemOcrSettings.FindControl("checkOcrAndRotateEnabled")).Checked =
                    ocrSettings.OcrAndRotateEnabled;
                ((CheckBox)itemOcrSettings.FindControl("checkStoreOcrInDb")).Checked =
                    ocrSettings.StoreOcrInDatabase;
                ((CheckBox)itemOcrSettings.FindControl("checkOcrSplitProcessing")).Checked =
                    ocrSettings.SplitProcessing;
                ((CheckBox)itemOcrSettings.FindControl("checkAdvancedImagePreparation")).Checked =
                    ocrSettings.AdvancedImagePreparationEnabled;

                // The barcode engine list is the only control in this block that is null-checked.
                // If it is absent from the OCR panel, the engine setting is simply not shown.
                DropDownList ddlEngine = (DropDownList)itemOcrSettings.FindControl("ddlBarcodeEngine");

                if (ddlEngine != null)
                {
                    BarcodeEngineKind engineKind = ocrSettings.BarcodeEngine;
                    string engineName = engineKind.ToString();

                    // Selects the stored engine only if the list has an item whose value is its
                    // enum name. Otherwise it falls back to "Legacy". For example, a stored engine
                    // missing from the markup list shows as Legacy, which keeps SelectedValue from
                    // being set to a value the list does not contain.
                    ListItem item = ddlEngine.Items.FindByValue(engineName);
                    ddlEngine.SelectedValue = (item != null) ? engineName : "Legacy";
                }

                // PDF capture flags are split across the two child panels found by position
                // earlier. The first three go to the OCR PDF panel and the last two go to the
                // electronic PDF panel.
                PdfCaptureSettings pdfCaptureSettings = new PdfCaptureSettings();

                ((CheckBox)subitemOcrPdfCapture.FindControl("checkPdfCaptureOriginal")).Checked =
                    pdfCaptureSettings.PdfCaptureOriginal;
                ((CheckBox)subitemOcrPdfCapture.FindControl("checkPdfCaptureMakeSearchable")).Checked =
                    pdfCaptureSettings.PdfCaptureMakeSearchable;
                ((CheckBox)subitemOcrPdfCapture.FindControl("checkPdfCaptureMakeSearchableOriginalForm")).Checked =
                    pdfCaptureSettings.PdfCaptureMakeSearchableOriginalForm;
                ((CheckBox)subitemElectronicPdfCapture.FindControl("checkPDFAllowAppendingAtBeginningOfDoc")).Checked =
                    pdfCaptureSettings.PdfAllowAppendingAtBeginningOfDoc;
                ((CheckBox)subitemElectronicPdfCapture.FindControl("checkUseExistingTextInPdfsBypassingOcr")).Checked =
                    pdfCaptureSettings.PdfUseExistingTextInPdf;

                // The workflow panel is filled from three sources: workflow settings here, the
                // server URL below, and the business hours settings after that.
                WorkflowSettings workflowSettings = new WorkflowSettings();
                ((CheckBox)itemWorkflowSettings.FindControl("checkAllowCaptureFormSubmissionsFromEmailRecipients")).Checked =
                    workflowSettings.AllowCaptureFormSubmissionsFromEmailRecipients;
                ((WebNumericEditor)itemWorkflowSettings.FindControl("wneWorkflowEmailFaxRetryAttempts")).ValueInt =
                    workflowSettings.EmailFaxRetryAttempts;
                ((CheckBox)itemWorkflowSettings.FindControl("checkHideUserOnWorkflowGeneratedDocumentHistoryEntries")).Checked =
                    workflowSettings.HideUserOnWorkflowGeneratedDocumentHistoryEntries;

                // The web server info is initialised from the current HttpContext before it is
                // read. The workflow URL box then shows the scheme-and-server part directly
                // followed by the application path, with nothing inserted between them.
                ServerInfo serverInfo = new ServerInfo();
                serverInfo.EnsureWebServerInfoIsInitialized(this.Context);
                ((TextBox)itemWorkflowSettings.FindControl("textServerUrlForWorkflow")).Text =
                    serverInfo.WebServerSchemeAndServer + serverInfo.WebServerApplicationPath;

                // Only the holiday list is copied out of the business hours settings into the page
                // field here, as a new list, so that later grid edits change the copy and not the
                // settings object. The day list is not assigned in this branch.
                BusinessHoursSettings bizHoursSettings = new BusinessHoursSettings();
                _businessHoursHolidays = new List<BusinessHoursSettings.HolidaySettings>(
                                                 bizHoursSettings.Holidays);

                ((CheckBox)itemWorkflowSettings.FindControl("checkUseBusinessHours")).Checked = bizHoursSettings.Enabled;

                // The check-out limit is shown as plain text. Its validation, if any, depends on
                // the markup.
                CheckOutSettings checkOutSettings = new CheckOutSettings();
                ((TextBox)itemCheckOutSettings.FindControl("textCheckOutLimit")).Text =
                    checkOutSettings.CheckOutLimit.ToString();

                // Content viewer values are still filled, even though the group is hidden for
                // every edition further up.
                ContentViewerSettings cvSettings = new ContentViewerSettings();
                ((TextBox)itemContentViewerSettings.FindControl("textCVServiceLocation")).Text = cvSettings.ServiceLocation;
                ((CheckBox)itemContentViewerSettings.FindControl("checkUseContentViewer")).Checked = cvSettings.UseContentViewer;
                ((CheckBox)itemContentViewerSettings.FindControl("checkGuestViewerAccessOnly")).Checked =
                    cvSettings.GuestsViewerOnlyAccess;

                // The supported extensions box is filled by a helper on this page rather than by a
                // direct assignment, so its text format is decided there.
                SetSupportedExentions(cvSettings,
                    (TextBox)itemContentViewerSettings.FindControl("textCVSupportedExtensions"));
                // Drops the cached content viewer settings entry from the ASP.NET cache, so the
                // next reader that uses this cache key gets a fresh copy instead of a cached one.
                Page.Cache.Remove("ContentViewerSettings");

                ConversionSettings convVSettings = new ConversionSettings();
                ((CheckBox)itemConversionSettings.FindControl("checkEnableConversionFileBuilding")).Checked =
                    convVSettings.EnableConversionFileBuilding;
                ((CheckBox)itemConversionSettings.FindControl("checkDisableQCardDetectionGlobally")).Checked =
                    convVSettings.DisableQCardDetectionGlobally;

                // The data table page size is shown as plain text.
                DataTableSettings datatableSettings = new DataTableSettings();
                ((TextBox)itemDataTableSettings.FindControl("textDataTablePageSize")).Text =
                    datatableSettings.DataTablePageSize.ToString();

                // Document property flags are copied one to one. The only numeric value, items per
                // page for on-demand drop-downs, uses ValueInt. Its row is hidden later unless
                // on-demand lists are enabled.
                DocPropsSettings docPropSettings = new DocPropsSettings();
                ((CheckBox)itemDocPropsSettings.FindControl("checkAllowDocPropsUpdateDuringCheckOut")).Checked =
                    docPropSettings.AllowUpdateDuringCheckOut;
                ((CheckBox)itemDocPropsSettings.FindControl("checkAllowEmptyValues")).Checked =
                    docPropSettings.AllowEmptyValues;
                ((CheckBox)itemDocPropsSettings.FindControl("checkAllowCatalogChangeAfterCapture")).Checked =
                    docPropSettings.AllowCatalogChangeAfterCapture;
                ((CheckBox)itemDocPropsSettings.FindControl("checkAllowDocTypeChangeAfterCapture")).Checked =
                    docPropSettings.AllowDocTypeChangeAfterCapture;
                ((CheckBox)itemDocPropsSettings.FindControl("checkAllowAutoCaptureDateEdit")).Checked =
                    docPropSettings.AllowAutoCaptureDateEdit;
                ((CheckBox)itemDocPropsSettings.FindControl("checkDisplayTimeComponentOfDateInDocumentLists")).Checked =
                    docPropSettings.DisplayTimeComponentOfDateInDocumentLists;
                ((CheckBox)itemDocPropsSettings.FindControl("checkUseExactDateFormatRegardlessOfRegion")).Checked =
                    docPropSettings.UseExactDateFormatRegardlessOfRegion;
                ((CheckBox)itemDocPropsSettings.FindControl("checkAlwaysAllowCaptureFormChanges")).Checked =
                    docPropSettings.AlwaysAllowCaptureFormFieldChanges;
                ((CheckBox)itemDocPropsSettings.FindControl("checkAllowAdminOnlySystemFieldsForUsers")).Checked =
                    docPropSettings.AllowAdminOnlySystemFieldsForUsers;
                ((CheckBox)itemDocPropsSettings.FindControl("checkEnableMultipleSelectionDropDownLists")).Checked =
                    docPropSettings.AllowMultipleSelectionDropDownLists;
                ((CheckBox)itemDocPropsSettings.FindControl("checkEnableOnDemandDropDownLists")).Checked =
                    docPropSettings.AllowOnDemandDropDownLists;
                ((WebNumericEditor)itemDocPropsSettings.FindControl("wneDropDownChoiceItemsPerPage")).ValueInt =
                    docPropSettings.DropDownChoiceItemsPerPage;
                ((CheckBox)itemDocPropsSettings.FindControl("checkAllowFieldMappingToOutlook")).Checked =
                    docPropSettings.AllowFieldMappingToOutlook;
                ((CheckBox)itemDocPropsSettings.FindControl("checkHoldCommittedFieldValuesInCodingQueue")).Checked =
                    docPropSettings.HoldCommittedValuesInCodingQueue;
                ((CheckBox)itemDocPropsSettings.FindControl("checkUseContainsStyleFilteringInOnDemandComboBox")).Checked =
                    docPropSettings.UseContainsFilterStyleInOnDemandComboBox;
                ((CheckBox)itemDocPropsSettings.FindControl("checkAllowMetadataEditPermissionWithoutViewPermission")).Checked =
                    docPropSettings.AllowMetadataEditPermissionWithoutViewPermission;
                ((CheckBox)itemDocPropsSettings.FindControl("checkEnableFieldForLimitingPermissions")).Checked =
                    docPropSettings.EnableFieldForLimitingPermissions;
                ((CheckBox)itemDocPropsSettings.FindControl("checkHideFolderWhenNoVisibleFilesWithin")).Checked =
                    docPropSettings.HideFolderWhenNoVisibleFilesWithin;            

                // Lists the global non-line-item document type fields as choices for the
                // permission-limiting field. If loading fails, the list keeps only its markup
                // items and no stored selection is applied.
                DocTypeFieldCollection docTypeFieldsCollection = new DocTypeFieldCollection();
                if (docTypeFieldsCollection.LoadGlobalFields(DocTypeFieldLineItemType.NonLineItem))
                {
                    // This lookup is null-checked, unlike most others, so the field choice is
                    // simply skipped when the control is absent.
                    DropDownList list2 = (DropDownList)itemDocPropsSettings.FindControl("listGlobalDocTypeFieldIdForLimitingPermissions");
                    if (list2 != null)
                    {
                        // Each item uses the field name as its text and the field id as its value.
                        // The stored id is selected only when it is set, and it has to match one
                        // of the loaded ids, because DropDownList rejects a SelectedValue that is
                        // not among its items.
                        list2.Items.AddRange(docTypeFieldsCollection.Select(gf => new ListItem(gf.Name, gf.Id.Value.ToString())).ToArray());
                        if(docPropSettings.GlobalDocTypeFieldIdForLimitingPermissions != null)
                            list2.SelectedValue = docPropSettings.GlobalDocTypeFieldIdForLimitingPermissions.Value.ToString();
                    }
                }

                // Doc type admin settings are filled even when the edition keeps that group
                // hidden.
                DocTypeAdminSettings docTypeAdminSettings = new DocTypeAdminSettings();
                ((CheckBox)itemDocTypeAdminSettings.FindControl("checkAllowDocTypeAdminManageDocTypeMembership")).Checked =
                    docTypeAdminSettings.AllowManageDocTypeMembership;

                // Drag and drop has a single flag.
                DragDropSettings ddSettings = new DragDropSettings();
                ((CheckBox)itemDragAndDropSettings.FindControl("checkEnableDragDrop")).Checked = ddSettings.EnableDragDrop;

                // The encryption option panel is shown only when zipping of all attachments is
                // forced. The encryption checkbox is still set from storage when the panel is
                // hidden, so a stored value carries over if zipping is turned back on.
                EmailSettings emailSettings = new EmailSettings();
                ((CheckBox)itemEmailSettings.FindControl("checkForceZipOfAllEmailAttachments")).Checked =
                    emailSettings.ForceZipOfAllEmailAttachments;
                itemEmailSettings.FindControl("panelForceEncryptedPasswordProtectionOfZippedAttachments").Visible =
                    emailSettings.ForceZipOfAllEmailAttachments;
                ((CheckBox)itemEmailSettings.FindControl("checkForceEncryptedPasswordProtectionOfZippedAttachments")).Checked =
                    emailSettings.ForceEncryptedPasswordOfZippedAttachments;

                // Mail server settings. The order matters: the server type list is filled and
                // selected first, then the OAuth2 provider list, then the server type change
                // handler is called, and only then are the provider-specific fields filled.
                MailSettings mailSettings = new MailSettings();

                // The OAuth token generation value is kept in ViewState. It is not shown in a
                // control, so this is how the value stays available to later postbacks of the
                // page.
                this.ViewState[VS_MailSettingsOAuthTokenGeneration] = mailSettings.OAuthTokenGeneration;

                ((TextBox)itemEmailServerSettings.FindControl("textFromName")).Text = mailSettings.FromName;
                ((TextBox)itemEmailServerSettings.FindControl("textFromAddress")).Text = mailSettings.FromAddress;
                ((CheckBox)itemEmailServerSettings.FindControl("checkAlwaysUseServerDefinedFromAddress")).Checked =
                    mailSettings.AlwaysUseServerDefinedFromAddress;

                // Bind smtp authentication type selection
                bool haveOAuthSquirm = false;

                // The list is built from the enum's member names, which serve as item values, with
                // localized display text. The stored server type is then selected by its ToString,
                // which must be one of those names.
                var listOutgoingEmailServerType = (DropDownList)itemEmailServerSettings.FindControl("listOutgoingEmailServerType");

                // not using helper methods for this, so just setting localized text manually

                foreach (var name in Enum.GetNames(typeof(Dravobex.ContentCentral.BusinessObjects.OutgoingEmailServerType)))
                {
                    var item = (OutgoingEmailServerType)Enum.Parse(typeof(OutgoingEmailServerType), name);
                    // Items are appended, which is safe here only because this branch runs once
                    // per first load. A postback does not rebuild them; the list keeps its items
                    // through ViewState.
                    listOutgoingEmailServerType.Items.Add(new ListItem(item.ToLocalizedString(), name));
                }

                listOutgoingEmailServerType.SelectedValue = mailSettings.EmailServerType.ToString();

                // Decides whether the OAuth2 provider selection, token fields and secret are
                // loaded. When it is false, those fields keep their markup defaults.
                haveOAuthSquirm = mailSettings.EmailServerTypeEnum == OutgoingEmailServerType.OAuth2;

                // The provider list is filled for every server type, so it has items if the user
                // switches to OAuth2 later. A stored provider is selected only when the server
                // type is already OAuth2; otherwise the first item stays selected.
                var listOutgoingEmailServerOAuth2Provider = (DropDownList)itemEmailServerSettings.FindControl("listOutgoingEmailServerOAuth2Provider");

                // not using helper methods for this, so just setting localized text manually

                foreach (var name in Enum.GetNames(typeof(Dravobex.ContentCentral.BusinessObjects.OAuth2ProviderType)))
                {
                    var item = (OAuth2ProviderType)Enum.Parse(typeof(OAuth2ProviderType), name);
                    // The provider list uses the same pattern as the server type list: enum names
                    // as values and localized text as labels.
                    listOutgoingEmailServerOAuth2Provider.Items.Add(new ListItem(item.ToLocalizedString(), name));
                }

                if (haveOAuthSquirm)
                {
                    // Selects the stored provider by its enum name, matching the values added just
                    // above.
                    listOutgoingEmailServerOAuth2Provider.SelectedValue = mailSettings.OAuth2Provider.ToString();
                }

                // hacky fix for dynamic hide/show, initialized to current DB value

                listOutgoingEmailServerType_SelectedIndexChanged(listOutgoingEmailServerType, EventArgs.Empty);
                
                // OAuth2-only fields. The stored directory id goes into a different text box
                // depending on whether the provider is Gmail or Azure. Other providers get neither
                // box filled.
                if (haveOAuthSquirm == true)
                {
                    if (mailSettings.OAuth2ProviderEnum == OAuth2ProviderType.Gmail)
                    {
                        ((TextBox)itemEmailServerSettings.FindControl("textOutgoingEmailServerOAuth2DirectoryId")).Text =
                            mailSettings.OAuth2DirectoryId;
                    }

                    else if (mailSettings.OAuth2ProviderEnum == OAuth2ProviderType.Azure)
                    {
                        ((TextBox)itemEmailServerSettings.FindControl("textOutgoingEmailServerOAuth2ClientId")).Text =
                            mailSettings.OAuth2DirectoryId;
                    }

                    // The access token is not written into any visible or hidden input. It is
                    // stored in ViewState under a fresh 32-character hex key (Guid format "N"),
                    // and only that key goes into the hidden field. A postback handler can then
                    // read the hidden field's key to fetch the value from ViewState.
                    var outgoingEmailServerOAuth2AccessTokenVSId = Guid.NewGuid().ToString("N");
                    ViewState[outgoingEmailServerOAuth2AccessTokenVSId] = mailSettings.OAuth2AccessToken;

                    ((HiddenField)itemEmailServerSettings.FindControl("hOutgoingEmailServerOAuth2AccessTokenVSId")).Value =
                        outgoingEmailServerOAuth2AccessTokenVSId;

                    // The refresh token gets its own new random key and its own hidden field, in
                    // the same way as the access token.
                    var outgoingEmailServerOAuth2RefreshTokenVSId = Guid.NewGuid().ToString("N");
                    ViewState[outgoingEmailServerOAuth2RefreshTokenVSId] = mailSettings.OAuth2RefreshToken;

                    ((HiddenField)itemEmailServerSettings.FindControl("hOutgoingEmailServerOAuth2RefreshTokenVSId")).Value =
                        outgoingEmailServerOAuth2RefreshTokenVSId;

                    // The client secret follows the same pattern, so none of these three values
                    // appear as text on the page.
                    var outgoingEmailServerOAuth2ClientSecretVSId = Guid.NewGuid().ToString("N");
                    ViewState[outgoingEmailServerOAuth2ClientSecretVSId] = mailSettings.OAuth2ClientSecret;

                    ((HiddenField)itemEmailServerSettings.FindControl("hOutgoingEmailServerOAuth2ClientSecretVSId")).Value =
                        outgoingEmailServerOAuth2ClientSecretVSId;

                    ((TextBox)itemEmailServerSettings.FindControl("textOutgoingEmailServerOAuth2ApplicationId")).Text =
                        mailSettings.OAuth2ApplicationId;
                }

                ((TextBox)itemEmailServerSettings.FindControl("textSmtpHost")).Text = mailSettings.SmtpHost;
                ((TextBox)itemEmailServerSettings.FindControl("textUsername")).Text = mailSettings.Username;
                ((TextBox)itemEmailServerSettings.FindControl("textPort")).Text = mailSettings.Port.ToString();
                ((CheckBox)itemEmailServerSettings.FindControl("checkUseSSL")).Checked = mailSettings.UseSSL;
                ((CheckBox)itemEmailServerSettings.FindControl("checkUseTLS")).Checked = mailSettings.UseTLS;

                // The purge days value is read from the event log object as a string and put
                // straight into the text box.
                EventLog eventLog = new EventLog();

                // The validator pattern is set in code rather than markup. It accepts one to six
                // digits, so 0 through 999999 pass and values such as 1234567 or -5 are rejected.
                RegularExpressionValidator valPurgeDays = (RegularExpressionValidator)itemEventLogSettings.FindControl(
                    "valPurgeDays");
                valPurgeDays.ValidationExpression = "[0-9]{1,6}";
                ((TextBox)itemEventLogSettings.FindControl("textPurgeDays")).Text = eventLog.PurgeDays;

                // The fax server type list is filled from enum names with localized text before
                // the stored type is selected. The confirmation port is shown with the "N0"
                // format, which rounds to a whole number and adds culture-specific digit grouping.
                FaxSettings faxSettings = new FaxSettings();
                foreach (string name in Enum.GetNames(typeof(FaxServerType)))
                {
                    // Each name is parsed back into the enum only to get its localized label. The
                    // item value stays the raw name, so SelectedValue must be set with
                    // ServerType.ToString().
                    FaxServerType item = (FaxServerType)Enum.Parse(typeof(FaxServerType), name);
                    ((DropDownList)itemFaxSettings.FindControl("listFaxServerType")).Items.Add(new ListItem(
                        item.ToLocalizedString(), name));
                }
                ((DropDownList)itemFaxSettings.FindControl("listFaxServerType")).SelectedValue =
                    faxSettings.ServerType.ToString();
                ((TextBox)itemFaxSettings.FindControl("textRFAddress")).Text = faxSettings.ServerAddress;
                ((TextBox)itemFaxSettings.FindControl("textRFSuffix")).Text = faxSettings.FaxNumberSuffix;
                ((CheckBox)itemFaxSettings.FindControl("checkEnableFaxNumberInSubject")).Checked =
                    faxSettings.EnableFaxNumberInSubject;
                ((CheckBox)itemFaxSettings.FindControl("checkRFUseSendAccount")).Checked = faxSettings.UseSendAccount;
                ((TextBox)itemFaxSettings.FindControl("textRFSendEmailAddress")).Text = faxSettings.SendEmailAddress;
                ((CheckBox)itemFaxSettings.FindControl("checkRFEnableConfirmations")).Checked = faxSettings.EnableConfirmation;
                ((TextBox)itemFaxSettings.FindControl("textConfirmationHostname")).Text =
                    faxSettings.ConfirmationPop3Host;
                ((TextBox)itemFaxSettings.FindControl("textConfirmationUsername")).Text =
                    faxSettings.ConfirmationUsername;
                ((TextBox)itemFaxSettings.FindControl("textConfirmationPort")).Text =
                    faxSettings.ConfirmationPort.ToString("N0");
                ((CheckBox)itemFaxSettings.FindControl("checkConfirmationUseSPA")).Checked =
                    faxSettings.ConfirmationUseSPA;
                ((CheckBox)itemFaxSettings.FindControl("checkRFSendConfirmationToEmail")).Checked =
                    faxSettings.SendConfirmationToEmail;
                // The confirmation encryption list is built the same way, enum names as values,
                // and is selected by the stored encryption type's name.
                foreach (string name in Enum.GetNames(typeof(EmailEncryptionType)))
                {
                    // The localized text comes from the parsed enum value; the item value stays
                    // the raw name.
                    EmailEncryptionType item = (EmailEncryptionType)Enum.Parse(typeof(EmailEncryptionType), name);
                    ((DropDownList)itemFaxSettings.FindControl("listConfirmationEncryptionType")).Items.Add(new ListItem(
                        item.ToLocalizedString(), name));
                }
                ((DropDownList)itemFaxSettings.FindControl("listConfirmationEncryptionType")).SelectedValue =
                    faxSettings.ConfirmationEncryption.ToString();

                // Field lookup flags are copied directly to their checkboxes.
                FieldLookupSettings fieldSettings = new FieldLookupSettings();
                ((CheckBox)itemFieldLookupSettings.FindControl("checkBypassFieldLookupInsideUiOnEmptyLookupItem")).Checked =
                    fieldSettings.BypassLookupOnEmptyLookupItemsInsideUI;
                ((CheckBox)itemFieldLookupSettings.FindControl("checkBypassFieldLookupOutsideUiOnEmptyLookupItem")).Checked =
                    fieldSettings.BypassLookupOnEmptyLookupItemsOutsideUI;
                ((CheckBox)itemFieldLookupSettings.FindControl("checkAllowEmptyValuesFromLookup")).Checked =
                    fieldSettings.AllowEmptyValues;
                ((CheckBox)itemFieldLookupSettings.FindControl("checkAllowValueUpdateAfterCleared")).Checked =
                    fieldSettings.AllowValueUpdateAfterCleared;

                // Folder settings. The catalog browser page size editor sits in a row that is
                // hidden later unless paging is enabled.
                FolderSettings folderSettings = new FolderSettings();
                ((CheckBox)itemFolderSettings.FindControl("checkDeleteEmptyFolder")).Checked =
                    folderSettings.DeleteEmpty;
                ((CheckBox)itemFolderSettings.FindControl("checkTestFilesCreatedBy")).Checked =
                    folderSettings.TestFilesCreatedBy;
                ((CheckBox)itemFolderSettings.FindControl("checkCheckCreatedByWhenLoadingCatalogList")).Checked =
                    folderSettings.CheckCreatedByWhenLoadingCatalogList;
                ((CheckBox)itemFolderSettings.FindControl("checkEnablePagingInCatalogBrowser")).Checked =
                    folderSettings.EnablePagingInCatalogBrowser;
                ((WebNumericEditor)itemFolderSettings.FindControl("wneCatalogBrowserPageSize")).ValueInt =
                    folderSettings.PageSizeInCatalogBrowser;
                ((CheckBox)itemFolderSettings.FindControl("checkOpenDocumentPropertiesInCodingQueue")).Checked =
                    folderSettings.OpenDocumentPropertiesInCodingQueue;
                ((TextBox)itemFolderSettings.FindControl("textCatalogBrowserNameOverride")).Text =
                    folderSettings.CatalogBrowserNameOverride;
                ((CheckBox)itemFolderSettings.FindControl("checkEnableDocumentSecondary")).Checked =
                    folderSettings.EnableDocumentSecondary;

                // Grid settings. This object is also read again in the search block below for the
                // maximum number of files to retrieve.
                GridSettings gridSettings = new GridSettings();
                ((TextBox)itemGridResultsSettings.FindControl("textGridPageSize")).Text =
                    gridSettings.GridPageSize.ToString();
                ((TextBox)itemGridResultsSettings.FindControl("textMaxPagesForNumericPager")).Text =
                    gridSettings.MaxPagesForNumericPager.ToString();
                ((CheckBox)itemGridResultsSettings.FindControl("checkEnableTextWrapping")).Checked =
                    gridSettings.EnableTextWrapping;
                ((CheckBox)itemGridResultsSettings.FindControl("checkSizeColumnsToFitOnAll")).Checked =
                    gridSettings.SizeColumnsToFitOnAll;
                ((CheckBox)itemGridResultsSettings.FindControl("checkUseComboBoxForPaging")).Checked =
                    gridSettings.UseComboBoxForPaging;
                ((CheckBox)itemGridResultsSettings.FindControl("checkEnableThumbnails")).Checked =
                    gridSettings.EnableThumbnails;
                ((WebNumericEditor)itemGridResultsSettings.FindControl("wneThumbnailWidth")).ValueInt =
                    gridSettings.ThumbnailWidth;
                ((WebNumericEditor)itemGridResultsSettings.FindControl("wneMinimumColumnWidth")).ValueInt =
                    gridSettings.MinimumColumnWidth;
                ((CheckBox)itemGridResultsSettings.FindControl("checkUseGridTableViewInsteadOfCardView")).Checked =
                    gridSettings.UseTableViewInsteadOfCardView;
                ((WebNumericEditor)itemGridResultsSettings.FindControl("wneTableViewColumnWidth")).ValueInt =
                    gridSettings.TableViewColumnWidth;

                // Print settings supply only the maximum number of documents.
                PrintSettings printSettings = new PrintSettings();
                ((WebNumericEditor)itemPrintSettings.FindControl("wneMaxPrintDocuments")).ValueInt =
                    printSettings.MaxPrintDocuments;

                // Login and logout settings feed three panels: the login item, the password policy
                // item, and the MFA and PDF download privacy items.
                LoginLogoutSettings logSettings = new LoginLogoutSettings();
                ((CheckBox)itemLoginLogoutSettings.FindControl("checkRememberUserName")).Checked =
                    logSettings.RememberUserName;
                ((CheckBox)itemLoginLogoutSettings.FindControl("checkAllowRememberUserNameAndPassword")).Checked =
                    logSettings.AllowRemeberUserNameAndPassword;
                ((WebNumericEditor)itemLoginLogoutSettings.FindControl("wneLogoutTimerDelayInMinutes")).ValueInt =
                    logSettings.LogoutTimerDelayInMinutes;
                ((CheckBox)itemLoginLogoutSettings.FindControl("checkLogoutSameUserOnLicenseException")).Checked =
                    logSettings.LogoutSameUserOnLicenseException;

                ((CheckBox)itemLoginLogoutSettings.FindControl("checkAllowForgottenPasswordHandler")).Checked =
                    logSettings.AllowForgottenPasswordHandler;
                ((CheckBox)itemLoginLogoutSettings.FindControl("checkUseQuestionAnswerChallenge")).Checked =
                    logSettings.UseQuestionAnswerChallenge;

                // The lock-out checkbox is kept in a local because its Checked value decides
                // whether the count editor is disabled.
                var checkLockUserAccountsAfterFailedAttempts =
                    (CheckBox)itemLoginLogoutSettings.FindControl("checkLockUserAccountsAfterFailedAttempts");
                checkLockUserAccountsAfterFailedAttempts.Checked = logSettings.LockUserAccountsAfterFailedAttempts;

                var wneLockUserAccountsAfterFailedAttempts =
                    (WebNumericEditor)itemLoginLogoutSettings.FindControl("wneLockUserAccountsAfterFailedAttemptsCount");
                // The stored count is loaded even when lock-out is off, so the value is kept if
                // the user enables it again.
                wneLockUserAccountsAfterFailedAttempts.ValueInt = logSettings.LockUserAccountsAfterFailedAttemptsCount;
                
                if (!checkLockUserAccountsAfterFailedAttempts.Checked)
                {
                    // Disables the editor through a raw HTML attribute instead of the control's
                    // Enabled property, so only the rendered element is disabled. Client-side
                    // script can enable it again when the box is checked.
                    wneLockUserAccountsAfterFailedAttempts.Attributes.Add("disabled", "disabled");
                }

                ((TextBox)itemLoginLogoutSettings.FindControl("textSafeReferrerDomains")).Text =
                    String.Join("\r\n", logSettings.SafeReferrerDomains);

                ((TextBox)itemLoginLogoutSettings.FindControl("textLoginPageStaticLinkUrl")).Text =
                    String.Join("\r\n", new string[] { logSettings.LoginPageStaticLink1Url });

                ((TextBox)itemLoginLogoutSettings.FindControl("textLoginPageStaticLinkInnerHtml")).Text =
                    String.Join("\r\n", new string[] { logSettings.LoginPageStaticLink1InnerHtml });

                ((CheckBox)passwordPolicySettings.FindControl("checkEnablePasswordPolicy")).Checked = logSettings.PasswordPolicyEnabled;

                {
                    // A null minimum length means the rule is off. The checkbox shows whether a
                    // value is stored, and the editor is filled only when there is one, which
                    // avoids reading Value on an empty nullable.
                    var checkPasswordMinLength =
                                (CheckBox)passwordPolicySettings.FindControl("checkPasswordMinLength");

                    checkPasswordMinLength.Checked = logSettings.PasswordPolicyMinimumLength != null;

                    var wnePasswordMinLength =
                        (WebNumericEditor)passwordPolicySettings.FindControl("wnePasswordMinLength");

                    if (logSettings.PasswordPolicyMinimumLength != null)
                    {
                        wnePasswordMinLength.ValueInt = logSettings.PasswordPolicyMinimumLength.Value;
                    }

                    // The editor is disabled in the browser when no minimum length is stored, in
                    // the same way as the lock-out count.
                    if (!checkPasswordMinLength.Checked)
                    {
                        wnePasswordMinLength.Attributes.Add("disabled", "disabled");
                    }

                    ((CheckBox)passwordPolicySettings.FindControl("checkPasswordComplexity")).Checked = logSettings.PasswordPolicyEnforceComplexity;

                    // Each complexity checkbox is turned on when its count is stored and left as
                    // it is otherwise. The counts themselves are not shown anywhere in this
                    // method.
                    if (logSettings.PasswordPolicyComplexityNumberCount != null)
                        ((CheckBox)passwordPolicySettings.FindControl("checkPasswordComplexityNumber")).Checked = true;

                    if (logSettings.PasswordPolicyComplexityUpperCaseCount != null)
                        ((CheckBox)passwordPolicySettings.FindControl("checkPasswordComplexityUpperCaseLetters")).Checked = true;

                    if (logSettings.PasswordPolicyComplexityLowerCaseCount != null)
                        ((CheckBox)passwordPolicySettings.FindControl("checkPasswordComplexityLowerCaseLetters")).Checked = true;

                    if (logSettings.PasswordPolicyComplexitySpecialCharCount != null)
                        ((CheckBox)passwordPolicySettings.FindControl("checkPasswordComplexitySpecialCharacters")).Checked = true;

                    var checkPasswordExpiration =
                                (CheckBox)passwordPolicySettings.FindControl("checkPasswordExpiration");

                    var wnePasswordExpiration =
                        (WebNumericEditor)passwordPolicySettings.FindControl("wnePasswordExpiration");

                    // Expiration is shown only when enforcement is set. In that case the days
                    // value must be present, because Value is read without a null check.
                    if (logSettings.EnforcePasswordPolicyExpirationDays == true)
                    {
                        checkPasswordExpiration.Checked = true;
                        wnePasswordExpiration.ValueInt = logSettings.PasswordPolicyExpirationDays.Value;
                    }

                    // When expiration is not enforced the checkbox stays unchecked, and the days
                    // editor is rendered disabled with no stored value loaded.
                    if (!checkPasswordExpiration.Checked)
                    {
                        wnePasswordExpiration.Attributes.Add("disabled", "disabled");
                    }

                    ((CheckBox)mfaSettings.FindControl("checkMfaRequired")).Checked = logSettings.MfaRequired;

                    // The PDF download privacy item is looked up here rather than with the other
                    // items at the top. It is used only inside this first-load block.
                    ExplorerBarItem pdfDownloadPrivacySettings = (ExplorerBarItem)
                        this.barSettings.Groups.FromValue("groupLoginLogoutSettings").Items.FromValue(
                        "pdfDownloadPrivacySettings");

                    ((CheckBox)pdfDownloadPrivacySettings.FindControl("checkRemoveCustomMetadataFromPdfDownloads")).Checked =
                        logSettings.RemoveCustomMetadataFromPdfDownloads;
                    ((CheckBox)pdfDownloadPrivacySettings.FindControl("checkRemoveStandardPropertiesFromPdfDownloads")).Checked =
                        logSettings.RemoveStandardPropertiesFromPdfDownloads;
                }

                // The URL override panel is shown only when the override is on, and the URL box is
                // filled only in that case, so a stored URL is not displayed while the override is
                // off.
                NotificationSettings notificationSettings = new NotificationSettings();
                ((CheckBox)itemNotificationSettings.FindControl("checkOverrideServerURL")).Checked =
                    notificationSettings.OverrideServerURL;
                ((Panel)itemNotificationSettings.FindControl("panelOverrideServerURL")).Visible =
                    notificationSettings.OverrideServerURL;
                if (notificationSettings.OverrideServerURL)
                    ((TextBox)itemNotificationSettings.FindControl("textServerURLOverride")).Text =
                        notificationSettings.ServerURL;

                // The maximum files to retrieve value comes from the grid settings object created
                // above. Every other field in the search panel comes from the search settings
                // object.
                SearchSettings searchSettings = new SearchSettings();
                ((TextBox)itemSearchSettings.FindControl("textMaxFilesToRetrieve")).Text =
                    gridSettings.MaxFilesToRetrieve.ToString();
                ((CheckBox)itemSearchSettings.FindControl("checkAlwaysUseDtSearch")).Checked =
                    searchSettings.AlwaysUseDtSearch;
                ((CheckBox)itemSearchSettings.FindControl("checkAllowStemming")).Checked =
                    searchSettings.AllowStemming;
                ((CheckBox)itemSearchSettings.FindControl("checkAppendWildcardToChoiceListFields")).Checked =
                    searchSettings.AppendWildcardToChoiceLists;
                ((WebNumericEditor)itemSearchSettings.FindControl("textCatalogDropDownSize")).Text =
                    searchSettings.CatalogDropDownSize.ToString();
                ((CheckBox)itemSearchSettings.FindControl("checkUseExactMatchWithFieldOnlySearch")).Checked =
                    searchSettings.UseExactMatchWithFieldOnlySearch;
                ((CheckBox)itemSearchSettings.FindControl("checkUseWholeWordMatchWithFieldOnlySearch")).Checked =
                    searchSettings.UseWholeWordMatchWithFieldOnlySearch;
                ((CheckBox)itemSearchSettings.FindControl("checkIgnoreBooleanKeywordsWithFieldOnlySearch")).Checked =
                    searchSettings.IgnoreBooleanKeywordsWithFieldOnlySearch;
                ((CheckBox)itemSearchSettings.FindControl("checkboxRepeatFullTextSearchesUntilNumberOrMaxAchieved")).Checked =
                    searchSettings.TargetSpecificNumberOfFullTextSearchResults;
                ((WebNumericEditor)itemSearchSettings.FindControl("textFullTextResultsToTarget")).Text =
                    searchSettings.FullTextSearchResultsToTarget.ToString();
                ((TextBox)itemSearchSettings.FindControl("synonymChar")).Text =
                    searchSettings.SynonymCharacter;

                // The signature settings are spread across two items: general options, and the
                // subject and body of the signature request email.
                SignatureSettings signatureSettings = new SignatureSettings();
                ((CheckBox)itemSignatureSettingsGeneral.FindControl("checkRequireAdminPrivilegeToDefineUpdateSignatureLocations")).Checked =
                    signatureSettings.RequireAdminPrivilegeToDefineUpdateSignatureLocations;
                ((TextBox)itemSignatureSettingsSignatureRequestEmailMessage.FindControl("textSignatureRequestEmailMessageSubject")).Text =
                    signatureSettings.OutgoingSignatureRequestEmailSubject;
                ((TextBox)itemSignatureSettingsSignatureRequestEmailMessage.FindControl("textSignatureRequestEmailMessageBody")).Text =
                    signatureSettings.OutgoingSignatureRequestEmailBody;
                ((CheckBox)itemSignatureSettingsGeneral.FindControl("checkFlattenToPdfAfterEachSignatorySigns")).Checked =
                    signatureSettings.FlattenToPdfAfterEachSignatorySigns;

                // The substitute definition option sits in a div that is hidden later unless user
                // substitution is allowed.
                UserSettings userSettings = new UserSettings();
                ((CheckBox)itemUserSettings.FindControl("checkAllowUserSubstitution")).Checked =
                    userSettings.AllowUserSubstitution;
                ((CheckBox)itemUserSettings.FindControl("checkAllowUsersToDefineSubstitutes")).Checked =
                    userSettings.AllowUsersToDefineSubstitutes;
                ((CheckBox)itemUserSettings.FindControl("checkDisableFirstRunGuidedTour")).Checked =
                    userSettings.DisableFirstRunGuidedTour;

                // PDF streaming options. The page count row is hidden later unless streaming is
                // enabled.
                ViewerSettings viewerSettings = new ViewerSettings();
                ((CheckBox)itemViewerSettings.FindControl("checkEnablePDFStreaming")).Checked =
                    viewerSettings.EnablePDFStreaming;
                ((CheckBox)itemViewerSettings.FindControl("checkEnablePDFStreamingByPageCount")).Checked =
                    viewerSettings.EnablePDFStreamingByPageCount;
                ((WebNumericEditor)itemViewerSettings.FindControl("wnePDFStreamingPageCount")).ValueInt =
                    viewerSettings.PDFStreamingPageCount;
                ((CheckBox)itemViewerSettings.FindControl("checkEnablePDFStreamingBookmarks")).Checked =
                    viewerSettings.AddBookmarks;
                ((CheckBox)itemViewerSettings.FindControl("checkForceDownloadOfHtmlDocuments")).Checked =
                    viewerSettings.ForceDownloadOfHtmlDocuments;

                // Work queue settings. The expiration panel is shown only when expiration is
                // limited, matching the checkbox that was just filled.
                WorkQueueSettings wqSettings = new WorkQueueSettings();
                ((CheckBox)itemWorkQueueSettings.FindControl("checkHideWorkQueueDocumentsFromSystem")).Checked =
                    wqSettings.HideFromSystem;
                ((CheckBox)itemWorkQueueSettings.FindControl("checkLimitWorkQueueExpiration")).Checked =
                    wqSettings.LimitExpiration;
                ((WebNumericEditor)itemWorkQueueSettings.FindControl("wneWorkQueueMaxExpirationMultiplier")).ValueInt =
                    wqSettings.MaxExpirationMultiplier;
                // Adds only the interval values that have a non-empty localized string. The stored
                // maximum interval must be one of those added values, or the selection below will
                // not find it in the list.
                foreach (WorkQueueIntervalType item in Enum.GetValues(typeof(WorkQueueIntervalType)))
                {
                    // The output string starts empty, so a failed lookup leaves it empty and the
                    // value is skipped.
                    string s = "";
                    item.TryToLocalizedString(true, out s);
                    if (!string.IsNullOrEmpty(s))
                        ((DropDownList)itemWorkQueueSettings.FindControl("listWorkQueueMaxExpirationInterval")).Items.Add(new ListItem(
                            s, item.ToString()));
                }

                ((DropDownList)itemWorkQueueSettings.FindControl("listWorkQueueMaxExpirationInterval")).SelectedValue =
                    wqSettings.MaxExpirationInterval.ToString();
                ((Panel)itemWorkQueueSettings.FindControl("panelWorkQueueExpiration")).Visible =
                    ((CheckBox)itemWorkQueueSettings.FindControl("checkLimitWorkQueueExpiration")).Checked;
            }

            // catalog admin permissions
            this.catAdmPermissions.Load();
            // Loads catalog admin permissions and generates their table on every request, outside
            // the first-load branch. ASP.NET does not persist dynamically added controls, so they
            // must be rebuilt on each request before posted values can be matched to them.
            this.catAdmPermissions.GenerateTableForUI(itemAdminPermissionSettings.FindControl(
                "panelCatalogAdminPermissions"));

            // make sure UI is in correct state
            string serverType = ((DropDownList)itemFaxSettings.FindControl("listFaxServerType")).SelectedValue;
            // The fax rows depend on the selected server type name. For "RelayFax" the server rows
            // are shown, the send address row follows the send account box, and each confirmation
            // detail row follows the enable-confirmations box. For any other type all of these
            // rows are hidden.
            if (serverType == "RelayFax")
            {
                ((HtmlTableRow)itemFaxSettings.FindControl("rfServerAddress")).Visible = true;
                ((HtmlTableRow)itemFaxSettings.FindControl("rfUseSendAccount")).Visible = true;
                ((HtmlTableRow)itemFaxSettings.FindControl("rfFaxNumberSuffix")).Visible = true;
                ((HtmlTableRow)itemFaxSettings.FindControl("rfEnableFaxNumberInSubject")).Visible = true;
                ((HtmlTableRow)itemFaxSettings.FindControl("rfSendEmailAddress")).Visible =
                    ((CheckBox)itemFaxSettings.FindControl("checkRFUseSendAccount")).Checked;
                ((HtmlTableRow)itemFaxSettings.FindControl("rfEnableConfirmation")).Visible = true;
                ((HtmlTableRow)itemFaxSettings.FindControl("rfConfirmationHostname")).Visible =
                    ((CheckBox)itemFaxSettings.FindControl("checkRFEnableConfirmations")).Checked;
                ((HtmlTableRow)itemFaxSettings.FindControl("rfConfirmationUsername")).Visible =
                    ((CheckBox)itemFaxSettings.FindControl("checkRFEnableConfirmations")).Checked;
                ((HtmlTableRow)itemFaxSettings.FindControl("rfConfirmationPassword")).Visible =
                    ((CheckBox)itemFaxSettings.FindControl("checkRFEnableConfirmations")).Checked;
                ((HtmlTableRow)itemFaxSettings.FindControl("rfConfirmationConfirmPassword")).Visible =
                    ((CheckBox)itemFaxSettings.FindControl("checkRFEnableConfirmations")).Checked;
                ((HtmlTableRow)itemFaxSettings.FindControl("rfConfirmationClearPassword")).Visible =
                    ((CheckBox)itemFaxSettings.FindControl("checkRFEnableConfirmations")).Checked;
                ((HtmlTableRow)itemFaxSettings.FindControl("rfConfirmationPort")).Visible =
                    ((CheckBox)itemFaxSettings.FindControl("checkRFEnableConfirmations")).Checked;
                ((HtmlTableRow)itemFaxSettings.FindControl("rfConfirmationEncryption")).Visible =
                    ((CheckBox)itemFaxSettings.FindControl("checkRFEnableConfirmations")).Checked;
                ((HtmlTableRow)itemFaxSettings.FindControl("rfConfirmationUseSPA")).Visible =
                    ((CheckBox)itemFaxSettings.FindControl("checkRFEnableConfirmations")).Checked;
                ((HtmlTableRow)itemFaxSettings.FindControl("rfSendConfirmationToEmail")).Visible =
                    ((CheckBox)itemFaxSettings.FindControl("checkRFEnableConfirmations")).Checked;
            }
            else
            {
                ((HtmlTableRow)itemFaxSettings.FindControl("rfServerAddress")).Visible = false;
                ((HtmlTableRow)itemFaxSettings.FindControl("rfUseSendAccount")).Visible = false;
                ((HtmlTableRow)itemFaxSettings.FindControl("rfFaxNumberSuffix")).Visible = false;
                ((HtmlTableRow)itemFaxSettings.FindControl("rfSendEmailAddress")).Visible = false;
                ((HtmlTableRow)itemFaxSettings.FindControl("rfEnableConfirmation")).Visible = false;
                ((HtmlTableRow)itemFaxSettings.FindControl("rfConfirmationHostname")).Visible = false;
                ((HtmlTableRow)itemFaxSettings.FindControl("rfConfirmationUsername")).Visible = false;
                ((HtmlTableRow)itemFaxSettings.FindControl("rfConfirmationPassword")).Visible = false;
                ((HtmlTableRow)itemFaxSettings.FindControl("rfConfirmationConfirmPassword")).Visible = false;
                ((HtmlTableRow)itemFaxSettings.FindControl("rfConfirmationClearPassword")).Visible = false;
                ((HtmlTableRow)itemFaxSettings.FindControl("rfConfirmationPort")).Visible = false;
                ((HtmlTableRow)itemFaxSettings.FindControl("rfConfirmationEncryption")).Visible = false;
                ((HtmlTableRow)itemFaxSettings.FindControl("rfConfirmationUseSPA")).Visible = false;
                ((HtmlTableRow)itemFaxSettings.FindControl("rfSendConfirmationToEmail")).Visible = false;
            }

            ((HtmlTableRow)itemApprovalProcessSettings.FindControl("rowHideWhenCheckedOut")).Visible =
                ((CheckBox)itemApprovalProcessSettings.FindControl("checkAllowCheckOut")).Checked;
            ((HtmlTableRow)itemApprovalProcessSettings.FindControl("rowHideWhenNoPin")).Visible =
                ((CheckBox)itemApprovalProcessSettings.FindControl("checkRequirePINForApproval")).Checked;
            ((HtmlTableRow)itemViewerSettings.FindControl("trPDFStreamingEnabled")).Visible =
                ((CheckBox)itemViewerSettings.FindControl("checkEnablePDFStreaming")).Checked;

            ((HtmlTableRow)itemFolderSettings.FindControl("trEnablePagingInCatalogBrowser")).Visible =
                ((CheckBox)itemFolderSettings.FindControl("checkEnablePagingInCatalogBrowser")).Checked;

            // This and the following lines run on both first load and postback, so dependent rows
            // match the current checkbox values whether those came from storage or from the user.
            // The permission-limiting field row and its companion row share one flag.
            bool advancedDocPropsUI = ((CheckBox)itemDocPropsSettings.FindControl("checkEnableFieldForLimitingPermissions")).Checked;
            ((HtmlTableRow)itemDocPropsSettings.FindControl("trEnableFieldForLimitingPermissions")).Visible = advancedDocPropsUI;
            ((HtmlTableRow)itemDocPropsSettings.FindControl("rowHideWhenLimitingPermissionsDisabled")).Visible = advancedDocPropsUI;

            // The items-per-page row for drop-down choices is shown only when on-demand drop-down
            // lists are enabled.
            bool eOnDemandSelected =
                ((CheckBox)itemDocPropsSettings.FindControl("checkEnableOnDemandDropDownLists")).Checked;
            ((HtmlTableRow)itemDocPropsSettings.FindControl("trDropDownChoiceItemsPerPage")).Visible =
                eOnDemandSelected;

            ((HtmlTableRow)itemSearchSettings.FindControl("trUseExactMatch")).Visible =
                !((CheckBox)itemSearchSettings.FindControl("checkUseWholeWordMatchWithFieldOnlySearch")).Checked;
            ((HtmlTableRow)itemSearchSettings.FindControl("trUseWholeWordMatch")).Visible =
                !((CheckBox)itemSearchSettings.FindControl("checkUseExactMatchWithFieldOnlySearch")).Checked;
            ((HtmlTableRow)itemWorkflowSettings.FindControl("rowHideWhenNotUsingBusinessHours")).Visible =
                ((CheckBox)itemWorkflowSettings.FindControl("checkUseBusinessHours")).Checked;
            // The field-only search options hide each other. If whole word match is checked, the
            // exact match row is hidden, and the reverse holds too; when both are unchecked, both
            // rows show.
            itemUserSettings.FindControl("divAllowUsersToDefineSubstitutes").Visible =
                ((CheckBox)itemUserSettings.FindControl("checkAllowUserSubstitution")).Checked;

            // The question and answer challenge checkbox is shown only when the forgotten password
            // handler is allowed, and its Checked state is then set to the same flag.
            bool checkForgottenPasswordHandler = ((CheckBox)itemLoginLogoutSettings.FindControl("checkAllowForgottenPasswordHandler")).Checked;

            ((CheckBox)itemLoginLogoutSettings.FindControl("checkUseQuestionAnswerChallenge")).Visible = checkForgottenPasswordHandler;
            ((CheckBox)itemLoginLogoutSettings.FindControl("checkUseQuestionAnswerChallenge")).Checked = checkForgottenPasswordHandler;

            {
                // The password policy container is shown only when the policy is enabled.
                Control divSettings = passwordPolicySettings.FindControl("divPasswordPolicyContainer");

                bool policyEnabled = ((CheckBox)passwordPolicySettings.FindControl("checkEnablePasswordPolicy")).Checked;

                divSettings.Visible = policyEnabled;

                // The complexity container is looked up inside the policy container, so that
                // container must hold it in the markup.
                Control divComplexity = divSettings.FindControl("divPasswordComplexityContainer");

                // Complexity options are visible only when both the policy and complexity are on.
                // For example, with complexity checked but the policy off, the inner container
                // stays hidden.
                divComplexity.Visible = divSettings.Visible &&
                    ((CheckBox)divSettings.FindControl("checkPasswordComplexity")).Checked;
            }            

            // The two grids are bound last, after the postback branch has restored the lists from
            // ViewState or the first-load branch has set the holiday list.
            this.BindBusinessHoursGrid();
            this.BindBusinessHoursHolidaysGrid();
        }
        #endregion
    }
}
