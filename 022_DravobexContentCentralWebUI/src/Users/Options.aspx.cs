/*
 * Code-behind for a user options page, implementing OptionsView_I so OptionsPresenter can fill and
 * read a language and catalog picker, notification, PDF and Q-card checkboxes, and signature texts
 * with font names. OnLoad finishes page settings and creates the presenter for a normal request.
 * Ajax_GetPresenter builds a fresh page instance with event validation off and a presenter flagged
 * as Ajax. Setters write into controls for rendering, while getters read posted values from
 * _formData by control id, so reads reflect the submitted form rather than control state.
 */
#region Using Block

using System;
using System.Collections.Specialized;
using System.Configuration;
using System.Web.UI.HtmlControls;

using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.WebUI.Base;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Utility;
using Dravobex.ASPNET.Controls.MaterialDesign.Base;
using Dravobex.ASPNET.Controls.MaterialDesign.Components;
using Dravobex.ASPNET.Controls.MaterialDesign.DataAccess;
#endregion

namespace Dravobex.ContentCentral.WebUI.Users
{
	using Dravobex.ContentCentral.WebUI.Properties;
	public class Options : ViewBase, OptionsView_I
	{
		/// <summary>
		/// ASP.NET binds each protected field to the server control in the markup with the same id,
		/// so field names must match markup ids; the getters below also use these names as form
		/// keys.
		/// </summary>
		protected HtmlGenericControl allOtherControls;
		protected Dravobex.ASPNET.Controls.MaterialDesign.Controls.ASCX.OnDemandComboBox odcb_language;
		protected Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.CheckBox check_useClassicView;
		protected Dravobex.ASPNET.Controls.MaterialDesign.Controls.ASCX.OnDemandComboBox odcb_catalog;
		protected HtmlGenericControl div_disablePDFStreaming;
		protected Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.CheckBox check_disablePDFStreaming;
		protected HtmlGenericControl div_sendMessageCopyToEmail;
		protected Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.CheckBox check_sendMessageCopyToEmail;
		protected Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.CheckBox check_notifyOnNewApprovalQueueDoc;
		protected Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.CheckBox check_notifyOnNewWorkQueueDoc;
		protected Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.CheckBox check_notifyOnNewCodingQueueDoc;
		protected HtmlGenericControl div_adminOptions;
		protected Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.CheckBox check_notifyOnCaptureServiceCantProcessDoc;
		protected HtmlGenericControl div_qcardOptions;
		protected Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.CheckBox check_automaticallyPrintQCards;
		protected Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.CheckBox check_autoPrintQCardsUseDefaultPrinterWithoutPrompting;
		protected Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.TextBox textbox_Signature;
		/// <summary>
		/// Each font name travels in a hidden input; the properties below read and write only that
		/// input, never the select beside it.
		/// </summary>
		protected HtmlInputHidden hidden_SignatureFontName;
		protected HtmlSelect select_SignatureFontName;
		protected Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.TextBox textbox_PrintedName;
		protected HtmlInputHidden hidden_PrintedNameFontName;
		protected HtmlSelect select_PrintedNameFontName;
		protected Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.TextBox textbox_Initials;
		protected HtmlInputHidden hidden_InitialsFontName;
		protected HtmlSelect select_InitialsFontName;
		protected Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.Button button_submit;

		#region Web Form Designer generated code
		override protected void OnLoad(EventArgs e)
		{
			// Base loading runs first; the presenter is created last, after the classic view
			// checkbox visibility is settled.
			base.OnLoad(e);

			ContentContainer_ForcedContentMode          = Dravobex.ASPNET.Controls.MaterialDesign.Components.ContentContainer.ContentModeType.evenpadding;
			Toolbar_Title                               = Resources.md_ToolBar_Title_Options;
			ContentContainer_RefreshContentOnBrowserBackButton
														= true;

			//Hide Classic View Checkbox
			string disableClassicView = ConfigurationManager.AppSettings["DisableClassicView"];
			// Only the exact lowercase string "true" hides the checkbox; "True", any other value
			// or a missing setting leaves it visible.
			if (disableClassicView != null && disableClassicView == "true")
			{
				check_useClassicView.Visible = false;
			}

			
			_presenter = new OptionsPresenter(this);
		}

