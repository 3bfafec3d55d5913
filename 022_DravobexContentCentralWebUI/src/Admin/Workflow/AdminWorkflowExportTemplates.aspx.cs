/*
 * The page lets an admin pick an export data template from a drop-down, shows the template's
 * catalog, document type, description and type, and lists its elements in a paged grid. The
 * selected template id is carried between requests in session under
 * "parmAdminExportData_ExportDataTemplateId_string", and the template type in view state, so
 * OnLoad restores both before postback event handlers run. SetSelectedTemplate loads the template,
 * sets the page size and which panels show for its type, then calls BindData, which builds each
 * element's display text in BuildElements and binds the grid. SageX3 templates get their elements
 * replaced wholesale from an uploaded CSV, and their per-row reorder and delete buttons are
 * hidden.
 */
namespace Dravobex.ContentCentral.WebUI.Admin.Workflow
{
	using System;
	using System.Collections.Generic;
	using System.Data;
	using System.Linq;
	using System.Web;
	using System.Web.Security;
	using System.Web.UI;
	using System.Web.UI.HtmlControls;
	using System.Web.UI.WebControls;
	using System.Web.UI.WebControls.WebParts;
	using System.Xml.Linq;
	using System.IO;
	using Dravobex.NetExt;
	using BusinessObjects;
	using BusinessObjects.Integration.SageX3;
	using Dravobex.ContentCentral.WebUI.Model.Utility;
	using Brettle.Web.NeatUpload;
	
	public partial class AdminWorkflowExportTemplates : ExportDataBasePage
    {
		int colFormatIndex = -1;
		int colRequiredIndex = -1;
		/// <summary>
		/// Reloaded by BuildElements on every bind; ItemDataBound reads its Count to hide MoveDown
		/// on the last element, and ibUpload_Click reuses it to replace the template's elements.
		/// </summary>
		ExportDataElementCollection ExportDataElementDataSource = new ExportDataElementCollection();
		/// <summary>
		/// Set from session on postback or by SetSelectedTemplate; reset to Guid.Empty when the
		/// drop-down has no selection.
		/// </summary>
		Guid _editTemplateId = Guid.Empty;
		/// <summary>
		/// Session key for the grid's page index: reset to 0 when another template is chosen,
		/// updated on paging, and applied in BindData.
		/// </summary>
		private const string sessionExportElementsPageNo = "sessionExportElementsPageNo";

		/// <summary>
		/// Target of the Back button, chosen in OnInit from the query string.
		/// </summary>
		string RedirectLocation = "";
		
		protected override void OnInit(EventArgs e)
		{
			// Assigned before base.OnInit runs, so the value is already set during the base page's
			// initialization.
			base.PagePermissionType = AdminPermission.PermissionType.ExportDataTemplates;
			base.OnInit(e);

			RedirectLocation = "~/Admin/AdminMainMenu.aspx";
			// With ?workflow=1 the Back button returns to the workflow page instead of the admin
			// main menu.
			if (Request.QueryString["workflow"] != null && Request.QueryString["workflow"] == "1")
			{
				RedirectLocation = "~/Admin/Workflow/AdminWorkflow.aspx";
			}
		}

		/// <summary>
		/// View state key holding the template type, so ItemDataBound on a postback knows whether
		/// the template is SageX3 without reloading it.
		/// </summary>
		const string VS_SelectedTemplateType = "VS_SelectedTemplateType";
		ExportDataTemplateTemplateType _templateType;
		ExportDataTemplate edt;

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad (e);

			if (IsPostBack)
			{
				var parm = Session["parmAdminExportData_ExportDataTemplateId_string"];
				if (parm != null)
				{
					_editTemplateId = new Guid(parm as string);
				}

				var vs = ViewState[VS_SelectedTemplateType];
				if (vs != null)
					_templateType = (ExportDataTemplateTemplateType)vs;
			}
			else
			{
				// First request: fill the drop-down, then select the template remembered in
				// session, or the first item if none is remembered.
				FillExportDataTemplateList();

				if (wddExportDataTemplate1.Items.Count > 0)
				{
					var parm = Session["parmAdminExportData_ExportDataTemplateId_string"];
					if (parm != null)
					{
						var id = new Guid(parm as string);
						edt = new ExportDataTemplate();
						edt.LoadByPrimaryKey(id);
						// Drop-down values use the "N" format with no hyphens, so the id is
						// rewritten to match; for example a dashed id becomes the same 32 hex
						// digits without the dashes.
						var guidstring = id.ToString().Replace("-","");
						foreach (Infragistics.Web.UI.ListControls.DropDownItem item in wddExportDataTemplate1.Items)
						{
							if (item.Value.Equals(guidstring))
							{
								wddExportDataTemplate1.SelectedItemIndex = item.Index;
								break;
							}
						}

						// The template is loaded by id even if no drop-down item matched.
						SetSelectedTemplate(id.ToString());
					}
					else
					{
						SetSelectedTemplate(wddExportDataTemplate1.Items[0].Value);
					}
				}
				else
				{
					// With no templates there is nothing to add elements to or upload into.
					panelAddElement.Visible = false;
					panelUpload.Visible = false;
				}
			}
		}

