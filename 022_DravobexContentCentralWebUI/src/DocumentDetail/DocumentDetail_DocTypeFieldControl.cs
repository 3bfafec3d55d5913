using System;
using Dravobex.ContentCentral.BusinessObjects;
using System.Web.UI;

namespace Dravobex.ContentCentral.WebUI.DocumentDetail
{
    /// <summary>
    /// Represents a single DocTypeField that doesn't display
    /// multiple times of the same type, ie. things like List
    /// controls with ClassType TextBox or This form will 
    /// display a single field.
    /// </summary>
    public abstract class DocTypeFieldControlBase
    {
        public DocTypeField DocTypeField;
        public string ControlId;
        public string ClearId;
        public string LabelText;
        public bool ShowField;
    }

    public class DocTypeFieldControl : DocTypeFieldControlBase
    {
        public DocTypeFieldControlLineItem ToLineItem(int? lineItemIndex)
        {
            return DocTypeFieldControlLineItem.FromDocTypeFieldControl(this, lineItemIndex);
        }
    }

    /// <summary>
    /// Represents a DocTypeField whose control should
    /// display multiple times.  This is like the InteractSheet
    /// and any forms that use List controls whose ClassType is 
    /// "LineItemText"  or a CheckBoxList.
    /// </summary>
    public class DocTypeFieldControlLineItem : DocTypeFieldControlBase
    {
        public int? LineItemIndex;

        /// <summary>
        /// Copies the shared field settings into a new line item; ControlId must not be null when
        /// an index is given, since Replace is called on it.
        /// </summary>
        public static DocTypeFieldControlLineItem FromDocTypeFieldControl(DocTypeFieldControl dtfc, int? lineItemIndex)
        {
            DocTypeFieldControlLineItem dtfcli = new DocTypeFieldControlLineItem()
            {
                DocTypeField = dtfc.DocTypeField,
                ClearId = dtfc.ClearId,
                LabelText = dtfc.LabelText,
                ShowField = dtfc.ShowField,
                LineItemIndex = lineItemIndex
            };
            if (lineItemIndex != null)
            {
                // Each line item gets a distinct control id by putting its index, zero-padded to
                // four digits, in place of the placeholder, e.g. index 7 becomes "0007".
                dtfcli.ControlId = dtfc.ControlId.Replace(DocumentPropertiesHelper._dtfIdLineItemNumberIdSuffixPlaceholder, lineItemIndex.Value.ToString("D4"));
            }
            else
            {
                // Without an index the template id is kept as is, placeholder included.
                dtfcli.ControlId = dtfc.ControlId;
            }
            return dtfcli;
        }
    }
}
