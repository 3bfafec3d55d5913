/*
 * Lists the capture forms of one doc type in an ASP.NET Web Forms admin grid and sends the user to
 * the pages that add, edit or delete them. The doc type id comes from the base page as
 * _editDocTypeId. When it is empty, OnInit sends the user back to the doc type list. On the first
 * request, OnLoad fills the catalog and doc type labels, binds the grid through BindData and
 * decides which add controls to show. The grid's page number is kept in session under
 * sessionCaptureFormsPageNo, so paging survives rebinding.
 */
namespace Dravobex.ContentCentral.WebUI.Classic.Admin.Catalogs
{
	using System;
	using System.Web.UI.WebControls;

	using NetExt;

	using Dravobex.ContentCentral.BusinessObjects;
	using Dravobex.ContentCentral.WebUI.Admin;
	using Dravobex.ContentCentral.WebUI.Controls;

	using Infragistics.WebUI.WebDataInput;

	/// <summary>
	/// Relies on the base page having set _editDocTypeId before OnInit runs its check.
	/// </summary>
	public class AdminDocTypeCaptureForms : DocTypeAdminForAnyCatalogBasePage
	{
		//=========================================================================
		// Controls
		//=========================================================================

		#region  Controls
		protected System.Web.UI.HtmlControls.HtmlHead Head1;
		protected System.Web.UI.HtmlControls.HtmlForm form1;
		protected wucAdminTop WucAdminTop1;
		protected System.Web.UI.WebControls.Label Label4;
		protected System.Web.UI.WebControls.Label Label5;
		protected System.Web.UI.WebControls.Label uxCatalogName;
		protected System.Web.UI.HtmlControls.HtmlTableRow trCatalogDescription;
		protected System.Web.UI.WebControls.Label Label7;
		protected System.Web.UI.WebControls.Label uxCatalogDescription;
		protected System.Web.UI.WebControls.Label Label2;
		protected System.Web.UI.WebControls.Label uxDocType;
		protected System.Web.UI.HtmlControls.HtmlTableRow trDocTypeDescription;
		protected System.Web.UI.WebControls.Label Label1;
		protected System.Web.UI.WebControls.Label uxDocTypeDescription;
		protected GridViewWithPageInfo uxCaptureFormsGrid;
		protected WebImageButton uxAddCaptureForm;
		protected System.Web.UI.WebControls.LinkButton lbCreateDynamic;
		protected WebImageButton uxBack;
		#endregion

		//=========================================================================
		// Methods - Event Handling
		//=========================================================================

		#region  protected overrides void OnInit(e)
		protected override void OnInit(System.EventArgs e)
		{
			base.OnInit(e);

			// An empty id means no doc type is being edited. Response.Redirect(url) ends the
			// request, so OnLoad never runs with an empty id.
			if (this._editDocTypeId == Guid.Empty)
			{
				RemoveSessionParms();
				Response.Redirect("~/Classic/Admin/Catalogs/AdminDocTypes.aspx");
			}
		}
		#endregion

		#region  protected override void OnLoad(e)
		protected override void OnLoad(System.EventArgs e)
		{
			base.OnLoad(e);

			// Labels and grid are filled only on the first request. Postbacks rely on view state,
			// except where paging rebinds explicitly.
			if (!this.IsPostBack)
			{
				Dravobex.ContentCentral.BusinessObjects.DocType dt = new DocType();
				dt.LoadByPrimaryKey(this._editDocTypeId);
				this.uxCatalogName.Text = dt.UpToCatalogByCatalogId.Name;
				if (!string.IsNullOrEmpty(dt.UpToCatalogByCatalogId.Description))
				{
					this.uxCatalogDescription.Text = dt.UpToCatalogByCatalogId.Description;
				}
				else
				{
					this.trCatalogDescription.Visible = false;
				}

				this.uxDocType.Text = dt.Name;
				if (!string.IsNullOrEmpty(dt.Description))
				{
					this.uxDocTypeDescription.Text = dt.Description;
				}
				else
				{
					this.trDocTypeDescription.Visible = false;
				}

				this.BindData();

				// If the doc type already has a dynamic capture form, the normal add button is
				// hidden.
				int countByDT = DocTypeCaptureFormCollection.GetDynamicCountByDocType(this._editDocTypeId);
				if (countByDT > 0)
				{
					this.uxAddCaptureForm.Visible = false;
				}
				// The create-dynamic link is turned on only when the doc type has no capture forms
				// of either kind. For example, 2 ordinary forms and 0 dynamic ones leave the link
				// as the markup sets it, while showing the add button.
				if (DocTypeCaptureFormCollection.GetCountByDocType(this._editDocTypeId) == 0 && countByDT == 0)
				{
					this.lbCreateDynamic.Visible = true;
				}
			}
		}
		#endregion

