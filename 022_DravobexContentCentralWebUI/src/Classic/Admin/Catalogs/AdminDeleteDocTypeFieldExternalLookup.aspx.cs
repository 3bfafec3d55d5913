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
  public partial class AdminDeleteDocTypeFieldExternalLookup : DocTypeAdminForAnyCatalogBasePage
  {
    #region Events --------------------------------------------------------

    /// <summary>
    /// Confirmation page for deleting an external-database lookup of a document type. Deletion is
    /// refused while any workflow action still uses the lookup.
    /// </summary>
    protected override void OnInit(EventArgs e)
    {
      // The base page sets _editDocTypeId during its OnInit, so the check below has to follow this
      // call.
      base.OnInit(e);

      // make sure we have a doctype
      if (this._editDocTypeId == Guid.Empty)
      {
        RemoveSessionParms();
        Response.Redirect("~/Classic/Admin/Catalogs/AdminDocTypeFieldExternalLookups.aspx");
      }
    }

    #endregion
    //-------------------------------------------------------------------
    #region Event Handlers

    protected override void OnLoad(EventArgs e)
    {
      #region Validate request
      base.OnLoad(e);

      // A missing or unknown lookup id sends the user back to the list. A value that is not a Guid
      // makes the constructor throw rather than redirect.
      if (Request.QueryString["id"] == null || !this._deleteItem.LoadByPrimaryKey(new Guid(Request.QueryString["id"])))
      {
        Response.Redirect("~/Classic/Admin/Catalogs/AdminDocTypeFieldExternalLookups.aspx");
      }
      #endregion
      #region Load basic info
      DocType dt = new DocType();
      dt.LoadByPrimaryKey(this._editDocTypeId);
      this.labelCatalogName.Text = dt.UpToCatalogByCatalogId.Name;
      this.labelDocType.Text = dt.Name;
      // Assumes the lookup always refers to an existing external data source.
      this.uxExternalDataSource.Text = this._deleteItem.UpToExternalDataSourceByExternalDataSourceId.Name;
      #endregion

      #region Load table info
      ExternalDataSource sourceInfo = this._deleteItem.UpToExternalDataSourceByExternalDataSourceId;
      // A table name is shown only for ODBC sources; for any other source type the table label
      // stays as the markup leaves it.
      if (sourceInfo.DataSourceTypeEnum == ExternalDataSourceType.Odbc)
      {
        // The stored DSN and credentials are used only to build the command object that formats
        // the schema and table name the way that source expects.
        Dravobex.NetExt.Data.Odbc.OdbcDataSource odbcSource = new Dravobex.NetExt.Data.Odbc.OdbcDataSource(sourceInfo.OdbcDsn, sourceInfo.OdbcUsername, sourceInfo.OdbcPassword, sourceInfo.UseBracketedConnectionString.Value);
        Dravobex.NetExt.Data.Odbc.OdbcDataSourceCommand odbcCommand = odbcSource.CreateOdbcDataSourceCommand();

        this.uxExternalTable.Text = odbcCommand.FormatTableIdentifier(new Dravobex.NetExt.Data.Odbc.TableInfo(this._deleteItem.ExternalTableSchema, this._deleteItem.ExternalTableName));
      }
      #endregion

      #region Load select fields
      DocTypeFieldExternalLookupSelectItemCollection selectItems = new DocTypeFieldExternalLookupSelectItemCollection();
      // When the lookup has no select items the field list is left empty.
      if (selectItems.LoadByDocTypeFieldExternalLookupId(this._deleteItem.Id.Value))
      {
        // Each mapping is written as "field = column" inside a non-wrapping div. Both values are
        // HTML-encoded because the label renders HTML.
        string resultStr = ""; string newLineTag = "</ br>";
        foreach (DocTypeFieldExternalLookupSelectItem item in selectItems)
        {
          resultStr += "<div style='white-space:nowrap;'>" + Server.HtmlEncode(item.UpToDocTypeFieldByDestinationDocTypeFieldId.Name) + " = " + Server.HtmlEncode(item.ExternalValueColumn) + "</div>" + newLineTag;
        }

        // Drops the separator after the last entry. For example, two items give "A</ br>B</ br>",
        // and cutting the last 6 characters leaves "A</ br>B". This is only safe when at least one
        // item was added.
        resultStr = resultStr.Substring(0, resultStr.Length - newLineTag.Length);

        this.uxFields.Text = resultStr;
      }
      #endregion

      #region Handle workflow action check
      // A lookup that a workflow action still uses cannot be deleted. The Confirm buttons are
      // hidden, and the error lists the name of each such action on its own line.
      if (this._deleteItem.WorkflowActionCollectionByDocTypeFieldExternalLookupId.Count > 0)
      {
        this.panelMainButtons.Visible = false;
        this.panelBackButton.Visible = true;
        this.panelError.Visible = true;
        this.labelError.Text = GetLocalResourceObject("SR_CannotRemove_LookupIsBoundToWorkflowActionLead").ToString();
        foreach (WorkflowAction item in this._deleteItem.WorkflowActionCollectionByDocTypeFieldExternalLookupId)
          this.labelError.Text += "<br />" + item.Name;

        return;
      }
      #endregion
    }

    #endregion
    //--------------------------------------------------------------------
    #region Methods

    public override void RemoveSessionParms()
    {
    }

    /// <summary>
    /// Deletion depends on the Confirm button being hidden while workflow actions use the lookup;
    /// this handler does not repeat that check.
    /// </summary>
    protected void uxConfirm_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
    {
      this._deleteItem.MarkAsDeleted();
      this._deleteItem.Save();

      // go back to list
      Response.Redirect("~/Classic/Admin/Catalogs/AdminDocTypeFieldExternalLookups.aspx");
    }

    protected void uxCancel_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
    {
      // go back to list
      Response.Redirect("~/Classic/Admin/Catalogs/AdminDocTypeFieldExternalLookups.aspx");
    }

    protected void uxBack_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
    {
      // go back to list
      Response.Redirect("~/Classic/Admin/Catalogs/AdminDocTypeFieldExternalLookups.aspx");
    }

    #endregion
    //-----------------------------------------------------------------------------
    #region Private Properties

    private DocTypeFieldExternalLookup _deleteItem = new DocTypeFieldExternalLookup();

    #endregion


    protected global::System.Web.UI.HtmlControls.HtmlHead Head1;

    protected global::System.Web.UI.HtmlControls.HtmlForm form1;

    /// <summary>
    /// WucAdminTop2 control.
    /// </summary>
    /// <remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    /// </remarks>
    protected global::Dravobex.ContentCentral.WebUI.Classic.Admin.wucAdminTop WucAdminTop2;

    /// <summary>
    /// labelHeader control.
    /// </summary>
    /// <remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    /// </remarks>
    protected global::System.Web.UI.WebControls.Label labelHeader;

    /// <summary>
    /// Label1 control.
    /// </summary>
    /// <remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    /// </remarks>
    protected global::System.Web.UI.WebControls.Label Label1;

    /// <summary>
    /// labelCatalogName control.
    /// </summary>
    /// <remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    /// </remarks>
    protected global::System.Web.UI.WebControls.Label labelCatalogName;

    /// <summary>
    /// Label2 control.
    /// </summary>
    /// <remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    /// </remarks>
    protected global::System.Web.UI.WebControls.Label Label2;

    /// <summary>
    /// labelDocType control.
    /// </summary>
    /// <remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    /// </remarks>
    protected global::System.Web.UI.WebControls.Label labelDocType;

    /// <summary>
    /// Label6 control.
    /// </summary>
    /// <remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    /// </remarks>
    protected global::System.Web.UI.WebControls.Label Label6;

    /// <summary>
    /// uxExternalDataSource control.
    /// </summary>
    /// <remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    /// </remarks>
    protected global::System.Web.UI.WebControls.Label uxExternalDataSource;

    /// <summary>
    /// Label8 control.
    /// </summary>
    /// <remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    /// </remarks>
    protected global::System.Web.UI.WebControls.Label Label8;

    /// <summary>
    /// uxExternalTable control.
    /// </summary>
    /// <remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    /// </remarks>
    protected global::System.Web.UI.WebControls.Label uxExternalTable;

    /// <summary>
    /// Label5 control.
    /// </summary>
    /// <remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    /// </remarks>
    protected global::System.Web.UI.WebControls.Label Label5;

    /// <summary>
    /// uxFields control.
    /// </summary>
    /// <remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    /// </remarks>
    protected global::System.Web.UI.WebControls.Label uxFields;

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
