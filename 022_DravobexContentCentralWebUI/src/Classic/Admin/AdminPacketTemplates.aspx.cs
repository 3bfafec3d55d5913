/*
 * Lists every packet template in an admin grid, sorted by name, and lets the user open one, delete
 * one, add a new one or return to the main menu. OnInit sets the page's permission type, and
 * OnLoad reads the localized doc type header before binding the grid on the first request only.
 * BindData loads the templates, restores the page number from session, adds the grid columns in
 * code while DataKeyNames lacks the guard value, and binds. During binding, each row's buttons
 * receive the row index and its Enabled and doc type cells are rewritten. RowCommand maps that
 * index back to the row's Id key and redirects to the delete or details page.
 */
#region

using System;
using System.Data;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Dravobex.ContentCentral.BusinessObjects;
using static Dravobex.ContentCentral.BusinessObjects.AdminPermission;
using Dravobex.ContentCentral.BusinessObjects.ResourceFiles;
using Dravobex.ContentCentral.WebUI.Admin;
using Dravobex.ContentCentral.WebUI.Controls;
using Dravobex.NetExt;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using Infragistics.WebUI.WebDataInput;

#endregion

namespace Dravobex.ContentCentral.WebUI.Classic.Admin {
    /// <summary>
    /// code-behind class for the AdminPacketTemplates.aspx page
    /// </summary>
    public class AdminPacketTemplates : AdminBasePage {

        #region "Constants"

        /// <summary>
        /// Session key for the grid's page index, written by BindData and by the paging handler.
        /// </summary>
        private const string sessionPacketTemplatesPageNo = "sessionPacketTemplatesPageNo";

        #endregion

        #region "UI Controls"

        #region Page Body Controls

        protected HtmlHead Head1;
        protected HtmlForm form1;
        protected wucAdminTop WucAdminTop1;

        protected Label Label4;

        #endregion

        #region Controls in User Control

        protected GridViewWithPageInfo gvTemplates;
        protected WebImageButton ibAddTemplate;
        protected WebImageButton ibBack;

        #endregion

        #endregion

        #region "Private Variables"

        /// <summary>
        /// Filled by BuildDataSources each time the grid is bound.
        /// </summary>
        private PacketTemplateCollection PacketTemplates = new PacketTemplateCollection();

        /// <summary>
        /// Serves both as the doc type column's header and as the text RowDataBound searches for,
        /// so the column can only be found if both uses hold the same string.
        /// </summary>
        private string headerPrimaryDocType = "";
        #endregion

        #region "Page Event Handlers"

        /// <summary>
        /// Handles the event raised to initialize the page.
        /// </summary>
        protected override void OnInit(EventArgs e) {
            // Assigned before base.OnInit runs, so the value is already set during the base
            // class's initialization.
            PagePermissionType = PermissionType.PacketTemplates;
            base.OnInit(e);
        }

        /// <summary>
        /// Handles the event raised after the server control is loaded.
        /// </summary>
        protected override void OnLoad(EventArgs e) {
            base.OnLoad(e);
            // Read on postbacks too, because the paging handler rebinds and RowDataBound needs
            // this text to find the doc type column.
            headerPrimaryDocType = GetLocalResourceObject("SR_PrimaryDocType").ToString();
            if (!IsPostBack) {
                BindData();
            }
        }

        #endregion

        #region "Methods"

        /// <summary>
        /// Builds the data sources.
        /// </summary>
        private void BuildDataSources() {
            // No filter is applied, so LoadAll returns every template, ordered by name ascending.
            PacketTemplates.Query.OrderBy(PacketTemplates.Query.Name.Ascending);
            PacketTemplates.LoadAll();
        }

        /// <summary>
        /// Binds the data to the grid and applies format settings.
        /// </summary>
        private void BindData() {
            BuildDataSources();
            // SetPageFromSession receives the stored value and the row count, and its result is
            // written back under the same key.
            Session.Add(sessionPacketTemplatesPageNo, gvTemplates.SetPageFromSession(Session[sessionPacketTemplatesPageNo], PacketTemplates.Count));
            if (Array.IndexOf(gvTemplates.DataKeyNames, PacketTemplates.Query.Id.ToString()) == -1) {
                // Hidden column that carries the template Id.
                BoundField bfIdField = new BoundField();
                bfIdField.DataField = "Id";
                bfIdField.Visible = false;
                gvTemplates.Columns.Add(bfIdField);
                BoundField bfEnabled = new BoundField();
                bfEnabled.DataField = "Enabled";
                bfEnabled.HeaderText = GetLocalResourceObject("SR_Enabled").ToString();
                bfEnabled.SortExpression = bfEnabled.DataField;
                bfEnabled.ItemStyle.Font.Bold = true;
                gvTemplates.Columns.Add(bfEnabled);
                BoundField bfName = new BoundField();
                bfName.DataField = "Name";
                bfName.HeaderText = GetLocalResourceObject("SR_Name").ToString();
                bfName.SortExpression = bfName.DataField;
                bfName.ItemStyle.Font.Bold = true;
                gvTemplates.Columns.Add(bfName);
                BoundField bfDesc = new BoundField();
                bfDesc.DataField = "Description";
                bfDesc.HeaderText = GetLocalResourceObject("SR_Description").ToString();
                bfDesc.SortExpression = bfDesc.DataField;
                gvTemplates.Columns.Add(bfDesc);
                BoundField bfDocPr = new BoundField();
                bfDocPr.DataField = "PrimaryDocTypeId";
                // Uses the same header text that RowDataBound looks up, so the id-to-name
                // replacement can find this column.
                bfDocPr.HeaderText = headerPrimaryDocType;
                bfDocPr.SortExpression = bfDocPr.DataField;
                gvTemplates.Columns.Add(bfDocPr);

                // Makes DataKeys hold each row's Id, which RowCommand casts to Guid.
                gvTemplates.DataKeyNames = new string[] { "Id" };
            }

            gvTemplates.DataSource = PacketTemplates;
            gvTemplates.DataBind(PacketTemplates.Count);
        }

