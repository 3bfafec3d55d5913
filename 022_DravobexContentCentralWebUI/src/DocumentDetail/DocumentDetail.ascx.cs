/*
 * Acts as the view for the document detail page. OnLoad sets up the content container, builds a
 * DocumentDetailPresenter from the query string, binds empty tables to the catalog and doc-type
 * combo boxes, and wires the packet tab pager. The public methods are handed to the presenter
 * through this view and do three kinds of work: they insert HTML and script into the left and
 * right panes, fill hidden fields, and return JavaScript snippets that show, hide or set client
 * elements by ID. AJAX requests get a fresh instance and presenter built from posted form data.
 * _docTypeListIsVisible is the only state kept between calls:
 * GetDocTypeListVisibilityScriptAsString writes it and DocTypeListIsVisible reads it.
 */
using System;
using System.Collections.Specialized;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using Dravobex.ASPNET.Controls.MaterialDesign.Base;
using Dravobex.ASPNET.Controls.MaterialDesign.Components;
using Dravobex.ASPNET.Controls.MaterialDesign.Controls.OnDemandComboBox;
using Dravobex.ASPNET.Controls.MaterialDesign.DataAccess;
using Dravobex.ASPNET.Controls.MaterialDesign.Utility;
using Dravobex.ContentCentral.WebUI.Base;
using Dravobex.ContentCentral.WebUI.Base.Utility;
using Dravobex.ContentCentral.BusinessObjects.Web;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Utility;

// ReSharper disable CheckNamespace
namespace Dravobex.ContentCentral.WebUI.DocumentDetail
{
	public class DocumentDetail : ViewBase, DocumentDetailView_I, IAllowGuestUserAccess
	{
		// ReSharper disable InconsistentNaming
		protected HtmlGenericControl __detailLeft;
		/// <summary>
		/// These protected fields follow the Web Forms convention of matching controls in the
		/// markup by ID, so renaming an ID there breaks the binding here.
		/// </summary>
		protected HtmlGenericControl __detailLeft_Content;
		protected HtmlGenericControl __detailLeft_Content_Primary;
		protected HtmlGenericControl __detailLeft_InitialScriptContent;
		protected ASPNET.Controls.MaterialDesign.Components.ASCX.Button button_downloadAttachments;
		protected HtmlGenericControl __detailLeft_Content_Secondary;

		protected HtmlGenericControl __detailRight;
		protected ASPNET.Controls.MaterialDesign.Components.ASCX.TabGroup __detailRight_TabGroup;

		protected HtmlGenericControl docProp_InitialScriptContent;
		// ReSharper restore InconsistentNaming
		
		private bool _docTypeListIsVisible = true;

		/// <summary>
		/// base.OnLoad runs first, so the base view is loaded before the container overrides and
		/// the presenter are set up.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			//  ContentContainer configuration type override
			ContentContainer_CustomThemeCssPath = "~/css/md/theme/documentdetail";
			ContentContainer_ForcedContentMode = ASPNET.Controls.MaterialDesign.Components.ContentContainer.ContentModeType.evenpadding;
			((Master)Master).ContentContainer.DefaultOverflowYIsScroll = false;
			ContentContainer_RefreshContentOnBrowserBackButton = true;

			// A page load passes the query string; Ajax_GetPresenter passes posted form data
			// instead.
			_presenter = new DocumentDetailPresenter(this, Request.QueryString);

			((Master)Master).ActionDrawer.MenuKey = ContentLocation.ToString();

			// The ID lookup searches only inside this control. A missing control is skipped, but a
			// control with this ID that is not an OnDemandComboBox would fail at the member access
			// below.
			Control control = Base.Utility.Utility.FindControlRecursive(this, "odcb_catalog");
			if (control != null)
			{
				(control as OnDemandComboBox).DataSource = new OnDemandComboBox2dDataTableDataSource(new DataTable());
				(control as OnDemandComboBox).DataBind();
			}

			control = Base.Utility.Utility.FindControlRecursive(this, "odcb_docType");
			if (control != null)
			{
				// Filter style comes from settings: Contains when
				// UseContainsFilterStyleInOnDemandComboBox is true, otherwise StartsWith.
				BusinessObjects.XmlKeyedSection.DocPropsSettings docPropSettings = new BusinessObjects.XmlKeyedSection.DocPropsSettings();

				(control as OnDemandComboBox).FilterStyle = docPropSettings.UseContainsFilterStyleInOnDemandComboBox
					? OnDemandComboBox._ODCB_FilterStyle.Contains
					: OnDemandComboBox._ODCB_FilterStyle.StartsWith;
				(control as OnDemandComboBox).DataSource = new OnDemandComboBox2dDataTableDataSource(new DataTable());
				(control as OnDemandComboBox).DataBind();
			}

