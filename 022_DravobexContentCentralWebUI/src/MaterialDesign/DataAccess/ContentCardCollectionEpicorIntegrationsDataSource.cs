/*
 * Builds one clickable content card for each stored integration of a single fixed application
 * type, for display in a Material Design card list. GetTotalFiles and GetContentCardsByPage each
 * create and load their own collection, so the count and the cards come from separate loads of the
 * same query. Each card shows the integration's connection name setting and a fixed thumbnail, and
 * has its overlay, action bar and selection switched off. GetOnClickScriptByIntegrationApplication
 * supplies the card's client click script, which redirects to the integration's configuration page
 * for that Id.
 */
using System;
using System.Collections.Generic;
using System.Web;
using Dravobex.ASPNET.Controls.MaterialDesign.Base;
using Dravobex.ASPNET.Controls.MaterialDesign.Components;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.WebUI.Admin.Integration;
using Dravobex.ContentCentral.WebUI.MaterialDesign.DataAccess.Base;

namespace Dravobex.ContentCentral.WebUI.MaterialDesign.DataAccess
{
    public class ContentCardCollectionEpicorIntegrationsDataSource : LocalContentCardCollectionDataSource
    {
        public ContentCardCollectionEpicorIntegrationsDataSource(System.Web.UI.Page page, User currentUser, System.Web.SessionState.HttpSessionState sessionState)
            : base(page, currentUser, sessionState)
        {
        }

        /// <summary>
        /// The count is the number of integrations the collection holds after loading by this type,
        /// so it is zero when none are stored.
        /// </summary>
        public override int GetTotalFiles()
        {
            IntegrationApplicationCollection collection = new IntegrationApplicationCollection();
            collection.LoadByApplicationType(IntegrationApplication.ApplicationType.Epicor);
            return collection.Count;
        }

        public override List<ContentCard> GetContentCardsByPage(int pageNumber, int pageSize, ref Dictionary<Guid, string> distinctThumbnailPathsFromDataset)
        {
            List<ContentCard> cards = new List<ContentCard>();

            IntegrationApplicationCollection collection = new IntegrationApplicationCollection();
            collection.LoadByApplicationType(IntegrationApplication.ApplicationType.Epicor);

            foreach (IntegrationApplication ia in collection)
            {
                ContentCard cc = MaterialDesignUserControlWrapper.GetMaterialDesignUserControlByPageAndWrapperVirtualPath<ContentCard>(_page, "~/MaterialDesign/UserControlWrappers/ContentCardWrapper.ascx");
                // The prefix plus the integration's Id gives each card from this source its own
                // control ID.
                cc.ID = "epicore_" + ia.Id.Value.ToString();
                // The card's main caption is the ValueString of the integration's connection name
                // setting.
                cc.Info0_PrimaryText = ia.GetSetting<IntegrationApplication.Epicor.Key>(IntegrationApplication.Epicor.Key.ConnectionName).ValueString;
                cc.ThumbnailLocation = VirtualPathUtility.ToAbsolute("~/images/integration/Epicor.png");
                cc.EnableThumbnailOverlay = false;
                cc.HideActionBar = true;
                cc.AllowSelect = false;

                // The click handler is a JavaScript string that runs in the browser, not a
                // server-side event.
                cc.ClientEvents_OnClick = GetOnClickScriptByIntegrationApplication(ia);

                cards.Add(cc);
            }

            return cards;
        }

        public string GetOnClickScriptByIntegrationApplication(IntegrationApplication ia)
        {
            // ToAbsolute replaces the leading ~ with the application's virtual root. If the site
            // is hosted at /app, the page path starts with /app/Admin/Integration/.
            // IntegrationHelper then appends a query string built from the integration's Id, and
            // the whole URL is wrapped as md_redirectTo("...");.
            return "md_redirectTo(\"" 
                + VirtualPathUtility.ToAbsolute("~/Admin/Integration/Epicor/Integration.aspx")
                + IntegrationHelper.GetQueryStringForIntegrationApplication(ia.Id.Value)
                + "\");";
        }
    }
}
