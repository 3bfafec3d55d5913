/*
 * Lists all report templates in a paged admin grid and routes its row buttons. The grid's columns
 * are created in code during binding, and DataKeyNames lets each row index map back to a template
 * Guid. RowDataBound reloads each template to decide which buttons to show and localizes the
 * Enabled and Type cells. RowCommand turns the row index carried in a button's CommandArgument
 * into a redirect to the details, delete or download endpoint. The page number is kept in session
 * and handed to the grid on each bind.
 */
namespace Dravobex.ContentCentral.WebUI.Classic.Admin
{
    using System;
    using System.Data;
    using System.Linq;
    using System.Web;
    using System.Web.Security;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Web.UI.WebControls.WebParts;
    using Dravobex.ASPNET.Controls;
    using Dravobex.NetExt;
    using Dravobex.ContentCentral.BusinessObjects;
    using Dravobex.ContentCentral.WebUI.Controls;
	using Infragistics.WebUI.WebDataInput;

    public class AdminReportTemplates : Dravobex.ContentCentral.WebUI.Admin.AdminBasePage
    {
        /// <summary>
        /// Session key under which the grid's page index is kept between requests.
        /// </summary>
        const string sessionReportTemplatesPageNo = "sessionReportTemplatesPageNo";

        ReportTemplateCollection ReportTemplates = new ReportTemplateCollection();

		/// <summary>
		/// Cell positions of the details and remove buttons, used only to set tooltips on packet
		/// templates.
		/// </summary>
		private const int ColumnIndexDetails = 0;
        private const int ColumnIndexRemoveItem = 1;

        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected wucAdminTop WucAdminTop1;
        protected System.Web.UI.WebControls.Label Label4;
        protected GridViewWithPageInfo uxReportTemplateGrid;
        protected WebImageButton uxAddTemplate;
        protected WebImageButton uxBack;


        protected override void OnInit(EventArgs e)
        {
            // Set before base.OnInit runs, so the permission type is already in place during the
            // base page's initialization.
            this.PagePermissionType = AdminPermission.PermissionType.ReportTemplates;
            base.OnInit(e);
        }


        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Binds only on the first request; on postbacks the data is rebound only by handlers
            // such as PageIndexChanging.
            if (!this.IsPostBack)
            {
                BindData();
            }
        }


        /// <summary>
        /// Reloads every template on each call, passes the stored page number and the total count
        /// to SetPageFromSession, and stores back whatever that returns.
        /// </summary>
        private void BindData()
        {
            this.ReportTemplates = new ReportTemplateCollection();
            this.ReportTemplates.LoadAll();
            Session.Add(sessionReportTemplatesPageNo, uxReportTemplateGrid.SetPageFromSession(Session[sessionReportTemplatesPageNo], this.ReportTemplates.Count));

			// Columns are added only when DataKeyNames lacks the text of ReportTemplates.Query.Id.
			// Setting DataKeyNames at the end is what RowDataBound and RowCommand rely on to read
			// each row's Guid.
			if (Array.IndexOf<String>(uxReportTemplateGrid.DataKeyNames, this.ReportTemplates.Query.Id.ToString()) == -1)
			{
				var idColumn = new System.Web.UI.WebControls.BoundField();
				idColumn.DataField = "Id";
				idColumn.Visible = false;
				uxReportTemplateGrid.Columns.Add(idColumn);

				var enabledColumn = new System.Web.UI.WebControls.BoundField();
				enabledColumn.DataField = "Enabled";
				enabledColumn.HeaderText = GetLocalResourceObject("SR_Enabled").ToString();
				enabledColumn.SortExpression = enabledColumn.DataField;
				uxReportTemplateGrid.Columns.Add(enabledColumn);

				var nameColumn = new System.Web.UI.WebControls.BoundField();
				nameColumn.DataField = "Name";
				nameColumn.HeaderText = GetLocalResourceObject("SR_Name").ToString();
				nameColumn.SortExpression = nameColumn.DataField;
				nameColumn.ItemStyle.Font.Bold = true;
				uxReportTemplateGrid.Columns.Add(nameColumn);

				var typeColumn = new System.Web.UI.WebControls.BoundField();
				typeColumn.DataField = "Type";
				typeColumn.HeaderText = GetLocalResourceObject("SR_Type").ToString();
				typeColumn.SortExpression = typeColumn.DataField;
				uxReportTemplateGrid.Columns.Add(typeColumn);

				uxReportTemplateGrid.DataKeyNames = new string[] { "Id" };
			}

            uxReportTemplateGrid.DataSource = this.ReportTemplates;
            uxReportTemplateGrid.DataBind(this.ReportTemplates.Count);
        }


