/*
 * Creates or edits an ODBC external data source. On the first request OnLoad fills the DSN list
 * from Odbc.GetSystemDataSources. It then loads the record named by the id query parameter and
 * copies it into the form, or calls AddNew when the id is missing or unknown, so one page serves
 * both create and edit. The stored password is never written back to the form. Apply checks the
 * name and the password confirmation, copies the form into the entity through GatherSettingsFromUI
 * and saves it.
 */
using System;
using System.Collections.Generic;
using System.Data.Odbc;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.NetExt.Data.Odbc;
using EntitySpaces.Core;
using Infragistics.WebUI.WebDataInput;


namespace Dravobex.ContentCentral.WebUI.Admin
{
    public class AdminExternalDataSourceDetails : AdminBasePage
    {
		// == CONTROLS ============================================================================

        protected wucAdminTop WucAdminTop1;
        protected System.Web.UI.WebControls.Label Label4;
        protected System.Web.UI.WebControls.Label Label3;
        protected System.Web.UI.WebControls.TextBox uxName;
        protected System.Web.UI.WebControls.Label Label1;
        protected System.Web.UI.WebControls.TextBox uxDescription;
        protected System.Web.UI.WebControls.Label Label2;
        protected System.Web.UI.WebControls.DropDownList uxDsnList;
        protected System.Web.UI.WebControls.Label Label5;
        protected System.Web.UI.WebControls.TextBox uxUsername;
        protected System.Web.UI.WebControls.Label Label6;
        protected System.Web.UI.WebControls.TextBox uxPassword;
        protected System.Web.UI.WebControls.Label Label8;
        protected System.Web.UI.WebControls.TextBox uxConfirmPassword;
        protected System.Web.UI.WebControls.CheckBox uxUseBracketedConnectionString;
        protected System.Web.UI.WebControls.CompareValidator uxCompareValidatorPass;
        protected System.Web.UI.WebControls.Label uxConfirmPasswordLabel;
        protected System.Web.UI.WebControls.CheckBox uxClearPassword;
        protected System.Web.UI.WebControls.Panel panelError;
        protected System.Web.UI.WebControls.Label labelError;
        protected WebImageButton uxApply;
        protected WebImageButton uxCancel;

        /// <summary>
        /// Loaded or added in OnLoad on every request; in a postback, Apply runs after OnLoad and
        /// saves this instance.
        /// </summary>
        ExternalDataSource        _editItem = new ExternalDataSource();

		// == EVENTS ==============================================================================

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
                // Must run before the record is loaded, because the lookup below checks the stored
                // DSN against this list.
                List<string> dsns = Odbc.GetSystemDataSources();
                foreach (var dsn in dsns)
                {
                    uxDsnList.Items.Add(dsn);

                }

            }
            if (Request.QueryString["id"] == null ||
                _editItem.LoadByPrimaryKey(new Guid(Request.QueryString["id"])) == false)
            {
                // No matching record means create mode: AddNew prepares a new entity for Apply to
                // fill and save.
                _editItem.AddNew();
            }
            else
            {
                if (!IsPostBack)
                {
                    uxDescription.Text = _editItem.Description;
                    uxName.Text = _editItem.Name;
                    uxUsername.Text = _editItem.OdbcUsername;
                    // A stored DSN that is missing from the list is added first, so setting
                    // SelectedValue does not throw ArgumentOutOfRangeException.
                    if (uxDsnList.Items.FindByValue(_editItem.OdbcDsn) == null)
                    {
                        uxDsnList.Items.Add(_editItem.OdbcDsn);
                    }
                    uxDsnList.SelectedValue = _editItem.OdbcDsn;
                    uxUseBracketedConnectionString.Checked = (bool) _editItem.UseBracketedConnectionString;
                }
            }

            // Hidden on every load; only Apply shows it, when a password was typed without a
            // confirmation.
            uxConfirmPasswordLabel.Visible = false;
        }

        #region Save Settings

        protected void uxApply_Click(object sender, ButtonEventArgs e)
        {
            if (String.IsNullOrEmpty(uxName.Text))
            {

                labelError.Text = GetLocalResourceObject("SR_ProvideName").ToString(); 
                panelError.Visible = true;
                return;
            }

			string pass = uxPassword.Text;
			// A typed password needs a confirmation. An empty password field skips this check,
			// since leaving it empty keeps the stored password.
			if (pass != String.Empty && 
				uxConfirmPassword.Text == String.Empty)
			{
				uxConfirmPasswordLabel.Visible = true;
				return;
			}

            // IsValid includes the compare validator on the password fields.
            if (IsValid == false)
                return;

            GatherSettingsFromUI(_editItem);

            _editItem.Save();

            RemoveSessionParms();
            Response.Redirect("~/Admin/AdminExternalDataSources.aspx");
        }

		#endregion

		public override void RemoveSessionParms()
		{
		}

		// == CONTROL EVENTS AND ASSOCIATED METHODS =======================================

		protected void uxCancel_Click(object sender, ButtonEventArgs e)
		{
            RemoveSessionParms();
			Response.Redirect("~/Admin/AdminExternalDataSources.aspx");
		}

        #region Helper Methods


        private void GatherSettingsFromUI(ExternalDataSource eds)
        {
            // Every save from this form sets the type to Odbc.
            eds.DataSourceTypeEnum = ExternalDataSourceType.Odbc;
            eds.Description = uxDescription.Text;
            eds.Name = uxName.Text;
            eds.OdbcDsn = (string) uxDsnList.SelectedValue;
            eds.OdbcUsername = uxUsername.Text;
			
			// A typed password replaces the stored one and an empty field keeps it, but the clear
			// box wins over both: typing "x" and ticking clear saves an empty password.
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