		void SetSelectedTemplate(string templateId)
		{
			// Session.Add overwrites any existing value under this key.
			Session.Add("parmAdminExportData_ExportDataTemplateId_string", templateId);
			_editTemplateId = new Guid(templateId);

			edt = new ExportDataTemplate();
			edt.LoadByPrimaryKey(_editTemplateId);

			// One assignment updates both the field used by this request and the view state copy
			// read back on the next postback.
			ViewState[VS_SelectedTemplateType] = _templateType = edt.TemplateTypeEnum;

			DisplayCatalogAndDocType(edt.CatalogId, displayCatalog, displayCatalogDescription, trCatalogDescription,
				edt.DocTypeId, displayDocType, displayDocTypeDescription, trDocTypeDescription);

			if (edt.Description != null && edt.Description.Length > 0)
				displayTemplateDescription.Text = edt.Description;
			else
				trTemplateDescription.Visible = false;

			displayTemplateType.Text = _templateType.GetLocalizedDescription(false);

			var fileTemplate = _templateType == ExportDataTemplateTemplateType.File;
			// file template
			trFileExportDataPath.Visible = fileTemplate;
			trFileFileType.Visible = fileTemplate;

			bool showUploadPanel = false;
			bool showAddButton = true;
			int pageSize = 10;

			// Types other than File and SageX3 keep the defaults: 10 rows per page, the add button
			// shown and the upload panel hidden. SageX3 shows 50 rows and swaps adding single
			// elements for the CSV upload.
			switch (_templateType)
			{
				case ExportDataTemplateTemplateType.File:
					var exportDataPath = new ExportDataPath();
					exportDataPath.LoadByPrimaryKey(edt.ExportDataPathId.Value);
					displayExportDataPath.Text = exportDataPath.Path;
					displayFileType.Text = edt.FileType;
					break;
				case ExportDataTemplateTemplateType.SageX3:
					pageSize = 50;
					showAddButton = false;
					showUploadPanel = true;
					break;
			}

			dgElements.PageSize = pageSize;

			panelElements.Visible = true;
			panelAddElement.Visible = showAddButton;
			panelUpload.Visible = showUploadPanel;

			BindData();
		}
		#region Methods for PostBack
		/// <summary>
		/// Only the Id and Name columns are queried, since the list needs just the item text and
		/// value.
		/// </summary>
		void FillExportDataTemplateList()
		{
			ExportDataTemplateCollection c = new ExportDataTemplateCollection();
			c.Query.Select(
				c.Query.Id,
				c.Query.Name
			);
			c.LoadAll();
			wddExportDataTemplate1.Items.Clear();

			foreach (ExportDataTemplate exportDataTemplate in c)
			{
				wddExportDataTemplate1.Items.Add(new Infragistics.Web.UI.ListControls.DropDownItem(exportDataTemplate.Name, exportDataTemplate.Id.Value.ToString("N")));
			}
		}
		#endregion

		#region wddExportDataTemplate Events

		protected void wddExportDataTemplate1_SelectionChanged(object sender, Infragistics.Web.UI.ListControls.DropDownSelectionChangedEventArgs e)
		{
			if (this.SelectedTemplateIndex != -1)
			{
                // reset the stored page index
                Session.Add(sessionExportElementsPageNo, 0);
				dgElements.CurrentPageIndex = 0;
				SetSelectedTemplate(wddExportDataTemplate1.SelectedValue);

			}
			else
			{
				// Removing the session id makes ibAddElement_Click and ibUpload_Click return early
				// until a template is selected again.
				_editTemplateId = Guid.Empty;
				edt = null;

				displayExportDataPath.Text = "";
                displayFileType.Text = "";
				displayCatalog.Text = "";
				displayDocType.Text = "";
				
                Session.Remove("parmAdminExportData_ExportDataTemplateId_string");
            }
		}
        

