/*
 * Lists every packet template in a paged grid sorted by name, and routes the row buttons to the
 * details and delete pages. BindData loads the templates, restores the page number saved in
 * session, adds the grid's columns once and binds. RowDataBound then shows localized yes/no text
 * for the enabled flag and replaces the primary document type id with that type's name. It finds
 * both columns by their localized header text. Paging stores the new page index in session and
 * calls BindData again, so the grid reopens on the same page.
 */
using System;
using System.Web.UI.WebControls;

using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.WebUI.Controls;
using Dravobex.NetExt;

namespace Dravobex.ContentCentral.WebUI.Admin
{
    public partial class AdminPacketTemplates : AdminBasePage
    {
        #region Member Variables

        /// <summary>
        /// Reloaded by each BindData call. It is the grid's data source and supplies the row count
        /// that paging uses.
        /// </summary>
        private PacketTemplateCollection PacketTemplates = new PacketTemplateCollection();
        /// <summary>
        /// Localized header of the primary document type column, kept so RowDataBound can find that
        /// column by its header text.
        /// </summary>
        private string headerPrimaryDocType = "";

        /// <summary>
        /// Session key under which the grid's current page index survives postbacks and visits to
        /// other pages.
        /// </summary>
        private const string sessionPacketTemplatesPageNo = "sessionPacketTemplatesPageNo";

        #endregion

        #region Events

        protected override void OnInit(EventArgs e)
        {
            // Set before base.OnInit so the base page already knows which admin permission this
            // page belongs to during its own init.
            this.PagePermissionType = AdminPermission.PermissionType.PacketTemplates;
            base.OnInit(e);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Read on every request, postbacks included, because paging rebinds the grid and
            // RowDataBound needs this header again.
            this.headerPrimaryDocType = base.GetLocalResourceObject("SR_PrimaryDocType").ToString();

            if (!IsPostBack)
            {
                BindData();
            }
        }

        #endregion

        #region Methods

        private void BuildDataSources()
        {
            // Sorted by name ascending on the query before LoadAll, so rows and page boundaries
            // follow that order.
            this.PacketTemplates.Query.OrderBy(this.PacketTemplates.Query.Name.Ascending);
            this.PacketTemplates.LoadAll();
        }

        private void BindData()
        {
            BuildDataSources();

            // SetPageFromSession receives the saved page index and the current row count, and
            // whatever page index it returns is stored back under the same key.
            Session.Add(sessionPacketTemplatesPageNo, 
                this.gvTemplates.SetPageFromSession(Session[sessionPacketTemplatesPageNo],
                    this.PacketTemplates.Count));

            // Keeps the columns from being added twice. They are added only while DataKeyNames
            // does not contain the Id column's name, and this block sets DataKeyNames to Id as its
            // final step.
            if (Array.IndexOf(this.gvTemplates.DataKeyNames, this.PacketTemplates.Query.Id.ToString()) == -1)
            {
                // The hidden Id column comes first. The Id values that RowCommand reads come from
                // DataKeys, not from this cell.
                BoundField bf = new BoundField();
                bf.DataField = "Id";
                bf.Visible = false;
                this.gvTemplates.Columns.Add(bf);

                bf = new BoundField();
                bf.DataField = "Enabled";
                bf.HeaderText = base.GetLocalResourceObject("SR_Enabled").ToString();
                bf.SortExpression = bf.DataField;
                bf.ItemStyle.Font.Bold = true;
                this.gvTemplates.Columns.Add(bf);

                bf = new BoundField();
                bf.DataField = "Name";
                bf.HeaderText = base.GetLocalResourceObject("SR_Name").ToString();
                bf.SortExpression = bf.DataField;
                bf.ItemStyle.Font.Bold = true;
                this.gvTemplates.Columns.Add(bf);

                bf = new BoundField();
                bf.DataField = "Description";
                bf.HeaderText = base.GetLocalResourceObject("SR_Description").ToString();
                bf.SortExpression = bf.DataField;
                this.gvTemplates.Columns.Add(bf);

                bf = new BoundField();
                bf.DataField = "PrimaryDocTypeId";
                // Uses the stored header text so that RowDataBound's header lookup matches this
                // column.
                bf.HeaderText = this.headerPrimaryDocType;
                bf.SortExpression = bf.DataField;
                this.gvTemplates.Columns.Add(bf);

                this.gvTemplates.DataKeyNames = new string[] { "Id" };
            }

            this.gvTemplates.DataSource = this.PacketTemplates;
            this.gvTemplates.DataBind(this.PacketTemplates.Count);
        }

