namespace Dravobex.ContentCentral.WebUI.Classic.Admin
{
	using System;
  using System.Collections.Generic;
	using System.Web;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
  using Dravobex.ContentCentral.BusinessObjects;
  using static Dravobex.ContentCentral.BusinessObjects.AdminPermission;
  using Dravobex.ContentCentral.WebUI.Admin;

  /// <summary>
  /// Represents the controls and functionality on the AdminDeleteDocType page.
	/// </summary>
  public partial class AdminDeleteDocType : AdminBasePage
  {
    /// <summary>
    /// Code executed when the page is created
    /// </summary>
    protected override void OnInit(EventArgs e)
    {
      PagePermissionType = PermissionType.Catalogs;
      base.OnInit(e);
      if (Session["parmAdminCatalogs_DocTypeId_string"] != null)
	    {
	      // The session value must be a Guid string; any other format throws here.
	      editDocTypeId = new Guid((string)Session["parmAdminCatalogs_DocTypeId_string"]);
	    }
      else
      {
        // With no doc type id, nothing is loaded and OnLoad then reads an empty DocType.
        return;
      }
      
      // An id that loads no row clears the session and returns to the list, so a stale id never
      // reaches OnLoad.
      if (!editDocType.LoadByPrimaryKey(editDocTypeId))
      {
        RemoveSessionParms();
        Response.Redirect("~/Classic/Admin/Catalogs/AdminDocTypes.aspx");        
      }
    }

    /// <summary>
    /// Code executed when the page is loaded
    /// </summary>
    protected override void OnLoad(EventArgs e)
    {
      base.OnLoad(e);
      
      labelCatalogName.Text = HttpUtility.HtmlEncode(editDocType.UpToCatalogByCatalogId.Name);
      if (!String.IsNullOrEmpty(editDocType.UpToCatalogByCatalogId.Description))
      {
        labelCatalogDescription.Text = HttpUtility.HtmlEncode(editDocType.UpToCatalogByCatalogId.Description);
      }
      else
      {
        trCatalogDescription.Visible = false;
      }
      
      labelDocType.Text = HttpUtility.HtmlEncode(editDocType.Name);
      if (!String.IsNullOrEmpty(editDocType.Description))
      {
        labelDocTypeDescription.Text = HttpUtility.HtmlEncode(editDocType.Description);
      }
      else
      {
        trDocTypeDescription.Visible = false;
      }

      // A catalog's default doc type is never deletable here; this check comes before the document
      // count, so its message takes precedence.
      if (editDocType.Id.Value == editDocType.UpToCatalogByCatalogId.DefaultDocTypeId.Value)
      {
        //error cannot delete or move a doc type that is the default doc type for a catalog
        labelError.Text = GetLocalResourceObject("SR_CannotDeleteDefault").ToString();
        panelError.Visible = true;
        panelMainButtons.Visible = false;
        panelBackButton.Visible = true;
        return;
      }
      else
      {
        //error the doc type still has documents
        if (editDocType.GetDocumentCountForDocType() > 0)
        {
          labelError.Text = GetLocalResourceObject("SR_RemoveDocs").ToString();
          panelError.Visible = true;
          panelMainButtons.Visible = false;
          panelBackButton.Visible = true;
          return;
        }
        
        //warning These packet templates will be deleted:
        List<string> packetNames = new List<string>();
        foreach (PacketTemplate item in editDocType.PacketTemplateCollectionByPrimaryDocTypeId)
        {
          packetNames.Add(item.Name);
        }
        // Names are joined with commas and the heading is added only when there is at least one
        // template, unlike the catalog page.
        if (packetNames.Count > 0)
        {
          panelWarningPacketTemplates.Visible = true;
          foreach (string name in packetNames)
          {
            if (!String.IsNullOrEmpty(labelWarningPacketTemplates.Text)) labelWarningPacketTemplates.Text += ", ";
            labelWarningPacketTemplates.Text += HttpUtility.HtmlEncode(name);
          }
          labelWarningPacketTemplates.Text = GetLocalResourceObject("SR_PacketsWillBeRemoved").ToString() + "<br />" + labelWarningPacketTemplates.Text;
        }
      }
    }

    /// <summary>
    /// Event that confirms deleting the doc type
    /// </summary>
    protected void ibConfirm_Click(object sender , Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
    {      
      // The filing configuration lock for this doc type is held across the delete and save, and is
      // released by the using block even if Save throws.
      using (FilingConfigurationLock.Acquire(editDocTypeId))
      {
        editDocType.MarkAsDeleted();
        editDocType.Save();
      }
      RemoveSessionParms();
      Response.Redirect("~/Classic/Admin/Catalogs/AdminDocTypes.aspx");
    }

    /// <summary>
    /// Event that cancels deleting the doc type
    /// </summary>
    protected void ibCancel_Click(object sender , Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
    {      
      RemoveSessionParms();
      Response.Redirect("~/Classic/Admin/Catalogs/AdminDocTypes.aspx");
    }

    /// <summary>
    /// Event that cancels deletion if the doc type can't be deleted
    /// </summary>
    protected void ibBack_Click(object sender , Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
    {
      RemoveSessionParms();
      Response.Redirect("~/Classic/Admin/Catalogs/AdminDocTypes.aspx");      
    }
  	/// <summary>
  	/// Removes the session variables user for the doctypes item currently being edited 
  	/// in case of cancel button click or deletion.
  	/// </summary>
  	public override void RemoveSessionParms()
  	{
    	Session.Remove("parmAdminCatalogs_DocTypeId_string");
  	}

    DocType editDocType = new DocType();
    Guid editDocTypeId = Guid.Empty;
  }
}