		protected void ibCreateExportDataTemplate_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
		{
			Response.Redirect("~/Admin/Workflow/AdminWorkflowExportDataTemplateCreateEdit.aspx");
		}
		protected void ibRenameExportDataTemplate_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
		{
			Response.Redirect("~/Admin/Workflow/AdminWorkflowExportDataTemplateRename.aspx");
		}
		protected void ibEditExportDataTemplate_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
		{
			var url = new UrlParams("~/Admin/Workflow/AdminWorkflowExportDataTemplateCreateEdit.aspx");
			// The edit page receives the selected template's id in "N" format as the id parameter.
			url["id"] = wddExportDataTemplate1.SelectedValue;
			Response.Redirect(url.Url);
		}
	
		protected void ibDeleteExportDataTemplate_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
		{
			Response.Redirect("~/Admin/Workflow/AdminWorkflowExportDataTemplateDelete.aspx");
		}
		#endregion

		#region ItemCommand
		/// <summary>
		/// Each command reads the element's Id from DataKeys, which works because BindData sets
		/// DataKeyField to "Id", and formats it as 32 hex digits for the URL or the load.
		/// </summary>
		protected void dgElements_ItemCommand(object source, DataGridCommandEventArgs e)
		{
			String id = "";
			UrlParams url = null;
            int seqnum = 0;
			
			ExportDataElement thisElement = new ExportDataElement();
			ExportDataElement switchElement = new ExportDataElement();
            Guid thisElementId = Guid.Empty;

			switch (e.CommandName)
			{
				case "Details":
					id = String.Format("{0:N}", dgElements.DataKeys[e.Item.ItemIndex]);
					url = new UrlParams("~/Admin/Workflow/AdminWorkflowCreateExportTemplateElement.aspx");
					url["id"] = id;
					Response.Redirect(url.Url);
					break;
				case "Delete":
					id = String.Format("{0:N}", dgElements.DataKeys[e.Item.ItemIndex]);
					url = new UrlParams("~/Admin/Workflow/AdminWorkflowDeleteExportTemplateElement.aspx");
					url["id"] = id;
					Response.Redirect(url.Url);
					break;
				case "MoveDown":
					id = String.Format("{0:N}", dgElements.DataKeys[e.Item.ItemIndex]);
					thisElement.LoadByPrimaryKey(new Guid(id));
					seqnum = thisElement.Sequence.Value;
					// The move swaps Sequence values with the neighbouring element: an element at
					// 3 moves to 4 and the element at 4 takes 3. ItemDataBound hides MoveDown on
					// the last element and MoveUp on the first.
					switchElement.LoadBySequence(thisElement.ExportDataTemplateId.Value, (seqnum + 1));

					thisElement.Sequence = (seqnum + 1);
					switchElement.Sequence = seqnum;
					thisElement.Save();
					switchElement.Save();

					// Reloading the template rebinds the grid so the new order shows.
					SetSelectedTemplate(wddExportDataTemplate1.SelectedValue);
					break;
				case "MoveUp":
					id = String.Format("{0:N}", dgElements.DataKeys[e.Item.ItemIndex]);
					thisElement.LoadByPrimaryKey(new Guid(id));
					seqnum = thisElement.Sequence.Value;
					switchElement.LoadBySequence(thisElement.ExportDataTemplateId.Value, (seqnum - 1));

					thisElement.Sequence = (seqnum - 1);
					switchElement.Sequence = seqnum;
					thisElement.Save();
					switchElement.Save();

					SetSelectedTemplate(wddExportDataTemplate1.SelectedValue);
					break;
			}
		}
		#endregion
		#region ItemDataBound
		/// <summary>
		/// Adjusts the buttons and cells of each data row. The row's absolute position is computed
		/// across pages: ItemIndex 3 on page index 1 with PageSize 10 gives 13, which is compared
		/// with 0 and Count - 1 to hide the first MoveUp and the last MoveDown.
		/// </summary>
		protected void dgElements_ItemDataBound(object sender, DataGridItemEventArgs e)
		{
			if (e.Item.ItemType == ListItemType.Item ||
				 e.Item.ItemType == ListItemType.AlternatingItem ||
				 e.Item.ItemType == ListItemType.SelectedItem)
			{
				bool isSageX3Type = _templateType == ExportDataTemplateTemplateType.SageX3;
				// Only do this for items in the grid, not the header or footer.
				ImageButton imgButton;
				// Get a reference to the actual row index
				int index = e.Item.ItemIndex + dgElements.CurrentPageIndex * dgElements.PageSize;

				if (isSageX3Type)
				{
					var dataItem = e.Item.DataItem as ExportDataElement;
					
					if (dataItem != null)
					{
						// SageX3 settings are kept as XML in DataTargetSpecific; rows marked as
						// table indicators get no Details button.
						var data = SageX3ExportDataElementSettings.FromXml(dataItem.DataTargetSpecific);
						if (data.IsTableIndicator)
						{
							imgButton = (ImageButton)e.Item.FindControl("ibDetails");
							imgButton.Visible = false;
						}
					}
				}

				// MoveUp button
				imgButton = e.Item.FindControl("ibMoveUp") as ImageButton;
				// ItemCommand identifies the row through DataKeys, not through this argument.
				imgButton.CommandArgument = index.ToString();
				imgButton.Visible = true;
				if (index == 0 || isSageX3Type)
				{
					imgButton.Visible = false;
				}

				// MoveDown button
				imgButton = e.Item.FindControl("ibMoveDown") as ImageButton;
				imgButton.CommandArgument = index.ToString();
				imgButton.Visible = true;
				if (index == ExportDataElementDataSource.Count - 1 || isSageX3Type)
				{
					imgButton.Visible = false;
				}

				if (isSageX3Type)
				{
					imgButton = (ImageButton)e.Item.FindControl("ibDelete");
					imgButton.Visible = false;
				}
				
				// An empty bound cell renders as "&nbsp;". It is left as is so the entity is not
				// escaped into visible text.
				if (colFormatIndex > -1 &&
					e.Item.Cells[colFormatIndex].Text != "&nbsp;")
				{
					e.Item.Cells[colFormatIndex].Text =
						Page.Server.HtmlEncode(e.Item.Cells[colFormatIndex].Text);
				}

				if (colRequiredIndex > -1)
					if (e.Item.Cells[colRequiredIndex].Text == true.ToString())
						e.Item.Cells[colRequiredIndex].Text = GetLocalResourceObject("SR_Yes").ToString();
					else
						e.Item.Cells[colRequiredIndex].Text = GetLocalResourceObject("SR_No").ToString();
			}
		}
		#endregion
		#region NextPageClick
		protected void dgElements_PageIndexChanged(object source,
			System.Web.UI.WebControls.DataGridPageChangedEventArgs e)
		{
            // The new index is stored first because BindData applies the page from session rather
            // than from the event.
            Session.Add(sessionExportElementsPageNo, e.NewPageIndex);
			SetSelectedTemplate(wddExportDataTemplate1.SelectedValue);
		}
		#endregion