		//=========================================================================
		// Properties
		//=========================================================================

		#region  private DocTypeCaptureFormCollection CaptureForms
		private DocTypeCaptureFormCollection CaptureForms = new DocTypeCaptureFormCollection();
		#endregion

		//=========================================================================
		// Const
		//=========================================================================

		#region  private const string sessionCaptureFormsPageNo
		private const string sessionCaptureFormsPageNo = "sessionCaptureFormsPageNo";
		#endregion

		//========================================================================
		// Methods - Helpers
		//========================================================================

		#region  private void BuildForms()
		private void BuildForms()
		{
			// Fills the shared CaptureForms collection, which BindData then counts and binds.
			this.CaptureForms.LoadByDocTypeId(this._editDocTypeId);
		}
		#endregion

		#region  private void BindData()
		private void BindData()
		{
			this.BuildForms();

			// Passes the stored page number (null on first visit) and the row count to the grid,
			// then writes the page it returns back under the same session key.
			Session.Add(sessionCaptureFormsPageNo, this.uxCaptureFormsGrid.SetPageFromSession(Session[sessionCaptureFormsPageNo], this.CaptureForms.Count));

			if (Array.IndexOf(this.uxCaptureFormsGrid.DataKeyNames, this.CaptureForms.Query.Id.ToString()) == -1)
			{
				// A hidden Id column, so the grid carries each form's key without showing it.
				BoundField boundField = new BoundField();
				boundField.DataField = this.CaptureForms.Query.Id.ToString();
				boundField.Visible = false;
				this.uxCaptureFormsGrid.Columns.Add(boundField);

				boundField = new BoundField();
				boundField.DataField = this.CaptureForms.Query.Name.ToString();
				boundField.HeaderText = GetLocalResourceObject("SR_Name").ToString();
				// Each visible column sorts on the same field it displays.
				boundField.SortExpression = boundField.DataField;
				boundField.ItemStyle.Font.Bold = true;
				this.uxCaptureFormsGrid.Columns.Add(boundField);

				boundField = new BoundField();
				boundField.DataField = this.CaptureForms.Query.Enabled.ToString();
				boundField.HeaderText = GetLocalResourceObject("SR_Enabled").ToString();
				boundField.SortExpression = boundField.DataField;
				this.uxCaptureFormsGrid.Columns.Add(boundField);

				boundField = new BoundField();
				boundField.DataField = this.CaptureForms.Query.Description.ToString();
				boundField.HeaderText = GetLocalResourceObject("SR_Description").ToString();
				boundField.SortExpression = boundField.DataField;
				this.uxCaptureFormsGrid.Columns.Add(boundField);

				// Makes Id the data key, which marks the columns as built and lets
				// uxCaptureFormsGrid_RowCommand read each row's Id from DataKeys.
				this.uxCaptureFormsGrid.DataKeyNames = new string[] { this.CaptureForms.Query.Id.ToString() };
			}
			this.uxCaptureFormsGrid.DataSource = this.CaptureForms;
			this.uxCaptureFormsGrid.DataBind(this.CaptureForms.Count);
		}
		#endregion

