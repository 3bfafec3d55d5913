/*
 * Shows a confirmation page for deleting one workflow action, chosen by the "id" query-string
 * value. Unlike the report template page, it loads the action in OnInit and redirects to the
 * workflow action list when the id is missing or matches no row. OnLoad fills labels with the
 * type, name, description, catalog, document type and action details, and shows the localized
 * "SR_NA" text wherever a value is absent. Two checks can replace the buttons with an error and a
 * back button: a link to a workflow rule, or the action being flagged as not editable in the UI.
 * Confirm deletes the loaded Action. Each button calls RemoveSessionParms before redirecting to
 * the list.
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
    public class AdminDeleteWorkflowAction : AdminBasePage
    {
        #region Attributes

        /// <summary>
        /// Loaded in OnInit, then read by OnLoad and ibConfirm_Click later in the same request. A
        /// new instance exists for each request.
        /// </summary>
        WorkflowAction Action = new WorkflowAction();

        #endregion Attributes

        #region Web Controls

        protected wucAdminTop WucAdminTop1;
        protected System.Web.UI.WebControls.Label labelHeader;
        protected System.Web.UI.WebControls.Label Label3;
        protected System.Web.UI.WebControls.Label labelActionName;
        protected System.Web.UI.HtmlControls.HtmlTableRow trActionDescription;
        protected System.Web.UI.WebControls.Label Label7;
        protected System.Web.UI.WebControls.Label labelActionDescription;
        protected System.Web.UI.WebControls.Label Label1;
        protected System.Web.UI.WebControls.Label labelActionType;
        protected System.Web.UI.WebControls.Label Label6;
        protected System.Web.UI.WebControls.Label labelCatalogName;
        protected System.Web.UI.WebControls.Label Label2;
        protected System.Web.UI.WebControls.Label labelDocType;
        protected System.Web.UI.WebControls.Label Label5;
        protected System.Web.UI.WebControls.Label labelActionDetails;
        protected System.Web.UI.WebControls.Panel panelError;
        protected System.Web.UI.WebControls.Label labelError;
        protected System.Web.UI.WebControls.Panel panelMainButtons;
        protected Infragistics.WebUI.WebDataInput.WebImageButton ibConfirm;
        protected Infragistics.WebUI.WebDataInput.WebImageButton ibCancel;
        protected System.Web.UI.WebControls.Panel panelBackButton;
        protected Infragistics.WebUI.WebDataInput.WebImageButton ibBack;

        #endregion Web Controls

        #region Event Handlers

        ////////////////////////////////////////////////////////////////////////////////
        protected override void OnInit( EventArgs e )
        {
            // Set before base.OnInit runs, so the value is in place during the base page's
            // initialisation.
            this.PagePermissionType = AdminPermission.PermissionType.Workflow;

            base.OnInit(e);

            // Read once and reused, so the null check and the Guid parse see the same value. A
            // string that is not a valid GUID makes the Guid constructor throw.
            string id = Request.QueryString[ "id" ];

            if( id == null ||
                Action.LoadByPrimaryKey( new Guid( id ) ) == false )
            {
                // Follows the same pattern as the button handlers. This override is empty, so
                // nothing is cleared here yet.
                RemoveSessionParms( );
                Response.Redirect( "~/Admin/Workflow/AdminWorkflowActions.aspx" );
            }
        }

        ////////////////////////////////////////////////////////////////////////////////
        protected override void OnLoad( EventArgs e )
        {
            base.OnLoad( e );

            labelActionType.Text = Action.Type;
            labelActionName.Text = Action.Name;

            if( string.IsNullOrEmpty( Action.Description ) == false )
            {
                labelActionDescription.Text = Action.Description;
            }
            else
            {
                trActionDescription.Visible = false;
            }

            #region Supported Catalogs

            // CatalogId wins when both ids are set. An action with only DocTypeId shows the name
            // of the catalog that owns that document type, and an action with neither shows the
            // localized N/A text.
            if( Action.CatalogId.HasValue )
            {
                labelCatalogName.Text = Action.UpToCatalogByCatalogId.Name;
            }
            else if( Action.DocTypeId.HasValue )
            {
                labelCatalogName.Text = Action.UpToDocTypeByDocTypeId.UpToCatalogByCatalogId.Name;
            }
            else
            {
                labelCatalogName.Text = GetLocalResourceObject( "SR_NA" ).ToString( );
            }

            #endregion Supported Catalogs

            #region Supported Document Types

            // Decided separately from the catalog branch, so an action with only CatalogId shows a
            // catalog name but N/A for the document type.
            if( Action.DocTypeId.HasValue )
            {
                labelDocType.Text = Action.UpToDocTypeByDocTypeId.Name;
            }
            else
            {
                labelDocType.Text = GetLocalResourceObject( "SR_NA" ).ToString( );
            }

            #endregion Supported Document Types

            #region Action Details

            // GetHtmlBasedDetails is called twice: once for this test and once for the label text.
            // A null or empty result shows N/A.
            if( string.IsNullOrEmpty( Action.ActiveActionType.GetHtmlBasedDetails( ) ) == true )
            {
                labelActionDetails.Text = GetLocalResourceObject( "SR_NA" ).ToString( );
            }
            else
            {
                labelActionDetails.Text = Action.ActiveActionType.GetHtmlBasedDetails( );
            }

            #endregion Action Details

            #region Previous Checks

            // The rule check runs first, so when both conditions hold the user sees the rule
            // message. Each failing check also changes the header and returns before the next
            // check.
            if( Action.WorkflowRuleActionCollectionByWorkflowActionId.Count > 0 )
            {
                labelHeader.Text = GetLocalResourceObject( "SR_CannotDeleteAction" ).ToString( );
                labelError.Text = GetLocalResourceObject( "SR_ActionAssociatedWithRule" ).ToString( );
                panelError.Visible = true;
                panelMainButtons.Visible = false;
                panelBackButton.Visible = true;
                return;
            }
            
            // Reads DisableUIEdit through .Value, so this step expects the nullable flag to hold a
            // value for every action that reaches it.
            if( Action.DisableUIEdit.Value == true )
            {
                labelHeader.Text = GetLocalResourceObject( "SR_CannotDeleteAction" ).ToString( );
                labelError.Text = GetLocalResourceObject( "SR_ActionIsSystem" ).ToString( );
                panelError.Visible = true;
                panelMainButtons.Visible = false;
                panelBackButton.Visible = true;
                return;
            }

            #endregion Previous Checks
        }

        #endregion Event Handlers

        #region Web Page Event Handlers

        protected void ibConfirm_Click( object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e )
        {
            // mark as deleted:
            Action.MarkAsDeleted( );
            // Save performs the delete that MarkAsDeleted flagged.
            Action.Save( );

            RemoveSessionParms( );
            Response.Redirect( "~/Admin/Workflow/AdminWorkflowActions.aspx" );
        }

        /// <summary>
        /// Cancel and back do the same thing; they are separate handlers only because each is wired
        /// to its own button.
        /// </summary>
        protected void ibCancel_Click( object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e )
        {
            RemoveSessionParms( );
            Response.Redirect( "~/Admin/Workflow/AdminWorkflowActions.aspx" );
        }

        protected void ibBack_Click( object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e )
        {
            RemoveSessionParms( );
            Response.Redirect( "~/Admin/Workflow/AdminWorkflowActions.aspx" );
        }

        #endregion Web Page Event Handlers

        #region Supporting Methods

        ////////////////////////////////////////////////////////////////////////////////
        public override void RemoveSessionParms( )
        {
        }

        #endregion Supporting Methods
    }
}
