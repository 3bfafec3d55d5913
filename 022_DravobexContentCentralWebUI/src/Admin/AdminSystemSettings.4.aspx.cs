/*
 * Saves the admin system settings page when Apply is clicked. It reads every settings section from
 * controls nested in the barSettings explorer bar, checks a set of cross-field rules, writes each
 * section to its own settings object, and then redirects to the admin main menu. Each failed check
 * either shows a message in panelError or expands the offending bar item, and then returns. The
 * checks above the mail-settings save run before anything is written. After that point each
 * section is saved as soon as it is read, so a later return leaves the earlier sections already
 * stored. The mail settings depend on a token-generation snapshot kept in ViewState, and the
 * business-hours checks use the _businessHours and _businessHoursHolidays collections.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Imaging.Barcoding;
using static Dravobex.ContentCentral.BusinessObjects.MicrosoftGraph;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;
using Dravobex.ContentCentral.SearchEngine;
using Infragistics.WebUI.WebDataInput;
using Infragistics.Web.UI.LayoutControls;
using Infragistics.Web.UI.NavigationControls;
using Infragistics.Web.UI.EditorControls;
using Infragistics.WebUI.UltraWebTab;
using Anthem;

namespace Dravobex.ContentCentral.WebUI.Admin
{
	public partial class AdminSystemSettings : AdminBasePage
	{
		#region Event Handling Functions

		/// <summary>
		/// Apply handler that runs as one linear pass. It locates every explorer bar item, runs the
		/// blocking validations (PDF options, SMTP and relay-fax passwords and validators, synonym
		/// character, capture methods, outgoing mail type, provider, tokens, port, endpoint and
		/// SSL/TLS), and saves mail settings. It then reads and saves each remaining section in
		/// turn. The event-log validator, the password complexity rule and the business-hours rules
		/// can still return after that, with everything above them already saved. On success the
		/// session parameters are removed and the browser is sent to the main menu.
		/// </summary>
		protected void ibApply_Click(object sender, ButtonEventArgs e)
		{
			// apply changes to XML configuration class
			ExplorerBarItem itemAdminPermissionSettings = barSettings.Groups.FromValue("groupAdminPermissionSettings").Items.FromValue("itemAdminPermissionSettings");
			// Each item is located by group value and then item value, so these string keys must
			// match the values declared for the explorer bar in the page markup; FromValue is
			// called on the result without any null check.
			ExplorerBarItem itemApprovalProcessSettings = barSettings.Groups.FromValue("groupApprovalProcessSettings").Items.FromValue("itemApprovalProcessSettings");
			ExplorerBarItem itemCaptureMethodSettings = barSettings.Groups.FromValue("groupCaptureSettings").Items.FromValue("itemCaptureMethodSettings");
			ExplorerBarItem itemCaptureSettings = barSettings.Groups.FromValue("groupCaptureSettings").Items.FromValue("itemCaptureSettings");
			ExplorerBarItem generalCaptureSettings = barSettings.Groups.FromValue("groupCaptureSettings").Items.FromValue("generalCaptureSettings");
			// For image capture, OCR and capture form settings the controls live on the first
			// child item rather than on the item itself, so FindControl for these sections
			// searches Items[0] and depends on the child order in the markup.
			ExplorerBarItem itemImageCaptureSettings = barSettings.Groups.FromValue("groupCaptureSettings").Items.FromValue("itemImageCaptureSettings").Items[0];
			ExplorerBarItem itemOcrSettings = barSettings.Groups.FromValue("groupCaptureSettings").Items.FromValue("itemOcrSettings").Items[0];
			ExplorerBarItem itemPDFElectronicCaptureSettings = barSettings.Groups.FromValue("groupCaptureSettings").Items.FromValue("itemPDFElectronicCaptureSettings");
			// The PDF capture item has two children: index 0 holds the three capture-mode
			// checkboxes and index 1 holds the appending and existing-text options. Swapping the
			// children in the markup would make these FindControl calls look in the wrong child.
			ExplorerBarItem pdfItemOriginal = itemPDFElectronicCaptureSettings.Items[0];
			ExplorerBarItem pdfAlwaysAppendingItem = itemPDFElectronicCaptureSettings.Items[1];
			ExplorerBarItem itemCaptureFormSettings = barSettings.Groups.FromValue("groupCaptureSettings").Items.FromValue("itemCaptureFormSettings").Items[0];
			ExplorerBarItem itemCheckOutSettings = barSettings.Groups.FromValue("groupCheckOutSettings").Items.FromValue("itemCheckOutSettings");
			ExplorerBarItem itemContentViewerSettings = barSettings.Groups.FromValue("groupContentViewerSettings").Items.FromValue("itemContentViewerSettings");
			ExplorerBarItem itemConversionSettings = barSettings.Groups.FromValue("groupConversionSettings").Items.FromValue("itemConversionSettings");
			ExplorerBarItem itemDataTableSettings = barSettings.Groups.FromValue("groupDataTableSettings").Items.FromValue("itemDataTableSettings");
			ExplorerBarItem itemDocPropsSettings = barSettings.Groups.FromValue("groupDocPropsSettings").Items.FromValue("itemDocPropsSettings");
			ExplorerBarItem itemDocTypeAdminSettings = barSettings.Groups.FromValue("groupDocTypeAdminSettings").Items.FromValue("itemDocTypeAdminSettings");
			ExplorerBarItem itemDragAndDropSettings = barSettings.Groups.FromValue("groupDragAndDropSettings").Items.FromValue("itemDragAndDropSettings");
			ExplorerBarItem itemEmailSettings = barSettings.Groups.FromValue("groupEmailSettings").Items.FromValue("itemEmailSettings");
			ExplorerBarItem itemEmailServerSettings = barSettings.Groups.FromValue("groupEmailServerSettings").Items.FromValue("itemEmailServerSettings");
			ExplorerBarItem itemEventLogSettings = barSettings.Groups.FromValue("groupEventLogSettings").Items.FromValue("itemEventLogSettings");
			ExplorerBarItem itemFaxSettings = barSettings.Groups.FromValue("groupFaxSettings").Items.FromValue("itemFaxSettings");
			ExplorerBarItem itemFieldLookupSettings = barSettings.Groups.FromValue("groupFieldLookupSettings").Items.FromValue("itemFieldLookupSettings");
			ExplorerBarItem itemFolderSettings = barSettings.Groups.FromValue("groupFolderSettings").Items.FromValue("itemFolderSettings");
			ExplorerBarItem itemGridResultsSettings = barSettings.Groups.FromValue("groupGridResultsSettings").Items.FromValue("itemGridResultsSettings");
			ExplorerBarItem itemPrintSettings = barSettings.Groups.FromValue("groupPrintSettings").Items.FromValue("itemPrintSettings");
			ExplorerBarItem itemLoginLogoutSettings = barSettings.Groups.FromValue("groupLoginLogoutSettings").Items.FromValue("itemLoginLogoutSettings");
			// The password policy and MFA items sit in the same login/logout group as
			// itemLoginLogoutSettings, and their values are all written into the single
			// LoginLogoutSettings object further down.
			ExplorerBarItem passwordPolicySettings = barSettings.Groups.FromValue("groupLoginLogoutSettings").Items.FromValue("passwordPolicySettings");
			ExplorerBarItem mfaSettings = barSettings.Groups.FromValue("groupLoginLogoutSettings").Items.FromValue("mfaSettings");
			ExplorerBarItem itemNotificationSettings = barSettings.Groups.FromValue("groupNotificationSettings").Items.FromValue("itemNotificationSettings");
			ExplorerBarItem itemSearchSettings = barSettings.Groups.FromValue("groupSearchSettings").Items.FromValue("itemSearchSettings");
			ExplorerBarItem itemSignatureSettingsGeneral = barSettings.Groups.FromValue("groupSignatureSettings").Items.FromValue("itemSignatureSettingsGeneral");
			ExplorerBarItem itemSignatureSettingsSignatureRequestEmailMessage = barSettings.Groups.FromValue("groupSignatureSettings").Items.FromValue("itemSignatureSettingsSignatureRequestEmailMessage");
			ExplorerBarItem itemUserSettings = barSettings.Groups.FromValue("groupUserSettings").Items.FromValue("itemUserSettings");
			ExplorerBarItem itemViewerSettings = barSettings.Groups.FromValue("groupViewerSettings").Items.FromValue("itemViewerSettings");
			ExplorerBarItem itemWorkflowSettings = barSettings.Groups.FromValue("groupWorkflowSettings").Items.FromValue("itemWorkflowSettings");
			ExplorerBarItem itemWorkQueueSettings = barSettings.Groups.FromValue("groupWorkQueueSettings").Items.FromValue("itemWorkQueueSettings");

			// At least one of the three PDF capture modes must stay ticked. This check runs before
			// any save, so returning here leaves every stored setting untouched.
			if (!((CheckBox)(pdfItemOriginal.FindControl("checkPdfCaptureOriginal"))).Checked &&
				!((CheckBox)(pdfItemOriginal.FindControl("checkPdfCaptureMakeSearchable"))).Checked &&
				!((CheckBox)(pdfItemOriginal.FindControl("checkPdfCaptureMakeSearchableOriginalForm"))).Checked)
			{
				// Error texts for rule failures come from the page's local resources and are shown
				// by making panelError visible. The message stays on the page because the handler
				// returns instead of redirecting.
				labelError.Text = GetLocalResourceObject("SR_AtLeastOnePdfOption").ToString();
				panelError.Visible = true;
				return;
			}

			//If user types new SMTP password allow re-entry, otherwise validate both match.
			((Label)(itemEmailServerSettings.FindControl("labelConfirmPassword"))).Visible = false;
			// The confirm label is hidden first so that it only appears when this postback fails
			// the check. A blank password box skips the confirmation requirement entirely; only a
			// typed password requires the confirm box to be filled as well.
			String smtpPassword = ((TextBox)(itemEmailServerSettings.FindControl("textPassword"))).Text;
			if (smtpPassword != string.Empty)
			{
				if (((TextBox)(itemEmailServerSettings.FindControl("textConfirmPassword"))).Text == string.Empty)
				{
					((Label)(itemEmailServerSettings.FindControl("labelConfirmPassword"))).Visible = true;
					// Expanding the item makes the section with the missing confirmation visible
					// when the page re-renders after the return.
					itemEmailServerSettings.Expanded = true;
					return;
				}
			}

			// When SMTP is the active transport, the host field must be syntactically valid.
			string outgoingServerTypeForValidate = ((DropDownList)(itemEmailServerSettings.FindControl("listOutgoingEmailServerType"))).SelectedValue;
			// SMTP is detected by a case-insensitive match of the dropdown value against the enum
			// name, together with a non-blank host. RangeValidator1 only blocks the save in that
			// case, while CompareValidatorPass is checked whatever transport is selected.
			bool outgoingUsingSmtp = string.Equals(outgoingServerTypeForValidate, OutgoingEmailServerType.SMTP.ToString(), StringComparison.OrdinalIgnoreCase)
				&& !string.IsNullOrWhiteSpace(((TextBox)(itemEmailServerSettings.FindControl("textSmtpHost"))).Text);
			if (!((CompareValidator)(itemEmailServerSettings.FindControl("CompareValidatorPass"))).IsValid ||
				(outgoingUsingSmtp && !((RangeValidator)(itemEmailServerSettings.FindControl("RangeValidator1"))).IsValid))
			{
				itemEmailServerSettings.Expanded = true;
				return;
			}


			//If user types new relay fax confirmation password allow re-entry, otherwise validate both match.
			String relayFaxPassword = ((TextBox)(itemFaxSettings.FindControl("textConfirmationPassword"))).Text;
			// The same rule applies to the relay-fax confirmation password: an empty box skips the
			// check, and a typed password with an empty confirm box shows the label and stops.
			if (relayFaxPassword != string.Empty)
			{
				if (((TextBox)(itemFaxSettings.FindControl("textConfirmationConfirmPassword"))).Text == string.Empty)
				{
					((Label)(itemFaxSettings.FindControl("labelConfirmationConfirmPassword"))).Visible = true;
					itemFaxSettings.Expanded = true;
					return;
				}
			}

			// Both fax validators are consulted regardless of whether fax confirmations are
			// enabled, so an invalid value in a hidden confirmation field still blocks Apply.
			if (!((CompareValidator)(itemFaxSettings.FindControl("CompareValidatorRelayFaxConfirmation"))).IsValid ||
				!((RangeValidator)(itemFaxSettings.FindControl("RangeValidatorForRelayFaxConfirmation"))).IsValid)
			{
				itemFaxSettings.Expanded = true;
				return;
			}

			// Validate that the synonym character is an acceptable search delimiter or null
			if (!Engine.BinaryFilterTextChars.Contains((((TextBox)(itemSearchSettings.FindControl("synonymChar"))).Text)))
			{
				// Reached when the text of synonymChar is not contained in
				// Engine.BinaryFilterTextChars; the same text is saved unchanged as
				// SearchSettings.SynonymCharacter later on.
				labelError.Text = GetLocalResourceObject("SR_SynonymCharacterNotAllowed").ToString();
				panelError.Visible = true;
				return;
			}

			// These four checkboxes are kept in locals because they serve both the at-least-one
			// check below and the CaptureUISettings assignments further down.
			CheckBox checkCaptureMethodUIShowPreCapture = (CheckBox)(itemCaptureMethodSettings.FindControl("checkCaptureMethodUIShowPreCapture"));
			CheckBox checkCaptureMethodUIShowPostCapture = (CheckBox)(itemCaptureMethodSettings.FindControl("checkCaptureMethodUIShowPostCapture"));
			CheckBox checkCaptureMethodUIShowVersatile = (CheckBox)(itemCaptureMethodSettings.FindControl("checkCaptureMethodUIShowVersatile"));
			CheckBox checkCaptureMethodUIShowOcrOnly = (CheckBox)(itemCaptureMethodSettings.FindControl("checkCaptureMethodUIShowOcrOnly"));

			// All four capture methods cleared is rejected; any single ticked method lets the pass
			// continue.
			if (!checkCaptureMethodUIShowPreCapture.Checked &&
				!checkCaptureMethodUIShowPostCapture.Checked &&
				!checkCaptureMethodUIShowVersatile.Checked &&
				!checkCaptureMethodUIShowOcrOnly.Checked)
			{
				labelError.Text = GetLocalResourceObject("SR_AtLeastOneCaptureMethod").ToString();
				panelError.Visible = true;
				return;
			}

			// Email as a Parameterized Event settings validation section.
			string outgoingServerType = ((DropDownList)(itemEmailServerSettings.FindControl("listOutgoingEmailServerType"))).SelectedValue;
			OutgoingEmailServerType currentType;
			// The outgoing type must parse to a named OutgoingEmailServerType. On failure a fixed
			// English message is shown rather than a resource string.
			if (!TryParseNamedEnum(outgoingServerType, out currentType))
			{
				labelError.Text = "Outgoing email server type must be SMTP or OAuth2.";
				panelError.Visible = true;
				itemEmailServerSettings.Expanded = true;
				return;
			}
			bool isSmtp = currentType == OutgoingEmailServerType.SMTP;

			string outgoingOAuthProviderValue = ((DropDownList)(itemEmailServerSettings.FindControl("listOutgoingEmailServerOAuth2Provider"))).SelectedValue;
			// The provider keeps its default value unless the type is OAuth2; in the SMTP case
			// that default is what SaveMailSettings receives.
			OAuth2ProviderType currentOAuth2Provider = default(OAuth2ProviderType);
			if (currentType == OutgoingEmailServerType.OAuth2 && !TryParseNamedEnum(outgoingOAuthProviderValue, out currentOAuth2Provider))
			{
				labelError.Text = "OAuth2 provider must be Azure or Gmail.";
				panelError.Visible = true;
				itemEmailServerSettings.Expanded = true;
				return;
			}

			// The refresh and access tokens are read from hidden fields on the email server item
			// and passed through to SaveMailSettings, so whatever those fields carried on the
			// postback is what gets saved.
			string preservedRefreshToken = ReadOAuth2Token(itemEmailServerSettings, "hOutgoingEmailServerOAuth2RefreshToken");

			string preservedAccessToken = ReadOAuth2Token(itemEmailServerSettings, "hOutgoingEmailServerOAuth2AccessToken");
			// The ViewState value is the OAuthTokenGeneration seen when the page was rendered. If
			// none was stored, the current stored generation is taken and written back to
			// ViewState, so the comparison below cannot fail on this request.
			string revisionSnapshotForSave = this.ViewState[VS_MailSettingsOAuthTokenGeneration] as string;
			MailSettings mailSettingsStored = new MailSettings();
			if (revisionSnapshotForSave == null)
			{
				revisionSnapshotForSave = mailSettingsStored.OAuthTokenGeneration;
				this.ViewState[VS_MailSettingsOAuthTokenGeneration] = revisionSnapshotForSave;
			}

			// Concurrency guard, used for OAuth2 only. If the snapshot is "A" but the stored
			// generation is now "B", the tokens were replaced after the page was loaded, and
			// saving the hidden-field tokens is refused. SMTP saves skip this check.
			if (currentType == OutgoingEmailServerType.OAuth2
				&& !string.Equals(revisionSnapshotForSave, mailSettingsStored.OAuthTokenGeneration, StringComparison.Ordinal))
			{
				labelError.Text = "OAuth tokens changed while these settings were open. Reload and try again.";
				panelError.Visible = true;
				itemEmailServerSettings.Expanded = true;
				return;
			}

			Label labelConnectTestNeeded = (Label)(itemEmailServerSettings.FindControl("labelConnectTestNeeded"));
			// A Gmail provider with neither an access token nor a refresh token shows the
			// connect-test prompt and stops. One non-empty token is enough to pass, and the Azure
			// provider is never stopped here.
			if (currentType == OutgoingEmailServerType.OAuth2
				&& currentOAuth2Provider == OAuth2ProviderType.Gmail
				&& string.IsNullOrEmpty(preservedAccessToken)
				&& string.IsNullOrEmpty(preservedRefreshToken))
			{
				labelConnectTestNeeded.Visible = true;
				itemEmailServerSettings.Expanded = true;
				return;
			}

			// The prompt is cleared once the token check passes, so it does not linger from an
			// earlier failed postback.
			labelConnectTestNeeded.Visible = false;

			bool useSslFormValue = ((CheckBox)(itemEmailServerSettings.FindControl("checkUseSSL"))).Checked;
			bool useTlsFormValue = ((CheckBox)(itemEmailServerSettings.FindControl("checkUseTLS"))).Checked;
			string smtpHostForFormat = ((TextBox)(itemEmailServerSettings.FindControl("textSmtpHost"))).Text;
			// The port, endpoint and SSL/TLS checks below only block the save when the parsed type
			// is SMTP and the host box has non-blank text.
			bool smtpHostProvided = isSmtp && !string.IsNullOrWhiteSpace(smtpHostForFormat);

			// The port starts as the stored value and is replaced by the form value whenever the
			// text parses as an integer, even for OAuth2. For example, a stored 25 and a form
			// "587" give 587, while a stored 25 and a blank form (allowed only without an SMTP
			// host) keep 25.
			int priorSavedPort = mailSettingsStored.Port;
			bool portTextProvided = int.TryParse(((TextBox)(itemEmailServerSettings.FindControl("textPort"))).Text, out int portFromForm);
			if (smtpHostProvided && (!portTextProvided || !SmtpConnectionSecurityMap.IsValidPort(portFromForm)))
			{
				// The message states the range as 1 to 65535. It is shown when the port text does
				// not parse as an integer or when SmtpConnectionSecurityMap.IsValidPort rejects
				// the parsed value.
				labelError.Text = "SMTP port must be between 1 and 65535.";
				panelError.Visible = true;
				itemEmailServerSettings.Expanded = true;
				return;
			}

			if (portTextProvided)
			{
				// priorSavedPort now holds the effective port, and it is this value, not
				// smtpPortCandidate, that SaveMailSettings receives.
				priorSavedPort = portFromForm;
			}

			// The candidate starts as the effective port so that it still holds a value when the
			// short-circuit skips TryParseEndpoint. Otherwise the endpoint parser sets it from the
			// host text, using priorSavedPort as the fallback, and it feeds only the SSL/TLS check
			// below.
			int smtpPortCandidate = priorSavedPort;
			if (smtpHostProvided && !SmtpConnectionSecurityMap.TryParseEndpoint(smtpHostForFormat, priorSavedPort,
				out _, out smtpPortCandidate, out string smtpEndpointError))
			{
				// The endpoint parser supplies its own error text, which is shown as-is.
				labelError.Text = smtpEndpointError;
				panelError.Visible = true;
				itemEmailServerSettings.Expanded = true;
				return;
			}

			// The SSL/TLS check only applies when both boxes are ticked. In that case the mode
			// must be inferred from the candidate port. With only one box ticked, or neither, no
			// check is made here.
			SmtpConnectionSecurity resolvedSecurity = default(SmtpConnectionSecurity);
			if (smtpHostProvided && useSslFormValue && useTlsFormValue
				&& !SmtpConnectionSecurityMap.TryFromFlags(true, true, smtpPortCandidate, out resolvedSecurity))
			{
				// The port number is inserted into the message so the administrator can see which
				// port failed to pick a mode.
				labelError.Text = string.Format(
					"Both SSL and TLS are enabled, and SMTP port {0} does not identify which mode to use. Select only SSL or only TLS.",
					smtpPortCandidate);
				panelError.Visible = true;
				itemEmailServerSettings.Expanded = true;
				return;
			}

			// This is the first write of the pass. Any return further down still leaves these mail
			// settings saved.
			SaveMailSettings(
				itemEmailServerSettings,
				currentType,
				currentOAuth2Provider,
				preservedAccessToken,
				preservedRefreshToken,
				revisionSnapshotForSave,
				priorSavedPort);

			// itemAdminPermissionSettings validation section.
			AdminPermissionSettings adminPermissionSettings = new AdminPermissionSettings();
			// Admin permission flags map one-to-one to checkboxes and are saved immediately.
			adminPermissionSettings.LimitGroupAdminGroupAccessByGroupMembership = ((CheckBox)(itemAdminPermissionSettings.FindControl("checkLimitGroupAdminGroupAccessByGroupMembership"))).Checked;
			adminPermissionSettings.LimitCatalogAdminCatalogAccessByCatalogMembership = ((CheckBox)(itemAdminPermissionSettings.FindControl("checkLimitCatalogAdminCatalogAccessByCatalogMembership"))).Checked;
			adminPermissionSettings.LimitCatalogAdminMemberAccessByGroupMembership = ((CheckBox)(itemAdminPermissionSettings.FindControl("checkLimitCatalogAdminMemberAccessByGroupMembership"))).Checked;
			adminPermissionSettings.SaveSettings();
			// catAdmPermissions reads its values from the checkboxes inside
			// panelCatalogAdminPermissions and is saved separately from AdminPermissionSettings.
			catAdmPermissions.SetValuesFromUICheckBoxes(itemAdminPermissionSettings.FindControl("panelCatalogAdminPermissions"));
			catAdmPermissions.Save();

			// itemApprovalProcessSettings validation section.
			ApprovalProcessSettings approvalProcessSettings = new ApprovalProcessSettings();
			approvalProcessSettings.AllowCheckOut = ((CheckBox)(itemApprovalProcessSettings.FindControl("checkAllowCheckOut"))).Checked;
			approvalProcessSettings.HideWhenCheckedOut = ((CheckBox)(itemApprovalProcessSettings.FindControl("checkHideWhenCheckedOut"))).Checked;
			approvalProcessSettings.HideFromSystem = ((CheckBox)(itemApprovalProcessSettings.FindControl("checkHideAPDocumentsFromSystem"))).Checked;
			approvalProcessSettings.RequirePINForApproval = ((CheckBox)(itemApprovalProcessSettings.FindControl("checkRequirePINForApproval"))).Checked;
			// PINLength is only assigned when a PIN is required. int.Parse expects the editor text
			// to be a plain integer, and text that is not one raises an exception.
			if (approvalProcessSettings.RequirePINForApproval)
				approvalProcessSettings.PINLength = int.Parse(((WebNumericEditor)(itemApprovalProcessSettings.FindControl("wnePINLength"))).Text);
			approvalProcessSettings.AllowFieldEditLimiter = ((CheckBox)(itemApprovalProcessSettings.FindControl("checkAllowFieldEditLimiter"))).Checked;
			approvalProcessSettings.AllowDelete = ((CheckBox)(itemApprovalProcessSettings.FindControl("checkAllowDeleteInApprovalQueue"))).Checked;
			// The dropdown's SelectedValue is the numeric value of a LabelMode member and is cast
			// directly; the custom text boxes are saved whatever mode is selected.
			approvalProcessSettings.ApproveLabelMode = (ApprovalProcessSettings.LabelMode)(
				int.Parse(((DropDownList)(itemApprovalProcessSettings.FindControl("listApproveLabelMode"))).SelectedValue));
			approvalProcessSettings.ApproveLabelCustomText = ((TextBox)(itemApprovalProcessSettings.FindControl("textApproveLabelCustomText"))).Text;
			approvalProcessSettings.RejectLabelMode = (ApprovalProcessSettings.LabelMode)(
				int.Parse(((DropDownList)(itemApprovalProcessSettings.FindControl("listRejectLabelMode"))).SelectedValue));
			approvalProcessSettings.RejectLabelCustomText = ((TextBox)(itemApprovalProcessSettings.FindControl("textRejectLabelCustomText"))).Text;

			approvalProcessSettings.SaveSettings();

			// itemCaptureMethodSettings validation section.
			CaptureUISettings captureUISettings = new CaptureUISettings();
			// These reuse the checkbox locals that passed the at-least-one capture method check
			// above.
			captureUISettings.CaptureUIShowMethodPreCapture = checkCaptureMethodUIShowPreCapture.Checked;
			captureUISettings.CaptureUIShowMethodPostCapture = checkCaptureMethodUIShowPostCapture.Checked;
			captureUISettings.CaptureUIShowMethodVersatile = checkCaptureMethodUIShowVersatile.Checked;
			captureUISettings.CaptureUIShowMethodOcrOnly = checkCaptureMethodUIShowOcrOnly.Checked;
			captureUISettings.CaptureUIShowDirectScan = ((CheckBox)(itemCaptureSettings.FindControl("checkCaptureUIShowDirectScan"))).Checked;
			captureUISettings.CaptureUIShowZonal = ((CheckBox)(itemCaptureSettings.FindControl("checkCaptureUIShowDirectScanZonal"))).Checked;
			captureUISettings.CaptureUIShowQCard = ((CheckBox)(itemCaptureSettings.FindControl("checkCaptureUIShowQCard"))).Checked;
			captureUISettings.CaptureUIShowQCardPacket = ((CheckBox)(itemCaptureSettings.FindControl("checkCaptureUIShowQCardPacket"))).Checked;
            captureUISettings.CaptureUIShowDocTypeQCard = ((CheckBox)(itemCaptureSettings.FindControl("checkCaptureUIShowDocTypeQCard"))).Checked;
            captureUISettings.CaptureUIShowElectronic = ((CheckBox)(itemCaptureSettings.FindControl("checkCaptureUIShowElectronic"))).Checked;
			captureUISettings.CaptureUIShowForm = ((CheckBox)(itemCaptureSettings.FindControl("checkCaptureUIShowForm"))).Checked;
			// The form preview and submit options come from the capture form item's first child.
			captureUISettings.CaptureUIUpdateFormPreviewOnFieldTab = ((CheckBox)(itemCaptureFormSettings.FindControl("checkUpdateFormPreviewOnFieldTab"))).Checked;
			captureUISettings.CaptureUIUpdateFormPreviewOnFieldEnter = ((CheckBox)(itemCaptureFormSettings.FindControl("checkUpdateFormPreviewOnFieldEnter"))).Checked;
			captureUISettings.CaptureUIIncludeSubmitButtonOnDownloadAction = ((CheckBox)(itemCaptureFormSettings.FindControl("checkIncludeSubmitButtonOnDownloadAction"))).Checked;
			captureUISettings.CaptureUIDisplayInternalSubmitFeedback = ((CheckBox)(itemCaptureFormSettings.FindControl("checkDisplayInternalSubmitFeedback"))).Checked;
			captureUISettings.SaveSettings();

			// Capture related settings (all the ones that don't fit elsewhere).
			CaptureSettings captureSettings = new CaptureSettings();
			// This general capture section holds a single flag.
			captureSettings.ExcludeVersionNumberFromFileNameOfFirstDocVersion = ((CheckBox)(generalCaptureSettings.FindControl("checkExcludeVersionNumberFromFileNameOfFirstDocVersion"))).Checked;
			captureSettings.SaveSettings();

			// itemImageCaptureSettings validation section.
			ImageCaptureSettings imageCaptureSettings = new ImageCaptureSettings();
			imageCaptureSettings.EnableBlankPageRemoval = ((CheckBox)(itemImageCaptureSettings.FindControl("checkEnableBlankPageRemoval"))).Checked;
			// Text that fails TryParse leaves the property as the new settings object holds it;
			// the same intTmp pattern repeats for the other numeric text boxes in this handler.
			int intTmp = 0;
			if (int.TryParse(((TextBox)(itemImageCaptureSettings.FindControl("textBlankPageRemovalSize"))).Text, out intTmp))
				imageCaptureSettings.BlankPageRemovalSize = intTmp;
			imageCaptureSettings.EnableCaptureThrottling = ((CheckBox)(itemImageCaptureSettings.FindControl("checkEnableCaptureThrottling"))).Checked;
			intTmp = 0;
			if (int.TryParse(((TextBox)(itemImageCaptureSettings.FindControl("textThrottleMBSize"))).Text, out intTmp))
				imageCaptureSettings.ThrottleSize = intTmp;
			imageCaptureSettings.GeneratePDFA = ((CheckBox)(itemImageCaptureSettings.FindControl("checkGeneratePDFA"))).Checked;
			// Infragistics numeric editors are read through ValueInt rather than parsed from text.
			imageCaptureSettings.OneBitPDFSplitThreshold = ((WebNumericEditor)(itemImageCaptureSettings.FindControl("wneOneBitPDFSplitThreshold"))).ValueInt;
			imageCaptureSettings.CcittGroup4PdfSplitDpi = ((WebNumericEditor)(itemImageCaptureSettings.FindControl("wneCcittGroup4PdfSplitDpi"))).ValueInt;
			imageCaptureSettings.SaveSettings();

			// itemOcrSettings validation section.
			OcrSettings ocrSettings = new OcrSettings();
			// Reindexing is only triggered when the stored value is currently false and the box is
			// now ticked. This check must run before StoreOcrInDatabase is reassigned below, or
			// the old value would be lost.
			if (!ocrSettings.StoreOcrInDatabase && ((CheckBox)(itemOcrSettings.FindControl("checkStoreOcrInDb"))).Checked)
			{
				// Force all documents to be reindexed if current value is FALSE and new value is TRUE
				CatalogCollection coll = new CatalogCollection();
				// The catalog query selects only Id before loading; each loaded catalog's doc
				// types are then enumerated through DocTypeCollectionByCatalogId.
				CatalogQuery query = coll.Query;
				query.Select(query.Id);
				query.Load();
				foreach (Catalog catalog in coll)
				{
					foreach (DocType docType in catalog.DocTypeCollectionByCatalogId)
					{
						Guid? tempId = (Guid?)docType.Id;
						// Every document of every doc type in every catalog is flagged as
						// requiring indexing.
						DocumentCollection.SetRequiresIndexingForDocs((Guid)tempId, true);
					}
				}
			}

			// Each thread count defaults to 1, so editor text that fails to parse saves 1 rather
			// than the previous value.
			ocrSettings.MaxImageSplitThreads = 1;
			ocrSettings.MaxOcrThreads = 1;
			ocrSettings.MaxQCardThreads = 1;

			// Max Image Split Threads
			intTmp = 0;
			// All three thread-count editors are looked up on the image capture item, not on the
			// OCR item.
			if (int.TryParse(((WebNumericEditor)(itemImageCaptureSettings.FindControl("wneMaxImageSplitThreads"))).Text, out intTmp))
				ocrSettings.MaxImageSplitThreads = intTmp;

			// Max OCR Threads
			intTmp = 0;
			if (int.TryParse(((WebNumericEditor)(itemImageCaptureSettings.FindControl("wneMaxOcrThreads"))).Text, out intTmp))
				ocrSettings.MaxOcrThreads = intTmp;

			// Max QCard Threads
			intTmp = 0;
			if (int.TryParse(((WebNumericEditor)(itemImageCaptureSettings.FindControl("wneMaxQCardThreads"))).Text, out intTmp))
				ocrSettings.MaxQCardThreads = intTmp;

			ocrSettings.OcrAndRotateEnabled = ((CheckBox)(itemOcrSettings.FindControl("checkOcrAndRotateEnabled"))).Checked;
			// Assigned after the reindex check above, which compared the old stored value with
			// this checkbox.
			ocrSettings.StoreOcrInDatabase = ((CheckBox)(itemOcrSettings.FindControl("checkStoreOcrInDb"))).Checked;
			ocrSettings.SplitProcessing = ((CheckBox)(itemOcrSettings.FindControl("checkOcrSplitProcessing"))).Checked;
			ocrSettings.AdvancedImagePreparationEnabled = ((CheckBox)(itemOcrSettings.FindControl("checkAdvancedImagePreparation"))).Checked;
			// The barcode engine dropdown may be absent, so it is null-checked. Enum.TryParse
			// ignores case and also accepts numeric strings, so Enum.IsDefined is there to reject
			// a number such as "99" that names no member.
			DropDownList ddlBarcodeEngine = (DropDownList)(itemOcrSettings.FindControl("ddlBarcodeEngine"));
			BarcodeEngineKind pickedEngine;
			if (ddlBarcodeEngine != null
				&& Enum.TryParse(ddlBarcodeEngine.SelectedValue, true, out pickedEngine)
				&& Enum.IsDefined(typeof(BarcodeEngineKind), pickedEngine))
			{
				// When any check fails, BarcodeEngine is left as the new OcrSettings object holds
				// it.
				ocrSettings.BarcodeEngine = pickedEngine;
			}
			ocrSettings.SaveSettings();

			// itemPDFElectronicCaptureSettings validation section.
			PdfCaptureSettings pdfSettings = new PdfCaptureSettings();
			// These three values already passed the at-least-one check at the top of the handler.
			pdfSettings.PdfCaptureOriginal = ((CheckBox)(pdfItemOriginal.FindControl("checkPdfCaptureOriginal"))).Checked;
			pdfSettings.PdfCaptureMakeSearchable = ((CheckBox)(pdfItemOriginal.FindControl("checkPdfCaptureMakeSearchable"))).Checked;
			pdfSettings.PdfCaptureMakeSearchableOriginalForm = ((CheckBox)(pdfItemOriginal.FindControl("checkPdfCaptureMakeSearchableOriginalForm"))).Checked;
			// The appending and existing-text options come from the second PDF child item.
			pdfSettings.PdfAllowAppendingAtBeginningOfDoc = ((CheckBox)(pdfAlwaysAppendingItem.FindControl("checkPDFAllowAppendingAtBeginningOfDoc"))).Checked;
			pdfSettings.PdfUseExistingTextInPdf = ((CheckBox)(pdfAlwaysAppendingItem.FindControl("checkUseExistingTextInPdfsBypassingOcr"))).Checked;
			pdfSettings.SaveSettings();

			// itemCheckOutSettings validation section.
			CheckOutSettings checkOutSettings = new CheckOutSettings();
			intTmp = 0;
			// Unlike the other numeric text boxes, an unparsable checkout limit is saved as 0
			// instead of being left alone.
			if (int.TryParse(((TextBox)(itemCheckOutSettings.FindControl("textCheckOutLimit"))).Text, out intTmp))
				checkOutSettings.CheckOutLimit = intTmp;
			else
				checkOutSettings.CheckOutLimit = 0;
			checkOutSettings.SaveSettings();

			// itemContentViewerSettings validation section.
			ContentViewerSettings cvSettings = new ContentViewerSettings();
			// The service location text is stored as typed, without trimming.
			cvSettings.ServiceLocation = ((TextBox)(itemContentViewerSettings.FindControl("textCVServiceLocation"))).Text;
			cvSettings.UseContentViewer = ((CheckBox)(itemContentViewerSettings.FindControl("checkUseContentViewer"))).Checked;
			// Guest viewer-only access is stored as true only when the content viewer itself is
			// enabled.
			cvSettings.GuestsViewerOnlyAccess = ((CheckBox)(itemContentViewerSettings.FindControl("checkGuestViewerAccessOnly"))).Checked && cvSettings.UseContentViewer;
			cvSettings.SupportedFileExtensions = new List<string>();
			// The text is split on both CR and LF, so each CRLF line break produces an empty
			// entry, which the Trim check then skips.
			string[] allExtensions = ((TextBox)(itemContentViewerSettings.FindControl("textCVSupportedExtensions"))).Text.Split(Environment.NewLine.ToCharArray());
			foreach (string unsyncedSa in allExtensions)
			{
				// Each extension has all non-word characters removed and is lower-cased. For
				// example, " .PDF " becomes "pdf" and "tar-gz" becomes "targz". Duplicates are
				// kept as separate list entries.
				if (unsyncedSa.Trim() != "")
					cvSettings.SupportedFileExtensions.Add(Regex.Replace(unsyncedSa, @"\W*", "").Trim().ToLower());
			}
			cvSettings.SaveSettings();

			// itemConversionSettings validation section.
			ConversionSettings conversionSettings = new ConversionSettings();
			conversionSettings.EnableConversionFileBuilding = ((CheckBox)(itemConversionSettings.FindControl("checkEnableConversionFileBuilding"))).Checked;
			conversionSettings.DisableQCardDetectionGlobally = ((CheckBox)(itemConversionSettings.FindControl("checkDisableQCardDetectionGlobally"))).Checked;
			conversionSettings.SaveSettings();

			// itemDataTableSettings validation section.
			DataTableSettings dtSettings = new DataTableSettings();
			intTmp = 0;
			// The page size is only assigned when the text parses.
			if (int.TryParse(((TextBox)(itemDataTableSettings.FindControl("textDataTablePageSize"))).Text, out intTmp))
				dtSettings.DataTablePageSize = intTmp;
			dtSettings.SaveSettings();

			// itemDocPropsSettings validation section.
			DocPropsSettings docPropsSettings = new DocPropsSettings();
			docPropsSettings.AllowUpdateDuringCheckOut = ((CheckBox)(itemDocPropsSettings.FindControl("checkAllowDocPropsUpdateDuringCheckOut"))).Checked;
			docPropsSettings.AllowEmptyValues = ((CheckBox)(itemDocPropsSettings.FindControl("checkAllowEmptyValues"))).Checked;
			docPropsSettings.AllowCatalogChangeAfterCapture = ((CheckBox)(itemDocPropsSettings.FindControl("checkAllowCatalogChangeAfterCapture"))).Checked;
			docPropsSettings.AllowDocTypeChangeAfterCapture = ((CheckBox)(itemDocPropsSettings.FindControl("checkAllowDocTypeChangeAfterCapture"))).Checked;
			docPropsSettings.AllowAutoCaptureDateEdit = ((CheckBox)(itemDocPropsSettings.FindControl("checkAllowAutoCaptureDateEdit"))).Checked;
			docPropsSettings.DisplayTimeComponentOfDateInDocumentLists = ((CheckBox)(itemDocPropsSettings.FindControl("checkDisplayTimeComponentOfDateInDocumentLists"))).Checked;
			docPropsSettings.UseExactDateFormatRegardlessOfRegion = ((CheckBox)(itemDocPropsSettings.FindControl("checkUseExactDateFormatRegardlessOfRegion"))).Checked;
			docPropsSettings.AlwaysAllowCaptureFormFieldChanges = ((CheckBox)(itemDocPropsSettings.FindControl("checkAlwaysAllowCaptureFormChanges"))).Checked;
			docPropsSettings.AllowAdminOnlySystemFieldsForUsers = ((CheckBox)(itemDocPropsSettings.FindControl("checkAllowAdminOnlySystemFieldsForUsers"))).Checked;
			docPropsSettings.AllowMultipleSelectionDropDownLists = ((CheckBox)(itemDocPropsSettings.FindControl("checkEnableMultipleSelectionDropDownLists"))).Checked;
			docPropsSettings.AllowOnDemandDropDownLists = ((CheckBox)(itemDocPropsSettings.FindControl("checkEnableOnDemandDropDownLists"))).Checked;
			docPropsSettings.DropDownChoiceItemsPerPage = ((WebNumericEditor)(itemDocPropsSettings.FindControl("wneDropDownChoiceItemsPerPage"))).ValueInt;
			docPropsSettings.AllowFieldMappingToOutlook = ((CheckBox)(itemDocPropsSettings.FindControl("checkAllowFieldMappingToOutlook"))).Checked;
			docPropsSettings.HoldCommittedValuesInCodingQueue = ((CheckBox)(itemDocPropsSettings.FindControl("checkHoldCommittedFieldValuesInCodingQueue"))).Checked;
			docPropsSettings.UseContainsFilterStyleInOnDemandComboBox = ((CheckBox)(itemDocPropsSettings.FindControl("checkUseContainsStyleFilteringInOnDemandComboBox"))).Checked;
			docPropsSettings.AllowMetadataEditPermissionWithoutViewPermission = ((CheckBox)(itemDocPropsSettings.FindControl("checkAllowMetadataEditPermissionWithoutViewPermission"))).Checked;
			docPropsSettings.EnableFieldForLimitingPermissions = ((CheckBox)(itemDocPropsSettings.FindControl("checkEnableFieldForLimitingPermissions"))).Checked;
			// The limiting field and the hide-folder option are only read when field-based
			// permission limiting is on. The dropdown value must be a GUID string, because new
			// Guid throws otherwise.
			if (docPropsSettings.EnableFieldForLimitingPermissions)
			{
				string selectedGuid = ((DropDownList)(itemDocPropsSettings.FindControl("listGlobalDocTypeFieldIdForLimitingPermissions"))).SelectedValue;
				docPropsSettings.GlobalDocTypeFieldIdForLimitingPermissions = new Guid(selectedGuid);
				docPropsSettings.HideFolderWhenNoVisibleFilesWithin = ((CheckBox)(itemDocPropsSettings.FindControl("checkHideFolderWhenNoVisibleFilesWithin"))).Checked;
			}
			else
			{
				// With limiting off, the field id is cleared and hide-folder is forced to false,
				// whatever the hidden checkbox says.
				docPropsSettings.GlobalDocTypeFieldIdForLimitingPermissions = null;
				docPropsSettings.HideFolderWhenNoVisibleFilesWithin = false;
			}
			docPropsSettings.SaveSettings();

			// itemDocTypeAdminSettings validation section.
			DocTypeAdminSettings docTypeAdminSettings = new DocTypeAdminSettings();
			// Doc type admin membership management is a single flag.
			docTypeAdminSettings.AllowManageDocTypeMembership = ((CheckBox)(itemDocTypeAdminSettings.FindControl("checkAllowDocTypeAdminManageDocTypeMembership"))).Checked;
			docTypeAdminSettings.SaveSettings();

			// itemDragAndDropSettings validation section.
			DragDropSettings dragDropSettings = new DragDropSettings();
			// Drag and drop is a single flag.
			dragDropSettings.EnableDragDrop = ((CheckBox)(itemDragAndDropSettings.FindControl("checkEnableDragDrop"))).Checked;
			dragDropSettings.SaveSettings();

			// itemEmailSettings validation section.
			EmailSettings emailSettings = new EmailSettings();
			// The two attachment flags are saved independently of each other.
			emailSettings.ForceZipOfAllEmailAttachments = ((CheckBox)(itemEmailSettings.FindControl("checkForceZipOfAllEmailAttachments"))).Checked;
			emailSettings.ForceEncryptedPasswordOfZippedAttachments = ((CheckBox)(itemEmailSettings.FindControl("checkForceEncryptedPasswordProtectionOfZippedAttachments"))).Checked;
			emailSettings.SaveSettings();

			// itemEventLogSettings validation section.
			RegularExpressionValidator valPurgeDays = (RegularExpressionValidator)(itemEventLogSettings.FindControl("valPurgeDays"));
			// An invalid purge-days value returns without a message and without expanding the
			// item. Every section above has already been saved at this point.
			if (!valPurgeDays.IsValid)
				return;
			// PurgeDays is stored as the raw text that passed the regular-expression validator.
			EventLog eventLog = new EventLog();
			eventLog.PurgeDays = ((TextBox)(itemEventLogSettings.FindControl("textPurgeDays"))).Text;
			eventLog.SaveSettings();

			// itemFaxSettings validation section.
			FaxSettings faxSettings = new FaxSettings();
			// Enum.Parse is case-sensitive here and throws if the dropdown value names no
			// FaxServerType member.
			faxSettings.ServerType = (FaxServerType)Enum.Parse(typeof(FaxServerType), ((DropDownList)(itemFaxSettings.FindControl("listFaxServerType"))).SelectedValue);
			faxSettings.ServerAddress = ((TextBox)(itemFaxSettings.FindControl("textRFAddress"))).Text;
			faxSettings.FaxNumberSuffix = ((TextBox)(itemFaxSettings.FindControl("textRFSuffix"))).Text;
			faxSettings.UseSendAccount = ((CheckBox)(itemFaxSettings.FindControl("checkRFUseSendAccount"))).Checked;

			//Only save if Send email exist
			if (faxSettings.UseSendAccount)
				faxSettings.SendEmailAddress = ((TextBox)(itemFaxSettings.FindControl("textRFSendEmailAddress"))).Text;

			// The send address above is only assigned when the send account is used; otherwise the
			// property keeps the value the new object holds.
			faxSettings.EnableConfirmation = ((CheckBox)(itemFaxSettings.FindControl("checkRFEnableConfirmations"))).Checked;

			//Only save if confirmations are enabled
			if (faxSettings.EnableConfirmation)
			{
				// The confirmation POP3 fields are only written when confirmations are enabled.
				// The port uses int.Parse on trimmed text and throws if the text is not an
				// integer.
				faxSettings.ConfirmationPop3Host = ((TextBox)(itemFaxSettings.FindControl("textConfirmationHostname"))).Text.Trim();
				faxSettings.ConfirmationUsername = ((TextBox)(itemFaxSettings.FindControl("textConfirmationUsername"))).Text.Trim();
				faxSettings.ConfirmationPort = int.Parse(((TextBox)(itemFaxSettings.FindControl("textConfirmationPort"))).Text.Trim());
				faxSettings.ConfirmationEncryption = (EmailEncryptionType)Enum.Parse(typeof(EmailEncryptionType), ((DropDownList)(itemFaxSettings.FindControl("listConfirmationEncryptionType"))).SelectedValue);

				// A blank password box leaves the stored confirmation password as the new object
				// holds it; only typed text replaces it.
				if (!string.IsNullOrEmpty(((TextBox)(itemFaxSettings.FindControl("textConfirmationPassword"))).Text))
					faxSettings.ConfirmationPasswordClearText = ((TextBox)(itemFaxSettings.FindControl("textConfirmationPassword"))).Text.Trim();

				// if user wants to clear password regardless of password field
				if (((CheckBox)(itemFaxSettings.FindControl("checkConfirmationClearPassword"))).Checked)
					faxSettings.ConfirmationPasswordClearText = "";

				// The clear-password checkbox runs after the typed password, so it wins when both
				// are set.
				faxSettings.ConfirmationUseSPA = ((CheckBox)(itemFaxSettings.FindControl("checkConfirmationUseSPA"))).Checked;
				faxSettings.SendConfirmationToEmail = ((CheckBox)(itemFaxSettings.FindControl("checkRFSendConfirmationToEmail"))).Checked;
			}

			// The fax-number-in-subject flag is saved whether or not confirmations are enabled.
			faxSettings.EnableFaxNumberInSubject = ((CheckBox)(itemFaxSettings.FindControl("checkEnableFaxNumberInSubject"))).Checked;

			faxSettings.SaveSettings();

			// itemFieldLookupSettings validation section.
			FieldLookupSettings fieldLookupSettings = new FieldLookupSettings();
			// The inside-UI and outside-UI bypass options are separate flags.
			fieldLookupSettings.BypassLookupOnEmptyLookupItemsInsideUI = ((CheckBox)(itemFieldLookupSettings.FindControl("checkBypassFieldLookupInsideUiOnEmptyLookupItem"))).Checked;
			fieldLookupSettings.BypassLookupOnEmptyLookupItemsOutsideUI = ((CheckBox)(itemFieldLookupSettings.FindControl("checkBypassFieldLookupOutsideUiOnEmptyLookupItem"))).Checked;
			fieldLookupSettings.AllowEmptyValues = ((CheckBox)(itemFieldLookupSettings.FindControl("checkAllowEmptyValuesFromLookup"))).Checked;
            fieldLookupSettings.AllowValueUpdateAfterCleared = ((CheckBox)(itemFieldLookupSettings.FindControl("checkAllowValueUpdateAfterCleared"))).Checked;
			fieldLookupSettings.SaveSettings();

			// itemFolderSettings validation section.
			FolderSettings folderSettings = new FolderSettings();
			// The folder and catalog-browser options are read one-to-one from their controls; the
			// name override is trimmed.
			folderSettings.DeleteEmpty = ((CheckBox)(itemFolderSettings.FindControl("checkDeleteEmptyFolder"))).Checked;
			folderSettings.TestFilesCreatedBy = ((CheckBox)(itemFolderSettings.FindControl("checkTestFilesCreatedBy"))).Checked;
			folderSettings.CheckCreatedByWhenLoadingCatalogList = ((CheckBox)(itemFolderSettings.FindControl("checkCheckCreatedByWhenLoadingCatalogList"))).Checked;
			folderSettings.EnablePagingInCatalogBrowser = ((CheckBox)(itemFolderSettings.FindControl("checkEnablePagingInCatalogBrowser"))).Checked;
			folderSettings.PageSizeInCatalogBrowser = ((WebNumericEditor)(itemFolderSettings.FindControl("wneCatalogBrowserPageSize"))).ValueInt;
			folderSettings.OpenDocumentPropertiesInCodingQueue = ((CheckBox)(itemFolderSettings.FindControl("checkOpenDocumentPropertiesInCodingQueue"))).Checked;
			folderSettings.CatalogBrowserNameOverride = ((TextBox)(itemFolderSettings.FindControl("textCatalogBrowserNameOverride"))).Text.Trim();
			folderSettings.EnableDocumentSecondary = ((CheckBox)(itemFolderSettings.FindControl("checkEnableDocumentSecondary"))).Checked;
			folderSettings.SaveSettings();

			// itemGridResultsSettings validation section.
			GridSettings gridSettings = new GridSettings();
			intTmp = 0;
			// MaxFilesToRetrieve is read from the search settings item but stored on GridSettings.
			if (int.TryParse(((TextBox)(itemSearchSettings.FindControl("textMaxFilesToRetrieve"))).Text, out intTmp))
				gridSettings.MaxFilesToRetrieve = intTmp;
			intTmp = 0;
			if (int.TryParse(((TextBox)(itemGridResultsSettings.FindControl("textGridPageSize"))).Text, out intTmp))
				gridSettings.GridPageSize = intTmp;
			intTmp = 0;
			if (int.TryParse(((TextBox)(itemGridResultsSettings.FindControl("textMaxPagesForNumericPager"))).Text, out intTmp))
				gridSettings.MaxPagesForNumericPager = intTmp;
			// The grid display options and widths are read directly from checkboxes and numeric
			// editors.
			gridSettings.EnableTextWrapping = ((CheckBox)(itemGridResultsSettings.FindControl("checkEnableTextWrapping"))).Checked;
			gridSettings.SizeColumnsToFitOnAll = ((CheckBox)(itemGridResultsSettings.FindControl("checkSizeColumnsToFitOnAll"))).Checked;
			gridSettings.UseComboBoxForPaging = ((CheckBox)(itemGridResultsSettings.FindControl("checkUseComboBoxForPaging"))).Checked;
			gridSettings.EnableThumbnails = ((CheckBox)(itemGridResultsSettings.FindControl("checkEnableThumbnails"))).Checked;
			gridSettings.ThumbnailWidth = ((WebNumericEditor)(itemGridResultsSettings.FindControl("wneThumbnailWidth"))).ValueInt;
			gridSettings.MinimumColumnWidth = ((WebNumericEditor)(itemGridResultsSettings.FindControl("wneMinimumColumnWidth"))).ValueInt;
			gridSettings.UseTableViewInsteadOfCardView = ((CheckBox)(itemGridResultsSettings.FindControl("checkUseGridTableViewInsteadOfCardView"))).Checked;
			gridSettings.TableViewColumnWidth = ((WebNumericEditor)(itemGridResultsSettings.FindControl("wneTableViewColumnWidth"))).ValueInt;
			gridSettings.SaveSettings();

			// itemPrintSettings validation section.
			PrintSettings printSettings = new PrintSettings();
			// The maximum number of print documents is taken from the numeric editor as is.
			printSettings.MaxPrintDocuments = ((WebNumericEditor)(itemPrintSettings.FindControl("wneMaxPrintDocuments"))).ValueInt;
			printSettings.SaveSettings();

			// itemLoginLogoutSettings validation section.
			LoginLogoutSettings loginLogoutSettings = new LoginLogoutSettings();
			// The property name spelling AllowRemeberUserNameAndPassword is the one declared on
			// LoginLogoutSettings.
			loginLogoutSettings.AllowRemeberUserNameAndPassword = ((CheckBox)(itemLoginLogoutSettings.FindControl("checkAllowRememberUserNameAndPassword"))).Checked;
			loginLogoutSettings.RememberUserName = ((CheckBox)(itemLoginLogoutSettings.FindControl("checkRememberUserName"))).Checked;
			loginLogoutSettings.LogoutTimerDelayInMinutes = ((WebNumericEditor)(itemLoginLogoutSettings.FindControl("wneLogoutTimerDelayInMinutes"))).ValueInt;
			loginLogoutSettings.LogoutSameUserOnLicenseException = ((CheckBox)(itemLoginLogoutSettings.FindControl("checkLogoutSameUserOnLicenseException"))).Checked;
			loginLogoutSettings.AllowForgottenPasswordHandler = ((CheckBox)(itemLoginLogoutSettings.FindControl("checkAllowForgottenPasswordHandler"))).Checked;
			loginLogoutSettings.UseQuestionAnswerChallenge = ((CheckBox)(itemLoginLogoutSettings.FindControl("checkUseQuestionAnswerChallenge"))).Checked;
			loginLogoutSettings.LockUserAccountsAfterFailedAttempts = ((CheckBox)(itemLoginLogoutSettings.FindControl("checkLockUserAccountsAfterFailedAttempts"))).Checked;
			// The attempt count is only assigned when account locking is enabled.
			if (loginLogoutSettings.LockUserAccountsAfterFailedAttempts)
				loginLogoutSettings.LockUserAccountsAfterFailedAttemptsCount = ((WebNumericEditor)(itemLoginLogoutSettings.FindControl("wneLockUserAccountsAfterFailedAttemptsCount"))).ValueInt;
			// The raw text box content is handed to
			// GetLoginLogoutSafeReferrerDomainsFromTextBoxText to build the domain setting.
			loginLogoutSettings.SafeReferrerDomains = GetLoginLogoutSafeReferrerDomainsFromTextBoxText(((TextBox)(itemLoginLogoutSettings.FindControl("textSafeReferrerDomains"))).Text);
			loginLogoutSettings.LoginPageStaticLink1Url = ((TextBox)(itemLoginLogoutSettings.FindControl("textLoginPageStaticLinkUrl"))).Text;
			loginLogoutSettings.LoginPageStaticLink1InnerHtml = ((TextBox)(itemLoginLogoutSettings.FindControl("textLoginPageStaticLinkInnerHtml"))).Text;

			// The password policy and MFA values below come from their own items but go into the
			// same LoginLogoutSettings object.
			loginLogoutSettings.PasswordPolicyEnabled = ((CheckBox)(passwordPolicySettings.FindControl("checkEnablePasswordPolicy"))).Checked;
			loginLogoutSettings.PasswordPolicyEnforceComplexity = ((CheckBox)(passwordPolicySettings.FindControl("checkPasswordComplexity"))).Checked;
			// Each ticked complexity class requires 2 characters of that class, and an unticked
			// class becomes null.
			loginLogoutSettings.PasswordPolicyComplexityNumberCount = !((CheckBox)(passwordPolicySettings.FindControl("checkPasswordComplexityNumber"))).Checked ? null : (int?)2;
			loginLogoutSettings.PasswordPolicyComplexityUpperCaseCount = !((CheckBox)(passwordPolicySettings.FindControl("checkPasswordComplexityUpperCaseLetters"))).Checked ? null : (int?)2;
			loginLogoutSettings.PasswordPolicyComplexityLowerCaseCount = !((CheckBox)(passwordPolicySettings.FindControl("checkPasswordComplexityLowerCaseLetters"))).Checked ? null : (int?)2;
			loginLogoutSettings.PasswordPolicyComplexitySpecialCharCount = !((CheckBox)(passwordPolicySettings.FindControl("checkPasswordComplexitySpecialCharacters"))).Checked ? null : (int?)2;

			// When complexity is enforced, at least one class must be ticked, which means the
			// null-as-zero sum must be non-zero. This returns after many sections have already
			// been saved.
			if (loginLogoutSettings.PasswordPolicyEnforceComplexity)
			{
				if ((loginLogoutSettings.PasswordPolicyComplexityNumberCount ?? 0)
					+ (loginLogoutSettings.PasswordPolicyComplexityUpperCaseCount ?? 0)
					+ (loginLogoutSettings.PasswordPolicyComplexityLowerCaseCount ?? 0)
					+ (loginLogoutSettings.PasswordPolicyComplexitySpecialCharCount ?? 0) == 0)
				{
					labelError.Text = GetLocalResourceObject("SR_AtLeastOnePasswordComplexityOption").ToString();
					panelError.Visible = true;
					return;
				}
			}

			// The minimum length implied by the ticked classes, for example 4 when numbers and
			// upper case are ticked, is computed even when complexity is not enforced.
			int passwordMinLength = (loginLogoutSettings.PasswordPolicyComplexityNumberCount ?? 0)
									+ (loginLogoutSettings.PasswordPolicyComplexityUpperCaseCount ?? 0)
									+ (loginLogoutSettings.PasswordPolicyComplexityLowerCaseCount ?? 0)
									+ (loginLogoutSettings.PasswordPolicyComplexitySpecialCharCount ?? 0);
			// When enabled, the minimum length is the largest of the editor value, the class sum
			// and 6. For example, editor 5 with all four classes gives 8, editor 10 gives 10, and
			// editor 3 with no classes gives 6. When disabled it is null.
			loginLogoutSettings.PasswordPolicyMinimumLength = !((CheckBox)(passwordPolicySettings.FindControl("checkPasswordMinLength"))).Checked ? null : (int?)Math.Max(Math.Max(((WebNumericEditor)(passwordPolicySettings.FindControl("wnePasswordMinLength"))).ValueInt, passwordMinLength), 6);
            // When enabled, an editor value of 0 is saved as 30 days and any other value is used
            // as is; when disabled the expiration is null.
            loginLogoutSettings.PasswordPolicyExpirationDays = !((CheckBox)(passwordPolicySettings.FindControl("checkPasswordExpiration"))).Checked ? null : (int?)(((WebNumericEditor)(passwordPolicySettings.FindControl("wnePasswordExpiration"))).ValueInt == 0 ? 30 : ((WebNumericEditor)(passwordPolicySettings.FindControl("wnePasswordExpiration"))).ValueInt);
			loginLogoutSettings.MfaRequired = ((CheckBox)(mfaSettings.FindControl("checkMfaRequired"))).Checked;

            // The PDF download privacy item is located here rather than at the top, and it also
            // belongs to the login/logout group.
            ExplorerBarItem itemPdfPrivacySettings = (ExplorerBarItem)(barSettings.Groups.FromValue("groupLoginLogoutSettings").Items.FromValue("pdfDownloadPrivacySettings"));
            loginLogoutSettings.RemoveCustomMetadataFromPdfDownloads = ((CheckBox)(itemPdfPrivacySettings.FindControl("checkRemoveCustomMetadataFromPdfDownloads"))).Checked;
            loginLogoutSettings.RemoveStandardPropertiesFromPdfDownloads = ((CheckBox)(itemPdfPrivacySettings.FindControl("checkRemoveStandardPropertiesFromPdfDownloads"))).Checked;

			// A single save writes the login, password policy, MFA and PDF privacy values
			// together.
			loginLogoutSettings.SaveSettings();

			// itemNotificationSettings validation section.
			NotificationSettings notificationSettings = new NotificationSettings();
			// The override URL text is trimmed and stored even when the override checkbox is
			// cleared.
			notificationSettings.OverrideServerURL = ((CheckBox)(itemNotificationSettings.FindControl("checkOverrideServerURL"))).Checked;
			notificationSettings.ServerURL = ((TextBox)(itemNotificationSettings.FindControl("textServerURLOverride"))).Text.Trim();
			notificationSettings.SaveSettings();

			// itemSearchSettings validation section.
			SearchSettings searchSettings = new SearchSettings();
			// The search flags map one-to-one to checkboxes.
			searchSettings.AlwaysUseDtSearch = ((CheckBox)(itemSearchSettings.FindControl("checkAlwaysUseDtSearch"))).Checked;
            searchSettings.UseExactMatchWithFieldOnlySearch = ((CheckBox)(itemSearchSettings.FindControl("checkUseExactMatchWithFieldOnlySearch"))).Checked;
            searchSettings.UseWholeWordMatchWithFieldOnlySearch = ((CheckBox)(itemSearchSettings.FindControl("checkUseWholeWordMatchWithFieldOnlySearch"))).Checked;
            searchSettings.IgnoreBooleanKeywordsWithFieldOnlySearch = ((CheckBox)(itemSearchSettings.FindControl("checkIgnoreBooleanKeywordsWithFieldOnlySearch"))).Checked;
            searchSettings.AllowStemming = ((CheckBox)(itemSearchSettings.FindControl("checkAllowStemming"))).Checked;
			searchSettings.AppendWildcardToChoiceLists = ((CheckBox)(itemSearchSettings.FindControl("checkAppendWildcardToChoiceListFields"))).Checked;
			intTmp = 0;
			// The catalog dropdown size is parsed from the editor text with the current culture's
			// default integer parsing.
			if (int.TryParse(((WebNumericEditor)(itemSearchSettings.FindControl("textCatalogDropDownSize"))).Text, out intTmp))
				searchSettings.CatalogDropDownSize = intTmp;
			// The synonym character was checked against the allowed filter characters at the top
			// of the handler.
			searchSettings.SynonymCharacter = ((TextBox)(itemSearchSettings.FindControl("synonymChar"))).Text;
			searchSettings.TargetSpecificNumberOfFullTextSearchResults = ((CheckBox)(itemSearchSettings.FindControl("checkboxRepeatFullTextSearchesUntilNumberOrMaxAchieved"))).Checked;
			intTmp = 0;
            // Only thousands separators are permitted, using the invariant culture, so "1,000"
            // parses to 1000, while text with surrounding spaces or a sign fails and leaves the
            // target unset.
            if (int.TryParse(((WebNumericEditor)(itemSearchSettings.FindControl("textFullTextResultsToTarget"))).Text, NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out intTmp))
				searchSettings.FullTextSearchResultsToTarget = intTmp;
			searchSettings.SaveSettings();

			// itemSignatureSettingsGeneral validation section.
			SignatureSettings signatureSettings = new SignatureSettings();
			signatureSettings.RequireAdminPrivilegeToDefineUpdateSignatureLocations = ((CheckBox)(itemSignatureSettingsGeneral.FindControl("checkRequireAdminPrivilegeToDefineUpdateSignatureLocations"))).Checked;
			// The subject and body come from the message item, while the two flags come from the
			// general signature item.
			signatureSettings.OutgoingSignatureRequestEmailSubject = ((TextBox)(itemSignatureSettingsSignatureRequestEmailMessage.FindControl("textSignatureRequestEmailMessageSubject"))).Text;
			signatureSettings.OutgoingSignatureRequestEmailBody = ((TextBox)(itemSignatureSettingsSignatureRequestEmailMessage.FindControl("textSignatureRequestEmailMessageBody"))).Text;
			signatureSettings.FlattenToPdfAfterEachSignatorySigns = ((CheckBox)(itemSignatureSettingsGeneral.FindControl("checkFlattenToPdfAfterEachSignatorySigns"))).Checked;
			signatureSettings.SaveSettings();

			// itemUserSettings validation section.
			UserSettings userSettings = new UserSettings();
			// The user substitution and guided tour flags are saved as shown.
			userSettings.AllowUserSubstitution = ((CheckBox)(itemUserSettings.FindControl("checkAllowUserSubstitution"))).Checked;
			userSettings.AllowUsersToDefineSubstitutes = ((CheckBox)(itemUserSettings.FindControl("checkAllowUsersToDefineSubstitutes"))).Checked;
			userSettings.DisableFirstRunGuidedTour = ((CheckBox)(itemUserSettings.FindControl("checkDisableFirstRunGuidedTour"))).Checked;
			userSettings.SaveSettings();

			// itemViewerSettings validation section.
			ViewerSettings viewerSettings = new ViewerSettings();
			// The streaming page count is saved whether or not page-count streaming is enabled.
			viewerSettings.EnablePDFStreaming = ((CheckBox)(itemViewerSettings.FindControl("checkEnablePDFStreaming"))).Checked;
			viewerSettings.EnablePDFStreamingByPageCount = ((CheckBox)(itemViewerSettings.FindControl("checkEnablePDFStreamingByPageCount"))).Checked;
			viewerSettings.PDFStreamingPageCount = ((WebNumericEditor)(itemViewerSettings.FindControl("wnePDFStreamingPageCount"))).ValueInt;
			viewerSettings.AddBookmarks = ((CheckBox)(itemViewerSettings.FindControl("checkEnablePDFStreamingBookmarks"))).Checked;
			viewerSettings.ForceDownloadOfHtmlDocuments = ((CheckBox)(itemViewerSettings.FindControl("checkForceDownloadOfHtmlDocuments"))).Checked;
			viewerSettings.SaveSettings();

			// itemWorkflowSettings validation section.
			WorkflowSettings workflowSettings = new WorkflowSettings();
			// The retry attempts value is taken from the numeric editor without further checks.
			workflowSettings.AllowCaptureFormSubmissionsFromEmailRecipients = ((CheckBox)(itemWorkflowSettings.FindControl("checkAllowCaptureFormSubmissionsFromEmailRecipients"))).Checked;
			workflowSettings.EmailFaxRetryAttempts = ((WebNumericEditor)(itemWorkflowSettings.FindControl("wneWorkflowEmailFaxRetryAttempts"))).ValueInt;
			workflowSettings.HideUserOnWorkflowGeneratedDocumentHistoryEntries = ((CheckBox)(itemWorkflowSettings.FindControl("checkHideUserOnWorkflowGeneratedDocumentHistoryEntries"))).Checked;
			workflowSettings.SaveSettings();

			ServerInfo serverInfo = new ServerInfo();
			try
			{
				// populate new server URL from form, has to be valid or exception
				String userProvidedURI = ((TextBox)(itemWorkflowSettings.FindControl("textServerUrlForWorkflow"))).Text.Trim();
				// to uriBuilder
				UriBuilder uriBuilder = new UriBuilder(userProvidedURI);
				// scheme and server name are both properties of the xml class
				serverInfo.WebServerSchemeAndServer = uriBuilder.Scheme + System.Uri.SchemeDelimiter + uriBuilder.Host;
				// path is also a property of the xml class
				serverInfo.WebServerApplicationPath = uriBuilder.Path;
				// When the text cannot be parsed, UriBuilder throws before this save, and the
				// empty catch lets the handler continue without storing server info.
				serverInfo.SaveSettings();
			}
			catch
			{

			}

			// Workflow Settings --> Business Hours Rules (timezone)
			SaveBusinessHours();

			// This counts the days marked closed; if all 7 are closed the save is refused below.
			byte numClosedDays = 0;
			// A day whose EndTime is zero skips the start-after-end test. Start 09:00 with end
			// 08:00 fails, but start 09:00 with end 00:00 passes. The error names the day through
			// the loop index.
			for (int i = 0; i < _businessHours.Count; ++i)
			{
				BusinessHoursSettings.DaySettings day = _businessHours[i];
				if (day.EndTime != TimeSpan.Zero && day.StartTime > day.EndTime)
				{
					labelError.Text = string.Format(GetLocalResourceObject("SR_BusinessHourStartAfterEndFormat").ToString(), GetLocalizedDayOfWeekString(i));
					panelError.Visible = true;
					return;
				}
				else if (day.IsClosed)
					numClosedDays++;
			}
			// Closing every day is rejected. Like the check above, this runs after
			// SaveBusinessHours and after all earlier sections were saved.
			if (numClosedDays == 7)
			{
				labelError.Text = GetLocalResourceObject("SR_BusinessHourCantBeClosedOnAllDays").ToString();
				panelError.Visible = true;
				return;
			}

			// The stored day list is cleared and then refilled with the UTC conversion of
			// _businessHours, and the holidays are copied into a new HashSet, which collapses
			// duplicate entries.
			BusinessHoursSettings businessHoursSettings = new BusinessHoursSettings();
			businessHoursSettings.Enabled = ((CheckBox)(itemWorkflowSettings.FindControl("checkUseBusinessHours"))).Checked;
			businessHoursSettings.Days.Clear();
			businessHoursSettings.Days.AddRange(ConvertBusinessHoursToUtcTime(_businessHours));
			businessHoursSettings.Holidays = new HashSet<BusinessHoursSettings.HolidaySettings>(_businessHoursHolidays);
			businessHoursSettings.SaveSettings();

			// itemWorkQueueSettings
			WorkQueueSettings workQueueSettings = new WorkQueueSettings();
			// The work queue settings are the last section saved before the redirect.
			workQueueSettings.HideFromSystem = ((CheckBox)(itemWorkQueueSettings.FindControl(("checkHideWorkQueueDocumentsFromSystem")))).Checked;
			workQueueSettings.LimitExpiration = ((CheckBox)(itemWorkQueueSettings.FindControl(("checkLimitWorkQueueExpiration")))).Checked;
			workQueueSettings.MaxExpirationMultiplier = ((WebNumericEditor)(itemWorkQueueSettings.FindControl(("wneWorkQueueMaxExpirationMultiplier")))).ValueInt;
			// Enum.Parse is case-sensitive and throws when the selected interval names no
			// WorkQueueIntervalType member.
			workQueueSettings.MaxExpirationInterval = (WorkQueueIntervalType)(Enum.Parse(typeof(Dravobex.ContentCentral.BusinessObjects.WorkQueueIntervalType), ((DropDownList)(itemWorkQueueSettings.FindControl("listWorkQueueMaxExpirationInterval"))).SelectedValue));
			workQueueSettings.SaveSettings();

			// remove all saved sessions that we use
			RemoveSessionParms();
			// Response.Redirect with only a URL ends the current response, so nothing after it in
			// the request pipeline runs.
			Response.Redirect("~/Admin/AdminMainMenu.aspx");

		}
		#endregion Event Handling Functions
	}
}