        #endregion

        #region Grid Events

        protected void gvTemplates_RowDataBound(Object sender, GridViewRowEventArgs e)
        {
            // only interested in data rows
            if (e.Row.RowType != DataControlRowType.DataRow)
            {
                return;
            }

            ImageButton detailsButton = e.Row.FindControl("uxDetails") as ImageButton;
            // The row index is the command argument, and RowCommand uses it to read the row's Id
            // from DataKeys.
            detailsButton.CommandArgument = e.Row.RowIndex.ToString();

            ImageButton deleteButton = e.Row.FindControl("uxDelete") as ImageButton;
            deleteButton.CommandArgument = e.Row.RowIndex.ToString();

            int headerIndex = gvTemplates.GetColumnIndexByHeaderText(
                base.GetLocalResourceObject("SR_Enabled").ToString());

            if (headerIndex > -1)
            {
                // The cell holds the bound value's text. Only an exact match with
                // Boolean.TrueString becomes yes; anything else, empty text included, becomes no.
                if (e.Row.Cells[headerIndex].Text == Boolean.TrueString)
                {
                    e.Row.Cells[headerIndex].Text = Dravobex.ContentCentral.BusinessObjects.ResourceFiles.LocalizedResources.SR_Yes;

                }
                else
                {
                    e.Row.Cells[headerIndex].Text = Dravobex.ContentCentral.BusinessObjects.ResourceFiles.LocalizedResources.SR_No;
                }
            }

            headerIndex = gvTemplates.GetColumnIndexByHeaderText(this.headerPrimaryDocType);

            if (headerIndex > -1)
            {
                Guid guid = Guid.Empty;

                // If the cell text cannot be parsed, the exception is swallowed and guid stays
                // Guid.Empty.
                try
                {
                    guid = new Guid(e.Row.Cells[headerIndex].Text);
                }
                catch { }

                DocType doctype = new DocType();

                // The cell is rewritten only when a document type loads for that guid; otherwise
                // it keeps the raw id text.
                if(doctype.LoadByPrimaryKey(guid))
                {
                    e.Row.Cells[headerIndex].Text = doctype.Name;
                }
            }
        }

        protected void gvTemplates_RowCommand(Object sender, GridViewCommandEventArgs e)
        {
            int rowIndex = 0;
            Guid id = Guid.Empty;
            UrlParams url;

            // Command names are compared in lower case, so Delete and delete behave alike. Other
            // commands do nothing.
            switch (e.CommandName.ToLowerInvariant())
            {
                case "delete":

                    // A command argument that is not numeric ends the command without any
                    // redirect.
                    if (!int.TryParse(e.CommandArgument.ToString(), out rowIndex))
                    {
                        return;
                    }

                    id = (Guid)this.gvTemplates.DataKeys[rowIndex].Value;

                    url = new UrlParams("~/Admin/AdminDeletePacketTemplate.aspx");
                    // Format N writes the Guid as 32 hex digits without hyphens, for example
                    // 0f8fad5bd9cb469fa16570867728950e.
                    url["id"] = id.ToString("N");
                    Response.Redirect(url.Url);

                    return;

                case "details":

                    if (!int.TryParse(e.CommandArgument.ToString(), out rowIndex))
                    {
                        return;
                    }

                    id = (Guid)this.gvTemplates.DataKeys[rowIndex].Value;

                    url = new UrlParams("~/Admin/AdminPacketTemplateDetails.aspx");
                    url["id"] = id.ToString("N");
                    Response.Redirect(url.Url);

                    return;

            }
        }

        protected void gvTemplates_PageIndexChanging(Object sender, GridViewPageEventArgs e)
        {
            // The new index is saved first because BindData reads the page number back from
            // session rather than from the event.
            Session.Add(sessionPacketTemplatesPageNo, e.NewPageIndex);
            BindData();
        }

        #endregion

        #region Control Events

        protected void ibAddTemplate_Click(Object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
        {
            // Opens the details page with no id query parameter.
            Response.Redirect("~/Admin/AdminPacketTemplateDetails.aspx");
        }

        protected void ibBack_Click(Object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
        {
            RemoveSessionParms();
            Response.Redirect("~/Admin/AdminMainMenu.aspx");
        }

        #endregion

        #region Admin Base Public Overrides
        /// <summary>
        /// Empty override, so ibBack clears no session keys before leaving. The saved page number
        /// stays in session for the next visit.
        /// </summary>
        public override void RemoveSessionParms()
        {

        }
        #endregion
    }
}
