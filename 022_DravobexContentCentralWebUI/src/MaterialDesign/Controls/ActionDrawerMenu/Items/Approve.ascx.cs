/*
 * Sets the text and icon of the Approve drawer item during OnInit. The default resource label and
 * icon stay unless the request targets the approval queue or search grid and at least one approval
 * step can be loaded. Item ids come from the selected data boxes, or else from a single id in the
 * query string. Each id is loaded as an ApprovalProcessStep, and the loaded steps, plus a flag for
 * signature requirements, go to ApprovalLabelHelper, which picks the bulk label and icon.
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
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Base;
using static Dravobex.ContentCentral.BusinessObjects.GridColumn;

namespace Dravobex.ContentCentral.WebUI.MaterialDesign.Controls.ActionDrawerMenu.Items
{
    public class Approve : LocalActionDrawerMenuItem
    {
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            ApprovalProcessSettings settings = new ApprovalProcessSettings();
            string label = Properties.Resources.action_Approve;
            string icon = "~/images/md/icons/action_aqapprove.svg";

            // Performing a bulk approve, so attempt to retrieve the specific Content Items from the data box
            NameValueCollection formData = Request.QueryString;

            // A second collection parsed from the raw URL query, used as the fallback source for
            // both the grid type and the single item id.
            NameValueCollection nameValueCollectionToLocationFeatureId = HttpUtility.ParseQueryString(Request.Url.Query);

            TypeOfGrid? contentLocationFeatureType = KeyValueUtility.GetContentLocationFromCollection(formData);
            if (!contentLocationFeatureType.HasValue)
            {
                contentLocationFeatureType = KeyValueUtility.GetContentLocationFromCollection(nameValueCollectionToLocationFeatureId);
            }

            if (contentLocationFeatureType.HasValue)
            {

                // Any other grid type, such as Searchv7, keeps the default label and icon.
                if (contentLocationFeatureType.Value == TypeOfGrid.ApprovalQueue ||
                    contentLocationFeatureType.Value == TypeOfGrid.Search)
                {
                    // Get ContentItemId from data boxes
                    List<Guid> contentItemIds = ContentItemHelper.GetSelectedContentItemIdsFromFormData(formData);

                    // With no selected boxes, one id is taken from the query string, then from the
                    // parsed URL query; if neither has one the list stays empty and the defaults
                    // remain.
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
                        // Becomes true if any loaded step's approval process member has a non-null
                        // signature definition signature id; steps that fail to load are never
                        // checked.
                        var hasApprovalProcessMemberAndHasSignatureDefinitionsSigantureIds = false;
                        foreach (var contentItemId in contentItemIds)
                        {
                            ApprovalProcessStep step = new ApprovalProcessStep();
                            // The content item id is used as the step's primary key; ids with no
                            // matching step are skipped, so three ids with two matches give a
                            // two-step list.
                            if (step.LoadByPrimaryKey(contentItemId))
                            {
                                approvalProcessSteps.Add(step);

                                var approvalSignatureDefinitionSignatureId = step.UpToApprovalProcessMemberByApprovalProcessMemberId.ApprovalSignatureDefinitionSignatureId;
                                if (approvalSignatureDefinitionSignatureId != null)
                                {
                                    hasApprovalProcessMemberAndHasSignatureDefinitionsSigantureIds = true;
                                }
                            }
                        }

                        // If no id loaded a step, the helper is not called and the defaults stay.
                        if (approvalProcessSteps.Count > 0)
                        {
                            label = ApprovalQueue.ApprovalLabelHelper.GetBulkApproveLabel(approvalProcessSteps, settings, hasApprovalProcessMemberAndHasSignatureDefinitionsSigantureIds);
                            icon = ApprovalQueue.ApprovalLabelHelper.GetApproveIcon(settings);
                        }

                    }

                }

            }

            // Reached on every path, so the item always gets either the defaults or the helper's
            // label and icon.
            ItemText = label;
            ItemImage = icon;
        }
    }
}
