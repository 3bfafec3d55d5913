/*
 * Creates or edits a file-type export data template: its name, description, export path, file
 * type, CSV header option, catalog, doc type and an optional doc type field whose value is
 * appended to the filename. OnLoad decides between a new and an existing template from the id
 * query value. On the first request it fills the dropdowns in dependency order: catalog, then that
 * catalog's doc types, then that doc type's non-line-item fields. ibApply_Click validates the name
 * and any doc type change, removes elements tied to the old doc type, saves and returns to the
 * templates list, while the selection-change handlers refill dependent lists on postback.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;


using Dravobex.ASPNET.Controls;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.WebUI.Admin;

using WindowInterfaces = global::Infragistics.Web.UI.WindowInterfaces;
using LevInterfaces = global::Infragistics.Web.UI.LayoutControlsInterfaces;
using NavigationInterfaces = global::Infragistics.Web.UI.NavigationControlsInterfaces;

namespace Dravobex.ContentCentral.WebUI.Classic.Admin.Workflow
{
    public class AdminWorkflowExportDataTemplateCreateEdit : AdminBasePage
    {
        /// <summary>
        /// Either a new record from AddNew or the template named by the id query value; it is set
        /// up in OnLoad on every request, including the postback that raises ibApply_Click.
        /// </summary>
        private ExportDataTemplate editTemplate = new ExportDataTemplate();

        #region Other Member Variables
        private User currentUser;
        /// <summary>
        /// True only when no id query value was given; set in OnLoad, which runs before button
        /// click events on a postback, so ibApply_Click sees it.
        /// </summary>
        private bool isNew;
        #endregion

        #region Controls
        protected HtmlForm form1;
        protected Infragistics.Web.UI.WebScriptManager WebScriptManager1;
        protected wucAdminTop WucAdminTop1;
        protected Label Label1;
        protected Panel panelContent;
        protected Label Label3;
        protected TextBox uxName;
        protected Label Label5;
        protected TextBox uxDescription;
        protected Label Label2;
        protected DropDownList listPaths;
        protected Label Label4;
        protected DropDownList listFileTypes;
        protected HtmlTableRow trIncludeHeader;
        protected Label labelIncludeHeader;
        protected CheckBox checkIncludeHeader;
        protected Label labelCatalog;
        protected DropDownList listCatalog;
        protected Label labelDocType;
        protected DropDownList listDocType;
        protected Label labelAppendFieldValueToFilename;
        protected CheckBox checkAppendFieldValueToFilename;
        protected HtmlTableRow trFieldToAppend;
        protected Label labelFieldToAppend;
        protected DropDownList listFieldToAppend;
        protected Panel panelError;
        protected Label labelError;
        protected Panel panelMainButtons;
        protected Infragistics.WebUI.WebDataInput.WebImageButton ibApply;
        protected Infragistics.WebUI.WebDataInput.WebImageButton WebImageButton1;
        protected Panel panelBackButton;
        protected Infragistics.WebUI.WebDataInput.WebImageButton ibBack;
        #endregion

        #region Page Events
        protected override void OnInit(EventArgs e)
        {
            this.PagePermissionType = AdminPermission.PermissionType.ExportDataTemplates;
            base.OnInit(e);

            currentUser = myUtil.GetCurrentUser(this);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Without an id the page creates a template; with one it edits it, and an id that
            // doesn't load, or that belongs to a template that is not of type File, sends the user
            // back to the template list.
            if (Request.QueryString["id"] == null)
            {
                editTemplate.AddNew();
                isNew = true;
            }
            else
            {
                if (!editTemplate.LoadByPrimaryKey(new Guid(Request.QueryString["id"])) ||
                    editTemplate.TemplateTypeEnum != ExportDataTemplateTemplateType.File)
                {
                    RemoveSessionParms();
                    Response.Redirect("~/Classic/Admin/Workflow/AdminWorkflowExportTemplates.aspx");
                }
            }
            uxName.Focus();

            // With no export paths a template cannot be given one, so the form and its buttons are
            // hidden and only the error and the back button show.
            if (ExportDataPathCollection.GetCount() < 1)
            {
                panelContent.Visible = false;
                panelMainButtons.Visible = false;
                panelBackButton.Visible = true;
                panelError.Visible = true;
                labelError.Text = GetLocalResourceObject("SR_CreateEDPError").ToString();
            }
            else
            {
                // Lists are built only on the first request and are not rebuilt here on postbacks.
                if (!IsPostBack)
                {
                    // Order matters: the catalog list must be filled and selected before the doc
                    // type list, and the doc type before the field list, because each list is
                    // loaded from the previous one's selected value.
                    FillExportPathList();
                    FillFileTypeList();
                    FillCatalogList();

                    if (!isNew)
                    {
                        uxName.Text = editTemplate.Name;
                        uxDescription.Text = editTemplate.Description;
                        // Each stored value is selected only when the list contains it; Guids use
                        // the N format (32 hex digits, no hyphens) to match the item values built
                        // in the Fill methods.
                        if (listFileTypes.Items.FindByValue(editTemplate.FileType) != null)
                            listFileTypes.SelectedValue = editTemplate.FileType;
                        if (listPaths.Items.FindByValue(editTemplate.ExportDataPathId.Value.ToString("N")) != null)
                            listPaths.SelectedValue = editTemplate.ExportDataPathId.Value.ToString("N");
                        if (listCatalog.Items.FindByValue(editTemplate.CatalogId.Value.ToString("N")) != null)
                            listCatalog.SelectedValue = editTemplate.CatalogId.Value.ToString("N");
                        // Runs after the file type selection is restored, so the header row
                        // matches the stored file type.
                        SetHeaderRecordVisibility();
                        checkIncludeHeader.Checked = editTemplate.IncludeHeader.Value;
                    }

                    // FillCatalogList selects the first catalog whenever any exist, so this branch
                    // hides the doc type controls only when there are no catalogs.
                    if (listCatalog.SelectedIndex >= 0)
                        FillDocTypeList();
                    else
                    {
                        labelDocType.Visible = false;
                        listDocType.Visible = false;
                    }

                    if (!isNew)
                    {
                        if (listDocType.Items.FindByValue(editTemplate.DocTypeId.Value.ToString("N")) != null)
                            listDocType.SelectedValue = editTemplate.DocTypeId.Value.ToString("N");
                    }
                    // Called directly with null arguments to fill the field list for the chosen
                    // doc type, as a user change would.
                    listDocType_SelectedIndexChanged(null, null);

                    if (!isNew)
                    {
                        // The checkbox reflects whether the template already has a field for the
                        // filename append.
                        checkAppendFieldValueToFilename.Checked = editTemplate.DocTypeFieldIdForFilenameAppend.HasValue;
                        if (editTemplate.DocTypeFieldIdForFilenameAppend.HasValue)
                        {
                            if (listFieldToAppend.Items.FindByValue(editTemplate.DocTypeFieldIdForFilenameAppend.Value.ToString("N")) != null)
                            {
                                listFieldToAppend.SelectedValue = 
                                    editTemplate.DocTypeFieldIdForFilenameAppend.Value.ToString("N");
                            }
                        }
                    }
                    // Repeated because the visibility set inside FillFieldList ran before the
                    // checkbox was restored.
                    SetFieldToAppendVisibility();
                }
            }

            // Needed for AJAX to handle [enter] key press event
            ClientScript.RegisterHiddenField("__EVENTTARGET", ibApply.ID);
        }
        #endregion

        #region Button Event Handlers
        protected void ibApply_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
        {
            // A blank or whitespace-only name stops the save with an error.
            if (uxName.Text.Trim().Length == 0)
            {
                labelError.Text = GetLocalResourceObject("SR_ProvideName").ToString();
                panelError.Visible = true;
                return;
            }

            // The duplicate check runs for new and renamed templates, so an edited template
            // keeping its name is not reported as clashing with itself; the match against each
            // stored Name is exact, including case.
            if (isNew || (!isNew && editTemplate.Name.Trim() != uxName.Text.Trim()))
            {
                ExportDataTemplateCollection allTemplates = new ExportDataTemplateCollection();
                allTemplates.LoadAll();
                foreach (ExportDataTemplate template in allTemplates)
                {
                    if (uxName.Text.Trim() == template.Name)
                    {
                        labelError.Text = GetLocalResourceObject("SR_NameExists").ToString();
                        panelError.Visible = true;
                        return;
                    }
                }
            }

            // special case - are there actions associated with this error export 
            // template that need to be deleted, because the user picked a different
            // doc type?
            if (!isNew)
            {
                // A doc type change is refused while any workflow action uses this template.
                if (editTemplate.DocTypeId.Value != new Guid(listDocType.SelectedValue))
                {
                    if (WorkflowActionCollection.GetCountByExportDataTemplate(editTemplate.Id.Value) > 0)
                    {
                        labelError.Text = GetLocalResourceObject("SR_ActionsExist").ToString();
                        panelError.Visible = true;
                        return;
                    }
                }

                // special case - were the elements of the input template blank, and the 
                // user changed the doc type (which means we have to delete the doc type 
                // field associated with each element)
                if (editTemplate.DocTypeId.Value != new Guid(listDocType.SelectedValue))
                {
                    // Elements with a doc type field belong to the old doc type: they get sequence
                    // 0 as a marker and are deleted in the second pass, while text elements are
                    // renumbered from 1; for example, elements text, field, text end as 1,
                    // deleted, 2. These changes are saved separately from the template save below.
                    int newSequence = 0;  // used to reorder the elements

                    // get all the elements in the input template, 
                    // AND update the new sequence
                    ExportDataElementCollection elements = new ExportDataElementCollection();
                    elements.LoadByTemplateId(editTemplate.Id.Value);
                    foreach (ExportDataElement element in elements)
                    {
                        if (!element.DocTypeFieldId.HasValue)
                        {
                            newSequence++;
                            element.Sequence = newSequence;
                        }
                        else
                        {
                            // case 1 - this element has a doc type field, so mark it 
                            //          as "to be deleted" later on
                            element.Sequence = 0;
                        }
                    }
                    // mark the appropriate elements as deleted
                    foreach (ExportDataElement element in elements)
                    {
                        if (element.Sequence == 0)
                            element.MarkAsDeleted();
                    }
                    // save the changes now
                    elements.Save();
                }
            }
            // now handle updating/save the export template itself

            try
            {
                // Only the trimmed name is stored; a blank description box leaves the existing
                // description unchanged.
                editTemplate.Name = uxName.Text.Trim();
                if (uxDescription.Text.Trim().Length > 0)
                    editTemplate.Description = uxDescription.Text.Trim();
                editTemplate.ExportDataPathId = new Guid(listPaths.SelectedValue);
                editTemplate.FileType = listFileTypes.SelectedValue;
                // File type values are the localised resource strings themselves, so CSV is
                // detected by comparing against the same resource; any other file type stores
                // false for the header.
                editTemplate.IncludeHeader = listFileTypes.SelectedValue ==
                    GetLocalResourceObject("SR_FileType_CSV").ToString() ?
                    checkIncludeHeader.Checked : false;
                editTemplate.CatalogId = new Guid(listCatalog.SelectedValue);
                editTemplate.DocTypeId = new Guid(listDocType.SelectedValue);
                // Cleared first so an unticked checkbox, or no selected field, removes a
                // previously stored field.
                editTemplate.DocTypeFieldIdForFilenameAppend = null;
                if (checkAppendFieldValueToFilename.Checked && listFieldToAppend.SelectedIndex >= 0)
                    editTemplate.DocTypeFieldIdForFilenameAppend = new Guid(listFieldToAppend.SelectedValue);
                // Forced to File, the only type this page accepts when loading an existing
                // template.
                editTemplate.TemplateTypeEnum = ExportDataTemplateTemplateType.File;

                editTemplate.Save();
                Response.Redirect("~/Classic/Admin/Workflow/AdminWorkflowExportTemplates.aspx");
            }
            catch (Exception ex)
            {
                string newError = ex.Message;
                // \r\n is replaced before \n so a Windows line break becomes one <br> rather than
                // leaving a stray \r.
                newError = newError.Replace("\r\n", "<br>");
                newError = newError.Replace("\n", "<br>");

                labelError.Text = newError;
                panelError.Visible = true;
                // After a failed save the form and its buttons are hidden and only the back button
                // remains.
                panelContent.Visible = false;
                panelMainButtons.Visible = false;
                panelBackButton.Visible = true;
            }
        }

        protected void ibCancel_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
        {
            Response.Redirect("~/Classic/Admin/Workflow/AdminWorkflowExportTemplates.aspx");
        }

        protected void ibBack_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
        {
            Response.Redirect("~/Classic/Admin/Workflow/AdminWorkflowExportTemplates.aspx");
        }

        #endregion

        #region Other
        public override void RemoveSessionParms()
        {
        }

        private void FillExportPathList()
        {
            // Item values are the path Guids in N format, which ibApply_Click parses back with new
            // Guid.
            ExportDataPathCollection paths = new ExportDataPathCollection();
            paths.LoadAll();
            for (int i = 0; i < paths.Count; i++)
            {
                listPaths.Items.Add(new ListItem(
                    paths[i].Name, 
                    paths[i].Id.Value.ToString("N")));
            }
        }

        private void FillFileTypeList()
        {
            // Items are added as plain strings, so each item's value equals its localised text,
            // and that text is what gets stored as FileType.
            listFileTypes.Items.Clear();
            listFileTypes.Items.Add(GetLocalResourceObject("SR_FileType_CSV").ToString());
            listFileTypes.Items.Add(GetLocalResourceObject("SR_FileType_TXT").ToString());
        }
        
        protected void FillCatalogList()
        {
             CatalogCollection catalogs = new CatalogCollection();
             catalogs.LoadAll();

             foreach (Catalog catalog in catalogs)
             {
                listCatalog.Items.Add(new ListItem(   
                   catalog.Name,
                   catalog.Id.Value.ToString("N")));
             }

             // Defaults to the first catalog, then prefers the catalog stored in session under
             // SessionCatalog when it is in the list.
             if (listCatalog.Items.Count > 0)
             {
                 listCatalog.SelectedIndex = 0;

                 if (Session["SessionCatalog"] != null)
                 {
                     ListItem catalog = listCatalog.Items.FindByValue((string)Session["SessionCatalog"]);
                     if (catalog != null)
                         listCatalog.SelectedValue = catalog.Value;
                 }
             }
        }

        protected void FillDocTypeList()
        {
            // Rebuilt on each call so a catalog change leaves no doc types from the previous
            // catalog.
            listDocType.Items.Clear();

            DocTypeCollection docTypes = new DocTypeCollection();
            if (listCatalog.SelectedIndex >= 0)
                docTypes.LoadByCatalogId(new Guid(listCatalog.SelectedValue));

            foreach (DocType docType in docTypes)
            {
                listDocType.Items.Add(new ListItem(
                   docType.Name,
                   docType.Id.Value.ToString("N")));
            }
            if (listDocType.Items.Count > 0)
            {
                listDocType.SelectedIndex = 0;

                // The session doc type is applied only on the first request; after a catalog
                // change on a postback the first doc type stays selected.
                if (!IsPostBack)
                {
                    if (Session["SessionDocType"] != null)
                    {
                        ListItem docType = listDocType.Items.FindByValue((string)Session["SessionDocType"]);
                        if (docType != null)
                            listDocType.SelectedValue = docType.Value;
                    }
                }
            }
        }

        protected void FillFieldList()
        {
            // Only non-line-item fields of any field type are offered; with no doc type selected
            // the existing items are left as they are.
            if (listDocType.SelectedIndex >= 0)
            {
                listFieldToAppend.Items.Clear();

                DocTypeFieldCollection fields = new DocTypeFieldCollection();
                if (listDocType.SelectedIndex >= 0 && fields.LoadByDocTypeIdAndFieldType(
                    new Guid(listDocType.SelectedValue),
                    DocTypeFieldType.All,
                    DocTypeFieldLineItemType.NonLineItem))
                {
                    foreach (DocTypeField field in fields)
                    {
                        listFieldToAppend.Items.Add(new ListItem(field.Name, field.Id.Value.ToString("N")));
                    }
                    if (listFieldToAppend.Items.Count > 0)
                    {
                        listFieldToAppend.SelectedIndex = 0;
                    }
                }
            }
            // Runs even when the list was not rebuilt, keeping the field row in step with the
            // checkbox.
            SetFieldToAppendVisibility();
        }

        protected void SetHeaderRecordVisibility()
        {
            trIncludeHeader.Visible = listFileTypes.SelectedValue == 
                GetLocalResourceObject("SR_FileType_CSV").ToString();
        }

        protected void SetFieldToAppendVisibility()
        {
            // The field row is shown only while the append checkbox is ticked.
            trFieldToAppend.Visible = checkAppendFieldValueToFilename.Checked;
        }
        
        #endregion

        #region Events
        protected void listFileTypes_SelectedIndexChanged(object sender, EventArgs e)
        {
            SetHeaderRecordVisibility();
        }

        protected void listCatalog_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Re-shows the doc type controls that OnLoad hides when no catalog was selected, then
            // rebuilds doc types and their fields in that order.
            labelDocType.Visible = true;
            listDocType.Visible = true;
            
            FillDocTypeList();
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
        #endregion
    }
}
