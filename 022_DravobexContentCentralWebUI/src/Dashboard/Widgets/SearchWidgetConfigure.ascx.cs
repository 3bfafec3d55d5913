/*
 * Backs the search widget's configuration box, which has a single catalog combo. A page load
 * builds SearchWidgetConfigurePresenter from the query string; that presenter fills the combo and
 * preselects the saved catalog. Ajax calls build the presenter over a fresh instance with the
 * posted form data. CatalogId is always read from the posted combo value and keeps no cached copy.
 */
using System;
using System.Collections.Specialized;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Dravobex.ContentCentral.WebUI.MaterialDesign.DataAccess;
using Dravobex.ContentCentral.WebUI.Properties;
using Dravobex.ASPNET.Controls.MaterialDesign.Base;
using Dravobex.ASPNET.Controls.MaterialDesign.Components;
using Dravobex.ASPNET.Controls.MaterialDesign.Controls.OnDemandComboBox;
using Dravobex.ASPNET.Controls.MaterialDesign.DataAccess;
using Dravobex.ContentCentral.WebUI.Dashboard.Widgets.Base;

namespace Dravobex.ContentCentral.WebUI.Dashboard.Widgets
{
    public partial class SearchWidgetConfigure : Widget, SearchWidgetConfigureView_I
    {
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            _presenter = new SearchWidgetConfigurePresenter(this, Request.QueryString);
        }

        /// <summary>
        /// The new instance is only used as a view over formData; with isAjax true the presenter
        /// does not fill its controls.
        /// </summary>
        public override MaterialDesignPresenter Ajax_GetPresenter(NameValueCollection formData)
        {
            return new SearchWidgetConfigurePresenter(new SearchWidgetConfigure(), formData, true);
        }

        public OnDemandComboBoxCatalogDataSource CatalogList
        {
            set
            {
                odcb_catalog.DataSource = value;
                odcb_catalog.DataBind();
            }
        }

        /// <summary>
        /// Read from form data on every access. A posted selection with empty display text counts
        /// as no catalog and returns null.
        /// </summary>
        public Guid? CatalogId
        {
            get
            {
                OnDemandComboBoxValue selectedValue = OnDemandComboBox.GetSelectedValueByFormDataAndId(_formData, "odcb_catalog");
                if(selectedValue != null && String.IsNullOrEmpty(selectedValue.DisplayText))
                {
                    return null;
                }
                else
                {
                    return OnDemandComboBox.GetSelectedValueAsGuidByFormDataAndId(_formData, "odcb_catalog");
                }

            }
            // Only moves the combo's selection; the getter does not see this value within the same
            // request. Null is ignored.
            set
            {
                if (value != null)
                {
                    odcb_catalog.SetSelectedValue(new OnDemandComboBoxValue(value.Value.ToString()));
                }
            }
        }
    }
}
