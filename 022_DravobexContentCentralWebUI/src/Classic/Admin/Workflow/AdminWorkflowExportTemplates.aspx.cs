/*
 * Admin page for file-type export data templates. It lists them in a drop-down and shows the
 * selected template's details and its elements in a paged grid. The selected template id is kept
 * in session. On the first request it is restored from there, falling back to the first listed
 * template. SetSelectedTemplate is the common path: it stores the id, loads the template and its
 * export path, fills the labels and rebinds the grid through BindData and BuildElements. Grid
 * commands either redirect to element pages or swap an element's sequence with its neighbour. The
 * back button goes to the main menu or the workflow page, depending on the query string.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Security.Cryptography;

using System.Xml.Serialization;

using System.IO;

using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.WebUI.Admin;
using Dravobex.ContentCentral.WebUI.Controls;

using Dravobex.NetExt;

using Infragistics.WebUI.WebDataInput;
using Infragistics.Web.UI.ListControls;

namespace Dravobex.ContentCentral.WebUI.Classic.Admin.Workflow
{
	public partial class AdminWorkflowExportTemplates : ExportDataBasePage
    {
		#region Fields
        private bool isAdmin;
        private User currentUser = null;
        /// <summary>
        /// Both indexes start at -1. While colFormatIndex is -1, BindData adds the grid columns. A
        /// value of -1 also turns off the matching cell handling in dgElements_ItemDataBound.
        /// </summary>
        private int colFormatIndex = -1;
        private int colRequiredIndex = -1;
        /// <summary>
        /// Rebuilt on every BuildElements call. Its Count drives paging and hides MoveDown on the
        /// last row.
        /// </summary>
        private ExportDataElementCollection ExportDataElementDataSource = new ExportDataElementCollection();
        /// <summary>
        /// Guid.Empty until SetSelectedTemplate runs; reset to Guid.Empty when the drop-down loses
        /// its selection.
        /// </summary>
        private Guid _editTemplateId = Guid.Empty; // Represents the selected exportdata template to work on
        /// <summary>
        /// Session key for the element grid's page index; set to 0 whenever another template is
        /// chosen.
        /// </summary>
        private const string sessionExportElementsPageNo = "sessionExportElementsPageNo";
        private ExportDataTemplate edt = null;
        #endregion

        #region Redirection
        /// <summary>
        /// Target of the back button, set in OnInit.
        /// </summary>
        private string RedirectLocation = ""; // or user control name
        #endregion

        #region Page Events
        protected override void OnInit(EventArgs e)
        {
            // Assigned before base.OnInit so the value is already in place while the base page
            // initializes.
            PagePermissionType = AdminPermission.PermissionType.ExportDataTemplates;

            base.OnInit(e);

            currentUser = myUtil.GetCurrentUser(this);

            this.isAdmin = this.currentUser.IsAdministrator();

            // Can be AdminMainMenu or AdminWorkflow.
            this.RedirectLocation = "~/Classic/Admin/AdminMainMenu.aspx";
            // Only workflow=1 selects the workflow page; a missing or different value keeps the
            // main menu.
            if (Request.QueryString["workflow"] != null && Request.QueryString["workflow"] == "1")
            {
                this.RedirectLocation = "~/Classic/Admin/Workflow/AdminWorkflow.aspx";
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            if (!IsPostBack)
            {
                // The list must be filled before a template can be selected from it.
                this.FillExportDataTemplateList();
                if (this.wddExportDataTemplate1.Items.Count > 0)
                {
                    // Bring up a template that was last viewed, if any
                    object textFromSession = null;

                    // Set the UI to the saved session values
                    textFromSession = Session["parmAdminExportData_ExportDataTemplateId_string"];
                    if (null != textFromSession)
                    {
                        // The session string may be in "N" form (from a drop-down value) or
                        // hyphenated form (from the branch below); new Guid parses both.
                        Guid currentTemplateId = new Guid((string)textFromSession);

                        this.edt = new ExportDataTemplate();
                        this.edt.LoadByPrimaryKey(currentTemplateId);

                        // Removing hyphens from the default GUID text gives the same 32-digit form
                        // as "N", which matches the drop-down values.
                        string itemValue = currentTemplateId.ToString().Replace("-", "");
                        foreach (DropDownItem item in wddExportDataTemplate1.Items)
                        {
                            if (item.Value.Equals(itemValue))
                            {
                                wddExportDataTemplate1.SelectedItemIndex = item.Index;
                                break;
                            }
                        }
                        // If the saved id is not listed, for example after that template was
                        // deleted or when it is not a file template, the first listed template is
                        // chosen instead.
                        if (wddExportDataTemplate1.Items.Cast<DropDownItem>().Any(x => x.Value == currentTemplateId.ToString("N")))
                        {
                            // set the  the selected template from previous session information
                            this.SetSelectedTemplate(currentTemplateId.ToString());
                        }
                        // we are most probably here as a result of deleting a template.  Can't find the one selected, so select the first template
                        else if (this.wddExportDataTemplate1.Items.Count > 0)
                        {
                            this.SetSelectedTemplate(this.wddExportDataTemplate1.Items[0].Value);
                        }
                    }
                    // default setting is to select the first template in the drop down
                    else
                    {
                        this.SetSelectedTemplate(this.wddExportDataTemplate1.Items[0].Value);
                    }
                }
                else
                {
                    // With no file templates there is nothing to add elements to, so the add panel
                    // is hidden.
                    panelAddElement.Visible = false;
                }
            }
        }
        #endregion

        #region Grid Event Handlers

        /// <summary>
        /// Stores the id in session, then loads the template and its export path before filling the
        /// labels. BindData runs last so the grid reflects the template now in _editTemplateId.
        /// </summary>
        private void SetSelectedTemplate(string templateId)
        {
            Session.Add("parmAdminExportData_ExportDataTemplateId_string", templateId);
            this._editTemplateId = new Guid(templateId);

            this.edt = new ExportDataTemplate();
            this.edt.LoadByPrimaryKey(this._editTemplateId);

            ExportDataPath edp = new ExportDataPath();
            edp.LoadByPrimaryKey(edt.ExportDataPathId.Value);

            DisplayCatalogAndDocType(this.edt.CatalogId, this.displayCatalog, this.displayCatalogDescription, this.trCatalogDescription,
                this.edt.DocTypeId, this.displayDocType, this.displayDocTypeDescription, this.trDocTypeDescription);
            if (this.edt.Description != null && this.edt.Description.Length > 0)
            {
                this.displayTemplateDescription.Text = this.edt.Description;
            }
            else
            {
                // The description row is hidden rather than shown empty when the template has no
                // description.
                this.trTemplateDescription.Visible = false;
            }
            this.displayExportDataPath.Text = edp.Path;
            this.displayFileType.Text = this.edt.FileType;

            // Then, show the panel to enable users to add fields/texts
            this.panelElements.Visible = true;
            this.panelAddElement.Visible = true;

            this.BindData();
        }

        private void FillExportDataTemplateList()
        {
            ExportDataTemplateCollection edtc = new ExportDataTemplateCollection();
            // Only Id, Name and TemplateType are selected; these are all the drop-down fill needs.
            edtc.Query.Select(edtc.Query.Id, edtc.Query.Name, edtc.Query.TemplateType);
            edtc.LoadAll();

            this.wddExportDataTemplate1.Items.Clear();

            foreach (ExportDataTemplate edt in edtc)
            {
                // Don't include database templates
                if (edt.TemplateTypeEnum == ExportDataTemplateTemplateType.File)
                {
                    wddExportDataTemplate1.Items.Add(new DropDownItem(edt.Name,
                        edt.Id.Value.ToString("N")));
                }
            }
        }

        protected void wddExportDataTemplate1_SelectionChanged(object sender, DropDownSelectionChangedEventArgs e)
        {
            // A SelectedTemplateIndex of -1 means nothing is selected. In that case the labels and
            // state are cleared and the session key is removed, so the next first load picks the
            // first template.
            if (-1 != this.SelectedTemplateIndex)
            {
                // The page index is reset in both session and grid so a newly chosen template
                // starts on its first page.
                Session.Add(sessionExportElementsPageNo, 0);
                this.dgElements.CurrentPageIndex = 0;
                this.SetSelectedTemplate(wddExportDataTemplate1.SelectedValue);
            }
            else
            {
                this._editTemplateId = Guid.Empty;
                this.edt = null;
                displayExportDataPath.Text = "";
                displayFileType.Text = "";
                displayCatalog.Text = "";
                displayDocType.Text = "";
                Session.Remove("parmAdminExportData_ExportDataTemplateId_string");
            }
        }

        protected void ibCreateExportDataTemplate_Click(object sender, ButtonEventArgs e)
        {
            Response.Redirect("~/Classic/Admin/Workflow/AdminWorkflowExportDataTemplateCreateEdit.aspx");
        }

        protected void ibRenameExportDataTemplate_Click(object sender, ButtonEventArgs e)
        {
            Response.Redirect("~/Classic/Admin/Workflow/AdminWorkflowExportDataTemplateRename.aspx");
        }

        protected void ibEditExportDataTemplate_Click(object sender, ButtonEventArgs e)
        {
            UrlParams up = new UrlParams("~/Classic/Admin/Workflow/AdminWorkflowExportDataTemplateCreateEdit.aspx");
            // Only editing passes the selected template id on the query string; create, rename and
            // delete redirect without it.
            up["id"] = this.wddExportDataTemplate1.SelectedValue;
            Response.Redirect(up.Url);
        }

        protected void ibDeleteExportDataTemplate_Click(object sender, ButtonEventArgs e)
        {
            Response.Redirect("~/Classic/Admin/Workflow/AdminWorkflowExportDataTemplateDelete.aspx");
        }

        protected void dgElements_ItemCommand(object source, DataGridCommandEventArgs e)
        {
            string id = "";
            UrlParams up = null;
            int currentSequence = 0;
            ExportDataElement edeTmp = new ExportDataElement();
            ExportDataElement alteredOne = new ExportDataElement();
            Guid executedId = Guid.Empty;

            switch (e.CommandName)
            {
                case "Details":
                    {
                        // load the selected data export elememt
                        id = string.Format("{0:N}", this.dgElements.DataKeys[e.Item.ItemIndex]);

                        // send users to view the element details
                        up = new UrlParams("~/Classic/Admin/Workflow/AdminWorkflowCreateExportTemplateElement.aspx");
                        up["id"] = id;
                        Response.Redirect(up.Url);
                    }
                    break;
                case "Delete":
                    {
                        id = string.Format("{0:N}", this.dgElements.DataKeys[e.Item.ItemIndex]);

                        // Send users to delete this ExportDataElement page
                        up = new UrlParams("~/Classic/Admin/Workflow/AdminWorkflowDeleteExportTemplateElement.aspx");
                        up["id"] = id;
                        Response.Redirect(up.Url);
                    }
                    break;
                case "MoveDown":
                    {
                        // load the selected data export element
                        id = string.Format("{0:N}", this.dgElements.DataKeys[e.Item.ItemIndex]);
                        // MoveDown swaps sequence numbers with the element one position later in
                        // the same template. For example, sequences 3 and 4 become 4 and 3; both
                        // are saved, then the grid is rebuilt.
                        edeTmp.LoadByPrimaryKey(new Guid(id));

                        // swap the elements
                        currentSequence = edeTmp.Sequence.Value;

                        alteredOne.LoadBySequence(edeTmp.ExportDataTemplateId.Value, currentSequence + 1);

                        edeTmp.Sequence = currentSequence + 1;
                        alteredOne.Sequence = currentSequence;

                        edeTmp.Save();
                        alteredOne.Save();

                        // Reselecting the current template reloads the elements so the grid shows
                        // the new order.
                        this.SetSelectedTemplate(wddExportDataTemplate1.SelectedValue);
                    }
                    break;
                case "MoveUp":
                    {
                        // load the selected data export element
                        id = string.Format("{0:N}", this.dgElements.DataKeys[e.Item.ItemIndex]);
                        edeTmp.LoadByPrimaryKey(new Guid(id));

                        // swap the elements
                        currentSequence = edeTmp.Sequence.Value;

                        // MoveUp mirrors MoveDown using sequence - 1. dgElements_ItemDataBound
                        // hides this button on the first overall row.
                        alteredOne.LoadBySequence(edeTmp.ExportDataTemplateId.Value, currentSequence - 1);

                        edeTmp.Sequence = currentSequence - 1;
                        alteredOne.Sequence = currentSequence;

                        edeTmp.Save();
                        alteredOne.Save();

                        this.SetSelectedTemplate(wddExportDataTemplate1.SelectedValue);
                    }
                    break;
                default:
                    break;
            }
        }

        private void BuildElements()
        {
            // The content column is derived in this order: quoted literal text first, then a
            // localized system field name, then the doc type field name. For example, Text abc
            // yields "abc" in quotes. If none of these applies, or the doc type field fails to
            // load, the content stays empty.
            ExportDataElementDataSource = new ExportDataElementCollection();
            ExportDataElementDataSource.LoadByTemplateId(this._editTemplateId);

            foreach (ExportDataElement ede in this.ExportDataElementDataSource)
            {
                string content = "";
                if (ede.Text != null && ede.Text.Length > 0)
                {
                    content = "\"" + ede.Text + "\"";
                }
                else if (!string.IsNullOrEmpty(ede.SystemFieldKey))
                {
                    // Enum.Parse throws ArgumentException when the key names no member of
                    // SystemFieldType.
                    string systemTypeDesc = ((ExportDataElement.SystemFieldType)Enum.Parse(typeof(ExportDataElement.SystemFieldType), ede.SystemFieldKey)).ToLocalizedString();
                    content = GetLocalResourceObject("SR_SystemField").ToString() + "(" + systemTypeDesc + ")";
                }
                else if (ede.DocTypeFieldId != null &&
                    ede.DocTypeFieldId != Guid.Empty)
                {
                    DocTypeField dtf = new DocTypeField();
                    if (dtf.LoadByPrimaryKey(ede.DocTypeFieldId.Value))
                    {
                        content = GetLocalResourceObject("SR_Field").ToString() + "(" + dtf.Name + ")";
                    }
                }

                ede.Content = content;
            }
        }

        /// <summary>
        /// Performs the actual datagrid bind function
        /// </summary>
        private void BindData()
        {
            // Elements are built first because their count, together with the saved page number,
            // goes to dgElements.SetPageFromSession; its result is written back under the same
            // session key.
            this.BuildElements();

            // See if its our first call and define the page index session value if needed
            this.Session.Add(sessionExportElementsPageNo,
                this.dgElements.SetPageFromSession(this.Session[sessionExportElementsPageNo],
                this.ExportDataElementDataSource.Count));

            // Columns are added only while colFormatIndex is -1. Id and Sequence are bound but
            // hidden, and Id becomes the data key read by dgElements_ItemCommand.
            if (colFormatIndex == -1)
            {
                // Define bound grid columns
                BoundColumn iBoundCol = null;

                iBoundCol = new BoundColumn();
                iBoundCol.DataField = "Id";
                iBoundCol.Visible = false;
                dgElements.Columns.Add(iBoundCol);

                iBoundCol = new BoundColumn();
                iBoundCol.DataField = "Sequence";
                iBoundCol.Visible = false;
                dgElements.Columns.Add(iBoundCol);

                iBoundCol = new BoundColumn();
                iBoundCol.DataField = "Content";
                iBoundCol.HeaderText = GetLocalResourceObject("SR_Content").ToString();
                iBoundCol.SortExpression = iBoundCol.DataField;
                dgElements.Columns.Add(iBoundCol);

                iBoundCol = new BoundColumn();
                iBoundCol.DataField = "Format";
                iBoundCol.HeaderText = GetLocalResourceObject("SR_Format").ToString();
                iBoundCol.SortExpression = iBoundCol.DataField;
                dgElements.Columns.Add(iBoundCol);

                iBoundCol = new BoundColumn();
                iBoundCol.DataField = "Description";
                iBoundCol.HeaderText = GetLocalResourceObject("SR_Description").ToString();
                iBoundCol.SortExpression = iBoundCol.DataField;
                dgElements.Columns.Add(iBoundCol);

                dgElements.DataKeyField = "Id";
            }


            this.dgElements.DataSource = this.ExportDataElementDataSource;
            // The element count is passed along with the bind.
            this.dgElements.DataBind(this.ExportDataElementDataSource.Count);
        }

        protected void dgElements_ItemDataBound(object sender, DataGridItemEventArgs e)
        {
            if (e.Item.ItemType == ListItemType.Item ||
                e.Item.ItemType == ListItemType.AlternatingItem ||
                e.Item.ItemType == ListItemType.SelectedItem)
            {
                // Converts the row's position on the page to its position in the whole list. For
                // example, PageSize 10, CurrentPageIndex 2 and ItemIndex 3 give 23.
                int index = e.Item.ItemIndex + (this.dgElements.CurrentPageIndex * this.dgElements.PageSize);

                ImageButton ibMoveUp = e.Item.FindControl("ibMoveUp") as ImageButton;
                ibMoveUp.CommandArgument = index.ToString();
                ibMoveUp.Visible = true;

                // The first element overall cannot move up.
                if (index == 0)
                {
                    ibMoveUp.Visible = false;
                }

                // Show move down
                ImageButton ibMoveDown = e.Item.FindControl("ibMoveDown") as ImageButton;
                ibMoveDown.CommandArgument = index.ToString();
                ibMoveDown.Visible = true;

                // The last element overall cannot move down; with 24 elements that is index 23.
                if (index == this.ExportDataElementDataSource.Count - 1)
                {
                    ibMoveDown.Visible = false;
                }

                // Format text fields
                if (this.colFormatIndex > -1 &&
                    e.Item.Cells[this.colFormatIndex].Text != "&nbsp;")
                {
                    // "&nbsp;" is the grid's marker for an empty cell and is left as is so it is
                    // not encoded into visible text.
                    e.Item.Cells[this.colFormatIndex].Text = Page.Server.HtmlEncode(
                        e.Item.Cells[this.colFormatIndex].Text);
                }

                if (this.colRequiredIndex > -1)
                {
                    // The cell holds the boolean as text, so it is compared with "True" and shown
                    // as the localized Yes or No.
                    if (e.Item.Cells[this.colRequiredIndex].Text == true.ToString())
                    {
                        e.Item.Cells[this.colRequiredIndex].Text = GetLocalResourceObject("SR_Yes").ToString();
                    }
                    else
                    {
                        e.Item.Cells[this.colRequiredIndex].Text = GetLocalResourceObject("SR_No").ToString();
                    }
                }
            }
        }

        protected void dgElements_PageIndexChanged(object sender, DataGridPageChangedEventArgs e)
        {
            // The new page index is saved first because BindData, reached through
            // SetSelectedTemplate, reads it from session.
            this.Session.Add(sessionExportElementsPageNo, e.NewPageIndex);
            this.SetSelectedTemplate(wddExportDataTemplate1.SelectedValue);
        }
        #endregion

        #region Item Template 
        protected void ibAddElement_Click(object sender, ButtonEventArgs e)
        {
            Response.Redirect("~/Classic/Admin/Workflow/AdminWorkflowCreateExportTemplateElement.aspx");
        }
        #endregion

        #region Back (or Cancel) Button Handler
        protected void ibBack_Click(object sender, ButtonEventArgs e)
        {
            // RemoveSessionParms is empty on this page, so the saved template id survives the
            // redirect.
            this.RemoveSessionParms();
            Response.Redirect(this.RedirectLocation);

        }
        #endregion

        public override void RemoveSessionParms()
        { }

        /// <summary>
        /// Returns -1 when the drop-down has no selection. The setter ignores indexes past the last
        /// item; other values are passed to the drop-down unchanged.
        /// </summary>
        private int SelectedTemplateIndex
        {
            get { return this.wddExportDataTemplate1.SelectedItemIndex; }
            set
            {
                int val = value;
                if (val > this.wddExportDataTemplate1.Items.Count - 1)
                {
                    return;
                }
                this.wddExportDataTemplate1.SelectedItemIndex = val;
            }
        }

    }
}