			// Runs on every load so the packet pager always has its client load-more function;
			// nothing happens if the pager is not on the page.
			SetPacketTabContentPagerLoadMoreContentFunction();
		}

		/// <summary>
		/// Builds a new, unrendered instance rather than reusing this one, so any view changes made
		/// during the AJAX call land on that instance. The presenter is created with isAjax set to
		/// true.
		/// </summary>
		public override MaterialDesignPresenter Ajax_GetPresenter(NameValueCollection formData)
		{
			//  fill in any data needed on the Ajax instance i.e. postback from content AJAX call
			//  you can perform operations directly on the view

			//  must be careful to add control events each time and not view state of page

			DocumentDetail newInstance = new DocumentDetail();
			newInstance.EnableEventValidation = false;

			DocumentDetailPresenter presenter = new DocumentDetailPresenter(newInstance, formData, true);
			return presenter;
		}

		#region DocumentDetail Ascx methods

		/// <summary>
		/// Controls.Add appends, so the order of calls is the order in which items render in the
		/// primary pane.
		/// </summary>
		public void AddControlToDetailLeftPrimaryContent(Control control)
		{
			__detailLeft_Content_Primary.Controls.Add(control);
		}

		public void AddControlToDetailLeftSecondaryContent(Control control)
		{
			__detailLeft_Content_Secondary.Controls.Add(control);
		}

		/// <summary>
		/// The content is added as a raw literal with no encoding. If no docProp_DocTypeFields1
		/// container exists, the call does nothing.
		/// </summary>
		public void AddContentToDocTypeFields1Container(string content)
		{
			Control dtfContainer = Base.Utility.Utility.FindControlRecursive(this, "docProp_DocTypeFields1");
			if (dtfContainer != null)
			{
				dtfContainer.Controls.Add(new LiteralControl(content));
			}
		}

		public void AddContentToDocTypeFields2Container(string content)
		{
			Control dtfContainer = Base.Utility.Utility.FindControlRecursive(this, "docProp_DocTypeFields2");
			if (dtfContainer != null)
			{
				dtfContainer.Controls.Add(new LiteralControl(content));
			}
		}

		public void AddContentToSystemFieldsContainer(string content)
		{
			Control sfContainer = Base.Utility.Utility.FindControlRecursive(this, "docProp_SystemFields");
			if (sfContainer != null)
			{
				sfContainer.Controls.Add(new LiteralControl(content));
			}
		}

		/// <summary>
		/// The script text is wrapped by HtmlHelper.GetScriptAsControl before it is appended to the
		/// doc-property initial scripts container.
		/// </summary>
		public void AddDocPropScriptContentToInitialScriptsContainer(string scriptContent)
		{
			docProp_InitialScriptContent.Controls.Add(HtmlHelper.GetScriptAsControl(scriptContent));
		}

		public void AddDetailLeftScriptContentToInitialScriptsContainer(string scriptContent)
		{
			__detailLeft_InitialScriptContent.Controls.Add(HtmlHelper.GetScriptAsControl(scriptContent));
		}

		/// <summary>
		/// Searches the whole Page, not just this control. Returns null either when the pager is
		/// absent or when the found control is not a ContentPager.
		/// </summary>
		private ContentPager GetPacketTabContentPager()
		{
			Control control = Base.Utility.Utility.FindControlRecursive(Page, "__detailRight_Tab_Packet_ContentPager");
			if (control == null)
			{
				return null;
			}

			return control as ContentPager;
		}

		private void SetPacketTabContentPagerLoadMoreContentFunction()
		{
			ContentPager pager = GetPacketTabContentPager();
			if (pager != null)
			{
				// When more content is requested, the pager's client side calls this function,
				// which asks the packet tab for its next page to append.
				pager.LoadMoreContentScriptFunction = @"function (onCompleteCallback) { md_ajax_detailright_tab_packet_getNextPageForAppend(); };";
			}
		}

