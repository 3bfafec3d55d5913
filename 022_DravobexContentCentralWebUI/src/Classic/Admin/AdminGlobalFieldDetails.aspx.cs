/*
 * Edits one global document-type field, or adds one when the query string has no id, through the
 * field details user control, which is given the field on every request. On Apply the control
 * validates and gathers its settings. The field is then saved inside a global-fields lock and a
 * database transaction. For an existing field, its settings are copied onto every field in its
 * GlobalDocTypeFieldId collection, and a rename also creates update commands for each linked
 * field's document type.
 */
using System;

using Infragistics.WebUI.WebDataInput;

using Dravobex.ASPNET.Controls;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.NetExt;

using EntitySpaces.Core;

namespace Dravobex.ContentCentral.WebUI.Classic.Admin
{
	public partial class AdminGlobalFieldDetails : Dravobex.ContentCentral.WebUI.Admin.AdminBasePage
	{
		private DocTypeField _editDTF = new DocTypeField();
		private bool _isNew = false;

		#region Field Click Events
		protected override void OnInit(EventArgs e)
		{
			PagePermissionType = AdminPermission.PermissionType.GlobalFields;
			base.OnInit(e);
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			// determine if we're editting or adding
			if (Request.QueryString["id"] == null)
			{
                _editDTF.AddNew();
                _isNew = true;
            }
			else if (!_editDTF.LoadByPrimaryKey(new Guid(Request.QueryString["id"])))
			{
				//this shouldn't happen
				RemoveSessionParms();
				// An id that loads no row sends the user back to the list page.
				Response.Redirect("~/Classic/Admin/AdminGlobalFields.aspx");
			}

            wucFieldDetails1.EditField = _editDTF;
            wucFieldDetails1.EditDocTypeId = null;
            wucFieldDetails1.IsNew = _isNew;
		}

		public override void RemoveSessionParms()
		{
		}

		protected void ibApply_Click(object sender, ButtonEventArgs e)
		{
            // The name is taken before the control gathers settings, so the rename check further
            // down can compare against it.
            string previousFieldName = _editDTF.Name;

            if (!wucFieldDetails1.ValidateAndGatherSettings())
			{
				return;
			}

            using (FilingConfigurationLock.AcquireGlobalFieldsMutation())
            {
                using (DatabaseTransactionScope transactionScope = new DatabaseTransactionScope())
                {
                    _editDTF.Save();

                    if (!_isNew)
                    {
                        // Defaults are copied onto the linked fields only when this field is not
                        // auto-increment.
                        bool doCopyDefaults = !_editDTF.AutoIncrement.Value;

                        foreach (DocTypeField dtf in _editDTF.DocTypeFieldCollectionByGlobalDocTypeFieldId)
                        {
                            DocTypeField.Copy(_editDTF, dtf, false, false, false, false, false, doCopyDefaults);
                        }

                        // The comparison ignores case, so renaming "Amount" to "amount" creates no
                        // update commands.
                        if (string.Compare(previousFieldName, _editDTF.Name, StringComparison.CurrentCultureIgnoreCase) != 0)
                        {
                            // The Name of our global field has changed. We need to update the Field Name of all document types to reflect the change.
                            foreach (DocTypeField dtf in _editDTF.DocTypeFieldCollectionByGlobalDocTypeFieldId)
                            {
                                ServiceCommand.CreateDocTypeUpdateCommands(dtf.UpToDocTypeByDocTypeId, true, true);
                            }
                        }

                        // The field is saved a second time after the linked fields were changed
                        // through its collection.
                        _editDTF.Save();
                    }


                    // This is reached only if every step above finished without throwing.
                    transactionScope.Complete();
                }
            }

            Response.Redirect("~/Classic/Admin/AdminGlobalFields.aspx");
		}

		protected void ibCancel_Click(object sender, ButtonEventArgs e)
		{
			Response.Redirect("~/Classic/Admin/AdminGlobalFields.aspx");
		}

		#endregion
	}
}
