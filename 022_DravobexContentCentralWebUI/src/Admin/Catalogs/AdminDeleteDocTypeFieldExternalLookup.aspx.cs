/*
 * A confirmation page for deleting a doc type field's external lookup. It uses the same query
 * string id and _editDocTypeId checks as the capture form delete page. Besides the catalog and doc
 * type, it shows the data source name. For an ODBC source it shows the table identifier, formatted
 * by that source's command object; for a Workday integration source it shows the service and
 * operation. It then lists each destination field with the external column mapped to it. If any
 * workflow action uses the lookup, deletion is blocked and the names of those actions are listed.
 * Confirm marks the loaded lookup deleted and saves it.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;

using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.NetExt.Data.Odbc;

using EntitySpaces.Interfaces;
using Infragistics.WebUI.WebDataInput;

namespace Dravobex.ContentCentral.WebUI.Admin.Catalogs
{
	public class AdminDeleteDocTypeFieldExternalLookup : DocTypeAdminForAnyCatalogBasePage
	{
        /// <summary>
        /// Filled by OnLoad on every request, so uxConfirm_Click acts on the lookup whose key is in
        /// the current query string.
        /// </summary>
        DocTypeFieldExternalLookup _deleteItem = new DocTypeFieldExternalLookup();

        protected wucAdminTop WucAdminTop2;
        protected System.Web.UI.WebControls.Label labelHeader;
        protected System.Web.UI.WebControls.Label Label1;
        protected System.Web.UI.WebControls.Label labelCatalogName;
        protected System.Web.UI.WebControls.Label Label2;
        protected System.Web.UI.WebControls.Label labelDocType;
        protected System.Web.UI.WebControls.Label Label6;
        protected System.Web.UI.WebControls.Label uxExternalDataSource;
        protected System.Web.UI.WebControls.Label labelMainExternalObject;
        protected System.Web.UI.WebControls.Label uxMainExternalObject;
        protected System.Web.UI.WebControls.Label Label5;
        protected System.Web.UI.WebControls.Label uxFields;
        protected System.Web.UI.WebControls.Panel panelError;
        protected System.Web.UI.WebControls.Label labelError;
        protected System.Web.UI.WebControls.Panel panelMainButtons;
        protected Infragistics.WebUI.WebDataInput.WebImageButton uxConfirm;
        protected Infragistics.WebUI.WebDataInput.WebImageButton uxCancel;
        protected System.Web.UI.WebControls.Panel panelBackButton;
        protected Infragistics.WebUI.WebDataInput.WebImageButton uxBack;

		protected override void OnInit(EventArgs e)
		{
			base.OnInit(e);

			// ensure the page was just not navigated to
			if (_editDocTypeId == Guid.Empty)
			{
				// An empty _editDocTypeId means there is no doc type to work under, so session
				// values are cleared and the user goes back to the lookups list.
				RemoveSessionParms();
				Response.Redirect("~/Admin/Catalogs/AdminDocTypeFieldExternalLookups.aspx");
			}
        }
		
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			// As on the capture form page, a missing "id" or a false load result sends the user
			// back to the list.
			if ((Request.QueryString["id"] == null) || !(_deleteItem.LoadByPrimaryKey(new Guid(Request.QueryString["id"]))))
			{
				this.Response.Redirect("~/Admin/Catalogs/AdminDocTypeFieldExternalLookups.aspx");
			}
			
			// Load the DocType and Catalog
			// since this could have been accessed by URL tampering.
			DocType myDocType = new DocType();
			myDocType.LoadByPrimaryKey(_editDocTypeId);
			labelCatalogName.Text = myDocType.UpToCatalogByCatalogId.Name;
			labelDocType.Text     = myDocType.Name;

			uxExternalDataSource.Text = _deleteItem.UpToExternalDataSourceByExternalDataSourceId.Name;
			// Source types other than these two match no case, so the object caption and value
			// labels keep their markup defaults.
			switch (_deleteItem.UpToExternalDataSourceByExternalDataSourceId.DataSourceTypeEnum)
			{
				case ExternalDataSourceType.Odbc:
					// The source's stored DSN, username, password and bracket flag build an
					// OdbcDataSource. Here it is used to get a command that writes schema and
					// table as a table identifier for display.
					OdbcDataSource              odbcDataSource = new OdbcDataSource(_deleteItem.UpToExternalDataSourceByExternalDataSourceId.OdbcDsn, _deleteItem.UpToExternalDataSourceByExternalDataSourceId.OdbcUsername, _deleteItem.UpToExternalDataSourceByExternalDataSourceId.OdbcPassword, _deleteItem.UpToExternalDataSourceByExternalDataSourceId.UseBracketedConnectionString.Value);
					OdbcDataSourceCommand       odbcDataSourceCommand = odbcDataSource.CreateOdbcDataSourceCommand();
					labelMainExternalObject.Text = GetMainExternalObjectLabelText(GetLocalResourceObject("SR_ExternalDataSourceTable").ToString());
					uxMainExternalObject.Text    = odbcDataSourceCommand.FormatTableIdentifier(new TableInfo(_deleteItem.ExternalTableSchema, _deleteItem.ExternalTableName));
					break;

				case ExternalDataSourceType.WorkdayIntegration:
					DocTypeFieldExternalLookup.DataSourceSpecificWorkdayIntegration workdayConfig = _deleteItem.DataSourceSpecificAsWorkdayIntegration;
					labelMainExternalObject.Text = GetMainExternalObjectLabelText(GetLocalResourceObject("SR_WorkdayOperation").ToString());
					// Shown as the service name, a dot, then the operation name.
					uxMainExternalObject.Text    = workdayConfig.Service + "." + workdayConfig.ServiceOperation;
					break;
			}

			DocTypeFieldExternalLookupSelectItemCollection myFieldsOrdered = new DocTypeFieldExternalLookupSelectItemCollection();
			// The list is built only when the load returns true; otherwise uxFields keeps its
			// markup text.
			if (myFieldsOrdered.LoadByDocTypeFieldExternalLookupId(_deleteItem.Id.Value))
			{
				string fieldsText = "";
				// The separator is added after every entry, and the one after the last entry is
				// cut off below.
				string selectItemSeparator = "</ br>";
				foreach (DocTypeFieldExternalLookupSelectItem externalLookupItem in myFieldsOrdered)
				{
					// The field name and column are HTML-encoded before going into markup, and
					// nowrap keeps each "field = column" pair on one line.
					fieldsText += "<div style='white-space:nowrap;'>" + Server.HtmlEncode(externalLookupItem.UpToDocTypeFieldByDestinationDocTypeFieldId.Name) + " = " + Server.HtmlEncode(externalLookupItem.ExternalValueColumn) + "</div>" + selectItemSeparator;
				}

				// Removes the trailing separator, 6 characters long. For two items the result is
				// "<div>A = X</div></ br><div>B = Y</div>". At least one item must exist, or
				// Substring gets a negative length.
				fieldsText  = fieldsText.Substring(0, fieldsText.Length - selectItemSeparator.Length);
				uxFields.Text = fieldsText;
			}

			// A lookup used by even one workflow action cannot be deleted here. The buttons are
			// swapped for a back button and each action's name is added to the error on its own
			// line.
			if (_deleteItem.WorkflowActionCollectionByDocTypeFieldExternalLookupId.Count > 0)
			{
				panelMainButtons.Visible = false;
				panelBackButton.Visible = true;
				panelError.Visible = true;
				labelError.Text = GetLocalResourceObject("SR_CannotRemove_LookupIsBoundToWorkflowActionLead").ToString();
				foreach (WorkflowAction workflowAction in _deleteItem.WorkflowActionCollectionByDocTypeFieldExternalLookupId)
				{
					labelError.Text += "<br />" + workflowAction.Name;
				}

				return;
			}
		}

		private static string GetMainExternalObjectLabelText(string text)
		{
			// Wraps the caption in bold and adds a colon, so "Table" becomes
			// "<strong>Table:</strong>".
			return "<strong>" + text + ":</strong>";
		}
		
		#region Abstract methods - Not implemented
		public override void RemoveSessionParms()
		{
		}
		#endregion

		protected void uxConfirm_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
		{
			// The lookup row is removed when Save runs after MarkAsDeleted. Its select items and
			// workflow links are not touched in this method.
			_deleteItem.MarkAsDeleted();
			_deleteItem.Save();
			Response.Redirect("~/Admin/Catalogs/AdminDocTypeFieldExternalLookups.aspx");
		}

		protected void uxCancel_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
		{
			Response.Redirect("~/Admin/Catalogs/AdminDocTypeFieldExternalLookups.aspx");
		}

		protected void uxBack_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
		{
			Response.Redirect("~/Admin/Catalogs/AdminDocTypeFieldExternalLookups.aspx");
		}

	}
}
