/*
 * Lists ODBC external data sources in a paged grid and handles its row commands. Details and
 * delete redirect to other pages with the row's id, and test opens a connection and shows the
 * outcome in the TestResult column. Data is loaded and bound on the first request; on postbacks
 * the collection field starts empty, so the test command reloads it before using it. Row buttons
 * carry their row index as CommandArgument, and the grid's DataKeys turn that index back into the
 * record's Guid. The current page number is kept in session under one key shared by BindData and
 * the paging handler.
 */
using System;
using System.Data;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using Infragistics.WebUI.WebDataInput;

using Dravobex.ASPNET.Controls;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.NetExt;
using Dravobex.NetExt.Data.Odbc;

using EntitySpaces.Core;

namespace Dravobex.ContentCentral.WebUI.Classic.Admin
{
	public partial class AdminExternalDataSources : Dravobex.ContentCentral.WebUI.Admin.AdminBasePage
	{
		#region Fields

		private const string sessionExternalDataSourcesPageNo = "sessionExternalDataSourcesPageNo";

		private ExternalDataSourceCollection ExternalDataSources = new ExternalDataSourceCollection();

		#endregion

		#region UI Events

		protected override void OnInit(EventArgs e)
		{
			PagePermissionType = AdminPermission.PermissionType.ExternalDataSources;
			base.OnInit(e);
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			if (!IsPostBack)
			{
				BuildDataSources();
				BindData();
			}
		}

		private void BuildDataSources()
		{
			ExternalDataSources = new ExternalDataSourceCollection();
			ExternalDataSources.LoadAllOdbc();
		}

		private void BindData()
		{
			// The page stored in session and the row count go to SetPageFromSession, and its
			// result is stored back, so later binds and paging share one value.
			Session.Add(sessionExternalDataSourcesPageNo, uxDataSourceGrid.SetPageFromSession(Session[sessionExternalDataSourcesPageNo], ExternalDataSources.Count));

			// Columns are built only while DataKeyNames lacks the string form of the query's Id
			// column. The block ends by setting DataKeyNames, which RowCommand needs to map row
			// indexes to Guids.
			if ( Array.IndexOf( uxDataSourceGrid.DataKeyNames, ExternalDataSources.Query.Id.ToString() ) == -1 )
			{
				BoundField field = new BoundField();
				field.DataField = "Id";
				field.Visible = false;
				uxDataSourceGrid.Columns.Add( field );
				
				field = new BoundField();
				field.DataField = "Name";
				field.HeaderText = GetLocalResourceObject("SR_Name").ToString();
				field.SortExpression = field.DataField;
				field.ItemStyle.Font.Bold = true;
				uxDataSourceGrid.Columns.Add( field );

				field = new BoundField();
				field.DataField = "Description";
				field.HeaderText = GetLocalResourceObject("SR_Description").ToString();
				field.SortExpression = field.DataField;
				uxDataSourceGrid.Columns.Add( field );

				// A ButtonField puts the row index in CommandArgument by itself, and the test case
				// parses it.
				ButtonField buttonField = new ButtonField();
				buttonField.ButtonType = ButtonType.Button;
				buttonField.CommandName = "Test";
				buttonField.Text = GetLocalResourceObject("SR_TestButton").ToString();
				uxDataSourceGrid.Columns.Add( buttonField );

				field = new BoundField();
				field.DataField = "TestResult";
				field.HeaderText = GetLocalResourceObject("SR_TestResult").ToString();
				field.SortExpression = field.DataField;
				field.ItemStyle.Font.Bold = true;
				uxDataSourceGrid.Columns.Add( field );

				uxDataSourceGrid.DataKeyNames = new string[] { "Id" };
			}

			uxDataSourceGrid.DataSource = ExternalDataSources;
			uxDataSourceGrid.DataBind( ExternalDataSources.Count );
		}

