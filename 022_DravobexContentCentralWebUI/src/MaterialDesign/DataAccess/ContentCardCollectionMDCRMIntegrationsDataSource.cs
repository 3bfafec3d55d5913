/*
 * Turns every MDCRM integration application into a content card for a grid of tiles. GetTotalFiles
 * and GetContentCardsByPage each run their own load of MDCRM applications, so the count and the
 * cards come from separate queries. Each card is labelled with the application's company-name
 * setting. Its click script comes from GetOnClickScriptByIntegrationApplication and opens that
 * application's Integration.aspx page.
 */
using Dravobex.ASPNET.Controls.MaterialDesign.Base;
using Dravobex.ASPNET.Controls.MaterialDesign.Components;
using Dravobex.ContentCentral.BusinessObjects;
using static Dravobex.ContentCentral.BusinessObjects.GridColumn;
using Dravobex.ContentCentral.WebUI.Admin.Integration.MDCRM;
using Dravobex.ContentCentral.WebUI.MaterialDesign.DataAccess.Base;
using Dravobex.ContentCentral.WebUI.MaterialDesign.UserControlWrappers;
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;

namespace Dravobex.ContentCentral.WebUI.MaterialDesign.DataAccess
{
    public class ContentCardCollectionMDCRMIntegrationsDataSource : LocalContentCardCollectionDataSource
	{
        public ContentCardCollectionMDCRMIntegrationsDataSource(Page page, User currentUser, HttpSessionState sessionState)
            : base(page, currentUser, sessionState)
        {

        }

        /// <summary>
        /// Reloads the MDCRM applications and returns how many there are, the same set
        /// GetContentCardsByPage turns into cards.
        /// </summary>
        public override int GetTotalFiles()
        {
            IntegrationApplicationCollection iac = new IntegrationApplicationCollection();
            iac.LoadByApplicationType(IntegrationApplication.ApplicationType.MDCRM);
            return iac.Count;
        }

		public override List<ContentCard> GetContentCardsByPage(int pageNumber, int pageSize, ref Dictionary<Guid, string> distinctThumbnailPathsFromDataset)
		{
			List<ContentCard> returnList = new List<ContentCard>();

            IntegrationApplicationCollection iac = new IntegrationApplicationCollection();
            iac.LoadByApplicationType(IntegrationApplication.ApplicationType.MDCRM);

            // Each loaded application yields exactly one card, in the order the collection returns
            // them.
            foreach (IntegrationApplication ia in iac)
            {
                // The card is built from the ContentCardWrapper control so it is attached to the
                // current page.
                ContentCard cc = MaterialDesignUserControlWrapper.GetMaterialDesignUserControlByPageAndWrapperVirtualPath<ContentCard>(_page, "~/MaterialDesign/UserControlWrappers/ContentCardWrapper.ascx");
                // The card ID is "mdcrm_" followed by the application's Guid, so two MDCRM cards
                // never share an ID.
                cc.ID = "mdcrm_" + ((esIntegrationApplication)ia).Id.Value.ToString();
                cc.Info0_PrimaryText = ((esIntegrationApplicationKeyValuePair)ia.GetSetting(IntegrationApplication.MDCRM.Key.CompanyName)).ValueString;
                // The thumbnail area shows text, and with the overlay, action bar and selection
                // turned off the card works only as a link.
                cc.ThumbnailLocationIsText = true;
                cc.EnableThumbnailOverlay = false;
                cc.HideActionBar = true;
                cc.AllowSelect = false;
                cc.ClientEvents_OnClick = GetOnClickScriptByIntegrationApplication(ia);

				returnList.Add(cc);
            }

			return returnList;
		}

        // Helpers
        public string GetOnClickScriptByIntegrationApplication(IntegrationApplication ia)
        {
            // Builds a JavaScript md_redirectTo call whose argument is the absolute
            // Integration.aspx URL followed by the query string MDCRMHelper builds from the
            // application id.
            return "md_redirectTo(\"" + VirtualPathUtility.ToAbsolute("~/Admin/Integration/MDCRM/Integration.aspx") + MDCRMHelper.GetQueryStringForIntegrationApplication(((esIntegrationApplication)ia).Id.Value) + "\");";
        }
    }
}
