/*
 * Turns every Sage 50 Canada integration application into a content card for a grid of tiles.
 * GetTotalFiles and GetContentCardsByPage each load the applications of that type separately, so
 * the count and the cards come from two queries. Each card shows the application's company-name
 * setting. Clicking it runs a script from GetOnClickScriptByIntegrationApplication that goes to
 * the Sage50Canada Integration.aspx page for that application.
 */
using Dravobex.ASPNET.Controls.MaterialDesign.Base;
using Dravobex.ASPNET.Controls.MaterialDesign.Components;
using Dravobex.ContentCentral.BusinessObjects;
using static Dravobex.ContentCentral.BusinessObjects.GridColumn;
using Dravobex.ContentCentral.WebUI.Admin.Integration.MDCRM;
using Dravobex.ContentCentral.WebUI.Admin.Integration.Sage50Canada;
using Dravobex.ContentCentral.WebUI.MaterialDesign.DataAccess.Base;
using Dravobex.ContentCentral.WebUI.MaterialDesign.UserControlWrappers;
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;

namespace Dravobex.ContentCentral.WebUI.MaterialDesign.DataAccess
{
	public class ContentCardCollectionSage50CanadaIntegrationsDataSource : LocalContentCardCollectionDataSource
	{
        public ContentCardCollectionSage50CanadaIntegrationsDataSource(Page page, User currentUser, HttpSessionState sessionState)
            : base(page, currentUser, sessionState)
        {

        }

        /// <summary>
        /// Reloads the Sage 50 Canada applications and returns their count, which matches the
        /// number of cards GetContentCardsByPage builds.
        /// </summary>
        public override int GetTotalFiles()
        {
            IntegrationApplicationCollection iac = new IntegrationApplicationCollection();
            iac.LoadByApplicationType(IntegrationApplication.ApplicationType.Sage50Canada);
            return iac.Count;
        }

		public override List<ContentCard> GetContentCardsByPage(int pageNumber, int pageSize, ref Dictionary<Guid, string> distinctThumbnailPathsFromDataset)
		{
			List<ContentCard> returnList = new List<ContentCard>();

            IntegrationApplicationCollection iac = new IntegrationApplicationCollection();
            iac.LoadByApplicationType(IntegrationApplication.ApplicationType.Sage50Canada);

            // Each loaded application yields exactly one card, in collection order.
            foreach (IntegrationApplication ia in iac)
            {
                // The card comes from the ContentCardWrapper control and is bound to the current
                // page.
                ContentCard cc = MaterialDesignUserControlWrapper.GetMaterialDesignUserControlByPageAndWrapperVirtualPath<ContentCard>(_page, "~/MaterialDesign/UserControlWrappers/ContentCardWrapper.ascx");
                // The ID is "sage50Canada_" plus the application's Guid, which keeps it unique
                // among these cards.
                cc.ID = "sage50Canada_" + ((esIntegrationApplication)ia).Id.Value.ToString();
                cc.Info0_PrimaryText = ((esIntegrationApplicationKeyValuePair)ia.GetSetting(IntegrationApplication.Sage50Canada.Key.CompanyName)).ValueString;
                // A text thumbnail, with no overlay, no action bar and no selection, leaves the
                // card working only as a link.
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
            // The script calls md_redirectTo with the absolute Sage50Canada Integration.aspx URL,
            // followed by the query string Sage50CanadaHelper derives from the application id.
            return "md_redirectTo(\"" + VirtualPathUtility.ToAbsolute("~/Admin/Integration/Sage50Canada/Integration.aspx") + Sage50CanadaHelper.GetQueryStringForIntegrationApplication(((esIntegrationApplication)ia).Id.Value) + "\");";
        }
    }
}
