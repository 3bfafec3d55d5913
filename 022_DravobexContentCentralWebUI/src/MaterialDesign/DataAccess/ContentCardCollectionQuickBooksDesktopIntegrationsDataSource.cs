/*
 * Builds a clickable content card for each stored integration of one fixed application type, for a
 * Material Design card list. GetTotalFiles and GetContentCardsByPage each load a fresh collection
 * filtered by that type, and the count comes from that load. Each card's main caption is the
 * integration's company setting, and its thumbnail is a fixed lowercase image path. The card has
 * no overlay, no action bar and no selection. Clicking a card runs the script from
 * GetOnClickScriptByIntegrationApplication. That script redirects to the integration page, using a
 * query string from QuickBooksDesktopHelper rather than the shared IntegrationHelper.
 */
using System;
using System.Collections.Generic;
using System.Web;
using Dravobex.ASPNET.Controls.MaterialDesign.Base;
using Dravobex.ASPNET.Controls.MaterialDesign.Components;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.WebUI.Admin.Integration.QuickBooksDesktop;
using Dravobex.ContentCentral.WebUI.MaterialDesign.DataAccess.Base;

namespace Dravobex.ContentCentral.WebUI.MaterialDesign.DataAccess
{
    public class ContentCardCollectionQuickBooksDesktopIntegrationsDataSource : LocalContentCardCollectionDataSource
    {
        public ContentCardCollectionQuickBooksDesktopIntegrationsDataSource(System.Web.UI.Page page, User currentUser, System.Web.SessionState.HttpSessionState sessionState)
            : base(page, currentUser, sessionState)
        {
        }

        public override int GetTotalFiles()
        {
            // Returns zero when no integration of this type is stored.
            IntegrationApplicationCollection collection = new IntegrationApplicationCollection();
            collection.LoadByApplicationType(IntegrationApplication.ApplicationType.QuickBooksDesktop);
            return collection.Count;
        }

        public override List<ContentCard> GetContentCardsByPage(int pageNumber, int pageSize, ref Dictionary<Guid, string> distinctThumbnailPathsFromDataset)
        {
            List<ContentCard> cards = new List<ContentCard>();

            IntegrationApplicationCollection collection = new IntegrationApplicationCollection();
            collection.LoadByApplicationType(IntegrationApplication.ApplicationType.QuickBooksDesktop);

            foreach (IntegrationApplication ia in collection)
            {
                ContentCard cc = MaterialDesignUserControlWrapper.GetMaterialDesignUserControlByPageAndWrapperVirtualPath<ContentCard>(_page, "~/MaterialDesign/UserControlWrappers/ContentCardWrapper.ascx");
                // The card's control ID is the prefix followed by the integration's Id.
                cc.ID = "qbo_" + ia.Id.Value.ToString();
                // The caption shows the ValueString of the company setting, read through this
                // type's own key enum.
                cc.Info0_PrimaryText = ia.GetSetting<IntegrationApplication.QuickBooksDesktop_Key>(IntegrationApplication.QuickBooksDesktop_Key.Company).ValueString;
                cc.ThumbnailLocation = VirtualPathUtility.ToAbsolute("~/images/integration/quickbooksdesktop.png");
                cc.EnableThumbnailOverlay = false;
                cc.HideActionBar = true;
                cc.AllowSelect = false;

                // The card stores the click behaviour as a client-side JavaScript string.
                cc.ClientEvents_OnClick = GetOnClickScriptByIntegrationApplication(ia);

                cards.Add(cc);
            }

            return cards;
        }

        public string GetOnClickScriptByIntegrationApplication(IntegrationApplication ia)
        {
            // The leading ~ is resolved against the application root, so a site hosted at /app
            // yields /app/Admin/Integration/... QuickBooksDesktopHelper builds the query string
            // that names the integration by its Id.
            return "md_redirectTo(\"" 
                + VirtualPathUtility.ToAbsolute("~/Admin/Integration/QuickBooksDesktop/Integration.aspx")
                + QuickBooksDesktopHelper.GetQueryStringForIntegrationApplication(ia.Id.Value)
                + "\");";
        }
    }
}
