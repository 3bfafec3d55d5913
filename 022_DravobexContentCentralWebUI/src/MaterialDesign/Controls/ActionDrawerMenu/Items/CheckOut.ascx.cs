/*
 * Hides the Check Out drawer item on load when the query string names the Searchv7, approval queue
 * or search grid and the approval process settings do not allow check-out. Any other grid type, or
 * no grid value, leaves the item's visibility unchanged.
 */
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Web;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;
using Dravobex.ContentCentral.WebUI.Base;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Controls.ActionDrawerMenu;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Controls.ActionDrawerMenu.Items;
using System;
using System.Web;

namespace Dravobex.ContentCentral.WebUI.MaterialDesign.Controls.ActionDrawerMenu.Items
{
    public class CheckOut : LocalActionDrawerMenuItem
    {
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            GridColumn.TypeOfGrid? gridColumnTypeToHideMenuItem = KeyValueUtility.GetContentLocationFromCollection(HttpContext.Current.Request.QueryString);

            if (gridColumnTypeToHideMenuItem != null)
            {
                switch (gridColumnTypeToHideMenuItem)
                {
                    case GridColumn.TypeOfGrid.Searchv7:
                    case GridColumn.TypeOfGrid.ApprovalQueue:
                    case GridColumn.TypeOfGrid.Search:

                        ApprovalProcessSettings settings = new ApprovalProcessSettings();
                        // The item is only ever hidden here, never made visible, so visibility set
                        // elsewhere is kept when check-out is allowed.
                        if (settings.AllowCheckOut == false)
                        {
                            this.Visible = false;
                        }
                        break;
                }
            }
        }
    }
}
