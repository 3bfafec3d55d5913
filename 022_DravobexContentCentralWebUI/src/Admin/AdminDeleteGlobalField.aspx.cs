/*
 * Shows a confirmation page for deleting a global document type field and lists every document
 * type field linked to it in a sortable, paged grid. OnLoad loads the field from the id query
 * parameter on each request, but fills the labels and grid only on the first request. It then
 * checks four blocking uses: folder or file build items, duplicate value dependencies, report
 * templates and the limiting-permissions system setting. Any blocking use hides the details and
 * the confirm and cancel buttons, shows an error and leaves a back button. Confirm deletes the
 * field while holding the global fields mutation lock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dravobex.ContentCentral.BusinessObjects;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;
using EntitySpaces.Core;
using Infragistics.WebUI.WebDataInput;

namespace Dravobex.ContentCentral.WebUI.Admin
{
    public class AdminDeleteGlobalField : AdminBasePage
    {
		// == CONTROLS ============================================================================

        protected wucAdminTop WucAdminTop1;
        protected System.Web.UI.WebControls.Label labelHeader;
        protected System.Web.UI.WebControls.Label Label3;
        protected System.Web.UI.WebControls.Label uxName;
        protected System.Web.UI.WebControls.Label Label2;
        protected System.Web.UI.WebControls.Label uxDateType;
        protected System.Web.UI.HtmlControls.HtmlTableRow trFormat;
        protected System.Web.UI.WebControls.Label Label4;
        protected System.Web.UI.WebControls.Label uxFormat;
        protected System.Web.UI.WebControls.Panel panelMainContent;
        protected System.Web.UI.WebControls.Label label1;
        protected System.Web.UI.WebControls.Label label5;
        protected Dravobex.ContentCentral.WebUI.Controls.GridViewWithPageInfo uxFieldGrid;
        protected System.Web.UI.WebControls.Panel panelError;
        protected System.Web.UI.WebControls.Label labelError;
        protected System.Web.UI.WebControls.Panel panelMainButtons;
        protected WebImageButton uxConfirm;
        protected WebImageButton uxCancel;
        protected System.Web.UI.WebControls.Panel panelBackButton;
        protected WebImageButton uxBack;

        /// <summary>
        /// A fresh instance each request, loaded in OnLoad, which runs before the paging and button
        /// handlers that use it.
        /// </summary>
        private DocTypeField _deleteItem = new DocTypeField();

		// variables used in paging the datagrid
        private List<DataViewItem> _dependentFields = new List<DataViewItem>();

		// == EVENTS ==============================================================================
        protected override void OnInit(EventArgs e)
        {
            PagePermissionType = AdminPermission.PermissionType.GlobalFields;
            base.OnInit(e);
        }
        
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            if (Request.QueryString["id"] == null ||
                _deleteItem.LoadByPrimaryKey(new Guid(Request.QueryString["id"])) == false)
            {
                // The redirect ends the request, so the rest of OnLoad only runs with a loaded
                // field.
                Response.Redirect("~/Admin/AdminGlobalFields.aspx");
            }

            if (!IsPostBack)
            {
                uxName.Text = _deleteItem.Name;
                // DataType is stored as text and parsed by name into the enum to get its localized
                // label; a name with no matching enum member makes Enum.Parse throw.
                uxDateType.Text = ((DocTypeFieldDataType)Enum.Parse(typeof(DocTypeFieldDataType), _deleteItem.DataType)).ToLocalizedString<DocTypeFieldDataType>();
                // A format made only of whitespace counts as none, and the format row is hidden.
                if (!string.IsNullOrEmpty(_deleteItem.Format.Trim()))
                {
                    uxFormat.Text = DocTypeField.Format2TextEnum(_deleteItem.Format).ToLocalizedString<CatalogTextFieldFormat>();
                }
                else
                {
                    trFormat.Visible = false;
                }

                // On postbacks the grid is rebound only by the paging handler.
                BindData();
            }
            
			// 7.0.13038 - gets the field used for limiting permissions in the system settings
			DocPropsSettings settings = new 	Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection.DocPropsSettings();

			DocTypeFieldCollection collDocTypeField = new DocTypeFieldCollection();
			// Loads the document type fields that belong to this global field; the loop stops at
			// the first one used by a folder or file build item.
			collDocTypeField.LoadDocTypeFieldsByGlobalField((Guid)_deleteItem.Id);
			bool isInFaf = false;
			foreach (DocTypeField docTypeField in collDocTypeField)
            {
                if (docTypeField.DocTypeFolderBuildItemCollectionByDocTypeFieldId.Count > 0 || docTypeField.DocTypeFileBuildItemCollectionByDocTypeFieldId.Count > 0)
                {
					isInFaf = true;
					break;
                }
            }
            
						
			// True when at least one other field names this field as its duplicate value
			// dependency.
			bool isUsedAsDuplicateValueDependent = DocTypeFieldCollection.GetCountByDuplicateValueDependency((Guid)_deleteItem.Id) > 0;

			                // 7.0.13038 - CC-600: Compares the current field with one used in a limiting permissions from system settings
			bool isUsedForLimitingPermissions = settings.GlobalDocTypeFieldIdForLimitingPermissions.HasValue && settings.GlobalDocTypeFieldIdForLimitingPermissions.Value == (Guid)_deleteItem.Id;

			// 7.0.13085 - FR: Reports: Add use-specific per-library templates: should't allow deleting field used in templates
			Dictionary<Guid, string> reportTemplateNames = DocTypeFieldCollection.GetReportTemplatesByDocTypeField(_deleteItem.Id.Value);

			// Any one of the four uses blocks deletion. Unlike the label and grid binding above,
			// these checks run on every request, postbacks included.
			if (isInFaf || isUsedAsDuplicateValueDependent || reportTemplateNames.Count > 0 || isUsedForLimitingPermissions)
            {
				if (isInFaf)
				{
					labelError.Text = GetLocalResourceObject("SR_FieldInFaf").ToString() + "<br />" + GetLocalResourceObject("SR_RemoveFromFaf").ToString() + "<br />";
				}
				if (isUsedAsDuplicateValueDependent)
				{
					labelError.Text = GetLocalResourceObject("SR_FieldUsedAsDuplicateValueDependent").ToString() + "<br />";
					collDocTypeField = new DocTypeFieldCollection();
					collDocTypeField.LoadDocTypeFieldsByDuplicateValueDependency(_deleteItem.Id.Value);
					// Each dependent field is listed by name. A field with a global field id also
					// gets its catalog and document type names through the format string; a field
					// without one gets the localized global-field note instead.
					foreach (DocTypeField docTypeField in collDocTypeField)
					{
						labelError.Text += docTypeField.Name;
						if (docTypeField.GlobalDocTypeFieldId.HasValue)
						{
                            labelError.Text += " " + string.Format((GetLocalResourceObject("SR_FieldUsedAsDuplicateValueDependentInCatalogDocType").ToString()), docTypeField.UpToDocTypeByDocTypeId.UpToCatalogByCatalogId.Name, docTypeField.UpToDocTypeByDocTypeId.Name);
						}
						else
						{
                            labelError.Text += " " + GetLocalResourceObject("SR_GlobalFieldInParantheses").ToString();
						}
						labelError.Text += "<br />";
					}
				}
				// 7.0.13085 - FR: Reports: Add use-specific per-library templates: should't allow deleting field used in templates
				if (reportTemplateNames.Count > 0)
				{
                    labelError.Text = GetLocalResourceObject("SR_ReportTemplatesUsingField").ToString() + "<br />";

					// Only the template names, the dictionary values, are shown, each on its own
					// line; the Guid keys are not used.
					foreach (KeyValuePair<Guid, string> reportTemplateName in reportTemplateNames)
					{
						labelError.Text += reportTemplateName.Value + "<br />";
					}
				}
				// 7.0.13038 - CC-600
				if (isUsedForLimitingPermissions)
				{
                    labelError.Text = GetLocalResourceObject("SR_FieldUsedForLimitingPermissions").ToString();
				}

                // Hides the details and the confirm and cancel buttons, leaving the error and the
                // back button.
                panelError.Visible = true;
                panelMainContent.Visible = false;
                panelMainButtons.Visible = false;
                panelBackButton.Visible = true;
            }
        }

		// == LOAD DATA ROUTINES ==================================================================
        private void BindData()
        {
            // Adds one grid row for each field whose GlobalDocTypeFieldId points at this field,
            // carrying its id along with its catalog, document type and field names.
            foreach (var linkedField in this._deleteItem.DocTypeFieldCollectionByGlobalDocTypeFieldId)
            {
                DataViewItem item = new DataViewItem()
                {
                    DocTypeFieldId = linkedField.Id.Value,
                    CatalogName = linkedField.UpToDocTypeByDocTypeId.UpToCatalogByCatalogId.Name,
                    DocTypeName = linkedField.UpToDocTypeByDocTypeId.Name,
                    FieldName = linkedField.Name
                };

                this._dependentFields.Add(item);
            }

            // == Sort ==
            _dependentFields.Sort(new FieldByCatalogDocTypeFieldNameComparer());

            // DataKeyNames is set only at the end of this block, so a DocTypeFieldId entry there
            // marks that the columns were already added.
            if (Array.IndexOf(uxFieldGrid.DataKeyNames, "DocTypeFieldId") == -1)
            {
                // Changing column headers will reset the sort of the GridView, so we only want to
                // do this the first time
                System.Web.UI.WebControls.BoundField bfield = new System.Web.UI.WebControls.BoundField();

                bfield.DataField = "DocTypeFieldId";
                // A hidden column that carries the field id, which is also named as the data key
                // below.
                bfield.Visible = false;
                uxFieldGrid.Columns.Add(bfield);

                bfield = new System.Web.UI.WebControls.BoundField();
                bfield.DataField = "CatalogName";
                bfield.HeaderText = GetLocalResourceObject("SR_Catalog").ToString();
                // Each visible column sorts on its own property name.
                bfield.SortExpression = bfield.DataField;
                uxFieldGrid.Columns.Add(bfield);

                bfield = new System.Web.UI.WebControls.BoundField();
                bfield.DataField = "DocTypeName";
                bfield.HeaderText = GetLocalResourceObject("SR_DocumentType").ToString();
                bfield.SortExpression = bfield.DataField;
                uxFieldGrid.Columns.Add(bfield);

                bfield = new System.Web.UI.WebControls.BoundField();
                bfield.DataField = "FieldName";
                bfield.HeaderText = GetLocalResourceObject("SR_Field").ToString();
                bfield.SortExpression = bfield.DataField;
                uxFieldGrid.Columns.Add(bfield);

                uxFieldGrid.DataKeyNames = new string[] { "DocTypeFieldId" };
            }

            uxFieldGrid.DataSource = _dependentFields;
            // Binds through the grid's own overload, which also receives the full row count.
            uxFieldGrid.DataBind(_dependentFields.Count);
        }

		// == CONTROL EVENTS AND ASSOCIATED METHODS =======================================

        #region Fields Grid
        protected void uxFieldGrid_PageIndexChanging(object sender, System.Web.UI.WebControls.GridViewPageEventArgs e)
        {
            // The list does not survive postbacks, so after moving to the new page the rows are
            // rebuilt from the entity and rebound.
            this.uxFieldGrid.PageIndex = e.NewPageIndex;

            BindData();
        }
		#endregion

		protected void uxConfirm_Click(object sender, ButtonEventArgs e)
		{
            // The lock object is held while the delete is marked and saved, and the using block
            // disposes it before the redirect.
            using (FilingConfigurationLock.AcquireGlobalFieldsMutation())
            {
                _deleteItem.MarkAsDeleted();
                _deleteItem.Save();
            }
            Response.Redirect("~/Admin/AdminGlobalFields.aspx");
		}

        protected void uxCancel_Click(object sender, ButtonEventArgs e)
        {
            Response.Redirect("~/Admin/AdminGlobalFields.aspx");
        }
        
        protected void uxBack_Click(object sender, ButtonEventArgs e)
        {
            Response.Redirect("~/Admin/AdminGlobalFields.aspx");
        }

		/// <summary>
		/// This page keeps nothing in session, so the override has nothing to clear.
		/// </summary>
		public override void RemoveSessionParms()
		{
		}

        // Holds items for data bound
        private class DataViewItem
        {
            /// <summary>
            /// These property names match the DataField strings in BindData; renaming one breaks
            /// its grid column.
            /// </summary>
            public Guid DocTypeFieldId { get; set; }
            public string CatalogName { get; set; }
            public string DocTypeName { get; set; }
            public string FieldName { get; set; }
        }

        /// <summary>
        /// Orders rows by catalog, document type and field name joined into one string. For
        /// example, Legal, Contract and Date become "LegalContractDate", and String.CompareTo
        /// compares these strings using the current culture.
        /// </summary>
        private class FieldByCatalogDocTypeFieldNameComparer : IComparer<DataViewItem>
        {
            public int Compare(DataViewItem x, DataViewItem y)
            {
                string leftName = x.CatalogName + x.DocTypeName + x.FieldName;
                string rightName = y.CatalogName + y.DocTypeName + y.FieldName;

                return leftName.CompareTo(rightName);
            }
        }
    }
}