		public override MaterialDesignPresenter Ajax_GetPresenter(NameValueCollection formData)
		{
			// A new, unrendered page serves Ajax requests; with event validation off, posted
			// values are not checked against what the server rendered, and the true flag marks the
			// presenter as Ajax.
			var formPage = new Options
			{
				EnableEventValidation = false
			};

			return new OptionsPresenter(formPage, formData, true);
		}
		#endregion

		public OnDemandComboBox2dDataTableDataSource LanguageDataSource
		{
			set
			{
				odcb_language.DataSource = value;
				// DataBind runs on assignment, so the source must be complete when it is set.
				odcb_language.DataBind();
			}
		}
		public string SelectedLanguage
		{
			get
			{
				// Reads the posted selection by the literal id "odcb_language", which must match
				// the field name; no selection and an empty value both return null, never an empty
				// string.
				Dravobex.ASPNET.Controls.MaterialDesign.Controls.OnDemandComboBox.OnDemandComboBoxValue val = Dravobex.ASPNET.Controls.MaterialDesign.Controls.OnDemandComboBox.OnDemandComboBox.GetSelectedValueByFormDataAndId(_formData, "odcb_language");
				if (val == null ||
					string.IsNullOrEmpty(val.Value))
				{
					return null;
				}

				return val.Value;
			}
			set
			{
				// value must not be null, since it is passed through ToString.
				odcb_language.SetSelectedValue(new Dravobex.ASPNET.Controls.MaterialDesign.Controls.OnDemandComboBox.OnDemandComboBoxValue(value.ToString(), false));
			}
		}

		public OnDemandComboBox2dDataTableDataSource CatalogDataSource
		{
			set
			{
				odcb_catalog.DataSource = value;
				odcb_catalog.DataBind();
			}
		}

		public bool UseClassicView
		{
			// nameof keeps the form key in step with the field name; the markup id must match it
			// too.
			get { return ComponentHelper.GetCheckBoxValue(_formData, check_useClassicView, nameof(check_useClassicView)); }
			set
			{
				check_useClassicView.Checked = value;
			}
		}

		public string SelectedCatalog
		{
			get
			{
				// Same rule as SelectedLanguage: no selection or an empty value gives null.
				Dravobex.ASPNET.Controls.MaterialDesign.Controls.OnDemandComboBox.OnDemandComboBoxValue val = Dravobex.ASPNET.Controls.MaterialDesign.Controls.OnDemandComboBox.OnDemandComboBox.GetSelectedValueByFormDataAndId(_formData, "odcb_catalog");
				if (val == null ||
					string.IsNullOrEmpty(val.Value))
				{
					return null;
				}

				return val.Value;
			}
			set
			{
				// Same precondition as SelectedLanguage: a null value fails at ToString.
				odcb_catalog.SetSelectedValue(new Dravobex.ASPNET.Controls.MaterialDesign.Controls.OnDemandComboBox.OnDemandComboBoxValue(value.ToString(), false));
			}
		}

		public bool CatalogIsVisible
		{
			set
			{
				// A hidden combo box is not rendered, so a later post carries no selection and
				// SelectedCatalog then returns null.
				odcb_catalog.Visible = value;
			}
		}

		public bool SendEmailCopy
		{
			get { return ComponentHelper.GetCheckBoxValue(_formData, check_sendMessageCopyToEmail, nameof(check_sendMessageCopyToEmail)); }
			set
			{
				check_sendMessageCopyToEmail.Checked = value;
			}
		}

		public bool SendApprovalMessage
		{
			get { return ComponentHelper.GetCheckBoxValue(_formData, check_notifyOnNewApprovalQueueDoc, nameof(check_notifyOnNewApprovalQueueDoc)); }
			set
			{
				check_notifyOnNewApprovalQueueDoc.Checked = value;
			}
		}

		public bool SendWorkQueueMessage
		{
			get { return ComponentHelper.GetCheckBoxValue(_formData, check_notifyOnNewWorkQueueDoc, nameof(check_notifyOnNewWorkQueueDoc)); }
			set
			{
				check_notifyOnNewWorkQueueDoc.Checked = value;
			}
		}

		public bool SendZonalRecognitionMessage
		{
			// Reads and writes the coding-queue checkbox, the same control that
			// ZonalRecognitionOptionsIsVisible shows or hides.
			get { return ComponentHelper.GetCheckBoxValue(_formData, check_notifyOnNewCodingQueueDoc, nameof(check_notifyOnNewCodingQueueDoc)); }
			set
			{
				check_notifyOnNewCodingQueueDoc.Checked = value;
			}
		}