		#region Button Events

		protected void ibAddElement_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
		{
			// Adding an element requires a selected template remembered in session.
			if (String.IsNullOrEmpty(Session["parmAdminExportData_ExportDataTemplateId_string"] as string))
				return;

			Response.Redirect("~/Admin/Workflow/AdminWorkflowCreateExportTemplateElement.aspx");
		}

		protected void ibUpload_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
		{
			try
			{
				if (String.IsNullOrEmpty(Session["parmAdminExportData_ExportDataTemplateId_string"] as string))
					return;

				if (!inputFile.HasFile)
					return;

				// import csv into export data elements table
				string errorText;
				// On a parse error the message is shown and the existing elements are left
				// untouched.
				var rows = SageX3.ParseTemplateCsv(inputFile.FileContent, out errorText);

				if (String.IsNullOrEmpty(errorText))
				{
					labelError.Text = "";
					panelError.Visible = false;
				}
				else
				{
					labelError.Text = errorText;
					panelError.Visible = true;
					return;
				}

				// remove any existing rows
				ExportDataElementDataSource.LoadByTemplateId(_editTemplateId);
				// Existing elements are marked deleted and new ones added in the same collection,
				// so one Save call at the end writes both the removals and the additions.
				ExportDataElementDataSource.MarkAllAsDeleted();

				// add rows from csv
				var seq = 0;
				foreach (var row in rows)
				{
					var element = ExportDataElementDataSource.AddNew();
					// For example, a row with Description "Amount", Table "T" and Field "F" gives
					// "Amount (T.F)".
					element.Description = row.Description + " (" + row.Table + "." + row.Field + ")";
					element.ExportDataTemplateId = _editTemplateId;
					// Sequences restart at 0 and follow the CSV row order.
					element.Sequence = seq++;
					// Only table-indicator rows carry the indicator as literal text; other rows
					// get an empty string.
					element.Text = (row.IsTableIndicator ? row.Indicator : "");
					var nasConfigDataRow = new SageX3ExportDataElementSettings
					                       	{
					                       		IsTableIndicator = row.IsTableIndicator,
					                       	};
					element.DataTargetSpecific = nasConfigDataRow.ToXml();
				}
				ExportDataElementDataSource.Save();
			}
			finally
			{
				// Rebinding runs on every exit path, including the early returns and a thrown
				// exception.
				BindData();
			}
		}