        #endregion

        #region "UI Event Handlers"

        #region gvTemplates Event Handlers

        /// <summary>
        /// Runs for every row; only data rows are changed.
        /// </summary>
        protected void gvTemplates_RowDataBound(object sender, GridViewRowEventArgs e) {
            //add the row index to the command arguments
            if (e.Row.RowType == DataControlRowType.DataRow) {
                // The row index becomes the CommandArgument, and RowCommand parses it back to read
                // DataKeys.
                ImageButton ibtnDetails = e.Row.FindControl("uxDetails") as ImageButton;
                ibtnDetails.CommandArgument = e.Row.RowIndex.ToString();

                ImageButton ibtnDeleteUser = e.Row.FindControl("uxDelete") as ImageButton;
                ibtnDeleteUser.CommandArgument = e.Row.RowIndex.ToString();

                //change true/false to 'Yes'/'No'
                int enabledIndex = gvTemplates.GetColumnIndexByHeaderText(GetLocalResourceObject("SR_Enabled").ToString());
                // GetColumnIndexByHeaderText returns -1 when no header matches, and the cell is
                // then left untouched.
                if (enabledIndex > -1) {
                    
                    // Only the exact text "True" becomes Yes; any other text, including an empty
                    // cell, becomes No.
                    if (e.Row.Cells[enabledIndex].Text == bool.TrueString) {
                        e.Row.Cells[enabledIndex].Text = Dravobex.ContentCentral.BusinessObjects.ResourceFiles.LocalizedResources.SR_Yes;
                    }
                    else {
                        e.Row.Cells[enabledIndex].Text = Dravobex.ContentCentral.BusinessObjects.ResourceFiles.LocalizedResources.SR_No;
                    }
                }

                //replace primary doc type id with name.
                int headerDocTypeIndex = gvTemplates.GetColumnIndexByHeaderText(headerPrimaryDocType);
                    if (headerDocTypeIndex > -1) {
                    // If the cell text is not a valid Guid, the exception is swallowed and docType
                    // stays Guid.Empty.
                    Guid docType = System.Guid.Empty;
                    try {
                        docType = new Guid(e.Row.Cells[headerDocTypeIndex].Text);
                    }
            catch { }
                    DocType doc = new DocType();
                // Costs one DocType load per row. When no DocType matches, the cell keeps its raw
                // id text; when one matches, that text is replaced by the DocType's Name.
                if (doc.LoadByPrimaryKey(docType)) {
                        e.Row.Cells[headerDocTypeIndex].Text = doc.Name;
                }
            }

            }
        }


        protected void gvTemplates_RowCommand(object sender, GridViewCommandEventArgs e) {
            // make sure index is a valid number
            int iRowIndex = 0;
            UrlParams oURL;
            Guid gDocumentId = System.Guid.Empty;
            // The command name is lowercased, so "Delete" and "delete" both match; any other
            // command is ignored.
            switch (e.CommandName.ToLowerInvariant()) {
                case "delete":
                    // A non-numeric argument ends the handler without redirecting.
                    if (!int.TryParse(e.CommandArgument.ToString(), out iRowIndex))
                        return;

                    // The row index selects the key from DataKeys, whose value is the Guid Id set
                    // up through DataKeyNames.
                    gDocumentId = (Guid)(gvTemplates.DataKeys[iRowIndex].Value);
                    oURL = new UrlParams("~/Classic/Admin/AdminDeletePacketTemplate.aspx");
                    // The "N" format writes the Guid as 32 hex digits without hyphens.
                    oURL["id"] = gDocumentId.ToString("N");
                    Response.Redirect(oURL.Url);
                    break;
                case "details":
                    if (!int.TryParse(e.CommandArgument.ToString(), out iRowIndex))
                        return;
                    // get the template's id
                    gDocumentId = (Guid)(gvTemplates.DataKeys[iRowIndex].Value);
                    // Same lookup as the delete case, but the redirect goes to the details page.
                    oURL = new UrlParams("~/Classic/Admin/AdminPacketTemplateDetails.aspx");
                    oURL["id"] = gDocumentId.ToString("N");
                    Response.Redirect(oURL.Url);
                    break;
            }
        }

        //===============================================================================
        // gvTemplates_PageIndexChanging
        //===============================================================================
        protected void gvTemplates_PageIndexChanging(object sender, GridViewPageEventArgs e) {
            // The new index is stored first, so that BindData passes it to SetPageFromSession.
            Session.Add(sessionPacketTemplatesPageNo, e.NewPageIndex);
            BindData();
        }

        #endregion

        #region Action Bar Event Handlers

        //============================================================
        // ibAddTemplate_Click
        //============================================================
        protected void ibAddTemplate_Click(object sender, ButtonEventArgs e) {
            // Redirects to the details page without an id parameter.
            Response.Redirect(@"~/Classic/Admin/AdminPacketTemplateDetails.aspx");
        }

        //============================================================
        // ibBack_Click
        //============================================================
        protected void ibBack_Click(object sender, ButtonEventArgs e) {
            // Called before leaving so the page's session values are handled first.
            RemoveSessionParms();
            Response.Redirect("~/Classic/Admin/AdminMainMenu.aspx");
        }

        #endregion

        #endregion

        #region "Session State Handling"

        /// <summary>
        /// Has no body, so calling it changes no session state and the stored page number stays in
        /// session.
        /// </summary>
        public override void RemoveSessionParms() {
        }

        #endregion
    }
}
