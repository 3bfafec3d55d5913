/*
 * Gives export-data admin pages one shared routine that loads a catalog and a document type by id
 * and shows their names in labels. Each description row is shown only when its description is
 * non-empty and is hidden otherwise. A page calls it from its own load logic, passing the labels
 * and rows it declares.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.WebUI.Model.Utility;
using EntitySpaces.Core;
using HtmlTable = System.Web.UI.HtmlControls.HtmlTable;
using HtmlTableRow = System.Web.UI.HtmlControls.HtmlTableRow;
using HtmlTableCell = System.Web.UI.HtmlControls.HtmlTableCell;

namespace Dravobex.ContentCentral.WebUI.Admin
{
    public abstract class ExportDataBasePage : AdminBasePage
    {
        /// <summary>
        /// Both ids must carry values, because .Value is read without a check and an empty Nullable
        /// throws. The catalog is loaded and shown first, then the document type is handled in the
        /// same way.
        /// </summary>
        protected void DisplayCatalogAndDocType(Guid? catalogId, Label catalogName, Label catalogDescription, HtmlTableRow catalogDescriptionRow, Guid? docTypeId, Label docTypeName, Label docTypeDescription, HtmlTableRow docTypeDescriptionRow)
        {
            var catalog = new Catalog();
            catalog.LoadByPrimaryKey(catalogId.Value);
            catalogName.Text = catalog.Name;
            if (catalog.Description != null && catalog.Description.Length > 0)
            {
                catalogDescriptionRow.Visible = true;
                catalogDescription.Text = catalog.Description;
            }
            else
            {
                catalogDescriptionRow.Visible = false;
            }
            var docType = new DocType();
            docType.LoadByPrimaryKey(docTypeId.Value);
            docTypeName.Text = docType.Name;
            if (docType.Description != null && docType.Description.Length > 0)
            {
                docTypeDescriptionRow.Visible = true;
                docTypeDescription.Text = docType.Description;
            }
            else
            {
                docTypeDescriptionRow.Visible = false;
            }
        }
    }
}
