/*
 * Confirmation page for deleting one field of a document type, identified by the id query-string
 * value. OnInit loads the field or redirects to the field list. OnLoad shows the field's catalog,
 * type, name, data type and template flag, then runs a series of usage checks. An error is raised
 * when the field is used in folder or file build items, as a duplicate-value dependency of other
 * fields, in workflow triggers or actions, or in report templates. Any error hides Confirm/Cancel
 * and shows Back. Confirm removes the integration records and the field inside one transaction,
 * under a filing lock on the owning type's id.
 */
using Dravobex.ContentCentral.BusinessObjects;
using Infragistics.WebUI.WebDataInput;
using System;
using System.Collections.Generic;
using System.Web.UI.WebControls;

namespace Dravobex.ContentCentral.WebUI.Admin
{
    public class AdminDeleteDocTypeField : DocTypeAdminForAnyCatalogBasePage
    {
        protected wucAdminTop WucAdminTop1;
        protected Label Label4;
        protected Label Label6;
        protected Label labelCatalogName;
        protected Label Label2;
        protected Label labelDocType;
        protected Label Label1;
        protected Label labelFieldName;
        protected Label Label8;
        protected Label labelFieldType;
        protected Label Label10;
        protected Label labelTemplateField;
        protected Panel panelError;
        protected Label labelError;
        protected Panel panelMainButtons;
        protected WebImageButton ibConfirm;
        protected WebImageButton ibCancel;
        protected Panel panelBackButton;
        protected WebImageButton ibBack;

        /// <summary>
        /// Loaded in OnInit and reused by OnLoad and the click handlers on the same request.
        /// </summary>
        private DocTypeField editField = new DocTypeField();

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            // Verify parms are present (if not back to list and quit)
            if (Request.QueryString["id"] == null || editField.LoadByPrimaryKey(new Guid(Request.QueryString["id"])) == false)
            {
                RemoveSessionParms();
                Response.Redirect("~/Admin/Catalogs/AdminDocTypeFields.aspx");
            }
        }
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // show information about field
            labelCatalogName.Text = editField.UpToDocTypeByDocTypeId.UpToCatalogByCatalogId.Name;
            labelDocType.Text = editField.UpToDocTypeByDocTypeId.Name;
            labelFieldName.Text = editField.Name;
            labelFieldType.Text = editField.DataType;
            // The template flag is shown as the localized Yes or No text.
            if (editField.TemplateField.Value == true)
			{
				labelTemplateField.Text = GetLocalResourceObject("SR_Yes").ToString();
			}
			else
			{
				labelTemplateField.Text = GetLocalResourceObject("SR_No").ToString();
			}

			// Collects the outcome of every check below. Each check runs even after an earlier one
			// fails, and each failing check assigns labelError.Text, so the message left showing
			// comes from the last check that failed. The dependency and report-template checks
			// then append names under their own heading.
			bool bError = false;
			// if used for filing, alert user so they will know this field is being used for filing
			if ((editField.DocTypeFolderBuildItemCollectionByDocTypeFieldId.Count > 0) || (editField.DocTypeFileBuildItemCollectionByDocTypeFieldId.Count > 0))
			{
				labelError.Text = GetLocalResourceObject("SR_UsedInFaf").ToString() + "<br />" + GetLocalResourceObject("SR_RemoveFromFaf").ToString();
				bError = true;
			}
            // The dependency check runs only for fields with no GlobalDocTypeFieldId.
            if (editField.GlobalDocTypeFieldId.HasValue == false)
            {
                // The cheap count decides whether to report at all; only then is the full list of
                // dependent fields loaded, to print one name per line.
                if (DocTypeFieldCollection.GetCountByDuplicateValueDependency(editField.Id.Value) > 0)
                {
                    labelError.Text = GetLocalResourceObject("SR_FieldUsedAsDuplicateValueDependent").ToString() + "<br />";
                    DocTypeFieldCollection col = new DocTypeFieldCollection();
                    col.LoadDocTypeFieldsByDuplicateValueDependency(editField.Id.Value);
                    foreach (DocTypeField fld in col)
                    {
                        labelError.Text += fld.Name = fld.Name + "<br />";
                    }
                    bError = true;
                }
            }
            if (editField.WorkflowTriggerCollectionByDocTypeFieldId.Count > 0)
            {
                labelError.Text = GetLocalResourceObject("SR_UsedInTrigger").ToString();
                bError = true;
            }
            // Three separate action collections are checked through the field's three links, each
            // with the same message.
            if (editField.WorkflowActionCollectionByDocTypeFieldId.Count > 0)
            {
                labelError.Text = GetLocalResourceObject("SR_UsedInAction").ToString();
                bError = true;
            }
            if (editField.WorkflowActionCollectionByDocTypeFieldId2.Count > 0)
            {
                labelError.Text = GetLocalResourceObject("SR_UsedInAction").ToString();
                bError = true;
            }
            if (editField.WorkflowActionCollectionByDocTypeFieldId3.Count > 0)
            {
                labelError.Text = GetLocalResourceObject("SR_UsedInAction").ToString();
                bError = true;
            }
            // Report templates come back as an id-to-name map; only the names are shown, one per
            // line under the heading.
            Dictionary<Guid, string> reportTemplates = DocTypeFieldCollection.GetReportTemplatesByDocTypeField(editField.Id.Value);
            if (reportTemplates.Count > 0)
            {
                labelError.Text = GetLocalResourceObject("SR_ReportTemplatesUsingField").ToString() + "<br />";
                foreach (var kvp in reportTemplates)
                {
                    labelError.Text += kvp.Value + "<br />";
                }
                bError = true;
            }
            // The error path swaps Confirm and Cancel for Back, so deletion can't be confirmed
            // from this state.
            if (bError == true)
            {
                panelError.Visible = true;
                panelMainButtons.Visible = false;
                panelBackButton.Visible = true;
                return;
            }
        }
        protected void ibConfirm_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
        {
            // Delete DocTypeField
            using (FilingConfigurationLock.Acquire(editField.DocTypeId.Value))
            {
                using (DatabaseTransactionScope transactionScope = new DatabaseTransactionScope())
                {
                    this.editField.DeleteAllIntegrationRecordsRelatedToField();

                    this.editField.MarkAsDeleted();
                    this.editField.Save();

                    transactionScope.Complete();
                }
            }
            // Clear session, return to list
            RemoveSessionParms();
            Response.Redirect("~/Admin/Catalogs/AdminDocTypeFields.aspx");
        }
        protected void ibCancel_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
        {
            // Clear session, return to list
            RemoveSessionParms();
            Response.Redirect("~/Admin/Catalogs/AdminDocTypeFields.aspx");
        }
        protected void ibBack_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
        {
            // Clear session, return to list
            RemoveSessionParms();
            Response.Redirect("~/Admin/Catalogs/AdminDocTypeFields.aspx");
        }

        /// <summary>
        /// Every exit still calls this; nothing is cleared because the id comes from the query
        /// string.
        /// </summary>
        public override void RemoveSessionParms()
        {
            // no session parms were used for this page
        }
    }
}
