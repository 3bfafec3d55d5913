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
  public partial class AdminCatalogRename : AdminBasePage
  {
    #region Events

    /// <summary>
    /// Admin page that renames a catalog and replaces its description; the catalog id arrives
    /// through session state, not the query string.
    /// </summary>
    protected override void OnInit(EventArgs e)
    {
      // The required admin permission has to be set before base.OnInit runs, since the base page
      // may check it during its own initialization.
      PagePermissionType = AdminPermission.PermissionType.Catalogs;

      base.OnInit(e);
    }

    #endregion
    //--------------------------------------------------------------------------
    #region Event Handlers

    protected override void OnLoad(EventArgs e)
    {
      base.OnLoad(e);
      this.uxName.Focus();

      // The session key holds the catalog id as a string; a value that is not a well-formed Guid
      // makes the Guid constructor throw.
      object parmCatId = null;
      parmCatId = Session["parmAdminCatalogs_CatalogId_string"];
      if (parmCatId != null)
      {
        editCatalogId = new Guid((string)parmCatId);
      }
      else
      {
        // With no catalog id in session the page goes back to the catalog list, and
        // Response.Redirect ends the request here by default, so the lookup below never runs with
        // an empty id.
        Response.Redirect("~/Classic/Admin/Catalogs/AdminDocTypes.aspx");
      }

      // The current name and description are reloaded on every request, postbacks included, so the
      // read-only labels always show the stored values.
      Catalog cat = new Catalog();
      cat.LoadByPrimaryKey(editCatalogId);
      labelCatalogName.Text = cat.Name;
      if (!string.IsNullOrEmpty(cat.Description))
      {
        labelCatalogDescription.Text = cat.Description;
      }
      else
      {
        // An empty or null description hides the whole row instead of showing an empty label.
        trCatalogDescription.Visible = false;
      }

      // Registers the Apply button as the default event target, so a plain form submit, such as
      // pressing Enter in a text box, is handled as Apply.
      this.ClientScript.RegisterHiddenField("__EVENTTARGET", this.ibApply.ID);
    }

    /// <summary>
    /// Rejects a blank name and any name an existing catalog already uses, then saves the trimmed
    /// name and description and returns to the list.
    /// </summary>
    protected void ibApply_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
    {
      // check for valid input
      if (this.uxName.Text.Trim().Length == 0)
      {
        // A name of only whitespace counts as empty, because it is trimmed before the length test.
        this.labelError.Text = GetLocalResourceObject("SR_ProvideName").ToString();
        this.panelError.Visible = true;
        return;
      }
      
      // check for duplicate names
      CatalogCollection cats = new CatalogCollection();
      // Every catalog is loaded and compared in memory; the comparison is ordinal and
      // case-sensitive, so "Invoices" and "invoices" are treated as different names.
      cats.LoadAll();
      foreach (Catalog cat in cats)
      {
        // The catalog being edited is not excluded, so submitting its current name unchanged is
        // reported as a duplicate, even when only the description changed.
        if (this.uxName.Text.Trim() == cat.Name)
        {
          this.labelError.Text = GetLocalResourceObject("SR_NameExists").ToString();
          this.panelError.Visible = true;
          return;
        }
      }

      try
      {
        // A fresh load by primary key is used rather than the object from OnLoad, so the save
        // applies only to the catalog with this id.
        Catalog cat = new Catalog();
        cat.LoadByPrimaryKey(editCatalogId);
        cat.Name = this.uxName.Text.Trim();
        cat.Description = this.uxDescription.Text.Trim();
        cat.Save();
      }
      catch (Exception ex)
      {
        string ErrorMsg = ex.Message;
        // "\r\n" must be replaced before "\n"; otherwise a stray "\r" would be left before each
        // "<br>".
        ErrorMsg = ErrorMsg.Replace("\r\n", "<br>");
        ErrorMsg = ErrorMsg.Replace("\n", "<br>");
        // The exception text goes into the label as HTML without encoding, so that the inserted
        // <br> tags take effect.
        this.labelError.Text = ErrorMsg;
        this.panelError.Visible = true;
        // After a failed save only the Back button stays visible, so the same input cannot simply
        // be submitted again.
        this.tableNameDesc.Visible = false;
        this.panelMainButtons.Visible = false;
        this.panelBackButton.Visible = true;
        return;
      }

      // Reached only after a successful save; every failure path above returns first.
      Response.Redirect("~/Classic/Admin/Catalogs/AdminDocTypes.aspx");
    }

    protected void ibCancel_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
    {
      Response.Redirect("~/Classic/Admin/Catalogs/AdminDocTypes.aspx");
    }

    protected void ibBack_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
    {
      Response.Redirect("~/Classic/Admin/Catalogs/AdminDocTypes.aspx");
    }

    #endregion
    //--------------------------------------------------------------------------
    #region Methods

    public override void RemoveSessionParms()
    {
    }

    #endregion
    //--------------------------------------------------------------------------
    #region Private properties

    private Guid editCatalogId = Guid.Empty;

    #endregion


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
    /// Label1 control.
    /// </summary>
    /// <remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    /// </remarks>
    protected global::System.Web.UI.WebControls.Label Label1;

    /// <summary>
    /// Label2 control.
    /// </summary>
    /// <remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    /// </remarks>
    protected global::System.Web.UI.WebControls.Label Label2;

    /// <summary>
    /// labelCatalogName control.
    /// </summary>
    /// <remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    /// </remarks>
    protected global::System.Web.UI.WebControls.Label labelCatalogName;

    /// <summary>
    /// trCatalogDescription control.
    /// </summary>
    /// <remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    /// </remarks>
    protected global::System.Web.UI.HtmlControls.HtmlTableRow trCatalogDescription;

    /// <summary>
    /// Label7 control.
    /// </summary>
    /// <remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    /// </remarks>
    protected global::System.Web.UI.WebControls.Label Label7;

    /// <summary>
    /// labelCatalogDescription control.
    /// </summary>
    /// <remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    /// </remarks>
    protected global::System.Web.UI.WebControls.Label labelCatalogDescription;

    /// <summary>
    /// tableNameDesc control.
    /// </summary>
    /// <remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    /// </remarks>
    protected global::System.Web.UI.HtmlControls.HtmlTable tableNameDesc;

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
    protected global::System.Web.UI.WebControls.TextBox uxName;

    /// <summary>
    /// Label5 control.
    /// </summary>
    /// <remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    /// </remarks>
    protected global::System.Web.UI.WebControls.Label Label5;

    /// <summary>
    /// uxDescription control.
    /// </summary>
    /// <remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    /// </remarks>
    protected global::System.Web.UI.WebControls.TextBox uxDescription;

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
    /// ibApply control.
    /// </summary>
    /// <remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    /// </remarks>
    protected global::Infragistics.WebUI.WebDataInput.WebImageButton ibApply;

    /// <summary>
    /// ibCancel control.
    /// </summary>
    /// <remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    /// </remarks>
    protected global::Infragistics.WebUI.WebDataInput.WebImageButton ibCancel;

    /// <summary>
    /// panelBackButton control.
    /// </summary>
    /// <remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    /// </remarks>
    protected global::System.Web.UI.WebControls.Panel panelBackButton;

    /// <summary>
    /// ibBack control.
    /// </summary>
    /// <remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    /// </remarks>
    protected global::Infragistics.WebUI.WebDataInput.WebImageButton ibBack;

}
}
