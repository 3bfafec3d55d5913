/*
 * Shows a confirmation page for deleting one doc type field, named by the id query string. OnInit
 * loads the field and sends the user back to the field list if the id is absent or matches no
 * record. OnLoad fills the read-only labels, then checks whether the field is in use: by file and
 * folder build items, by duplicate-value dependents, by workflow triggers and actions, or by
 * report templates. If any of these uses is found, the Confirm and Cancel buttons give way to
 * Back. Every handler ends by redirecting to the field list.
 */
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
  /// Represents the controls and functionality on the AdminDeleteDocTypeField page.
	/// </summary>
  public partial class AdminDeleteDocTypeField : DocTypeAdminForAnyCatalogBasePage
  {
    /// <summary>
    /// Code executed when the page is created
    /// </summary>
    protected override void OnInit(EventArgs e)
    {
      base.OnInit(e);
      
      // A null id short-circuits before parsing, but an id that is present and not a GUID makes
      // new Guid throw a FormatException.
      if (Request.QueryString["id"] == null || !editField.LoadByPrimaryKey(new Guid(Request.QueryString["id"])))
      {
        RemoveSessionParms();
        // Response.Redirect with one argument ends the request, so OnLoad never runs against an
        // unloaded editField.
        Response.Redirect("~/Classic/Admin/Catalogs/AdminDocTypeFields.aspx");        
      }
    }

    /// <summary>
    /// Code executed when the page is loaded
    /// </summary>
    protected override void OnLoad(EventArgs e)
    {
      base.OnLoad(e);
      
      labelCatalogName.Text = HttpUtility.HtmlEncode(editField.UpToDocTypeByDocTypeId.UpToCatalogByCatalogId.Name);
      labelDocType.Text = HttpUtility.HtmlEncode(editField.UpToDocTypeByDocTypeId.Name);
      labelFieldName.Text = HttpUtility.HtmlEncode(editField.Name);
      labelFieldType.Text = HttpUtility.HtmlEncode(editField.DataType);      
      // TemplateField is nullable, and .Value throws if it holds no value.
      if (editField.TemplateField.Value)
      {
         labelTemplateField.Text = GetLocalResourceObject("SR_Yes").ToString();
      }
      else
      {
         labelTemplateField.Text = GetLocalResourceObject("SR_No").ToString();
      }

      // canDelete becomes true when any check below finds a blocking use. Each later match
      // replaces labelError.Text rather than appending to it. For example, a field used by both a
      // workflow trigger and a report template shows only the report template list.
      bool canDelete = false;

      if (editField.DocTypeFolderBuildItemCollectionByDocTypeFieldId.Count > 0 || editField.DocTypeFileBuildItemCollectionByDocTypeFieldId.Count > 0)
      {
        //error field is used in file and folder builder
        labelError.Text = GetLocalResourceObject("SR_UsedInFaf").ToString() 
          + "<br />" + GetLocalResourceObject("SR_RemoveFromFaf").ToString();
        canDelete = true;
      }
      
      // The duplicate-value dependency lookup runs only for fields with no GlobalDocTypeFieldId.
      if (!editField.GlobalDocTypeFieldId.HasValue)
      {
        if (DocTypeFieldCollection.GetCountByDuplicateValueDependency(editField.Id.Value) > 0)
        {
          // Header line followed by one HTML-encoded dependent field name per line.
          labelError.Text = GetLocalResourceObject("SR_FieldUsedAsDuplicateValueDependent").ToString() + "<br />";
          DocTypeFieldCollection dependentFieldCol = new DocTypeFieldCollection();
          dependentFieldCol.LoadDocTypeFieldsByDuplicateValueDependency(editField.Id.Value);
          foreach (DocTypeField dtf in dependentFieldCol)
          {
            labelError.Text += HttpUtility.HtmlEncode(dtf.Name) + "<br />";
          }
          canDelete = true;
        }
      }
      
      if (editField.WorkflowTriggerCollectionByDocTypeFieldId.Count > 0)
      {
        //error field is used as a trigger
        labelError.Text = GetLocalResourceObject("SR_UsedInTrigger").ToString();
        canDelete = true;
      }
      
      if (editField.WorkflowActionCollectionByDocTypeFieldId.Count > 0)
      {
        //error field is used as a action
        labelError.Text = GetLocalResourceObject("SR_UsedInAction").ToString();
        canDelete = true;
      }
      
      if (editField.WorkflowActionCollectionByDocTypeFieldId2.Count > 0)
      {
        //error field is used as a action
        labelError.Text = GetLocalResourceObject("SR_UsedInAction").ToString();
        canDelete = true;
      }
      
      if (editField.WorkflowActionCollectionByDocTypeFieldId3.Count > 0)
      {
        //error field is used as a action
        labelError.Text = GetLocalResourceObject("SR_UsedInAction").ToString();
        canDelete = true;
      }

      // Keys are template ids and values are template names. Only the names are displayed.
      Dictionary<Guid,string> templateDict = DocTypeFieldCollection.GetReportTemplatesByDocTypeField(editField.Id.Value);

      if (templateDict.Count > 0)
      {
        labelError.Text = GetLocalResourceObject("SR_ReportTemplatesUsingField").ToString() + "<br />";
        foreach (KeyValuePair<Guid,string> item in templateDict)
        {
          labelError.Text += HttpUtility.HtmlEncode(item.Value) + "<br />";
        }
        canDelete = true;
      }

      // Hiding panelMainButtons removes Confirm and Cancel, leaving Back as the only way off the
      // page.
      if (canDelete)
      {
        panelError.Visible = true;
        panelMainButtons.Visible = false;
        panelBackButton.Visible = true;
        return;
      }
    }

    /// <summary>
    /// Deletes the field
    /// </summary>
    protected void ibConfirm_Click(object sender , Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
    {      
      // The lock is keyed by the owning doc type's id and is released when the using block ends,
      // after Save has run.
      using (FilingConfigurationLock.Acquire(editField.DocTypeId.Value))
      {
        editField.MarkAsDeleted();
        editField.Save();
      }
      RemoveSessionParms();
      Response.Redirect("~/Classic/Admin/Catalogs/AdminDocTypeFields.aspx");
    }

    /// <summary>
    /// Cancels deletion
    /// </summary>
    protected void ibCancel_Click(object sender , Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
    {      
      RemoveSessionParms();
      Response.Redirect("~/Classic/Admin/Catalogs/AdminDocTypeFields.aspx");
    }

    /// <summary>
    /// Cancels deletion
    /// </summary>
    protected void ibBack_Click(object sender , Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
    {      
      RemoveSessionParms();
      Response.Redirect("~/Classic/Admin/Catalogs/AdminDocTypeFields.aspx");
    }
  	/// <summary>
  	/// This page keeps no session variables to remove.
  	/// </summary>
  	public override void RemoveSessionParms()
  	{
  	}

    /// <summary>
    /// Loaded in OnInit. OnLoad and ibConfirm_Click then read and delete this same instance.
    /// </summary>
    DocTypeField editField = new DocTypeField();
  }
}