		public bool AdminSendUnprocessedMessage
		{
			get { return ComponentHelper.GetCheckBoxValue(_formData, check_notifyOnCaptureServiceCantProcessDoc, nameof(check_notifyOnCaptureServiceCantProcessDoc)); }
			set
			{
				check_notifyOnCaptureServiceCantProcessDoc.Checked = value;
			}
		}

		public bool AutoPrintQCard
		{
			get { return ComponentHelper.GetCheckBoxValue(_formData, check_automaticallyPrintQCards, nameof(check_automaticallyPrintQCards)); }
			set
			{
				check_automaticallyPrintQCards.Checked = value;
			}
		}

		public bool AutoPrintQCardUseDefaultPrinter
		{
			get { return ComponentHelper.GetCheckBoxValue(_formData, check_autoPrintQCardsUseDefaultPrinterWithoutPrompting, nameof(check_autoPrintQCardsUseDefaultPrinterWithoutPrompting)); }
			set
			{
				check_autoPrintQCardsUseDefaultPrinterWithoutPrompting.Checked = value;
			}
		}

		public bool PDFStreamingEnabled
		{
			set
			{
				// The section holding the DisablePDFStreaming checkbox follows this flag, so that
				// opt-out shows only when streaming is enabled.
				div_disablePDFStreaming.Visible = value;
			}
		}

		public bool DisablePDFStreaming
		{
			get { return ComponentHelper.GetCheckBoxValue(_formData, check_disablePDFStreaming, nameof(check_disablePDFStreaming)); }
			set
			{
				check_disablePDFStreaming.Checked = value;
			}
		}

		public bool AdminOptionsIsVisible
		{
			set
			{
				// Hides a whole div, whereas ApprovalQueueOptionsIsVisible and
				// ZonalRecognitionOptionsIsVisible hide single checkboxes.
				div_adminOptions.Visible = value;
			}
		}

		public bool SendEmailCopyIsVisible
		{
			set
			{
				div_sendMessageCopyToEmail.Visible = value;
			}
		}

		public bool ApprovalQueueOptionsIsVisible
		{
			set
			{
				check_notifyOnNewApprovalQueueDoc.Visible = value;
			}
		}

		public bool ZonalRecognitionOptionsIsVisible
		{
			set
			{
				// Drives the coding-queue checkbox, not a section div.
				check_notifyOnNewCodingQueueDoc.Visible = value;
			}
		}

		public bool QCardOptionsIsVisible
		{
			set
			{
				div_qcardOptions.Visible = value;
			}
		}

		public string Signature_SignatureText
		{
			get { return ComponentHelper.GetTextBoxValue(_formData, textbox_Signature, nameof(textbox_Signature), false); }
			// Written through ValueAsString; read back from the posted value of this textbox.
			set { textbox_Signature.ValueAsString = value; }
		}
		public string Signature_SignatureTextFontName
		{
			// Read from the posted hidden input by its field name and written to its Value, so a
			// font chosen on the client must be copied into this input to be saved.
			get { return ComponentHelper.GetInputHiddenValue(_formData, hidden_SignatureFontName, nameof(hidden_SignatureFontName)); }
			set { hidden_SignatureFontName.Value = value; }
		}
		public string Signature_PrintedName
		{
			get { return ComponentHelper.GetTextBoxValue(_formData, textbox_PrintedName, nameof(textbox_PrintedName), false); }
			set { textbox_PrintedName.ValueAsString = value; }
		}
		public string Signature_PrintedNameFontName
		{
			get { return ComponentHelper.GetInputHiddenValue(_formData, hidden_PrintedNameFontName, nameof(hidden_PrintedNameFontName)); }
			set { hidden_PrintedNameFontName.Value = value; }
		}
		public string Signature_Initials
		{
			get { return ComponentHelper.GetTextBoxValue(_formData, textbox_Initials, nameof(textbox_Initials), false); }
			set { textbox_Initials.ValueAsString = value; }
		}
		public string Signature_InitialsFontName
		{
			get { return ComponentHelper.GetInputHiddenValue(_formData, hidden_InitialsFontName, nameof(hidden_InitialsFontName)); }
			set { hidden_InitialsFontName.Value = value; }
		}
	}
}
