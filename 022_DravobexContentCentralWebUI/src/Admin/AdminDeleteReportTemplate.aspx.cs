/*
 * Shows a confirmation page for deleting one report template, chosen by the "id" query-string
 * value, and deletes it when the user confirms. OnInit sets the permission type before the base
 * page runs its own initialisation. OnLoad then loads the record into _deleteItem on every request
 * and fills in the name and description. If any workflow action still references the template,
 * OnLoad switches the page to an error view that offers only a back button. The confirm handler
 * depends on that load, because postback event handlers run after OnLoad. All three buttons return
 * to the report template list.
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

#endregion using

namespace Dravobex.ContentCentral.WebUI.Admin
{
    public class AdminDeleteReportTemplate : AdminBasePage
    {
        #region Web Controls

        protected wucAdminTop WucAdminTop1;
        protected System.Web.UI.WebControls.Label labelHeader;
        protected System.Web.UI.WebControls.Label Label3;
        protected System.Web.UI.WebControls.Label uxName;
        protected System.Web.UI.HtmlControls.HtmlTableRow trDescription;
        protected System.Web.UI.WebControls.Label labelDescription;
        protected System.Web.UI.WebControls.Label uxDescription;
        protected System.Web.UI.WebControls.Panel panelError;
        protected System.Web.UI.WebControls.Label labelError;
        protected System.Web.UI.WebControls.Panel panelMainButtons;
        protected Infragistics.WebUI.WebDataInput.WebImageButton uxConfirm;
        protected Infragistics.WebUI.WebDataInput.WebImageButton uxCancel;
        protected System.Web.UI.WebControls.Panel panelBackButton;
        protected Infragistics.WebUI.WebDataInput.WebImageButton uxBack;

        #endregion Web Controls

        #region Attributes

        /// <summary>
        /// The record that OnLoad loads by key and uxConfirm_Click deletes. A new instance is
        /// created on every request, so the load in OnLoad must succeed before the click handler
        /// can act on the right row.
        /// </summary>
        ReportTemplate _deleteItem = new ReportTemplate( );

        #endregion Attributes

        #region Event Handlers

        ////////////////////////////////////////////////////////////////////////////////
        protected override void OnInit( EventArgs e )
        {
            // Assigned before base.OnInit is called, so the value is already set during the base
            // page's own initialisation.
            this.PagePermissionType = AdminPermission.PermissionType.ReportTemplates;

            base.OnInit( e );
        }

        ////////////////////////////////////////////////////////////////////////////////
        protected override void OnLoad( EventArgs e )
        {
            base.OnLoad( e );

            // A missing id, or a key with no matching row, sends the user back to the list. A
            // value that is not a well-formed GUID makes the Guid constructor throw instead.
            if( Request.QueryString[ "id" ] == null ||
                _deleteItem.LoadByPrimaryKey( new Guid( Request.QueryString[ "id" ] ) ) == false )
            {
                // Response.Redirect with no second argument ends the response, so the code below
                // never runs without a loaded template.
                Response.Redirect( "~/Admin/AdminReportTemplates.aspx" );
            }

            uxName.Text = _deleteItem.Name;

            if( string.IsNullOrEmpty( _deleteItem.Description ) == false )
            {
                uxDescription.Text = _deleteItem.Description;
            }
            else
            {
                // Hides the whole table row, so no empty description line is shown.
                trDescription.Visible = false;
            }

            // A template that workflow actions still use cannot be deleted from this page. The
            // confirm and cancel buttons are hidden, and only the localized error and the back
            // button remain.
            if( _deleteItem.WorkflowActionCollectionByReportTemplateId.Count > 0 )
            {
                labelError.Text = GetLocalResourceObject( "SR_WorkflowActionExists" ).ToString( );
                panelError.Visible = true;
                panelMainButtons.Visible = false;
                panelBackButton.Visible = true;
                return;
            }
        }

        #endregion Event Handlers

        #region Supporting Methods

        ////////////////////////////////////////////////////////////////////////////////
        public override void RemoveSessionParms( )
        {
        }

        #endregion Supporting Methods

        #region Web Page Event Handlers

        protected void uxConfirm_Click( object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e )
        {
            // MarkAsDeleted only flags the entity. The row is removed when Save runs on the next
            // line.
            _deleteItem.MarkAsDeleted( );
            _deleteItem.Save( );

            Response.Redirect( "~/Admin/AdminReportTemplates.aspx" );
        }

        protected void uxCancel_Click( object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e )
        {
            Response.Redirect( "~/Admin/AdminReportTemplates.aspx" );
        }

        protected void uxBack_Click( object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e )
        {
            Response.Redirect( "~/Admin/AdminReportTemplates.aspx" );
        }

        #endregion Web Page Event Handlers
    }
}
