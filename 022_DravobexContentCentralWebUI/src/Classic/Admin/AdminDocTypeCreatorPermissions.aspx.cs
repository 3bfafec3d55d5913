/*
 * Lets an admin edit the creator permission set of one document type through a grid of checkboxes.
 * OnInit loads the stored creator row, or starts a new one, and works out whether the current user
 * may update this doc type's permissions outright. On the first request OnLoad shows the catalog
 * and doc type, fills the boxes from the row, applies the dependency rules in
 * checkViewUpdateControls, and for any other user limits boxes to the catalog admin rights. Apply
 * copies back only the boxes the user may change, saves and returns to the doc type permissions
 * list. Cancel and Back return to that list without saving. OnInit runs on every request, so Apply
 * always works on a freshly loaded row, and flags the user may not change keep their stored
 * values.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Infragistics.WebUI.WebDataInput;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.WebUI.Admin;
using EntitySpaces.Core;
using Dravobex.ContentCentral.BusinessObjects.Licensing;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;

namespace Dravobex.ContentCentral.WebUI.Classic.Admin
{
  public class AdminDocTypeCreatorPermissions : DocTypeAdminForAnyCatalogBasePage
  {
    /// <summary>
    /// The creator permission row being edited; a new page instance is made for each request, so
    /// this is rebuilt by OnInit every time.
    /// </summary>
    DocTypePermission editDP = new DocTypePermission();
    User currentUser;
    CatalogAdminPermission catalogAdminPermissions;
    /// <summary>
    /// When true the user may set every permission regardless of the catalog admin rights; when
    /// false each box follows the matching catalogAdminPermissions flag.
    /// </summary>
    bool DocTypeOrSuperAdmin;
    bool currentUserIsAdminByDocTypeAdminOnly;
    /// <summary>
    /// Only its UseContentViewer setting is read, and it decides whether the download and
    /// annotation boxes are shown.
    /// </summary>
    ContentViewerSettings cvs = new ContentViewerSettings();

    protected HtmlHead Head1;
    protected HtmlForm Form1;
    protected wucAdminTop WucAdminTop1;
    protected Label labelHeader;
    protected Label Label11;
    protected Label labelCatalogName;
    protected HtmlTableRow trCatalogDescription;
    protected Label Label13;
    protected Label labelCatalogDescription;
    protected Label Label1;
    protected Label labelDocType;
    protected HtmlTableRow trDocTypeDescription;
    protected Label Label3;
    protected Label labelDocTypeDescription;
    protected Label Label17;
    protected Label labelCreatorHeader;
    protected CheckBox checkSearch;
    protected CheckBox checkView;
    protected CheckBox checkDelete;
    protected CheckBox checkEdit;
    protected CheckBox checkMetaEdit;
    protected CheckBox checkDocDownload;
    protected HtmlTableRow eePermissions01;
    protected CheckBox checkDocViewInApprovalQueue;
    protected CheckBox checkDocShare;
    protected HtmlTableRow eePermissions02;
    protected CheckBox checkApprovalProcessAssign;
    protected CheckBox checkWorkQueueAssign;
    protected HtmlTableRow eecePermissions01;
    protected CheckBox checkApprovalProcessReview;
    protected CheckBox checkAllowAnnotationWrite;
    protected HtmlTableRow eePermissions03;
    protected CheckBox checkRetentionOverrides;
    protected CheckBox checkAllowAnnotationPrint;
    protected CheckBox checkBrowse;
    protected Panel panelError;
    protected Label labelError;
    protected Panel panelMainButtons;
    protected WebImageButton ibApply;
    protected WebImageButton ibCancel;
    protected Panel panelBackButton;
    protected WebImageButton ibBack;
    
    protected override void OnInit(EventArgs e)
    {
      base.OnInit(e);

      // Get the values the first time here.
      if (!editDP.LoadForCreatorByDocType(this._editDocTypeId))
      {
        // No creator row exists for this doc type yet, so one is started in memory with its type
        // and doc type set; it reaches storage only when Apply calls Save.
        editDP.AddNew();
        editDP.TypeEnum = GuidType.Creator;
        editDP.DocTypeId = _editDocTypeId;
      }
      currentUser = myUtil.GetCurrentUser(this);
      catalogAdminPermissions = new CatalogAdminPermission();
      catalogAdminPermissions.Load();
      // Both checks navigate from the row to its doc type's catalog, so DocTypeId must be set
      // first, which is why they come after the AddNew branch.
      DocTypeOrSuperAdmin = currentUser.CanUpdateDocTypePermissionsWithoutException(editDP.UpToDocTypeByDocTypeId.CatalogId.Value, editDP.DocTypeId.Value);
      currentUserIsAdminByDocTypeAdminOnly = currentUser.IsDocTypeAdminByDocTypeAdminOnly(editDP.UpToDocTypeByDocTypeId.CatalogId.Value, editDP.DocTypeId.Value);
    }

    protected override void OnLoad(EventArgs e)
    {
      base.OnLoad(e);

      // Make the UI (in)visible depending on the edition.
      if (_edition != ContentCentralEdition.Standard)
      {
        // Every edition other than Standard hides these rows and the print and download boxes;
        // Enterprise also loses the eecePermissions01 row below.
        this.eePermissions01.Visible = false;
        this.eePermissions02.Visible = false;
        this.eePermissions03.Visible = false;
        this.checkAllowAnnotationPrint.Visible = false;
        this.checkDocDownload.Visible = false;
      }
      if (_edition == ContentCentralEdition.Enterprise)
      {
        this.eecePermissions01.Visible = false;
      }

      // Runs only on the first request, so on a postback the boxes keep what the user set instead
      // of being reset to the stored flags.
      if (!Page.IsPostBack)
      {
        DocType editDT = new DocType();
        editDT.LoadByPrimaryKey(this._editDocTypeId);
        labelCatalogName.Text = editDT.UpToCatalogByCatalogId.Name;
        if (!String.IsNullOrEmpty(editDT.UpToCatalogByCatalogId.Description))
        {
          labelCatalogDescription.Text = editDT.UpToCatalogByCatalogId.Description;
        }
        else
        {
          trCatalogDescription.Visible = false;
        }

        labelDocType.Text = editDT.Name;
        if (!String.IsNullOrEmpty(editDT.Description))
        {
          labelDocTypeDescription.Text = editDT.Description;
        }
        else
        {
          this.trDocTypeDescription.Visible = false;
        }
        #region Get permissions
        // The boxes start from the stored flags; the rule pass below may clear some of them, but
        // only on screen until Apply saves.
        checkView.Checked = editDP.AllowDocView.Value;
        checkSearch.Checked = editDP.AllowDocSearch.Value;
        checkEdit.Checked = editDP.AllowDocEdit.Value;
        checkBrowse.Checked = editDP.AllowDocBrowse.Value;
        checkMetaEdit.Checked = editDP.AllowDocMetaEdit.Value;
        checkDelete.Checked = editDP.AllowDocDelete.Value;
        checkDocViewInApprovalQueue.Checked = editDP.AllowDocViewInApprovalQueue.Value;
        checkApprovalProcessAssign.Checked = editDP.AllowApprovalProcessAssign.Value;
        checkWorkQueueAssign.Checked = editDP.AllowWorkQueueAssign.Value;
        checkDocShare.Checked = editDP.AllowDocShare.Value;
        checkRetentionOverrides.Checked = editDP.AllowRetentionOverride.Value;
        checkAllowAnnotationPrint.Checked = editDP.AllowAnnotationPrint.Value;
        checkAllowAnnotationWrite.Checked = editDP.AllowAnnotationWrite.Value;
        checkDocDownload.Checked = editDP.AllowDocDownload.Value;
        checkApprovalProcessReview.Checked = editDP.AllowApprovalProcessReview.Value;
        #endregion // Get permissions

        #region Enable/Disable permissions
        // Set control values and enabled based on what current user has permissions for.
        checkViewUpdateControls();

        // Check permissions
        if (!DocTypeOrSuperAdmin)
        {
          // This runs after checkViewUpdateControls, so for a user who is not a doc type or super
          // admin these assignments replace the Enabled values the rule pass set on the same
          // boxes. For example, if AllowDocDelete is false, checkDelete is disabled whatever its
          // stored value.
          this.checkView.Enabled = catalogAdminPermissions.AllowDocView.Value;
          this.checkSearch.Enabled = catalogAdminPermissions.AllowDocSearch.Value;
          this.checkEdit.Enabled = catalogAdminPermissions.AllowDocEdit.Value;
          this.checkBrowse.Enabled = catalogAdminPermissions.AllowDocBrowse.Value;
          this.checkMetaEdit.Enabled = catalogAdminPermissions.AllowDocMetaEdit.Value;
          this.checkDelete.Enabled = catalogAdminPermissions.AllowDocDelete.Value;
          this.checkDocViewInApprovalQueue.Enabled = catalogAdminPermissions.AllowDocViewInApprovalQueue.Value;
          this.checkApprovalProcessAssign.Enabled = catalogAdminPermissions.AllowApprovalProcessAssign.Value;
          this.checkWorkQueueAssign.Enabled = catalogAdminPermissions.AllowWorkQueueAssign.Value;
          this.checkDocShare.Enabled = catalogAdminPermissions.AllowDocShare.Value;
          this.checkRetentionOverrides.Enabled = catalogAdminPermissions.AllowRetentionOverride.Value;
          this.checkApprovalProcessReview.Enabled = catalogAdminPermissions.AllowApprovalProcessReview.Value;
        }
        #endregion
      }
    }

    protected void ibApply_Click(object sender, ButtonEventArgs e)
    {
      #region Get permissions
      // Each flag is copied only if the user holds that right. Otherwise the value loaded in
      // OnInit is kept, so a box the user could not change never alters the saved row.
      if (DocTypeOrSuperAdmin || catalogAdminPermissions.AllowDocView.Value)
      {
        editDP.AllowDocView = checkView.Checked;
      }
      if (DocTypeOrSuperAdmin || catalogAdminPermissions.AllowDocSearch.Value)
      {
        editDP.AllowDocSearch = checkSearch.Checked;
      }
      if (DocTypeOrSuperAdmin || catalogAdminPermissions.AllowDocEdit.Value)
      {
        editDP.AllowDocEdit = this.checkEdit.Checked;
      }
      if (DocTypeOrSuperAdmin || catalogAdminPermissions.AllowDocBrowse.Value)
      {
        editDP.AllowDocBrowse = this.checkBrowse.Checked;
      }
      if (DocTypeOrSuperAdmin || catalogAdminPermissions.AllowDocMetaEdit.Value)
      {
        editDP.AllowDocMetaEdit = this.checkMetaEdit.Checked;
      }
      if (DocTypeOrSuperAdmin || catalogAdminPermissions.AllowDocDelete.Value)
      {
        editDP.AllowDocDelete = this.checkDelete.Checked;
      }
      if (DocTypeOrSuperAdmin || catalogAdminPermissions.AllowDocViewInApprovalQueue.Value)
      {
        editDP.AllowDocViewInApprovalQueue = this.checkDocViewInApprovalQueue.Checked;
      }
      if (DocTypeOrSuperAdmin || catalogAdminPermissions.AllowApprovalProcessAssign.Value)
      {
        editDP.AllowApprovalProcessAssign = this.checkApprovalProcessAssign.Checked;
      }
      if (DocTypeOrSuperAdmin || catalogAdminPermissions.AllowWorkQueueAssign.Value)
      {
        editDP.AllowWorkQueueAssign = this.checkWorkQueueAssign.Checked;
      }
      if (DocTypeOrSuperAdmin || catalogAdminPermissions.AllowDocShare.Value)
      {
        editDP.AllowDocShare = this.checkDocShare.Checked;
      }
      if (DocTypeOrSuperAdmin || catalogAdminPermissions.AllowRetentionOverride.Value)
      {
        editDP.AllowRetentionOverride = this.checkRetentionOverrides.Checked;
      }
      if (DocTypeOrSuperAdmin || catalogAdminPermissions.AllowApprovalProcessReview.Value)
      {
        editDP.AllowApprovalProcessReview = this.checkApprovalProcessReview.Checked;
      }
      // Edit is forced off whenever view is off, whatever the boxes showed. For example, view
      // unchecked and edit checked saves AllowDocEdit as false.
      if (!editDP.AllowDocView.Value)
        editDP.AllowDocEdit = false;
      #endregion // Get permissions

      // For a row started by AddNew in OnInit this is the point where it is first stored.
      editDP.Save();
      RemoveSessionParms();
      Response.Redirect("~/Classic/Admin/Catalogs/AdminDocTypePermissions.aspx");
    }
    protected void ibCancel_Click(object sender, ButtonEventArgs e)
    {
      RemoveSessionParms();
      Response.Redirect("~/Classic/Admin/Catalogs/AdminDocTypePermissions.aspx");
    }
    protected void ibBack_Click(object sender, ButtonEventArgs e)
    {
      RemoveSessionParms();
      Response.Redirect("~/Classic/Admin/Catalogs/AdminDocTypePermissions.aspx");
    }

    // This one has no parameters.
    public override void RemoveSessionParms()
    {
    }

    /// <summary>
    /// Reruns the dependency rules when View changes, so the dependent boxes are enabled or cleared
    /// to match the new View state.
    /// </summary>
    protected void checkView_CheckedChanged(object sender, EventArgs e)
    {
      checkViewUpdateControls();
    }

    /// <summary>
    /// These rules apply only in the Standard and Corporate editions. Each box is enabled only if both
    /// its prerequisite box is checked and the admin holds the matching right, and a disabled box
    /// is also unchecked. The order matters because each step reads boxes that earlier steps may
    /// have cleared: view, queue view, download, then edit, share and annotations.
    /// </summary>
    private void checkViewUpdateControls()
    {
      if ((_edition == ContentCentralEdition.Standard) || (_edition == ContentCentralEdition.Corporate))
      {
        // The approval queue box is enabled only while View is unchecked and the user has the
        // queue right. Checking View therefore disables and clears it.
        checkDocViewInApprovalQueue.Enabled = (!checkView.Checked) && (catalogAdminPermissions.AllowDocViewInApprovalQueue.GetValueOrDefault() || DocTypeOrSuperAdmin);
        if (!checkDocViewInApprovalQueue.Enabled) { checkDocViewInApprovalQueue.Checked = false; }

        // Download is enabled if either view box is checked. The right tested is the catalog's
        // view right, not a separate download right.
        checkDocDownload.Visible = cvs.UseContentViewer;
        checkDocDownload.Enabled = ((checkDocViewInApprovalQueue.Checked) || (checkView.Checked)) && 
                                    (catalogAdminPermissions.AllowDocView.GetValueOrDefault() || DocTypeOrSuperAdmin);
        if (!checkDocDownload.Enabled) { checkDocDownload.Checked = false; }

        // Edit and share get a new Enabled value only in Standard with the content viewer on, and
        // there they require Download to be checked. Otherwise they keep their current Enabled
        // state and are only cleared below if it is false.
        if (_edition == ContentCentralEdition.Standard && cvs.UseContentViewer)
        {
          checkEdit.Enabled = checkDocDownload.Checked && (catalogAdminPermissions.AllowDocEdit.GetValueOrDefault() || DocTypeOrSuperAdmin);
        }
        if (!checkEdit.Enabled) { checkEdit.Checked = false; }

        if (_edition == ContentCentralEdition.Standard && cvs.UseContentViewer)
        {
          checkDocShare.Enabled = checkDocDownload.Checked && (catalogAdminPermissions.AllowDocShare.GetValueOrDefault() || DocTypeOrSuperAdmin);
        }
        if (!checkDocShare.Enabled) { checkDocShare.Checked = false; }

        checkAllowAnnotationPrint.Visible = cvs.UseContentViewer;
        // Both annotation boxes need View or queue view checked plus their own right, read after
        // queue view may already have been cleared above.
        checkAllowAnnotationPrint.Enabled = ((checkView.Checked) || (checkDocViewInApprovalQueue.Checked)) &&
                                            (catalogAdminPermissions.AllowAnnotationPrint.GetValueOrDefault() || DocTypeOrSuperAdmin);
        if (!checkAllowAnnotationPrint.Enabled) { checkAllowAnnotationPrint.Checked = false; }

        checkAllowAnnotationWrite.Visible = cvs.UseContentViewer;
        checkAllowAnnotationWrite.Enabled = ((checkView.Checked) || (checkDocViewInApprovalQueue.Checked)) &&
                                            (catalogAdminPermissions.AllowAnnotationWrite.GetValueOrDefault() || DocTypeOrSuperAdmin);
        if (!checkAllowAnnotationWrite.Enabled) { checkAllowAnnotationWrite.Checked = false; }
      }
    }
  }
}
