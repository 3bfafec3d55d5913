/*
 * Adds a new field to a document type or edits an existing one, with the field editor itself held
 * in the wucFieldDetails user control. OnInit sends the user back to the doc type list when no doc
 * type is selected. OnLoad picks new or edit mode from the "id" query value and hands the field
 * record to the control on every request. On the first request it also shows the catalog and doc
 * type. Apply lets the control validate and fill the record, saves it while holding the doc type's
 * filing configuration lock, and queues doc type update commands when an existing field is
 * renamed.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Infragistics.WebUI.WebDataInput;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.WebUI.Admin;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.WebUI.Classic.Admin
{
  public class AdminDocTypeFieldDetails : DocTypeAdminForAnyCatalogBasePage
  {
    // class data
    private DocTypeField _editDTF = new DocTypeField();
    private bool _isNew;

    protected HtmlForm form1;
    protected wucAdminTop WucAdminTop1;
    protected ScriptManager ScriptManager1;
    protected Label Label2;
    protected Label Label5;
    protected Label labelCatalogName;
    protected HtmlTableRow trCatalogDescription;
    protected Label Label9;
    protected Label labelCatalogDescription;
    protected Label Label15;
    protected Label labelDocType;
    protected HtmlTableRow trDocTypeDescription;
    protected Label Label16;
    protected Label labelDocTypeDescription;
    protected wucFieldDetails wucFieldDetails1;
    protected WebImageButton ibApply;
    protected WebImageButton ibCancel;

    protected override void OnInit(EventArgs e)
    {
      base.OnInit(e);

      // An empty doc type id means nothing is selected, so the page cannot work and returns to the
      // doc type list.
      if (_editDocTypeId == Guid.Empty)
      {
        this.RemoveSessionParms();
        this.Response.Redirect("~/Classic/Admin/Catalogs/AdminDocTypes.aspx");
      }
    }
    protected override void OnLoad(EventArgs e)
    {
      base.OnLoad(e);

      // No "id" means new mode. An id with no matching field returns to the field list, and an id
      // that is not a GUID makes new Guid throw FormatException.
      if (Request.QueryString["id"] == null)
      {
        // new mode
        _editDTF.AddNew();
        _isNew = true;
      }
      else
      {
        if (!_editDTF.LoadByPrimaryKey(new Guid(Request.QueryString["id"])))
        {
          this.RemoveSessionParms();
          this.Response.Redirect("~/Classic/Admin/Catalogs/AdminDocTypeFields.aspx");
        }
        // else edit mode
      }

      // Load the control.
      wucFieldDetails1.EditField = _editDTF;
      // Set on every request, postbacks included, so the control reads and fills the same record
      // that Apply saves.
      wucFieldDetails1.EditDocTypeId = _editDocTypeId;
      wucFieldDetails1.IsNew = _isNew;

      if (!IsPostBack)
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
          trDocTypeDescription.Visible = false;
        }
      }
    }
    protected void ibApply_Click(object sender, ButtonEventArgs e)
    {
      // The name is captured before the control gathers its settings into the record, so a rename
      // can be detected after the save.
      string oldFldName = this._editDTF.Name;

      if (!wucFieldDetails1.ValidateAndGatherSettings()) { return; } // Error message should be on the control.

      // Database upadte
      using (FilingConfigurationLock.Acquire(this._editDocTypeId)) { _editDTF.Save(); }

      // Only renames of existing fields queue update commands, and the comparison ignores case.
      // Changing "Amount" to "amount" is not a rename, while a new field never queues them.
      if (!_isNew && String.Compare(oldFldName, _editDTF.Name, true) != 0)
      {
        ServiceCommand.CreateDocTypeUpdateCommands(this._editDTF.UpToDocTypeByDocTypeId, true, true);
      }
      Response.Redirect("~/Classic/Admin/Catalogs/AdminDocTypeFields.aspx");
    }
    protected void ibCancel_Click(object sender, ButtonEventArgs e)
    {
      Response.Redirect("~/Classic/Admin/Catalogs/AdminDocTypeFields.aspx");
    }
    public override void RemoveSessionParms()
    {
    }
  }
}
