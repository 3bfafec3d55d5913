namespace Dravobex.ContentCentral.WebUI.Classic.Admin
{
	using System;
	using System.Web;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
  using Dravobex.ContentCentral.BusinessObjects;
  using static Dravobex.ContentCentral.BusinessObjects.AdminPermission;
  using Dravobex.ContentCentral.WebUI.Admin;

  /// <summary>
  /// Represents the controls and functionality on the AdminDeleteDocTypeFieldRecognitionZone page.
	/// </summary>
  public partial class AdminDeleteDocTypeFieldRecognitionZone : DocTypeAdminForAnyCatalogBasePage
  {
    /// <summary>
    /// Code executed when the page is created
    /// </summary>
    protected override void OnInit(EventArgs e)
    {
      base.OnInit(e);
      
      // A missing id or one that loads no zone returns to the zone list.
      if (Request.QueryString["id"] == null || 
        !editZone.LoadByPrimaryKey(new Guid(Request.QueryString["id"])))
      {
        RemoveSessionParms();
        Response.Redirect("~/Classic/Admin/Catalogs/AdminDocTypeFieldRecognitionZones.aspx");        
      }
      // The query string id is parsed a second time; a value that is not a Guid throws earlier, in
      // the check above.
      zoneId = new Guid(Request.QueryString["id"]);
    }

    /// <summary>
    /// Code executed when the page is loaded
    /// </summary>
    protected override void OnLoad(EventArgs e)
    {
      base.OnLoad(e);      
      
      //label based on conditions 
      if (editZoneCondition.LoadByPrimaryKey(zoneId))
      {
        // The condition row is loaded using the zone id as its primary key; the whole "name =
        // value" text is encoded together.
        labelCondition.Text = HttpUtility.HtmlEncode(editZoneCondition.UpToDocTypeFieldByDocTypeFieldId.Name + " = " + editZoneCondition.DocTypeFieldValue);
      }
      else
      {
        // Zones without a condition hide the condition row.
        trLabelCondition.Visible = false;
      }
      
      labelCatalogName.Text = HttpUtility.HtmlEncode(editZone.UpToDocTypeFieldByDocTypeFieldId.UpToDocTypeByDocTypeId.UpToCatalogByCatalogId.Name);
      labelDocType.Text = HttpUtility.HtmlEncode(editZone.UpToDocTypeFieldByDocTypeFieldId.UpToDocTypeByDocTypeId.Name);
      labelFieldName.Text = HttpUtility.HtmlEncode(editZone.UpToDocTypeFieldByDocTypeFieldId.Name);
    }

    /// <summary>
    /// Deletes the zone (and conditions)
    /// </summary>
    protected void ibConfirm_Click(object sender , Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
    {      
      //if there is also a condition associated with the zone, it must be deleted first
      if (editZoneCondition.DocTypeFieldRecognitionZoneId == zoneId)
      {
        // The condition is deleted first so it is not left pointing at a deleted zone; the id
        // match is true only if OnLoad loaded a condition for this zone.
        editZoneCondition.MarkAsDeleted();
        editZoneCondition.Save();
      }
      
      editZone.MarkAsDeleted();
      editZone.Save();
      RemoveSessionParms();
      Response.Redirect("~/Classic/Admin/Catalogs/AdminDocTypeFieldRecognitionZones.aspx");
    }

    /// <summary>
    /// Cancels deletion
    /// </summary>
    protected void ibCancel_Click(object sender , Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
    {      
      RemoveSessionParms();
      Response.Redirect("~/Classic/Admin/Catalogs/AdminDocTypeFieldRecognitionZones.aspx");
    }

  	/// <summary>
  	/// This page keeps no session variables to remove.
  	/// </summary>
  	public override void RemoveSessionParms()
  	{
  	}

    DocTypeFieldRecognitionZone editZone = new DocTypeFieldRecognitionZone();
    DocTypeFieldRecognitionZoneCondition editZoneCondition = new DocTypeFieldRecognitionZoneCondition();
    Guid zoneId;
  }
}