		protected void uxDataSourceGrid_RowDataBound(object sender, GridViewRowEventArgs e)
		{
			if (e.Row.RowType != DataControlRowType.DataRow)
			{
				return;
			}

			// The template buttons get the row index here, because they do not receive it from the
			// grid.
			ImageButton imageButton = e.Row.FindControl("uxDetails") as ImageButton;
			imageButton.CommandArgument = e.Row.RowIndex.ToString();
			imageButton = e.Row.FindControl("uxDelete") as ImageButton;
			imageButton.CommandArgument = e.Row.RowIndex.ToString();
		}

		protected void uxDataSourceGrid_RowCommand(object sender, GridViewCommandEventArgs e)
		{
			int index = 0;
			UrlParams url;
			Guid id = Guid.Empty;

			// The command name is lowercased, so the ButtonField's "Test" command matches the
			// "test" case.
			switch (e.CommandName.ToLowerInvariant())
			{
				case "delete":
					if (!int.TryParse(e.CommandArgument.ToString(), out index))
					{
						return;
					}

					id = (Guid)uxDataSourceGrid.DataKeys[index].Value;
					url = new UrlParams("~/Classic/Admin/AdminDeleteExternalDataSource.aspx");
					url["id"] = id.ToString("N");
					Response.Redirect(url.Url);
					break;
				case "details":
					if (!int.TryParse(e.CommandArgument.ToString(), out index))
					{
						return;
					}

					id = (Guid)uxDataSourceGrid.DataKeys[index].Value;
                    url = new UrlParams("~/Classic/Admin/AdminExternalDataSourceDetails.aspx");
					url["id"] = id.ToString("N");
					Response.Redirect(url.Url);
					break;
				case "test":
					if (!int.TryParse(e.CommandArgument.ToString(), out index))
					{
						return;
					}

					id = (Guid)uxDataSourceGrid.DataKeys[index].Value;
					// The collection field is empty on postbacks, so the rows are reloaded before
					// FindByPrimaryKey and before BindData shows the result.
					BuildDataSources();
					ExternalDataSource eds = ExternalDataSources.FindByPrimaryKey( id );
					
					OdbcDataSource dsc = new OdbcDataSource( eds.OdbcDsn, eds.OdbcUsername, eds.OdbcPassword, eds.UseBracketedConnectionString.Value );

					// A failed connection puts the exception message in TestResult. If the
					// connection works but the product name or version query throws, the inner
					// catch shows the plain success text instead of the product and version.
					try
					{
						dsc.TestConnection();
						string productString = string.Empty;

						try
						{
							string productName = OdbcDataSourceCommand.GetDataSourceProductName( dsc );
							string productVersion = OdbcDataSourceCommand.GetDataSourceProductVersion( dsc );
							productString = string.Format( GetLocalResourceObject("SR_ProductStringFormat").ToString(), productName, productVersion );
						}
						catch
						{
							productString = GetLocalResourceObject("SR_TestSucceeded").ToString();
						}

						// TestResult is set only on the in-memory record and shows through the
						// rebind below; nothing here saves it.
						eds.TestResult = productString;
					}
					catch (Exception exc)
					{
						eds.TestResult = exc.Message;
					}

					BindData();
					break;
			}
		}

		protected void uxDataSourceGrid_PageIndexChanging(object sender, GridViewPageEventArgs e)
		{
			// The new page is stored before rebinding, so SetPageFromSession picks it up.
			Session.Add(sessionExternalDataSourcesPageNo, e.NewPageIndex);

			BindData();
		}

		protected void uxAddDataSource_Click(object sender, ButtonEventArgs e)
		{
            // No id is passed in the query string, so the details page starts a new record.
            Response.Redirect("~/Classic/Admin/AdminExternalDataSourceDetails.aspx");
		}

		protected void uxBack_Click(object sender, ButtonEventArgs e)
		{
			RemoveSessionParms();
			Response.Redirect("~/Classic/Admin/AdminMainMenu.aspx");
		}

		public override void RemoveSessionParms()
		{
		}
		#endregion
	}
}
