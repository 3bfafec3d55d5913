/*
 * Lists all report templates in a paged grid whose columns are built in code, and routes each
 * row's buttons to detail, delete or download. BindData runs on the first request and on every
 * page change. It loads all templates, restores the page number kept in session, and adds the
 * columns only when DataKeyNames does not yet hold the Id name. RowDataBound stores each row's
 * index as the command argument of its three buttons, hides download when the template has no
 * file, and replaces the raw Enabled and Type values with localized text. RowCommand reads the
 * index back and uses DataKeys to get the template Id. Columns are found by localized header text,
 * so headers must match those resource strings.
 */
#region using

using System;

using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using Dravobex.NetExt;

using Infragistics;
using Infragistics.Web.UI.LayoutControls;
using Infragistics.Web.UI.GridControls;
using Infragistics.Web.UI.EditorControls;
using Infragistics.Web.UI.ListControls;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.WebUI.Controls;
using EntitySpaces.Core;
using System.Linq;

#endregion using

namespace Dravobex.ContentCentral.WebUI.Admin
{
    /// <summary>
    /// Admin page that lists all report templates for a system.
    /// </summary>
    public class AdminReportTemplates : AdminBasePage
    {
        #region Attributes

        /// <summary>
        /// The instance created here is never loaded. BindData replaces it with a freshly loaded
        /// collection each time it runs.
        /// </summary>
        private ReportTemplateCollection ReportTemplates = new ReportTemplateCollection( );

        /// <summary>
        /// Session key for the grid's page index. The page-change handler writes it, and BindData
        /// reads it and writes it back.
        /// </summary>
        private const string sessionReportTemplatesPageNo = "sessionReportTemplatesPageNo";

        #endregion Attributes

        #region Web Controls

        protected wucAdminTop WucAdminTop1;
        protected System.Web.UI.WebControls.Label Label4;
        protected GridViewWithPageInfo uxReportTemplateGrid;
        protected Infragistics.WebUI.WebDataInput.WebImageButton uxAddTemplate;
        protected Infragistics.WebUI.WebDataInput.WebImageButton uxBack;

        #endregion Web Controls

        #region Event Handlers

        protected override void OnInit( EventArgs e )
        {
            // Set before base.OnInit, so the value is in place during the base page's
            // initialisation.
            this.PagePermissionType = AdminPermission.PermissionType.ReportTemplates;

            base.OnInit( e );
        }

        ////////////////////////////////////////////////////////////////////////////////
        protected override void OnLoad( EventArgs e )
        {
            base.OnLoad( e );

            // Postbacks do not rebind here. Paging rebinds through
            // uxReportTemplateGrid_PageIndexChanging.
            if( IsPostBack == false )
            {
                BindData( );
            }
        }

        ////////////////////////////////////////////////////////////////////////////////
        private void BindData( )
        {
            ReportTemplates = new ReportTemplateCollection( );
            ReportTemplates.LoadAll( );
            // SetPageFromSession receives the stored page and the total row count. Its result is
            // stored back under the same key, so the session value is refreshed on every bind.
            Session.Add( sessionReportTemplatesPageNo, uxReportTemplateGrid.SetPageFromSession( Session[ sessionReportTemplatesPageNo ], ReportTemplates.Count ) );

            //DO NOT DISPLAY ID PROPERTY
            if( Array.IndexOf( uxReportTemplateGrid.DataKeyNames, ReportTemplates.Query.Id.ToString( ) ) == -1 )
            {
                #region Normal Grid Construction

                // The Id column is added but hidden. Later in this block, DataKeyNames is set, and
                // the check above relies on it to avoid adding the columns again.
                BoundField bfId = new BoundField( );
                bfId.DataField = ReportTemplateMetadata.ColumnNames.Id;
                bfId.Visible = false;
                uxReportTemplateGrid.Columns.Add( bfId );

                BoundField bfEnabled = new BoundField();
                bfEnabled.DataField = ReportTemplateMetadata.ColumnNames.Enabled;
                // The header text also serves as a lookup key: RowDataBound finds this column by
                // the same SR_Enabled resource string.
                bfEnabled.HeaderText = GetLocalResourceObject( "SR_Enabled" ).ToString();
                bfEnabled.SortExpression = bfEnabled.DataField;
                uxReportTemplateGrid.Columns.Add( bfEnabled );

                BoundField bfName = new BoundField( );
                bfName.DataField = ReportTemplateMetadata.ColumnNames.Name;
                bfName.HeaderText = GetLocalResourceObject( "SR_Name" ).ToString( );
                bfName.SortExpression = bfName.DataField;
                bfName.ItemStyle.Font.Bold = true;
                uxReportTemplateGrid.Columns.Add( bfName );

                BoundField bfType = new BoundField();
                bfType.DataField = ReportTemplateMetadata.ColumnNames.Type;
                bfType.HeaderText = GetLocalResourceObject("SR_Type").ToString();
                bfType.SortExpression = bfType.DataField;
                uxReportTemplateGrid.Columns.Add( bfType );

                // Makes DataKeys[rowIndex].Value return the template Id in RowDataBound and
                // RowCommand.
                uxReportTemplateGrid.DataKeyNames = new string[ ] { ReportTemplateMetadata.ColumnNames.Id };

                #endregion Normal Grid Construction
            }

            uxReportTemplateGrid.DataSource = ReportTemplates;
            // Passes the total count along with the data source, the same count used for the page
            // lookup above.
            uxReportTemplateGrid.DataBind( ReportTemplates.Count );
        }