		/// <summary>
		/// Only the item name is HTML-encoded; content is appended as HTML. For example, itemName
		/// "A&amp;B" renders a div containing "A&amp;amp;B", followed by the content literal. An
		/// empty or null name adds no label div.
		/// </summary>
		public void AddContentToDetailRightPacketTab(string content, string itemName)
		{
			Control packetTabContent = Base.Utility.Utility.FindControlRecursive(Page, "__detailRight_Tab_Packet_Content");
			if (packetTabContent != null)
			{
				// The item name labels the packet content; it is encoded, the card content is
				// already HTML.
				if (!string.IsNullOrEmpty(itemName))
				{
					packetTabContent.Controls.Add(new LiteralControl("<div class=\"detailright_tab_packet_itemname\">" + HttpUtility.HtmlEncode(itemName) + "</div>"));
				}
				packetTabContent.Controls.Add(new LiteralControl(content));
			}
		}

		public void AddDocPropTabMouseDownScriptContent(string scriptContent)
		{
			Tab docPropTab = Base.Utility.Utility.FindControlRecursive(Page, "__detailRight_Tab_DocProp") as Tab;
			if (docPropTab != null)
			{
				// Uses +=, so each call appends its script to the existing handler text with no
				// separator between them.
				docPropTab.ClientEvents_OnMouseDown += scriptContent;
			}
		}

		public void EnablePacketTabContentPager()
		{
			ContentPager pager = GetPacketTabContentPager();
			if (pager != null)
			{
				pager.Show();
			}
		}

		public void SetHiddenOriginalDocTypeId(Guid docTypeId)
		{
			// The Guid is written in its default hyphenated form, which GetOriginalDocTypeId
			// parses back from the posted form data.
			Control docTypeHiddenField = Base.Utility.Utility.FindControlRecursive(Page, "_docTypeId_original");
			if (docTypeHiddenField != null)
			{
				(docTypeHiddenField as HtmlInputHidden).Value = docTypeId.ToString();
			}
		}

		/// <summary>
		/// Returns null when the field is missing from the form data or is not a valid Guid.
		/// </summary>
		public Guid? GetOriginalDocTypeId()
		{
			Guid temp;
			if (_formData["_docTypeId_original"] != null
				&& Guid.TryParse(_formData["_docTypeId_original"], out temp))
			{
				return temp;
			}
			return null;
		}

		public void SetHiddenPacketDocumentId(Guid docId)
		{
			Control packetDocIdHiddenField = Base.Utility.Utility.FindControlRecursive(Page, "_packetDocumentId");
			if (packetDocIdHiddenField != null)
			{
				(packetDocIdHiddenField as HtmlInputHidden).Value = docId.ToString();
			}
		}

		public void SetHiddenPacketTemplateId(Guid packetTemplateId)
		{
			// Renames the input to "_packetTemplateId" and makes it visible.
			// SetPacketTemplateDataSource gives the combo box that same ID, so whichever of the
			// two is shown carries it.
			Control control = Base.Utility.Utility.FindControlRecursive(Page, "input_packetTemplate");
			if (control != null)
			{
				control.ID = "_packetTemplateId";
				(control as HtmlInputHidden).Visible = true;
				(control as HtmlInputHidden).Value = packetTemplateId.ToString();
			}
		}

		public void SetPacketTemplateDataSource(IOnDemandComboBoxDataSource dataSource, OnDemandComboBoxValue selectedValue)
		{
			Control control = Base.Utility.Utility.FindControlRecursive(Page, "odcb_packetTemplate");
			if (control != null)
			{
				// The selected value is set after DataBind, once the data source has been bound.
				control.ID = "_packetTemplateId";
				(control as OnDemandComboBox).Visible = true;
				(control as OnDemandComboBox).DataSource = dataSource;
				(control as OnDemandComboBox).DataBind();
				(control as OnDemandComboBox).SetSelectedValue(selectedValue);
			}
		}

		/// <summary>
		/// Example: visible true with "button_update" gives "ccweb_showControl('button_update');".
		/// The id is inserted without escaping.
		/// </summary>
		private string GetElementVisibilityScriptAsString(bool visible, string id)
		{
			return (visible ? "ccweb_showControl" : "ccweb_hideControl") + "('" + id + "');";
		}

		private string GetSetElementValueScriptAsString(string id, string value)
		{
			// Backslashes are escaped before quotes so the backslashes added for quotes are not
			// doubled. Example: O'Brien becomes
			// ccweb_setControlValue('textbox_catalog','O\'Brien');
			return "ccweb_setControlValue('" + id + "','" + value.Replace("\\", "\\\\").Replace("'", "\\'") + "');";
		}

		public string GetIdForCatalogList()
		{
			return "odcb_catalog";
		}

		public string GetIdForDocTypeList()
		{
			return "odcb_docType";
		}

		public string GetIdForLineItemsButton()
		{
			return "button_lineItems";
		}

