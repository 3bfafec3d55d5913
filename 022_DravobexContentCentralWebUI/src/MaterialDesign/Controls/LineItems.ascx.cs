using Dravobex.ContentCentral.WebUI.Base;
using System.Collections.Specialized;
using System.Web.UI.HtmlControls;

namespace Dravobex.ContentCentral.WebUI.MaterialDesign.Controls
{
    /// <summary>
    /// Line items editor panel: names its document type list and carries the placeholder that the
    /// row template's ids are written with.
    /// </summary>
    public class LineItems : UserControlViewBase, LineItemsView_I
    {
        public LineItems()
        {
        }

        public LineItems(NameValueCollection formData_optional)
        {
            _formData = formData_optional;
        }

        public string IdOfDocTypeListControl
        {
            get { return "lineItemsDocTypeList"; }
        }

        public string NewSingleLineItemRowTemplateIdSuffixPlaceholder
        {
            set { AddControl(new HtmlInputHidden { ID = "_LI_NewSingleLineItemIdSuffixPlaceholder", Value = value }); }
        }
    }
}