        ////////////////////////////////////////////////////////////////////////////////
        protected void uxReportTemplateGrid_RowDataBound( object sender, GridViewRowEventArgs e )
        {
            // Header, footer and pager rows have no data key and none of the image buttons, so
            // only data rows are processed.
            if( e.Row.RowType != DataControlRowType.DataRow ) return;

            Guid id = (Guid)uxReportTemplateGrid.DataKeys[ e.Row.RowIndex ].Value;
            ImageButton imageButton = e.Row.FindControl( "uxDetails" ) as ImageButton;
            // The argument is the row index within the current page, not the Id. RowCommand
            // converts it back to an Id through DataKeys.
            imageButton.CommandArgument = e.Row.RowIndex.ToString( );
            imageButton = e.Row.FindControl("uxDelete") as ImageButton;
            imageButton.CommandArgument = e.Row.RowIndex.ToString();
            // From here on, imageButton refers to the download button, so the hiding below applies
            // only to that button.
            imageButton = e.Row.FindControl( "uxDownload" ) as ImageButton;
            imageButton.CommandArgument = e.Row.RowIndex.ToString();

            // hide the downlad button when there is no file to download:
            ReportTemplate rt = new ReportTemplate( );
            // Loads the row's template again by its key, one lookup per row. The download button
            // is also hidden when the key no longer matches a row.
            if( rt.LoadByPrimaryKey( id ) == false || rt.HasFileForDownload == false )
            {
                imageButton.Visible = false;
            }

            int enabledColumnIndex = uxReportTemplateGrid.GetColumnIndexByHeaderText( GetLocalResourceObject( "SR_Enabled" ).ToString( ) );

            // The bound cell holds the boolean's string form, "True" or "False". Any other text,
            // such as an empty cell, shows the localized "No".
            if( e.Row.Cells[ enabledColumnIndex ].Text == true.ToString( ) )
            {
                e.Row.Cells[ enabledColumnIndex ].Text = GetLocalResourceObject( "SR_Yes" ).ToString( );
            }
            else
            {
                e.Row.Cells[ enabledColumnIndex ].Text = GetLocalResourceObject( "SR_No" ).ToString( );
            }

            int typeColumnIndex = uxReportTemplateGrid.GetColumnIndexByHeaderText( GetLocalResourceObject( "SR_Type" ).ToString( ) );
            
            // Enum.Parse needs the cell text to be a ReportType member name and throws on anything
            // else, such as an empty cell.
            var type = (ReportTemplate.ReportType)Enum.Parse(typeof(ReportTemplate.ReportType), e.Row.Cells[typeColumnIndex].Text );
            e.Row.Cells[typeColumnIndex].Text = type.ToLocalizedString<ReportTemplate.ReportType>( );
        }

        protected void uxReportTemplateGrid_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            int rowId = 0;

            // A non-numeric argument ends the handler without doing anything.
            if( int.TryParse( e.CommandArgument.ToString( ), out rowId ) == false )
            {
                return;
            }

            // Despite its name, type holds the row's template Id taken from DataKeys.
            var type = (Guid)uxReportTemplateGrid.DataKeys[rowId].Value;

            switch(e.CommandName.ToLowerInvariant())
            {
                case "delete":
                {
                    var urlParams = new UrlParams( "~/Admin/AdminDeleteReportTemplate.aspx" );
                    // The "N" format gives 32 hex digits with no hyphens.
                    urlParams[ "id" ] = type.ToString( "N" );
                    Response.Redirect( urlParams.Url );
                    break;
                }

                case "details":
                {
                    var urlParams = new UrlParams( "~/Admin/AdminReportTemplateDetails.aspx" );
                    urlParams[ "id" ] = type.ToString( "N" );
                    Response.Redirect( urlParams.Url );
                    break;
                }

                case "download":
                {
                    Response.Clear( );
                    // Passing false keeps the thread running. SuppressContent stops the page body
                    // from being sent after the redirect headers, and CompleteRequest skips the
                    // remaining pipeline steps. The API path uses the hyphenated "D" format.
                    Response.Redirect( ResolveUrl( "~/api/react/admin/report-templates/" + type.ToString( "D" ) + "/download" ), false );

                    // prevents a "call stack" popup that happens when trying to 
                    // download a template
                    Response.SuppressContent = true;
                    Context.ApplicationInstance.CompleteRequest( );
                    break;
                }
            }
        }

        protected void uxReportTemplateGrid_PageIndexChanging( object sender, GridViewPageEventArgs e )
        {
            // Stored before BindData runs, so SetPageFromSession reads the new page index.
            Session.Add( sessionReportTemplatesPageNo, e.NewPageIndex );
            BindData();
        }

        protected void uxAddTemplate_Click( object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e )
        {
            Response.Redirect( "~/Admin/AdminReportTemplateDetails.aspx" );
        }

        protected void uxBack_Click( object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e )
        {
            RemoveSessionParms( );
            Response.Redirect( "~/Admin/AdminMainMenu.aspx" );
        }

        #endregion Event Handlers

        #region Supporting Methods

        public override void RemoveSessionParms( )
        {
        }

        #endregion Supporting Methods
    }
}