		protected void uxReportTemplateGrid_RowDataBound(Object sender, System.Web.UI.WebControls.GridViewRowEventArgs e)
		{
			if (e.Row.RowType != DataControlRowType.DataRow) { return; }

			// Each data row triggers its own LoadByPrimaryKey, so binding a page costs one
			// template load per row. When the load fails, the row is treated as a non-packet
			// template with no download.
			var idValue = (Guid)this.uxReportTemplateGrid.DataKeys[e.Row.RowIndex].Value;
			var tempReportTemplate = new ReportTemplate();

			var hadLoaded = tempReportTemplate.LoadByPrimaryKey(idValue);

			var isPackeTemplate = hadLoaded && tempReportTemplate.TypeEnum == ReportTemplate.ReportType.IncompletePackets;

			// Details button
			var imgButton = e.Row.FindControl("uxDetails") as ImageButton;
			imgButton.CommandArgument = e.Row.RowIndex.ToString();
			// Packet templates get no details or remove button on this page; the cell tooltip
			// carries the localized explanation instead.
			if (isPackeTemplate)
			{
				imgButton.Visible = false;
				e.Row.Cells[ColumnIndexDetails].ToolTip = this.GetLocalResourceObject("SR_CannotModifyPacketTemplateInClassic").ToString(); ;
			}

			// Remove Button
			imgButton = e.Row.FindControl("uxDelete") as ImageButton;
			imgButton.CommandArgument = e.Row.RowIndex.ToString();
			if (isPackeTemplate)
			{
				imgButton.Visible = false;
				e.Row.Cells[ColumnIndexRemoveItem].ToolTip = this.GetLocalResourceObject("SR_CannotModifyPacketTemplateInClassic").ToString(); ;
			}

			// Download Button
			imgButton = e.Row.FindControl("uxDownload") as ImageButton;
			imgButton.CommandArgument = e.Row.RowIndex.ToString();
			if (!hadLoaded || !tempReportTemplate.HasFileForDownload)
			{
				imgButton.Visible = false;
			}

			// The Enabled and Type columns are found by localized header text, so these lookups
			// must use the same resource strings as the column builder. The BoundField renders the
			// boolean as True or False, which is then replaced with the localized Yes or No.
			var enabledColumnIndex = this.uxReportTemplateGrid.GetColumnIndexByHeaderText(this.GetLocalResourceObject("SR_Enabled").ToString());
			if (e.Row.Cells[enabledColumnIndex].Text == "True")
			{
				e.Row.Cells[enabledColumnIndex].Text = GetLocalResourceObject("SR_Yes").ToString();
			}
			else
			{
				e.Row.Cells[enabledColumnIndex].Text = GetLocalResourceObject("SR_No").ToString();
			}

			var typeColumnIndex = this.uxReportTemplateGrid.GetColumnIndexByHeaderText(this.GetLocalResourceObject("SR_Type").ToString());
			// The Type cell holds the enum member name; Enum.Parse throws if a row's text names no
			// ReportType member.
			var typeValue = (ReportTemplate.ReportType)Enum.Parse(typeof(ReportTemplate.ReportType), e.Row.Cells[typeColumnIndex].Text);
            e.Row.Cells[typeColumnIndex].Text = typeValue.ToLocalizedString<ReportTemplate.ReportType>();
		}


		protected void uxReportTemplateGrid_RowCommand(Object sender, GridViewCommandEventArgs e)
		{
			int index = 0;
			// CommandArgument carries the row index set in RowDataBound, and a non-numeric
			// argument ends the handler. Command names are compared in lower case, so the case
			// used in the markup does not matter.
			if (!int.TryParse(e.CommandArgument.ToString(), out index)) { return; }

			Guid idValue = (Guid)this.uxReportTemplateGrid.DataKeys[index].Value;
			UrlParams parms;

			switch (e.CommandName.ToLowerInvariant())
			{
				case "delete":
					parms = new UrlParams("~/Classic/Admin/AdminDeleteReportTemplate.aspx");
					parms[CommonUtil.QuerystringKey.ID] = idValue.ToString("N");
					this.Response.Redirect(parms.Url);
					break;

				case "details":
					parms = new UrlParams("~/Classic/Admin/AdminReportTemplateDetails.aspx");
					parms[CommonUtil.QuerystringKey.ID] = idValue.ToString("N");
					this.Response.Redirect(parms.Url);
					break;

				case "download":
					Response.Clear();
					// Redirect with endResponse false does not abort the thread, so
					// SuppressContent keeps the page body from being written and CompleteRequest
					// skips the rest of the pipeline. This route takes the id in hyphenated D
					// format, while the other two pass N.
					Response.Redirect(ResolveUrl("~/api/react/admin/report-templates/" + idValue.ToString("D") + "/download"), false);
					Response.SuppressContent = true;
					Context.ApplicationInstance.CompleteRequest();
					break;
			}
		}


		protected void uxReportTemplateGrid_PageIndexChanging(Object sender, GridViewPageEventArgs e)
		{
			// Stores the requested page before rebinding so that BindData hands it to
			// SetPageFromSession.
			Session.Add(sessionReportTemplatesPageNo, e.NewPageIndex);
			this.BindData();
		}


        protected void uxAddTemplate_Click(Object sender, ButtonEventArgs e)
		{
			this.Response.Redirect("~/Classic/Admin/AdminReportTemplateDetails.aspx");
		}

        protected void uxBack_Click(Object sender, ButtonEventArgs e)
		{
			this.RemoveSessionParms();
			this.Response.Redirect("~/Classic/Admin/AdminMainMenu.aspx");
		}

		/// <summary>
		/// This function removes all parameters stored in session state that
		/// relate to the AdminReportTemplates class.
		/// </summary>
		public override void RemoveSessionParms()
		{

		}
    }
}
