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
  /// Represents the controls and functionality on the AdminDeleteCatalog page.
	/// </summary>
  public partial class AdminDeleteCatalog : AdminBasePage
  {
    /// <summary>
    /// Runs before the page loads so the selected catalog is in place when OnLoad shows its
    /// details; without the session id the page sends the user back to the list.
    /// </summary>
    protected override void OnInit(EventArgs e)
    {
      // The permission type is set before base.OnInit, which receives it already assigned.
      PagePermissionType = PermissionType.Catalogs;
      base.OnInit(e);
      object sessionData = null;
      
      // load values
      sessionData = Session["parmAdminCatalogs_CatalogId_string"];
      if (sessionData != null)
      {
        // The session value is cast to string and parsed as a Guid, so it must be stored as a Guid
        // string; any other format throws here.
        Guid catalogId = new Guid((string)sessionData);
        editCatalog.LoadByPrimaryKey(catalogId);
      }
      else
      {
        // With no catalog id in session there is nothing to delete, so the user goes back to the
        // list.
        Response.Redirect("~/Classic/Admin/Catalogs/AdminDocTypes.aspx");
      }
    }

    /// <summary>
    /// Code executed when the page is loaded
    /// </summary>
    protected override void OnLoad(EventArgs e)
    {
      base.OnLoad(e);
      
      labelCatalogName.Text = HttpUtility.HtmlEncode(editCatalog.Name);
      if (!String.IsNullOrEmpty(editCatalog.Description))
      {
        labelCatalogDescription.Text = HttpUtility.HtmlEncode(editCatalog.Description);
      }
      else
      {
        trCatalogDescription.Visible = false;
      }
      
      // Deletion is blocked if any doc type of this catalog still holds documents; only the first
      // such doc type matters, so the loop stops there.
      foreach (DocType dt in editCatalog.DocTypeCollectionByCatalogId)
      {
        if (dt.GetDocumentCountForDocType() > 0)
        {
          //error a doc type of this catalog still has documents
          labelError.Text = GetLocalResourceObject("SR_HasDocs").ToString();
          panelError.Visible = true;
          panelMainButtons.Visible = false;
          panelBackButton.Visible = true;
          return;
        }        
      }

      //warning These packet templates will be deleted:
      List<string> packetNames = new List<string>();
      // Collects packet templates across every doc type in the catalog, so the user sees
      // everything the deletion will remove.
      foreach (DocType dt in editCatalog.DocTypeCollectionByCatalogId)
      {
        foreach (PacketTemplate item in dt.PacketTemplateCollectionByPrimaryDocTypeId)
        {
          packetNames.Add(item.Name);
        }        
      }
      if (packetNames.Count > 0)
      {
        panelWarningPacketTemplates.Visible = true;
        foreach (string name in packetNames)
        {
          // Puts a separator only between names, e.g. "A", "B" becomes "A, B".
          if (!String.IsNullOrEmpty(labelWarningPacketTemplates.Text)) labelWarningPacketTemplates.Text += ", ";
          labelWarningPacketTemplates.Text += HttpUtility.HtmlEncode(name);
        }
      }
      // The warning heading is added even when the list is empty, but the panel is shown only when
      // names were found.
      labelWarningPacketTemplates.Text = GetLocalResourceObject("SR_PacketsWillBeRemoved").ToString() + "<br />" + labelWarningPacketTemplates.Text;
    }

    /// <summary>
    /// Event that confirms delete
    /// </summary>
    protected void ibConfirm_Click(object sender , Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
    {            
      editCatalog.MarkAsDeleted();
      editCatalog.Save();
      
      RemoveSessionParms();
      Response.Redirect("~/Classic/Admin/Catalogs/AdminDocTypes.aspx");
    }

    /// <summary>
    /// Event that cancels delete
    /// </summary>
    protected void ibCancel_Click(object sender , Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
    {      
      RemoveSessionParms();
      Response.Redirect("~/Classic/Admin/Catalogs/AdminDocTypes.aspx");
    }

    /// <summary>
    /// Event that navigates back if user is unable to delete the catalog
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
    	// This clears the doc type session key, not the catalog key read in OnInit.
    	Session.Remove("parmAdminCatalogs_DocTypeId_string");
  	}

    Catalog editCatalog = new Catalog();
  }
}