		#region  protected void uxCaptureFormsGrid_RowDataBound(sender, e)
		protected void uxCaptureFormsGrid_RowDataBound(object sender, System.Web.UI.WebControls.GridViewRowEventArgs e)
		{
			// Header, footer and pager rows have no detail or delete buttons.
			if (e.Row.RowType != System.Web.UI.WebControls.DataControlRowType.DataRow)
			{
				return;
			}

			System.Web.UI.WebControls.ImageButton button = e.Row.FindControl("uxDetails") as System.Web.UI.WebControls.ImageButton;
			if (button != null)
			{
				// RowIndex counts rows on the current page, which matches the indexing of DataKeys
				// used in uxCaptureFormsGrid_RowCommand.
				button.CommandArgument = e.Row.RowIndex.ToString();
			}

			System.Web.UI.WebControls.ImageButton button1 = e.Row.FindControl("uxDelete") as System.Web.UI.WebControls.ImageButton;
			if (button1 != null)
			{
				button1.CommandArgument = e.Row.RowIndex.ToString();
			}
		}
		#endregion

		#region  protected void uxCaptureFormsGrid_RowCommand(sender, e)
		protected void uxCaptureFormsGrid_RowCommand(object sender, System.Web.UI.WebControls.GridViewCommandEventArgs e)
		{
			int rowIndex;
			// Commands whose argument is not an integer stop here without redirecting.
			if (!Int32.TryParse(e.CommandArgument.ToString(), out rowIndex))
			{
				return;
			}

			UrlParams url;

			// Maps the row index set in uxCaptureFormsGrid_RowDataBound back to the capture form's
			// Guid.
			Guid captureFormId = (Guid)this.uxCaptureFormsGrid.DataKeys[rowIndex].Value;

			// Matching is case-insensitive, so "Delete" and "delete" both work. Command names
			// other than these two do nothing.
			switch (e.CommandName.ToLowerInvariant())
			{
				case "delete":
					url = new UrlParams("~/Classic/Admin/Catalogs/AdminDeleteDocTypeCaptureForm.aspx");
					// The "N" format writes the Guid as 32 hex digits with no hyphens.
					url["id"] = captureFormId.ToString("N");
					Response.Redirect(url.Url);
					break;

				case "details":
					url = new UrlParams("~/Classic/Admin/Catalogs/AdminDocTypeCaptureFormDetails.aspx");
					url["id"] = captureFormId.ToString("N");
					Response.Redirect(url.Url);
					break;
			}
		}
		#endregion

		#region  protected void uxCaptureFormsGrid_PageIndexChanging(sender, e)
		protected void uxCaptureFormsGrid_PageIndexChanging(object sender, System.Web.UI.WebControls.GridViewPageEventArgs e)
		{
			// The new page is stored before rebinding, because BindData reads it back from
			// session.
			Session.Add(sessionCaptureFormsPageNo, e.NewPageIndex);
			BindData();
		}
		#endregion

		#region  protected void lbCreateDynamic_Click(sender, e)
		protected void lbCreateDynamic_Click(object sender, EventArgs e)
		{
			// Opens the details page with the query flag dynamic=1 and no id.
			Response.Redirect("~/Classic/Admin/Catalogs/AdminDocTypeCaptureFormDetails.aspx?dynamic=1");
		}
		#endregion

		#region  protected void uxAddCaptureForm_Click(sender, e)
		protected void uxAddCaptureForm_Click(object sender, ButtonEventArgs e)
		{
			Response.Redirect("~/Classic/Admin/Catalogs/AdminDocTypeCaptureFormDetails.aspx");
		}
		#endregion

		#region  protected void uxBack_Click(sender, e)
		protected void uxBack_Click(object sender, ButtonEventArgs e)
		{
			// Clears this page's session values before returning to the doc type list.
			RemoveSessionParms();
			Response.Redirect("~/Classic/Admin/Catalogs/AdminDocTypes.aspx");
		}
		#endregion

		#region  public override void RemoveSessionParms()
		/// <summary>
		/// Holds no session values of its own, so the calls from OnInit and uxBack_Click do nothing
		/// here.
		/// </summary>
		public override void RemoveSessionParms()
		{
		}
		#endregion
	}
}
