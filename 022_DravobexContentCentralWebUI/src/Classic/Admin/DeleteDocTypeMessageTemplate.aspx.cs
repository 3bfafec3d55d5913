/*
 * Shows a confirmation page for deleting the message template named by the id query string, and
 * returns to the template list afterwards. OnInit builds the return address, then redirects there
 * if the template cannot be loaded or the inherited doc type id is empty. OnLoad displays the
 * template's details. It blocks deletion when the template is used by a workflow action or an
 * approval process, is flagged as not editable in the UI, or has doc type scope. Every exit,
 * including a confirmed delete, goes to RedirectLocation.
 */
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
  /// Represents the controls and functionality on the AdminDeleteDocTypeMessageTemplate page.
	/// </summary>
  public partial class AdminDeleteDocTypeMessageTemplate : DocTypeAdminForAnyCatalogBasePage
  {
    MessageTemplate Template = new MessageTemplate();
    /// <summary>
    /// Target of every redirect on this page. When the request has workflow=1, it becomes
    /// AdminDocTypeMessageTemplates.aspx?workflow=1, so the list reopens in that mode.
    /// </summary>
    public string RedirectLocation = "~/Classic/Admin/Catalogs/AdminDocTypeMessageTemplates.aspx";

    protected override void OnInit(EventArgs e)
    {
      base.OnInit(e);
      // workflow refers to the workflow blade - not workflow/approval
      if (Request.QueryString["workflow"] != null && Request.QueryString["workflow"] == "1")
        RedirectLocation += "?workflow=1";
      string templateId = Request.QueryString["id"];
      // A null id skips parsing, but a malformed id makes new Guid throw before any redirect.
      if (templateId == null || !Template.LoadByPrimaryKey(new Guid(templateId)))
      {
        RemoveSessionParms();
        Response.Redirect(RedirectLocation);
      }
      // _editDocTypeId is inherited from the base page. An empty value sends the user back even
      // when the template itself loaded.
      if (_editDocTypeId == Guid.Empty)
      {
        RemoveSessionParms();
        Response.Redirect(RedirectLocation);        
      }
    }

    protected override void OnLoad(EventArgs e)
    {
      base.OnLoad(e);

      labelTemplateType.Text = HttpUtility.HtmlEncode(Template.Type);
      labelTemplateName.Text = HttpUtility.HtmlEncode(Template.Name);
      if (String.IsNullOrEmpty(Template.Description))
      {
        trDescription.Visible = false;
      }
      else
      {
        labelTemplateDescription.Text = HttpUtility.HtmlEncode(Template.Description);
      } 
      // Templates with no doc type show the localized N/A text for both the catalog and the doc
      // type.
      if (Template.DocTypeId.HasValue)
      {
        labelCatalogName.Text = HttpUtility.HtmlEncode(Template.UpToDocTypeByDocTypeId.UpToCatalogByCatalogId.Name);
        labelDocType.Text = HttpUtility.HtmlEncode(Template.UpToDocTypeByDocTypeId.Name);
      }
      else
      {
        labelCatalogName.Text = GetLocalResourceObject("SR_NA").ToString();
        labelDocType.Text = GetLocalResourceObject("SR_NA").ToString();
      }

      // canDelete becomes true when any check finds a reason to block. Each match overwrites
      // labelError.Text, so only the last matching message is shown.
      bool canDelete = false;

      //these are templates that can't be deleted via the UI
      if (Template.WorkflowActionCollectionByMessageTemplateId.Count > 0)
      {
        //error Message Template is associated with a workflow action.
        labelError.Text = GetLocalResourceObject("SR_AssociatedWithAction").ToString();
        canDelete = true;
      }
      // DisableUIEdit.Value throws if the nullable flag is unset. The scope test compares the
      // stored string with the enum name of ScopeType.DocType.
      if (Template.DisableUIEdit.Value || Template.Scope == MessageTemplate.ScopeType.DocType.ToString())
      {
        //System templates can't be deleted.
        labelError.Text = GetLocalResourceObject("SR_IsSystemTemplate").ToString();
        canDelete = true;
      }
      if (Template.ApprovalProcessCollectionByCustomArrivalMessageTemplateId.Count > 0 || 
        Template.ApprovalProcessCollectionByCustomDeadlineMessageTemplateId.Count > 0)
      {
        labelError.Text = GetLocalResourceObject("SR_AssociatedWithApprovalProcess").ToString();
        canDelete = true;
      }
      //end canDelete check block
      
      if (canDelete)
      {
        // The header is replaced as well as the error panel being shown. Hiding panelMainButtons
        // leaves only Back.
        labelHeader.Text = GetLocalResourceObject("SR_CannotDelete").ToString();
        panelError.Visible = true;
        panelMainButtons.Visible = false;
        panelBackButton.Visible = true;
        return;
      }
    }

    protected void ibConfirm_Click(object sender , Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
    {      
      // Deletion is a mark-then-save pair, and the template is only removed when Save runs.
      Template.MarkAsDeleted();
      Template.Save();
      RemoveSessionParms();
      Response.Redirect(RedirectLocation);
    }

    protected void ibCancel_Click(object sender , Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
    {      
      RemoveSessionParms();
      Response.Redirect(RedirectLocation);
    }

    /// <summary>
    /// Back is the only button left visible when OnLoad blocked deletion.
    /// </summary>
    protected void ibBack_Click(object sender , Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
    {      
      RemoveSessionParms();
      Response.Redirect(RedirectLocation);
    }
          
   	/// <summary>
  	/// This page keeps no session variables to remove.
  	/// </summary>
  	public override void RemoveSessionParms()
  	{
  	}
  }
}