		/// <summary>
		/// This ID is also used by local_checkbox_useFilingRules, by the form-data read in
		/// UseFilingRules, and with "_container" appended for the visibility script.
		/// </summary>
		public string GetIdForUseFilingRulesCheckbox()
		{
			return "checkbox_useFilingRules";
		}

		public string GetCatalogListVisibilityScriptAsString(bool visible)
		{
			return GetElementVisibilityScriptAsString(visible, "odcb_catalog");
		}

		public string GetCatalogNameVisibilityScriptAsString(bool visible)
		{
			return GetElementVisibilityScriptAsString(visible, "textbox_catalog_container");
		}

		public string GetSetCatalogNameScriptAsString(string value)
		{
			return GetSetElementValueScriptAsString("textbox_catalog", value);
		}

		public string GetDocTypeListVisibilityScriptAsString(bool visible)
		{
			// Besides building the script, this records the visibility so DocTypeListIsVisible
			// reports the last value requested.
			_docTypeListIsVisible = visible;
			return GetElementVisibilityScriptAsString(visible, "odcb_docType");
		}

		public string GetDocTypeNameVisibilityScriptAsString(bool visible)
		{
			return GetElementVisibilityScriptAsString(visible, "textbox_docType_container");
		}

		public string GetSetDocTypeNameScriptAsString(string value)
		{
			return GetSetElementValueScriptAsString("textbox_docType", value);
		}

		public string GetPerformLookupButtonVisibilityScriptAsString(bool visible)
		{
			return GetElementVisibilityScriptAsString(visible, "button_performLookup");
		}

		public string GetUpdateButtonVisibilityScriptAsString(bool visible)
		{
			return GetElementVisibilityScriptAsString(visible, "button_update");
		}

		public string GetResetButtonVisibilityScriptAsString(bool visible)
		{
			return GetElementVisibilityScriptAsString(visible, "button_reset");
		}

		public string GetCommitButtonVisibilityScriptAsString(bool visible)
		{
			return GetElementVisibilityScriptAsString(visible, "button_commit");
		}

		public string GetSystemFieldsVisibilityScriptAsString(bool visible)
		{
			return GetElementVisibilityScriptAsString(visible, "docProp_SystemFields");
		}

		public string GetUseFilingRulesCheckBoxVisibilityScriptAsString(bool visible)
		{
			// Targets "checkbox_useFilingRules_container", the wrapper element, not the checkbox
			// itself.
			return GetElementVisibilityScriptAsString(visible, GetIdForUseFilingRulesCheckbox() + "_container");
		}

		public string GetLineItemsButtonVisibilityScriptAsString(bool visible)
		{
			//	Keep the javascript variable (used when the tabs update) in sync
			//	with the line items button's current visibility.
			return "documentdetail_lineItemPropertiesExist = " + Convert.ToString(visible).ToLowerInvariant() + ";" + Environment.NewLine +
						GetElementVisibilityScriptAsString(visible, GetIdForLineItemsButton());
		}

		/// <summary>
		/// Stays true until GetDocTypeListVisibilityScriptAsString(false) is called on this
		/// instance.
		/// </summary>
		public bool DocTypeListIsVisible
		{
			get
			{
				return _docTypeListIsVisible;
			}
		}

		public bool UseFilingRules
		{
			get
			{
				// ComponentHelper.GetCheckBoxValue is given the form data, the checkbox control
				// (which may be null) and its ID.
				bool value = ComponentHelper.GetCheckBoxValue(_formData, local_checkbox_useFilingRules, "checkbox_useFilingRules");
				return value;
			}
			set
			{
				// The setter does nothing when the checkbox is not on the page.
				if (local_checkbox_useFilingRules != null)
				{
					local_checkbox_useFilingRules.Checked = value;
				}
			}
		}

		/// <summary>
		/// Runs a fresh recursive search on every access; the result is not cached.
		/// </summary>
		private CheckBox local_checkbox_useFilingRules
		{
			get
			{
				Control checkBox = Base.Utility.Utility.FindControlRecursive(this, GetIdForUseFilingRulesCheckbox());
				if (checkBox == null)
				{
					return null;
				}
				return checkBox as CheckBox;
			}
		}

		public string DownloadAttachmentsUrl
		{
			set
			{
				// The direct cast passes a null lookup through to the check below, but throws if a
				// control with this ID is not a Button.
				Button button = (Button)Base.Utility.Utility.FindControlRecursive(this, "button_downloadAttachments");
				if (button != null)
				{
					button.Visible = true;
					button.ClickDownloadContentUrl = value;
				}
			}
		}

		#endregion DocumentDetail Ascx methods
	}
}
