/*
 * Edits one ODBC external data source, or creates one when the query string has no usable id. On
 * the first request OnLoad fills the DSN list with the machine's system data sources. On every
 * request it loads the record named by id into _editItem or starts a new one, and it copies values
 * into the controls only on the first request. The Apply handler checks the name and the password
 * confirmation, then copies the controls back onto that same _editItem through
 * GatherSettingsFromUI. It saves the record and returns to the list page.
 */
using System;
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using Infragistics.WebUI.WebDataInput;

using Dravobex.ASPNET.Controls;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.NetExt;
using Dravobex.NetExt.Data.Odbc;

using EntitySpaces.Core;

namespace Dravobex.ContentCentral.WebUI.Classic.Admin
{
	public partial class AdminExternalDataSourceDetails : Dravobex.ContentCentral.WebUI.Admin.AdminBasePage
	{
		#region Fields

		private ExternalDataSource _editItem = new ExternalDataSource();

		#endregion

		#region UI Events
		
		protected override void OnInit(EventArgs e)
		{
			PagePermissionType = AdminPermission.PermissionType.ExternalDataSources;
			base.OnInit(e);
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			if (!IsPostBack)
			{
				List<string> dsns = Odbc.GetSystemDataSources();

				foreach (string dsn in dsns)
				{
					uxDsnList.Items.Add( dsn );
				}
			}

			// This also runs on postbacks, so the Apply handler writes onto a freshly loaded
			// record. With no id, or when no row matches it, AddNew gives a new record instead.
			if (Request.QueryString["id"] == null || !_editItem.LoadByPrimaryKey(new Guid(Request.QueryString["id"])))
			{
				_editItem.AddNew();
			}
			else
			{
				if (!IsPostBack)
				{
					uxDescription.Text = _editItem.Description;
					uxName.Text = _editItem.Name;
					uxUsername.Text = _editItem.OdbcUsername;

					// A stored DSN that is not a system DSN on this machine is added to the list,
					// because setting SelectedValue to a value that is not among the items throws.
					if (uxDsnList.Items.FindByValue(_editItem.OdbcDsn) == null)
					{
						uxDsnList.Items.Add( _editItem.OdbcDsn );
					}

					uxDsnList.SelectedValue = _editItem.OdbcDsn;
					uxUseBracketedConnectionString.Checked = _editItem.UseBracketedConnectionString.Value;
				}	
			}

            // This label is hidden on every request, so the confirm-password message shows only on
            // the postback where that check fails.
            uxConfirmPasswordLabel.Visible = false;
		}

        public override void RemoveSessionParms()
        {
        }

		protected void uxApply_Click(object sender, ButtonEventArgs e)
		{
            if (string.IsNullOrEmpty(uxName.Text))
            {
                labelError.Text = GetLocalResourceObject("SR_ProvideName").ToString();
                panelError.Visible = true;
                return;
            }

            string tempPassword = uxPassword.Text;

            // A typed password with an empty confirmation stops the save and reveals the hidden
            // confirm-password label.
            if (tempPassword != string.Empty && uxConfirmPassword.Text == string.Empty)
            {
                uxConfirmPasswordLabel.Visible = true;
                return;
            }

            if (!IsValid)
            {
                return;
            }

			GatherSettingsFromUI( _editItem );
			_editItem.Save();
			RemoveSessionParms();
            Response.Redirect("~/Classic/Admin/AdminExternalDataSources.aspx");
		}

        protected void uxCancel_Click(object sender, ButtonEventArgs e)
		{
			RemoveSessionParms();
            Response.Redirect("~/Classic/Admin/AdminExternalDataSources.aspx");
		}

		private void GatherSettingsFromUI(ExternalDataSource eds)
		{
			eds.DataSourceTypeEnum = ExternalDataSourceType.Odbc;
			eds.Description = uxDescription.Text;
			eds.Name = uxName.Text;
			eds.OdbcDsn = uxDsnList.SelectedValue;
			eds.OdbcUsername = uxUsername.Text;
            // An empty password box keeps the stored password. The clear box wins over a typed
            // one, so password "x" with clear checked saves an empty password.
            if (uxPassword.Text.Length > 0)
            {
                eds.OdbcPassword = uxPassword.Text;
            }
            if (uxClearPassword.Checked)
            {
                eds.OdbcPassword = "";
            }
			eds.UseBracketedConnectionString = uxUseBracketedConnectionString.Checked;
		}

		#endregion
	}
}
