/*
 * Backs the folder widget's configuration box. On a normal page load it builds a
 * FolderWidgetConfigurePresenter from the query string. That presenter then fills the catalog
 * combo and adds folder-level combos and start-up scripts through the methods here. For Ajax calls
 * a fresh, unrendered instance is paired with the posted form data instead. CatalogId returns a
 * value the presenter set during this request if there is one, and otherwise reads the posted
 * "odcb_catalog" selection.
 */
using System;
using System.Collections.Specialized;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Web;
using Dravobex.ContentCentral.WebUI.MaterialDesign.DataAccess;
using Dravobex.ContentCentral.WebUI.Properties;
using Dravobex.ASPNET.Controls.MaterialDesign.Base;
using Dravobex.ASPNET.Controls.MaterialDesign.Components;
using Dravobex.ASPNET.Controls.MaterialDesign.Controls.OnDemandComboBox;
using Dravobex.ASPNET.Controls.MaterialDesign.DataAccess;
using static Dravobex.ContentCentral.BusinessObjects.UserDashboardItem;
using Dravobex.ASPNET.Controls.MaterialDesign.Utility;
using Dravobex.ContentCentral.WebUI.Dashboard.Widgets.Base;

namespace Dravobex.ContentCentral.WebUI.Dashboard.Widgets
{
    public partial class FolderWidgetConfigure : Widget, FolderWidgetConfigureView_I
    {
        //Instance Fields
        private Guid? _catalogId;

        /// <summary>
        /// The presenter's constructor fills odcb_catalog, folderLevels and initialScriptContent
        /// straight away on a non-Ajax load, so it is created during load with the query string
        /// standing in as its form data.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            _presenter = new FolderWidgetConfigurePresenter(this, Request.QueryString);
        }

        /// <summary>
        /// A new view instance is used rather than this one. With isAjax true the presenter skips
        /// filling any controls and works from formData alone.
        /// </summary>
        public override MaterialDesignPresenter Ajax_GetPresenter(NameValueCollection formData)
        {
            return new FolderWidgetConfigurePresenter(new FolderWidgetConfigure(), formData, true);
        }

        public void AddFolderLevelControl(Control c)
        {
            folderLevels.Controls.Add(c);
        }

        public void AddScriptContentToInitialScriptsContainer(string scriptContent)
        {
            initialScriptContent.Controls.Add(HtmlHelper.GetScriptAsControl(scriptContent));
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
        /// A value stored by the setter wins, so reads made later in the same request need no form
        /// data. A posted selection that exists but has empty display text counts as no catalog and
        /// yields null rather than a GUID.
        /// </summary>
        public Guid? CatalogId
        {
            get
            {
                if (_catalogId != null)
                {
                    return _catalogId;
                }
                else
                {
                    OnDemandComboBoxValue selectedValue = OnDemandComboBox.GetSelectedValueByFormDataAndId(_formData, "odcb_catalog");
                    if (selectedValue != null && String.IsNullOrEmpty(selectedValue.DisplayText))
                    {
                        return null;
                    }
                    else
                    {
                        return OnDemandComboBox.GetSelectedValueAsGuidByFormDataAndId(_formData, "odcb_catalog");
                    }
                }
            }
            // A null value is ignored, leaving both _catalogId and the combo's selection as they
            // were.
            set
            {
                if (value != null)
                {
                    _catalogId = value;
                    odcb_catalog.SetSelectedValue(new OnDemandComboBoxValue(value.Value.ToString()));
                }
            }
        }
    }
}
