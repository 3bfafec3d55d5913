using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Dravobex;
using Dravobex.ContentCentral;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.WebUI.Admin;

using EntitySpaces.Core;

namespace Dravobex.ContentCentral.WebUI.Classic.Admin.Catalogs
{
  public partial class AdminDeleteDocTypeCaptureForm : DocTypeAdminForAnyCatalogBasePage
  {
    #region Events --------------------------------------------------------

    /// <summary>
    /// Confirmation page for deleting one capture form of the document type chosen in the base
    /// page.
    /// </summary>
    protected override void OnInit(EventArgs e)
    {
      // The base page sets _editDocTypeId during its OnInit, so the check below has to follow this
      // call.
      base.OnInit(e);

      // make sure we have a doctype
      if (this._editDocTypeId == Guid.Empty)
      {
        // Session parameters are cleared before the redirect so that stale values do not carry
        // over; the override on this page clears nothing.
        RemoveSessionParms();
        Response.Redirect("~/Classic/Admin/Catalogs/AdminDocTypeCaptureForms.aspx");
      }

    }

    #endregion
    //----------------------------------------------------------------------
    #region Event Handlers

    protected override void OnLoad(EventArgs e)
    {
      base.OnLoad(e);

      // The form id comes from the query string. A missing id, or one that matches no row, sends
      // the user back to the list. A value that is not a Guid makes the constructor throw rather
      // than redirect.
      if (Request.QueryString["id"] == null || !this._deleteItem.LoadByPrimaryKey(new Guid(Request.QueryString["id"])))
      {
        Response.Redirect("~/Classic/Admin/Catalogs/AdminDocTypeCaptureForms.aspx");
      }

      DocType dt = new DocType();
      dt.LoadByPrimaryKey(this._editDocTypeId);
      // This reads the parent catalog through the document type, so it assumes the document type
      // row exists.
      this.uxCatalogName.Text = dt.UpToCatalogByCatalogId.Name;
      this.uxDocType.Text = dt.Name;
      this.uxName.Text = this._deleteItem.Name;
      this.uxDescription.Text = this._deleteItem.Description;

      // A form flagged as not deletable shows the reason and only a Back button. DisableDelete
      // must hold a value, because .Value on a null throws.
      if (this._deleteItem.DisableDelete.Value)
      {
        this.labelError.Text = GetLocalResourceObject("SR_CannotDelete").ToString();
        this.panelError.Visible = true;
        this.panelMainButtons.Visible = false;
        this.panelBackButton.Visible = true;
        return;
      }

    }

    #endregion
    //------------------------------------------------------------------------
    #region Methods

    public override void RemoveSessionParms()
    {
    }

    /// <summary>
    /// Deletion depends on the Confirm button being hidden for protected forms; this handler does
    /// not check DisableDelete again itself.
    /// </summary>
    protected void uxConfirm_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
    {
      // _deleteItem was loaded in OnLoad during this same postback, so the handler deletes the row
      // named by the query string id.
      this._deleteItem.MarkAsDeleted();
      this._deleteItem.Save();

      // go back to list
      Response.Redirect("~/Classic/Admin/Catalogs/AdminDocTypeCaptureForms.aspx");
    }

    protected void uxCancel_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
    {
      // go back to list
      Response.Redirect("~/Classic/Admin/Catalogs/AdminDocTypeCaptureForms.aspx");
    }

    protected void uxBack_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
    {
      // go back to list
      Response.Redirect("~/Classic/Admin/Catalogs/AdminDocTypeCaptureForms.aspx");
    }


    #endregion
    //-----------------------------------------------------------------------------
    #region Private Properties

    private DocTypeCaptureForm _deleteItem = new DocTypeCaptureForm();

    #endregion


    protected global::System.Web.UI.HtmlControls.HtmlHead Head1;

    protected global::System.Web.UI.HtmlControls.HtmlForm form1;

    /// <summary>
    /// WucAdminTop1 control.
    /// </summary>
    /// <remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    /// </remarks>
    protected global::Dravobex.ContentCentral.WebUI.Classic.Admin.wucAdminTop WucAdminTop1;

    /// <summary>
    /// labelHeader control.
    /// </summary>
    /// <remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    /// </remarks>
    protected global::System.Web.UI.WebControls.Label labelHeader;

    /// <summary>
    /// Label6 control.
    /// </summary>
    /// <remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    /// </remarks>
    protected global::System.Web.UI.WebControls.Label Label6;

    /// <summary>
    /// uxCatalogName control.
    /// </summary>
    /// <remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    /// </remarks>
    protected global::System.Web.UI.WebControls.Label uxCatalogName;

    /// <summary>
    /// Label2 control.
    /// </summary>
    /// <remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    /// </remarks>
    protected global::System.Web.UI.WebControls.Label Label2;

    /// <summary>
    /// uxDocType control.
    /// </summary>
    /// <remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    /// </remarks>
    protected global::System.Web.UI.WebControls.Label uxDocType;

    /// <summary>
    /// Label3 control.
    /// </summary>
    /// <remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    /// </remarks>
    protected global::System.Web.UI.WebControls.Label Label3;

    /// <summary>
    /// uxName control.
    /// </summary>
    /// <remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    /// </remarks>
    protected global::System.Web.UI.WebControls.Label uxName;

    /// <summary>
    /// Label7 control.
    /// </summary>
    /// <remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    /// </remarks>
    protected global::System.Web.UI.WebControls.Label Label7;

    /// <summary>
    /// uxDescription control.
    /// </summary>
    /// <remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    /// </remarks>
    protected global::System.Web.UI.WebControls.Label uxDescription;

    /// <summary>
    /// panelError control.
    /// </summary>
    /// <remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    /// </remarks>
    protected global::System.Web.UI.WebControls.Panel panelError;

    /// <summary>
    /// labelError control.
    /// </summary>
    /// <remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    /// </remarks>
    protected global::System.Web.UI.WebControls.Label labelError;

    /// <summary>
    /// panelMainButtons control.
    /// </summary>
    /// <remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    /// </remarks>
    protected global::System.Web.UI.WebControls.Panel panelMainButtons;

    /// <summary>
    /// uxConfirm control.
    /// </summary>
    /// <remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    /// </remarks>
    protected global::Infragistics.WebUI.WebDataInput.WebImageButton uxConfirm;

    /// <summary>
    /// uxCancel control.
    /// </summary>
    /// <remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    /// </remarks>
    protected global::Infragistics.WebUI.WebDataInput.WebImageButton uxCancel;

    /// <summary>
    /// panelBackButton control.
    /// </summary>
    /// <remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    /// </remarks>
    protected global::System.Web.UI.WebControls.Panel panelBackButton;

    /// <summary>
    /// uxBack control.
    /// </summary>
    /// <remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    /// </remarks>
    protected global::Infragistics.WebUI.WebDataInput.WebImageButton uxBack;

}
}
