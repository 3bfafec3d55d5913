/*
 * Confirms deletion of a global document type field and refuses it while the field is still in
 * use. On each request the field is loaded from the id query string. On the first request its
 * name, data type and format are shown, and BindData lists the catalog document type fields built
 * from it. Then, on every request, three uses are checked: folder or file build items on derived
 * fields, fields that depend on it for duplicate values, and report templates. Any use fills the
 * error label and leaves only the back button; confirm deletes the field while holding the filing
 * configuration lock.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Dravobex.ContentCentral.WebUI.Admin;
using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.WebUI.Classic.Admin
{
    public partial class AdminDeleteGlobalField : AdminBasePage
    {
        #region vars

        // this is the field we will be deleting
        private DocTypeField _deleteItem = new DocTypeField();

        // list to store fields that depend on this field
        List<DataViewItem> _dependentFields = new List<DataViewItem>();

        #endregion

        #region  nested class definitions

        /// <summary>
        /// One grid row: a derived field's Guid and the catalog, document type and field names it
        /// appears under.
        /// </summary>
        private class DataViewItem
        {
            public Guid DocTypeFieldId
            {
                get;
                set;
            }

            public string CatalogName
            {
                get;
                set;
            }

            public string DocTypeName
            {
                get;
                set;
            }

            public string FieldName
            {
                get;
                set;
            }
        }

        #region comparer classes

        /// <summary>
        /// Sorts by the three names joined with no separator, so catalog Sales, type Order, field
        /// Total compares as "SalesOrderTotal"; null names join as empty text, and CompareTo uses
        /// the current culture.
        /// </summary>
        private class FieldByCatalogDocTypeFieldNameComparer : IComparer<DataViewItem>
        {
            public int Compare(DataViewItem x, DataViewItem y)
            {
                string xObjectString = x.CatalogName + x.DocTypeName + x.FieldName;
                string yObjectString = y.CatalogName + y.DocTypeName + y.FieldName;
                return xObjectString.CompareTo(yObjectString);
            }
        }

        #endregion

        #endregion nested class definitions

        #region event handlers

        #region page init/load

        protected override void OnInit(EventArgs e)
        {
            this.PagePermissionType = AdminPermission.PermissionType.GlobalFields;
            base.OnInit(e);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // make sure this page is trying to delete a valid field
            if ((Request.QueryString["id"] == null) ||
              (!_deleteItem.LoadByPrimaryKey(new Guid(Request.QueryString["id"]))))
            {
                // Response.Redirect ends the response, so none of the code below runs for a
                // missing id or an unknown field.
                Response.Redirect("~/Classic/Admin/AdminGlobalFields.aspx");
            }

            // Labels and the grid are filled only on the first request. DataType is stored as the
            // name of a DocTypeFieldDataType member and read back with Enum.Parse, which throws
            // for any other text.
            if (!IsPostBack)
            {
                // set the field name
                uxName.Text = _deleteItem.Name;

                // set the field data type
                uxDateType.Text = ((DocTypeFieldDataType)Enum.Parse(typeof(DocTypeFieldDataType), _deleteItem.DataType)).ToLocalizedString<DocTypeFieldDataType>();

                // set the format
                if (!String.IsNullOrEmpty(_deleteItem.Format.Trim()))
                {
                    // A format is shown only when it has text after trimming; otherwise the whole
                    // format table row is hidden.
                    uxFormat.Text = DocTypeField.Format2TextEnum(_deleteItem.Format).ToLocalizedString<CatalogTextFieldFormat>();
                }
                else
                {
                    trFormat.Visible = false;
                }

                this.BindData();
            }

            // make sure that this field isn't used in any catalog documents
            DocTypeFieldCollection fields = new DocTypeFieldCollection();
            // These checks sit outside the IsPostBack test, so they run again on every postback,
            // including the confirm click.
            fields.LoadDocTypeFieldsByGlobalField((Guid)_deleteItem.Id);

            bool isUsedInFaf = false;

            foreach (DocTypeField field in fields)
            {
                // A single derived field with any folder or file build item is enough, so the loop
                // stops at the first one.
                if (field.DocTypeFolderBuildItemCollectionByDocTypeFieldId.Count > 0 ||
                  field.DocTypeFileBuildItemCollectionByDocTypeFieldId.Count > 0)
                {
                    isUsedInFaf = true;
                    break;
                }
            }

            // True when at least one field lists this field as its duplicate-value dependency.
            bool isDuplicateValueDependency = DocTypeFieldCollection.GetCountByDuplicateValueDependency((Guid)_deleteItem.Id) > 0;

            // Maps report template Guids to names; only the names are printed below.
            Dictionary<Guid, string> usedInReportTemplates = 
              DocTypeFieldCollection.GetReportTemplatesByDocTypeField((Guid)_deleteItem.Id);

            if (isUsedInFaf || isDuplicateValueDependency || usedInReportTemplates.Count > 0)
            {
                // turn off the main panel, show the error panel
                if (isUsedInFaf)
                {
                    // This first message assigns the label and the later ones append, so the
                    // reasons appear in this order: build items, duplicate-value dependents,
                    // report templates, each ending in a line break.
                    labelError.Text = GetLocalResourceObject("SR_FieldInFaf").ToString() + "<br />" +
                      GetLocalResourceObject("SR_RemoveFromFaf").ToString() + "<br />";
                }
                if (isDuplicateValueDependency)
                {
                    labelError.Text += GetLocalResourceObject("SR_FieldUsedAsDuplicateValueDependent").ToString() + "<br />";

                    // Reloads fields, this time the dependent fields themselves, so each one can
                    // be named.
                    fields = new DocTypeFieldCollection();
                    fields.LoadDocTypeFieldsByDuplicateValueDependency((Guid)_deleteItem.Id);
                    foreach (DocTypeField field in fields)
                    {
                        labelError.Text += field.Name;
                        // A field with a GlobalDocTypeFieldId passes its catalog name and document
                        // type name as format arguments 0 and 1; a field without one gets the
                        // global-field suffix instead.
                        if (field.GlobalDocTypeFieldId != null)
                        {
                            labelError.Text += " " + String.Format(GetLocalResourceObject("SR_FieldUsedAsDuplicateValueDependentInCatalogDocType").ToString(),
                              field.UpToDocTypeByDocTypeId.UpToCatalogByCatalogId.Name,
                              field.UpToDocTypeByDocTypeId.Name);
                        }
                        else
                        {
                            labelError.Text += " " + GetLocalResourceObject("SR_GlobalFieldInParantheses").ToString();
                        }

                        labelError.Text += "<br />";
                    }
                }
                if (usedInReportTemplates.Count > 0)
                {
                    labelError.Text += GetLocalResourceObject("SR_ReportTemplatesUsingField").ToString() + "<br />";
                    foreach (var reportTemplateGuidAndName in usedInReportTemplates)
                    {
                        labelError.Text += reportTemplateGuidAndName.Value + "<br />";
                    }
                }

                // The error panel replaces the details, the grid and the confirm and cancel
                // buttons, leaving only the back button.
                panelError.Visible = true;
                panelMainContent.Visible = false;
                panelMainButtons.Visible = false;
                panelBackButton.Visible = true;
                return;
            }
        }
        #endregion

        #region bind data

        /// <summary>
        /// Appends to _dependentFields, which starts empty on each request. BindData runs at most
        /// once per request, from the first load or from paging, so rows are never doubled.
        /// </summary>
        private void BindData()
        {
            // build up the list of documents that use this field
            foreach (DocTypeField docTypeField in this._deleteItem.DocTypeFieldCollectionByGlobalDocTypeFieldId)
            {
                DataViewItem view = new DataViewItem()
                {
                    DocTypeFieldId = (Guid)docTypeField.Id,
                    CatalogName = docTypeField.UpToDocTypeByDocTypeId.UpToCatalogByCatalogId.Name,
                    DocTypeName = docTypeField.UpToDocTypeByDocTypeId.Name,
                    FieldName = docTypeField.Name
                };

                this._dependentFields.Add(view);
            }

            // now sort the list of fields
            this._dependentFields.Sort(new FieldByCatalogDocTypeFieldNameComparer());

            // lets set up the grid columns if we haven't already
            if (Array.IndexOf(uxFieldGrid.DataKeyNames, "DocTypeFieldId") == -1)
            {
                // set the uid column
                BoundField column = new BoundField();
                // This block runs only while DataKeyNames lacks DocTypeFieldId, and setting that
                // key at the end stops the columns from being added again. The hidden key column
                // keeps the Guid bound without showing it.
                column.DataField = "DocTypeFieldId";
                column.Visible = false;
                uxFieldGrid.Columns.Add(column);

                // set up the catalog column
                column = new BoundField();
                column.DataField = "CatalogName";
                column.HeaderText = GetLocalResourceObject("SR_Catalog").ToString();
                column.SortExpression = column.DataField;
                uxFieldGrid.Columns.Add(column);

                // set up the doctype column
                column = new BoundField();
                column.DataField = "DocTypeName";
                column.HeaderText = GetLocalResourceObject("SR_DocumentType").ToString();
                column.SortExpression = column.DataField;
                uxFieldGrid.Columns.Add(column);

                // set up the field name column
                column = new BoundField();
                column.DataField = "FieldName";
                column.HeaderText = GetLocalResourceObject("SR_Field").ToString();
                column.SortExpression = column.DataField;
                uxFieldGrid.Columns.Add(column);

                // set the data key field
                uxFieldGrid.DataKeyNames = new string[] { "DocTypeFieldId" };
            }

            // bind
            uxFieldGrid.DataSource = this._dependentFields;
            uxFieldGrid.DataBind(this._dependentFields.Count);
        }

        #endregion

        #region gridview events

        protected void uxFieldGrid_PageIndexChanging(object sender, GridViewPageEventArgs e)
        {
            // PageIndex is set before rebinding because the list is rebuilt from the loaded field
            // on this postback.
            uxFieldGrid.PageIndex = e.NewPageIndex;
            this.BindData();
        }

        #endregion

        #region confirm button clicked
        protected void uxConfirm_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
        {
            // acquire filing configuration lock before deleting global field
            using (FilingConfigurationLock.AcquireGlobalFieldsMutation())
            {
                // Delete and save happen while the lock from AcquireGlobalFieldsMutation is held.
                // The using block releases it even if Save throws, and the redirect comes only
                // after the release.
                _deleteItem.MarkAsDeleted();
                _deleteItem.Save();
            }

            Response.Redirect("~/Classic/Admin/AdminGlobalFields.aspx");
        }
        #endregion

        #region cancel button clicked
        protected void uxCancel_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
        {
            Response.Redirect("~/Classic/Admin/AdminGlobalFields.aspx");
        }
        #endregion

        #region back button clicked
        protected void uxBack_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
        {
            Response.Redirect("~/Classic/Admin/AdminGlobalFields.aspx");
        }

        #endregion

        #endregion

        #region public methods

        public override void RemoveSessionParms()
        {
        }

        #endregion
    }
}
