/*
 * Lists the capture forms defined for one document type on an admin page. OnInit sends the user
 * back to the document type list when no document type id is available, and the first,
 * non-postback OnLoad fills the catalog and document type labels, binds the grid and chooses which
 * create controls to show. BindData loads the forms into the CaptureForms field, restores the grid
 * page kept in session, adds the grid columns once and binds. Each row's buttons carry the row
 * index, which RowCommand turns back into the form id through the grid's DataKeys and passes to
 * the delete or details page.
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
using Dravobex.NetExt;

namespace Dravobex.ContentCentral.WebUI.Admin.Catalogs
{
    public partial class AdminDocTypeCaptureForms : DocTypeAdminForAnyCatalogBasePage
    {
        // Defines
        private const string sessionCaptureFormsPageNo = "sessionCaptureFormsPageNo";

        /// <summary>
        /// Filled by BuildForms and used as the grid's data source; it holds data only for the
        /// current request.
        /// </summary>
        private DocTypeCaptureFormCollection CaptureForms = new DocTypeCaptureFormCollection();

        protected override void OnInit(EventArgs e)
        {
            // Runs before the id check because _editDocTypeId is inherited from the base page.
            base.OnInit(e);

            // Verify that we have been given the required id on the query string
            if (_editDocTypeId == Guid.Empty)
            {
                RemoveSessionParms();
                // Response.Redirect with only a URL ends the response, so OnLoad does not run with
                // an empty id.
                Response.Redirect("~/Admin/Catalogs/AdminDocTypes.aspx");
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // On postbacks nothing is refilled here; the grid is rebound only when its page
            // changes.
            if (Page.IsPostBack == false)
            {
                DocType doctype = new DocType();

                doctype.LoadByPrimaryKey(_editDocTypeId);

                uxCatalogName.Text = doctype.UpToCatalogByCatalogId.Name;
                // The description row is hidden rather than shown empty.
                if (string.IsNullOrEmpty(doctype.UpToCatalogByCatalogId.Description))
                {
                    this.trCatalogDescription.Visible = false;
                }
                else
                {
                    uxCatalogDescription.Text = doctype.UpToCatalogByCatalogId.Description;
                }

				uxDocType.Text = doctype.Name;
				if (string.IsNullOrEmpty(doctype.Description))
                {
                    this.trDocTypeDescription.Visible = false;
                }
                else
                {
					uxDocTypeDescription.Text = doctype.Description;
                }

                this.BindData();

                Int32 countDynamic = DocTypeCaptureFormCollection.GetDynamicCountByDocType(_editDocTypeId);
                Int32 countDefined = DocTypeCaptureFormCollection.GetCountByDocType(_editDocTypeId);
                // With a dynamic form present the add button is hidden, so no further forms can be
                // added from here.
                if (countDynamic > 0)
                {
                    // We have a dynamic capture form, so allow only 1 form to be created
                    this.uxAddCaptureForm.Visible = false;
                }
                // The create-dynamic link is only ever made visible, and only when the document
                // type has no forms of either kind; with two defined forms it stays as the markup
                // sets it.
                if (countDefined == 0 && countDynamic == 0)
                {
                    this.lbCreateDynamic.Visible = true;
                }
            }
        }
        #region Private Methods

        private void BuildForms()
        {
            CaptureForms.LoadByDocTypeId(_editDocTypeId);
        }
        /// <summary>
        /// The value that SetPageFromSession returns, given the stored page and the row count, is
        /// written back to session so the next bind starts from it.
        /// </summary>
        private void BindData()
        {
            BuildForms();

            // Remember the page if needed
            Session.Add(sessionCaptureFormsPageNo,
                uxCaptureFormsGrid.SetPageFromSession(Session[sessionCaptureFormsPageNo],
                    CaptureForms.Count));

            // Configure the grid if needed
            if (Array.IndexOf(uxCaptureFormsGrid.DataKeyNames, CaptureForms.Query.Id.ToString()) == -1)
            {
                // Columns are added only while DataKeyNames lacks the Id column name, and
                // DataKeyNames is set at the end of this block, so later BindData calls from
                // paging add no duplicate columns.
                BoundField bf;

                // The Id column is bound but hidden.
                bf = new BoundField();
                bf.DataField = CaptureForms.Query.Id.ToString();
                bf.Visible = false;
                uxCaptureFormsGrid.Columns.Add(bf);

                bf = new BoundField();
                bf.DataField = CaptureForms.Query.Name.ToString();
                bf.HeaderText = GetLocalResourceObject("SR_Name").ToString();
                bf.SortExpression = bf.DataField;
                bf.ItemStyle.Font.Bold = true;
                uxCaptureFormsGrid.Columns.Add(bf);

                bf = new BoundField();
                bf.DataField = CaptureForms.Query.Enabled.ToString();
                bf.HeaderText = GetLocalResourceObject("SR_Enabled").ToString();
                bf.SortExpression = bf.DataField;
                uxCaptureFormsGrid.Columns.Add(bf);

                bf = new BoundField();
                bf.DataField = CaptureForms.Query.Description.ToString();
                bf.HeaderText = GetLocalResourceObject("SR_Description").ToString();
                bf.SortExpression = bf.DataField;
                uxCaptureFormsGrid.Columns.Add(bf);

                // Setting this marks the grid as configured and lets RowCommand read each row's
                // form id from DataKeys.
                uxCaptureFormsGrid.DataKeyNames = new String[] { CaptureForms.Query.Id.ToString() };
            }

            // Populate the grid
            uxCaptureFormsGrid.DataSource = CaptureForms;
            uxCaptureFormsGrid.DataBind(CaptureForms.Count);
        }
        #endregion Private Methods

        /// <summary>
        /// Header, footer and pager rows are skipped, and only data rows get a command argument.
        /// </summary>
        protected void uxCaptureFormsGrid_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            ImageButton ib;

            // Make sure we have only a data row
            if (e.Row.RowType != DataControlRowType.DataRow)
            {
                return;
            }

            //----------------------------------------
            // Configure the details button for the row

            ib = e.Row.FindControl("uxDetails") as ImageButton;
            if (ib != null)
            {
                // RowIndex is the row's position within the current page, which is also its
                // position in DataKeys.
                ib.CommandArgument = e.Row.RowIndex.ToString();
            }
            //----------------------------------------
            
            //----------------------------------------
            // Configure the delete button for the row

            ib = e.Row.FindControl("uxDelete") as ImageButton;
            if (ib != null)
            {
                ib.CommandArgument = e.Row.RowIndex.ToString();
            }
            //----------------------------------------
        }
        protected void uxCaptureFormsGrid_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            // Make sure a valid row index was provided
            Int32 index;
            // A non-integer argument, such as a pager's "Next", ends the handler without action.
            if (!Int32.TryParse(e.CommandArgument.ToString(), out index))
            {
                return;
            }

            // Get the id of the row that was requested
            UrlParams u;
            Guid key = (Guid)uxCaptureFormsGrid.DataKeys[index].Value;

            // Figure out what we have going on
            switch (e.CommandName.ToLowerInvariant())
            {
                case "delete":
                    u = new UrlParams("~/Admin/Catalogs/AdminDeleteDocTypeCaptureForm.aspx");
                    // "N" gives the id as 32 hex digits without hyphens.
                    u["id"] = key.ToString("N");
                    Response.Redirect(u.Url);
                    break;
                case "details":
                    u = new UrlParams("~/Admin/Catalogs/AdminDocTypeCaptureFormDetails.aspx");
                    u["id"] = key.ToString("N");
                    Response.Redirect(u.Url);
                    break;
                default:
                    return;
            }
        }
        /// <summary>
        /// The page number is stored before BindData, because BindData reads it back from session.
        /// </summary>
        protected void uxCaptureFormsGrid_PageIndexChanging(object sender, GridViewPageEventArgs e)
        {
            Session.Add(sessionCaptureFormsPageNo, e.NewPageIndex);
            BindData();
        }

        protected void lbCreateDynamic_Click(object sender, EventArgs e)
        {
            // Unlike the row commands, no id is placed on this URL.
            Response.Redirect("~/Admin/Catalogs/AdminDocTypeCaptureFormDetails.aspx?dynamic=1");
        }

        #region Button Events
        protected void uxAddCaptureForm_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
        {
            Response.Redirect("~/Admin/Catalogs/AdminDocTypeCaptureFormDetails.aspx");
        }

        protected void uxBack_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
        {
            this.RemoveSessionParms();
            Response.Redirect("~/Admin/Catalogs/AdminDocTypes.aspx");
        }

        #endregion

        /// <summary>
        /// Empty, so the calls in OnInit and uxBack_Click remove nothing.
        /// </summary>
        public override void RemoveSessionParms()
        {
        }

    }
}
