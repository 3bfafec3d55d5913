using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using Dravobex.ContentCentral.WebUI.DocumentDetail;

namespace Dravobex.ContentCentral.WebUI.MaterialDesign.Controls
{
    /// <summary>
    /// Renders the line items editor for an Ajax request: one row per loaded line item, then the
    /// hidden row template for new items. Loaded rows already carry their row number in their
    /// control ids; the template keeps the placeholder, which the browser replaces for each new row.
    /// </summary>
    public static class LineItemsPresenter
    {
        public static string Ajax_LoadLineItems(NameValueCollection formData,
            DocumentProperties.FieldValuesControlCollection lineItemRows,
            DocumentProperties.FieldValuesControlCollection newLineItemRow)
        {
            string placeholder = DocumentPropertiesHelper.GetLineItemNumberIdSuffixPlaceholder(true);

            var lineItems = new LineItems(formData);
            lineItems.NewSingleLineItemRowTemplateIdSuffixPlaceholder = placeholder;

            if (lineItemRows != null)
            {
                for (int i = 0; i < lineItemRows.Count; i++)
                {
                    lineItems.AddControl(CreateRow(lineItemRows[i], i.ToString("D4"), false));
                }
            }

            if (newLineItemRow != null && newLineItemRow.Count > 0)
            {
                lineItems.AddControl(CreateRow(newLineItemRow[0], placeholder, true));
            }

            using (var stringWriter = new StringWriter())
            using (var htmlWriter = new HtmlTextWriter(stringWriter))
            {
                lineItems.RenderControl(htmlWriter);
                return stringWriter.ToString();
            }
        }

        private static HtmlGenericControl CreateRow(DocumentProperties.IFieldValueControl rowControls, string idSuffix, bool isTemplate)
        {
            var row = new HtmlGenericControl("div");
            row.ID = "_LI_SingleLineItem_" + idSuffix;
            row.Attributes["class"] = "_lineItemRow";
            if (isTemplate)
            {
                row.Style["display"] = "none";
            }

            // The controls are moved out of the collection they were built in.
            foreach (Control control in rowControls.Controls.Cast<Control>().ToList())
            {
                row.Controls.Add(control);
            }

            return row;
        }
    }
}
