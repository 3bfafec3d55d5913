/*
 * Sets the text and icon of the Reject drawer item during OnInit. The default resource label and
 * icon are kept unless the request targets the approval queue or search grid and at least one
 * approval step can be loaded. Item ids come from the selected data boxes, or else from one id in
 * the query string, and the loaded steps go to ApprovalLabelHelper for the bulk reject label and
 * icon.
 */
using Dravobex.ASPNET.Controls.MaterialDesign.Base;
using Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX;
using Dravobex.ASPNET.Controls.MaterialDesign.Controls.ASCX;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Web;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;
using Dravobex.ContentCentral.WebUI.Base;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Controls.ActionDrawerMenu;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Controls.ActionDrawerMenu.Items;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Base;
using static Dravobex.ContentCentral.BusinessObjects.GridColumn;

namespace Dravobex.ContentCentral.WebUI.MaterialDesign.Controls.ActionDrawerMenu.Items
{
    public class Reject : LocalActionDrawerMenuItem
    {
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            ApprovalProcessSettings settings = new ApprovalProcessSettings();
            // Defaults used whenever no step can be loaded or the grid type does not qualify.
            string label = Properties.Resources.action_Reject;
            string icon = "~/images/md/icons/action_aqreject.svg";

            // Performing a bulk reject, so attempt to retrieve the specific Content Items from the data box
            NameValueCollection formData = Request.QueryString;

            // A separate parse of the raw URL query, consulted only when the query string lacks
            // the grid type or item id.
            NameValueCollection nameValueCollectionToLocationFeatureId = HttpUtility.ParseQueryString(Request.Url.Query);

            TypeOfGrid? contentLocationFeatureType = KeyValueUtility.GetContentLocationFromCollection(formData);
            if (!contentLocationFeatureType.HasValue)
            {
                contentLocationFeatureType = KeyValueUtility.GetContentLocationFromCollection(nameValueCollectionToLocationFeatureId);
            }

            if (contentLocationFeatureType.HasValue)
            {

                // Searchv7 and every other grid type skip the lookup and keep the defaults.
                if (contentLocationFeatureType.Value == TypeOfGrid.ApprovalQueue ||
                    contentLocationFeatureType.Value == TypeOfGrid.Search)
                {
                    // Get ContentItemId from data boxes
                    List<Guid> contentItemIds = ContentItemHelper.GetSelectedContentItemIdsFromFormData(formData);

                    // The single id is tried from the query string first, then from the parsed URL
                    // query; with neither, the list stays empty.
                    if (contentItemIds.Count == 0)
                    {
                        // Fall back to single query
                        var contentItemId = KeyValueUtility.GetContentItemGuidFromCollection(formData);
                        if (!contentItemId.HasValue)
                        {
                            contentItemId = KeyValueUtility.GetContentItemGuidFromCollection(nameValueCollectionToLocationFeatureId);
                        }
                        if (contentItemId.HasValue)
                        {
                            contentItemIds.Add(contentItemId.Value);
                        }
                    }

                    if (contentItemIds.Count > 0)
                    {
                        List<ApprovalProcessStep> approvalProcessSteps = new List<ApprovalProcessStep>();

                        foreach (var contentItemId in contentItemIds)
                        {
                            ApprovalProcessStep step = new ApprovalProcessStep();
                            // The content item id is passed as the step's primary key; ids that
                            // match no step are dropped, and no signature flag is gathered.
                            if (step.LoadByPrimaryKey(contentItemId))
                            {
                                approvalProcessSteps.Add(step);
                            }
                        }

                        // If none loaded, the defaults stand.
                        if (approvalProcessSteps.Count > 0)
                        {
                            label = ApprovalQueue.ApprovalLabelHelper.GetBulkRejectLabel(approvalProcessSteps, settings);
                            icon = ApprovalQueue.ApprovalLabelHelper.GetRejectIcon(settings);
                        }

                    }

                }

            }

            // Both properties are assigned on every path.
            ItemText = label;
            ItemImage = icon;
        }
    }
}
