using System;
using System.Web.UI;
using EntitySpaces.DynamicQuery;
using Dravobex.ContentCentral.BusinessObjects;
using static Dravobex.ContentCentral.BusinessObjects.AdminPermission;

namespace Dravobex.ContentCentral.WebUI.Admin.Catalogs
{
  public partial class AdminDocTypeRename : AdminBasePage
  {
    #region Page_Load Etc ...
    protected override void OnInit(EventArgs e)
    {
      // Set before base.OnInit so the base page sees the required permission when it initializes.
      PagePermissionType = PermissionType.Catalogs;
      base.OnInit(e);
    }

    protected override void OnLoad(EventArgs e)
    {
      base.OnLoad(e);

      this.uxName.Focus();

      //  This variable was set in "AdminDocTypes.aspx.cs" and
      //  we need to retrieve the value and then set our 
      //  member variable.
      if (Session["parmAdminCatalogs_DocTypeId_string"] != null)
      {
        this.editDocTypeId = new Guid((string)Session["parmAdminCatalogs_DocTypeId_string"]);
      }
      else
      {
        // Without the session value the labels are left unset and editDocTypeId stays Guid.Empty,
        // which ibApply_Click then loads by.
        return;
      }

      //  Now setup the parent catalog and document type labels.
      //  A description row is shown only when a description exists.
      DocType myDocType = new DocType();
      myDocType.LoadByPrimaryKey(this.editDocTypeId);

      this.labelCatalogName.Text = myDocType.UpToCatalogByCatalogId.Name;
      if (!string.IsNullOrEmpty(myDocType.UpToCatalogByCatalogId.Description))
        this.labelCatalogDescription.Text = myDocType.UpToCatalogByCatalogId.Description;
      else
        this.trCatalogDescription.Visible = false;

      this.labelDocType.Text = myDocType.Name;
      if (!string.IsNullOrEmpty(myDocType.Description))
        this.labelDocTypeDescription.Text = myDocType.Description;
      else
        this.trDocTypeDescription.Visible = false;

      //  Make the Apply button the default event target
      this.ClientScript.RegisterHiddenField("__EVENTTARGET", this.ibApply.ID);
    }

    #endregion Page_Load Etc ...

    #region Local variables for WebControls
    private Guid editDocTypeId = Guid.Empty;
    #endregion Local variables for WebControls

    #region Button Handlers

    #region ibApply_Click
    protected void ibApply_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
    {
      // A name of only whitespace counts as empty.
      if (this.uxName.Text.Trim().Length == 0)
      {
        labelError.Text = GetLocalResourceObject("SR_ProvideName").ToString();
        this.panelError.Visible = true;
        return;
      }

      //  See if any document type at this catalog level
      //  contains the same name
      DocType myDocType = new DocType();
      myDocType.LoadByPrimaryKey(this.editDocTypeId);

      // The new name is compared with every type in the catalog, the one being renamed included,
      // so resubmitting its current name is rejected as existing. The comparison is case-sensitive
      // and trims only the entered text.
      foreach (DocType myDocType2 in myDocType.UpToCatalogByCatalogId.DocTypeCollectionByCatalogId)
      {
        if (this.uxName.Text.Trim() == myDocType2.Name)
        {
          labelError.Text = GetLocalResourceObject("SR_NameExists").ToString();
          this.panelError.Visible = true;
          return;
        }
      }

      //  Save everything and redirect
      try
      {
        myDocType.Name = this.uxName.Text.Trim();
        // The description is saved trimmed and may be empty.
        myDocType.Description = this.uxDescription.Text.Trim();

        // The lock is keyed by the document type id and held only for the save; the duplicate
        // check above runs outside it.
        using (FilingConfigurationLock.Acquire(this.editDocTypeId))
        {
          myDocType.Save();
        }
      }
      catch (Exception ex)
      {
        string ErrorMessage = ex.Message;
        // "\r\n" is replaced before "\n" so a Windows line break becomes one "<br>" rather than
        // leaving a stray "\r".
        ErrorMessage = ErrorMessage.Replace("\r\n", "<br>");
        ErrorMessage = ErrorMessage.Replace("\n", "<br>");

        labelError.Text = ErrorMessage;
        this.panelError.Visible = true;
        // After a failed save the form and Apply/Cancel are hidden and only Back remains, so the
        // same edit cannot be resubmitted from this view.
        this.tableNameDesc.Visible = false;
        this.panelMainButtons.Visible = false;
        this.panelBackButton.Visible = true;
        return;
      }

      // All is well, return to previous page!
      Response.Redirect("~/Admin/Catalogs/AdminDocTypes.aspx");
    }
    #endregion ibApply_Click

    #region ibCancel_Click
    protected void ibCancel_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
    {
      Response.Redirect("~/Admin/Catalogs/AdminDocTypes.aspx");
    }
    #endregion ibCancel_Click

    #region ibBack_Click
    protected void ibBack_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
    {
      Response.Redirect("~/Admin/Catalogs/AdminDocTypes.aspx");
    }
    #endregion ibBack_Click

    #endregion Button Handlers

    #region RemoveSessionParms
    //  Removes any session variables that might be left over if the
    //  user navigates away from the page without using the UI buttons,
    //  for example, the browser's back button. This page leaves none.
    public override void RemoveSessionParms()
    {
    }
    #endregion RemoveSessionParms
  }
}