		/// <summary>
		/// Deletes the files directly in the folder and then the folder; Directory.Delete without
		/// the recursive flag throws if subfolders remain.
		/// </summary>
		protected void CleanUploaded(string TempFolder)
		{
			foreach (var file in Directory.GetFiles(TempFolder))
				File.Delete(file);

			Directory.Delete(TempFolder);
		}
		
		protected void ibBack_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
		{
			// RemoveSessionParms is overridden below with an empty body, so the selected template
			// id stays in session after leaving.
			RemoveSessionParms();
			Response.Redirect(RedirectLocation);
		}

		#endregion
		#region Methods for building
		/// <summary>
		/// Sets each element's Content by precedence: literal Text in quotes, else the localized
		/// system field name, else the document type field's name, else empty. For example, Text
		/// ABC shows as "ABC" with its quotes.
		/// </summary>
		private void BuildElements()
		{

			ExportDataElementDataSource = new ExportDataElementCollection();
			ExportDataElementDataSource.LoadByTemplateId(_editTemplateId);

			foreach (var ede in ExportDataElementDataSource)
			{
				string TexttoDisplay = "";
				if (ede.Text != null && ede.Text.Length > 0)
					TexttoDisplay = "\"" + ede.Text + "\"";
				else if (! String.IsNullOrEmpty(ede.SystemFieldKey))
				{
					// Enum.Parse throws if the stored key is not a member of SystemFieldType.
					string lst = ((ExportDataElement.SystemFieldType)Enum.Parse(typeof(ExportDataElement.SystemFieldType), ede.SystemFieldKey)).ToLocalizedString<ExportDataElement.SystemFieldType>();
					TexttoDisplay = GetLocalResourceObject("SR_SystemField").ToString() + "(" + lst + ")";
				}
				else if (ede.DocTypeFieldId != null && ede.DocTypeFieldId != Guid.Empty)
				{
					var DocTypeFieldObj = new DocTypeField();
					// If the field record does not load, Content stays empty.
					if (DocTypeFieldObj.LoadByPrimaryKey(ede.DocTypeFieldId.Value))
						TexttoDisplay = GetLocalResourceObject("SR_Field").ToString() + "(" + DocTypeFieldObj.Name + ")";
				}
				ede.Content = TexttoDisplay;
			}
		}
		private void BindData()
		{
			BuildElements();
            // The grid applies the stored page against the element count, and the page index it
            // returns is stored back in session.
            Session.Add(sessionExportElementsPageNo, dgElements.SetPageFromSession(Session[sessionExportElementsPageNo], ExportDataElementDataSource.Count));

			if (colFormatIndex == -1)
			{
				// Columns are created in code: hidden Id and Sequence columns, then Content,
				// Format and Description with localized headers.
				BoundColumn column = new BoundColumn();
				column.DataField = "Id";
				column.Visible = false;
				dgElements.Columns.Add(column);

				column = new BoundColumn();
				column.DataField = "Sequence";
				column.Visible = false;
				dgElements.Columns.Add(column);

				column = new BoundColumn();
				column.DataField = "Content";
				column.HeaderText = GetLocalResourceObject("SR_Content").ToString();
				column.SortExpression = column.DataField;
				dgElements.Columns.Add(column);

				column = new BoundColumn();
				column.DataField = "Format";
				column.HeaderText = GetLocalResourceObject("SR_Format").ToString();
				column.SortExpression = column.DataField;
				dgElements.Columns.Add(column);

				column = new BoundColumn();
				column.DataField = "Description";
				column.HeaderText = GetLocalResourceObject("SR_Description").ToString();
				column.SortExpression = column.DataField;
				dgElements.Columns.Add(column);

				// ItemCommand relies on this key to look up the element behind each row.
				dgElements.DataKeyField = "Id";
			}

			dgElements.DataSource = this.ExportDataElementDataSource;
			dgElements.DataBind(this.ExportDataElementDataSource.Count);
		}

		#endregion
		#region DeleteSessionVariables
		public override void RemoveSessionParms()
		{
		}

        #endregion Helper Methods

        #region Properties

        /// <summary>
        /// The index, based on 0, of the currently selected item in the DropDownList
        /// control.
        /// </summary>
        private int SelectedTemplateIndex
		{
			get
			{
				return this.wddExportDataTemplate1.SelectedItemIndex;
			}
			set
			{
				int selectedIndex = value;
				
				// Indices past the last item are ignored; other values, including negative ones,
				// are passed to the drop-down.
				if (selectedIndex > this.wddExportDataTemplate1.Items.Count - 1) return;
				
				this.wddExportDataTemplate1.SelectedItemIndex = selectedIndex;
			}
		}

		#endregion
    }
}
