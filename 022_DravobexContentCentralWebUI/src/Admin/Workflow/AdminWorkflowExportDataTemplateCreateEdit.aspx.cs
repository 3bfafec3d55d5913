/*
 * Creates a new export data template, or edits the one named by the "id" query string, through a
 * form with name, description, template type (File or SageX3), catalog, doc type and settings for
 * the chosen type. OnLoad loads or creates the entity into editTemplate and sets isNew. On the
 * first request it also fills the drop-downs and copies stored values into them. On postbacks the
 * change handlers refill dependent lists and show or hide table rows. ibApply_Click checks the
 * input, handles a doc type change, copies the form into editTemplate and saves it. Cancel, back
 * and a successful save all go back to the export templates list.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Integration.SageX3;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;
using Infragistics.WebUI.WebDataInput;
using Dravobex.ContentCentral.SearchEngine;

namespace Dravobex.ContentCentral.WebUI.Admin.Workflow
{
	public partial class AdminWorkflowExportDataTemplateCreateEdit : AdminBasePage
	{
		//	---------------------------------------------------------------------------
		//
		//	Event Handlers
		//
		//	---------------------------------------------------------------------------
		#region Event Handlers

		override protected void OnInit(EventArgs e)
		{
			// Set before calling base.OnInit so the value is already in place when the base page's
			// init runs.
			PagePermissionType = AdminPermission.PermissionType.ExportDataTemplates;
			base.OnInit(e);
			currentUser = myUtil.GetCurrentUser(this);
		}

		override protected void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			// With no id the page is in create mode. Otherwise new Guid throws on a malformed id,
			// and a well-formed id with no matching row sends the user back to the list.
			if (Request.QueryString["id"] == null)
			{
				editTemplate.AddNew();
				isNew = true;
			}
			else
			{
				if (!editTemplate.LoadByPrimaryKey(new Guid(Request.QueryString["id"])))
				{
					RemoveSessionParms();
					Response.Redirect("~/Admin/Workflow/AdminWorkflowExportTemplates.aspx");
				}
			}

			uxName.Focus();

			// For a new template or on a postback the type comes from the drop-down. On the first
			// request for a new template the list is not filled yet, so its SelectedValue is empty
			// and File is used. On the first request for an existing template the stored type is
			// used instead.
			var templateType = (isNew || IsPostBack) ? ((listTemplateType.SelectedValue == string.Empty) ? ExportDataTemplateTemplateType.File : (ExportDataTemplateTemplateType)Convert.ToInt32(listTemplateType.SelectedValue)) : editTemplate.TemplateTypeEnum;

			// Only File templates need an export path; SageX3 always gives false. On a postback
			// this counts the items listPaths kept from view state. On the first request the list
			// is still empty, so it counts paths in the database instead.
			bool noExportPaths = (templateType == ExportDataTemplateTemplateType.File) ? (IsPostBack ? listPaths.Items.Count == 0 : (ExportDataPathCollection.GetCount() == 0)) : false;
			if (noExportPaths)
			{
				// Hiding Apply stops a File template from being saved without any export path to
				// point at.
				ibApply.Visible = false;
				listPaths.Visible = false;
				panelError.Visible = true;
				labelError.Text = GetLocalResourceObject("SR_CreateEDPError").ToString();
			}
			else
			{
				ibApply.Visible = true;
				listPaths.Visible = true;
				panelError.Visible = false;
			}
			

			// Lists are filled and stored values copied only on the first request; postbacks keep
			// what the user has picked.
			if (!IsPostBack)
			{
				FillTemplateTypeList();
				FillExportPathList();
				FillFileTypeList();
				FillCatalogList();

				if (isNew)
				{
					// Index 0 is File, the first item added by FillTemplateTypeList.
					listTemplateType.SelectedIndex = 0;
				}
				else
				{
					uxName.Text = editTemplate.Name;
					uxDescription.Text = editTemplate.Description;
					// An existing template's type is locked.
					listTemplateType.Enabled = false;
					listTemplateType.SelectedValue = editTemplate.TemplateType.Value.ToString();

					// List values are ids in "N" format (32 hex digits, no hyphens), so lookups
					// must use the same format. If the stored catalog is no longer listed, the
					// default chosen by FillCatalogList stays selected.
					if (listCatalog.Items.FindByValue(editTemplate.CatalogId.Value.ToString("N")) != null)
					{
						listCatalog.SelectedValue = editTemplate.CatalogId.Value.ToString("N");
					}

					if (templateType == ExportDataTemplateTemplateType.File)
					{
						if (listFileTypes.Items.FindByValue(editTemplate.FileType) != null)
						{
							listFileTypes.SelectedValue = editTemplate.FileType;
						}

						if (!noExportPaths)
						{
							if (listPaths.Items.FindByValue(editTemplate.ExportDataPathId.Value.ToString("N")) != null)
							{
								listPaths.SelectedValue = editTemplate.ExportDataPathId.Value.ToString("N");
							}
						}

						SetHeaderRecordVisibility();
						checkIncludeHeader.Checked = editTemplate.IncludeHeader.Value;
					}
				}
				
				// Sets the File-only rows from the type now selected in the drop-down.
				SetTemplateTypeTableVisibility();

				// With no catalogs there can be no doc types, so the doc type label and list are
				// hidden.
				if (listCatalog.SelectedIndex >= 0)
				{
					FillDocTypeList();
				}
				else
				{
					labelDocType.Visible = false;
					listDocType.Visible = false;
				}				

				if (!isNew)
				{
					// Runs after FillDocTypeList has picked a default, so the stored doc type
					// replaces that default when it is still present.
					if (listDocType.Items.FindByValue(editTemplate.DocTypeId.Value.ToString("N")) != null)
					{
						listDocType.SelectedValue = editTemplate.DocTypeId.Value.ToString("N");
					}
				}

				// Called directly with null arguments to build the field-to-append list for the
				// doc type just selected. It must come after that selection so the fields match
				// it.
				listDocType_SelectedIndexChanged(null, null);
				
				if (!isNew && templateType == ExportDataTemplateTemplateType.File)
				{
					// The checkbox is ticked when the template stores a field whose value is
					// appended to the export filename.
					checkAppendFieldValueToFilename.Checked = editTemplate.DocTypeFieldIdForFilenameAppend.HasValue;

					if (editTemplate.DocTypeFieldIdForFilenameAppend.HasValue)
					{
						if (listFieldToAppend.Items.FindByValue(editTemplate.DocTypeFieldIdForFilenameAppend.Value.ToString("N")) != null)
						{
							listFieldToAppend.SelectedValue = editTemplate.DocTypeFieldIdForFilenameAppend.Value.ToString("N");
						}
					}
				}

				SetFieldToAppendVisibility();
				SetSageX3FieldsVisibility();

				// Get Sage X3 data target settings, if present.
				if (templateType == ExportDataTemplateTemplateType.SageX3 && editTemplate.DataTargetSpecific != null)
				{
					// Only the template name is read back from the stored XML settings.
					var dataTargetSettings = SageX3ExportDataTemplateSettings.FromXml(editTemplate.DataTargetSpecific);
					sageX3TemplateName.Text = dataTargetSettings.SageX3TemplateName;
				}				
			}

			// Setup for default Enter key button.
			ClientScript.RegisterHiddenField("__EVENTTARGET", ibApply.ID);
	}

		/// <summary>
		/// Each failed check shows a message and returns before anything is written. The doc type
		/// change handling, however, saves element changes before the template itself is updated.
		/// </summary>
		protected void ibApply_Click(object sender, ButtonEventArgs e)
		{
			//	Make sure the user has entered information for all required fields.
			if (uxName.Text.Trim().Length == 0)
			{
				labelError.Text = GetLocalResourceObject("SR_ProvideName").ToString();
				panelError.Visible = true;
				return;
			}

			//	If the name being assigned is different from the original name, then
			//	make sure the new name doesn't already exist.
			if (isNew || (!isNew && editTemplate.Name.Trim() != uxName.Text.Trim()))
			{
				ExportDataTemplateCollection col = new ExportDataTemplateCollection();
				col.LoadAll();

				// The trimmed entry is compared with each stored name as is, so the match is
				// case-sensitive.
				foreach (ExportDataTemplate testTemplate in col)
				{
					if (uxName.Text.Trim() == testTemplate.Name)
					{
						labelError.Text = GetLocalResourceObject("SR_NameExists").ToString();
						panelError.Visible = true;
						return;
					}
				}
			}

			var templateType = GetSelectedTemplateType();

			if (!isNew)
			{
				//	If the doc type is being changed, then make sure that this export
				//	activity is not used in any workflow actions.
				if (editTemplate.DocTypeId.Value != new Guid(listDocType.SelectedValue)) 
				{
					// A template already used by any workflow action cannot switch doc type, since
					// those actions depend on its elements.
					if (WorkflowActionCollection.GetCountByExportDataTemplate(editTemplate.Id.Value) > 0)
					{
						labelError.Text = GetLocalResourceObject("SR_ActionsExist").ToString();
						panelError.Visible = true;
						return;
					}
				}

				//	If the Doc Type is being changed, then the export data elements
				//	must be checked and perhaps deleted.
				if (editTemplate.DocTypeId.Value != new Guid(listDocType.SelectedValue))
				{
					// Elements tied to a doc type field get sequence 0, and the rest are numbered
					// from 1 in load order. For example, elements [field, other, field, other]
					// become 0, 1, 0, 2. The second pass deletes the two zeros, leaving 1 and 2
					// with no gaps.
					int sequence = 0;
					ExportDataElementCollection elementCol = new ExportDataElementCollection();

					// Set proper sequence numbers
					elementCol.LoadByTemplateId(editTemplate.Id.Value);
					foreach (ExportDataElement element in elementCol)
					{
						if (element.DocTypeFieldId != null)
							element.Sequence = 0;
						else
						{
							sequence++;
							element.Sequence = sequence;
						}
					}

					//	Mark as deleted those elements with sequence numbers equal to zero.
					foreach (ExportDataElement element in elementCol)
					{
						if (element.Sequence == 0)
						{
							element.MarkAsDeleted();
						}
					}

					// Saves both the renumbering and the deletions in one call.
					elementCol.Save();
				}
			}

			//	Update the database.
			try
			{
				editTemplate.Name = uxName.Text.Trim();
				// A blank description leaves the stored description unchanged rather than clearing
				// it.
				if (uxDescription.Text.Trim().Length > 0)
					editTemplate.Description = uxDescription.Text.Trim();

				editTemplate.TemplateTypeEnum = templateType;

				if (templateType == ExportDataTemplateTemplateType.File)
				{
					editTemplate.ExportDataPathId = new Guid(listPaths.SelectedValue);
					editTemplate.FileType = listFileTypes.SelectedValue;
					// A header is kept only when the file type equals the localized CSV text; TXT
					// always stores false.
					editTemplate.IncludeHeader = ((listFileTypes.SelectedValue == GetLocalResourceObject("SR_FileType_CSV").ToString() ? checkIncludeHeader.Checked : false));
				}
				
				editTemplate.CatalogId = new Guid(listCatalog.SelectedValue);
				editTemplate.DocTypeId = new Guid(listDocType.SelectedValue);

				if (templateType == ExportDataTemplateTemplateType.File)
				{
					// Cleared first, so unticking the checkbox removes a previously stored field.
					editTemplate.DocTypeFieldIdForFilenameAppend = null;

					if (checkAppendFieldValueToFilename.Checked && listFieldToAppend.SelectedIndex >= 0)
					{
						editTemplate.DocTypeFieldIdForFilenameAppend = new Guid(listFieldToAppend.SelectedValue);
					}					
				}

				// Switches on the type just assigned, which came from the drop-down.
				switch (editTemplate.TemplateTypeEnum)
				{
					case ExportDataTemplateTemplateType.SageX3:
						// Returning here leaves the changed values in editTemplate without saving
						// them.
						if (!integrationApplicationsList.SelectedApplicationType.HasValue)
						{
							labelError.Text = GetLocalResourceObject("SR_SageX3IntegrationRequired").ToString();
							panelError.Visible = true;
							return;
						}

						if (sageX3TemplateName.Text.Trim().Length == 0)
						{
							labelError.Text = GetLocalResourceObject("SR_SageX3TemplateNameRequired").ToString();
							panelError.Visible = true;
							return;
						}

						var dataTargetSettings = new SageX3ExportDataTemplateSettings
						{
							IntegrationApplicationId = integrationApplicationsList.SelectedIntegrationApplicationId.Value,
							SageX3TemplateName = sageX3TemplateName.Text
						};

						// SageX3 settings are stored as XML in DataTargetSpecific. Every other
						// type has that column cleared in the default branch.
						editTemplate.DataTargetSpecific = dataTargetSettings.ToXml();
						break;

					default:
						editTemplate.DataTargetSpecific = null;
						break;
				}

				editTemplate.Save();
				Response.Redirect("~/Admin/Workflow/AdminWorkflowExportTemplates.aspx");
			}
			catch (Exception ex)
			{
				// Line breaks in the message become <br> so they show on the page. The form and
				// main buttons are hidden, leaving only the back button.
				string s = ex.Message;
				s = s.Replace("\r\n", "<br>");
				s = s.Replace("\n", "<br>");
				labelError.Text = s;
				panelError.Visible = true;
				panelContent.Visible = false;
				panelMainButtons.Visible = false;
				panelBackButton.Visible = true;

			}
		}

		protected void ibCancel_Click(object sender, ButtonEventArgs e)
		{
			Response.Redirect("~/Admin/Workflow/AdminWorkflowExportTemplates.aspx");
		}

		protected void ibBack_Click(object sender, ButtonEventArgs e)
		{
			Response.Redirect("~/Admin/Workflow/AdminWorkflowExportTemplates.aspx");
		}

		#endregion
		//	---------------------------------------------------------------------------
		//
		//	Virtual Procedures
		//
		//	---------------------------------------------------------------------------
		#region Virtual Procedures

		override public void RemoveSessionParms() { }

		#endregion
		//	---------------------------------------------------------------------------
		//
		//	Helper Functions
		//
		//	---------------------------------------------------------------------------
		#region Helper Functions

		private void FillExportPathList()
		{
			// Values use the "N" id format so OnLoad's FindByValue lookups and the Guid parse in
			// ibApply_Click match.
			ExportDataPathCollection col = new ExportDataPathCollection();
			col.LoadAll();

			for (int i = 0; i < col.Count; i++)
			{
				listPaths.Items.Add(new ListItem(col[i].Name,col[i].Id.Value.ToString("N")));
			}
		}

		private void FillFileTypeList()
		{
			listFileTypes.Items.Clear();
			// Each item's text and value are both the localized string, which is why the CSV
			// checks compare SelectedValue with this resource.
			listFileTypes.Items.Add(GetLocalResourceObject("SR_FileType_CSV").ToString());
			listFileTypes.Items.Add(GetLocalResourceObject("SR_FileType_TXT").ToString());
		}
		private void FillTemplateTypeList()
		{
			listTemplateType.Items.Clear();
			// Item values are the enum's integer as a string, which GetSelectedTemplateType
			// converts back.
			listTemplateType.Items.Add(new ListItem(GetLocalResourceObject("SR_TemplateType_File").ToString(), ((Int32)ExportDataTemplateTemplateType.File).ToString()));
			listTemplateType.Items.Add(new ListItem(GetLocalResourceObject("SR_TemplateType_SageX3").ToString(), ((Int32)ExportDataTemplateTemplateType.SageX3).ToString()));
		}

		protected void FillCatalogList()
		{
			CatalogCollection col = new CatalogCollection();
			col.LoadAll();

			foreach (Catalog cat in col)
			{
				listCatalog.Items.Add(new ListItem(cat.Name, cat.Id.Value.ToString("N")));
			}
			// The first catalog is the default. A catalog id stored under "SessionCatalog"
			// replaces it when that id is in the list.
			if (listCatalog.Items.Count > 0)
			{
				listCatalog.SelectedIndex = 0;

				if (Session["SessionCatalog"] != null)
				{
					ListItem item = listCatalog.Items.FindByValue((String)Session["SessionCatalog"]);
					if (item != null)
					{
						listCatalog.SelectedValue = item.Value;
					}
				}
			}
		}

		protected void FillDocTypeList()
		{
			listDocType.Items.Clear();

			DocTypeCollection col = new DocTypeCollection();
			// With no catalog selected the collection stays empty, so the list ends up cleared.
			if (listCatalog.SelectedIndex >= 0)
			{
				col.LoadByCatalogId(new Guid(listCatalog.SelectedValue));
			}

			foreach (DocType doctype in col)
			{
				listDocType.Items.Add(new ListItem(doctype.Name, doctype.Id.Value.ToString("N")));
			}
			if (listDocType.Items.Count > 0)
			{
				listDocType.SelectedIndex = 0;

				// The "SessionDocType" preference applies only on the first request. After a
				// catalog change on postback, the first doc type is selected.
				if (!IsPostBack && Session["SessionDocType"] != null)
				{
					ListItem item = listDocType.Items.FindByValue((String)Session["SessionDocType"]);
					if (item != null)
					{
						listDocType.SelectedValue = item.Value;
					}
				}
			}
		}

		protected void FillFieldList()
		{
			if (listDocType.SelectedIndex >= 0)
			{
				listFieldToAppend.Items.Clear();

				//	Get the full field def collection and create a list item for
				//	each item besides those that are blob document image fields.
				DocTypeFieldCollection fieldCol = new DocTypeFieldCollection();
				// If the load returns false, the list stays empty and nothing is selected.
				if (listDocType.SelectedIndex >= 0 && fieldCol.LoadByDocTypeIdAndFieldType(new Guid(listDocType.SelectedValue), DocTypeFieldType.All, DocTypeFieldLineItemType.NonLineItem))
				{
					foreach (DocTypeField field in fieldCol)
					{
						listFieldToAppend.Items.Add(new ListItem(field.Name, field.Id.Value.ToString("N")));
					}

					if (listFieldToAppend.Items.Count > 0)
					{
						listFieldToAppend.SelectedIndex = 0;
					}
				}
			}

			// Runs whether or not a doc type is selected, so the row's visibility always follows
			// the current type and checkbox.
			SetFieldToAppendVisibility();
		}

		protected void SetHeaderRecordVisibility()
		{
			// The header row shows only for File templates whose file type is the localized CSV
			// entry.
			trFileIncludeHeader.Visible = (IsSelectedTypeFile() && (listFileTypes.SelectedValue == GetLocalResourceObject("SR_FileType_CSV").ToString()));
		}

		protected void SetFieldToAppendVisibility()
		{
			// The field picker shows only for File templates with the append checkbox ticked.
			trFileFieldToAppend.Visible = (IsSelectedTypeFile() && checkAppendFieldValueToFilename.Checked);
		}

		protected void SetSageX3FieldsVisibility()
		{
			bool isSageX3 = IsSelectedTypeSageX3();
			trSageX3TemplateName.Visible = isSageX3;
			trSageX3Integration.Visible = isSageX3;
		}

		private bool IsSelectedTypeFile()
		{
			return (GetSelectedTemplateType() == ExportDataTemplateTemplateType.File);
		}

		private bool IsSelectedTypeSageX3()
		{
			return (GetSelectedTemplateType() == ExportDataTemplateTemplateType.SageX3);
		}

		private ExportDataTemplateTemplateType GetSelectedTemplateType()
		{
			// Convert.ToInt32 throws on an empty value, so this needs listTemplateType to be
			// filled and have a selection.
			return (ExportDataTemplateTemplateType)Convert.ToInt32(listTemplateType.SelectedValue);
		}

		private void SetTemplateTypeTableVisibility()
		{
			var templateType = GetSelectedTemplateType();
			bool showFile = (templateType == ExportDataTemplateTemplateType.File);

			// Shows all five File rows for File and hides them for SageX3. The SageX3 rows are set
			// separately by SetSageX3FieldsVisibility.
			trFileAppendFieldValueToFilename.Visible = showFile;
			trFileFieldToAppend.Visible = showFile;
			trFileIncludeHeader.Visible = showFile;
			trFilePaths.Visible = showFile;
			trFileTypes.Visible = showFile;
		}

		protected void listTemplateType_SelectedIndexChanged(object sender, EventArgs e)
		{
			SetTemplateTypeTableVisibility();
			SetSageX3FieldsVisibility();
		}

		protected void listFileTypes_SelectedIndexChanged(object sender, EventArgs e)
		{
			SetHeaderRecordVisibility();
		}

		protected void listCatalog_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Shows the doc type controls again in case OnLoad hid them when no catalog was
			// selected.
			labelDocType.Visible = true;
			listDocType.Visible = true;
			FillDocTypeList();
			// The doc type list was just rebuilt, so the field list is rebuilt too to match its
			// new selection.
			FillFieldList();
		}

		protected void listDocType_SelectedIndexChanged(object sender, EventArgs e)
		{
			FillFieldList();
		}

		protected void listPaths_SelectedIndexChanged(object sender, EventArgs e)
		{
		}

		protected void checkAppendFieldValueToFilename_CheckedChanged(object sender, EventArgs e)
		{
			SetFieldToAppendVisibility();
		}

		protected void integrationApplicationsList_SelectedIndexChanged(object sender, wucIntegrationApplicationsList.SelectedIndexChangedEventArgs e)
		{
			var integrationApplicationId = e.IntegrationApplicationId;

			var doctypeFieldList = new DocTypeFieldListWorkday()
            {
				IntegrationApplicationId = integrationApplicationId
			};
		}

		#endregion

		/// <summary>
		/// A new entity is created for each request. OnLoad either calls AddNew on it or loads it
		/// by id, and ibApply_Click writes to it and saves it.
		/// </summary>
		ExportDataTemplate editTemplate = new ExportDataTemplate();
		User currentUser;
		/// <summary>
		/// Defaults to false and is set to true only in OnLoad when the query string has no id.
		/// </summary>
		bool isNew;
	}
}
