/*
 * Makes a clickable content card for each stored integration of one fixed application type, for a
 * Material Design card list. The total and the cards are taken from two independent loads of the
 * same type-filtered collection. Each card uses the integration's connection name setting as its
 * caption and a fixed thumbnail. Overlay, action bar and selection are all disabled on the card.
 * GetOnClickScriptByIntegrationApplication gives each card a redirect to the integration page,
 * with a query string from IntegrationHelper built from the Id.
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
    public class ContentCardCollectionWorkdayIntegrationsDataSource : LocalContentCardCollectionDataSource
    {
        public ContentCardCollectionWorkdayIntegrationsDataSource(System.Web.UI.Page page, User currentUser, System.Web.SessionState.HttpSessionState sessionState)
            : base(page, currentUser, sessionState)
        {
        }

        public override int GetTotalFiles()
        {
            // The result is the size of the loaded collection, and zero if none are stored.
            IntegrationApplicationCollection collection = new IntegrationApplicationCollection();
            collection.LoadByApplicationType(IntegrationApplication.ApplicationType.Workday);
            return collection.Count;
        }

        public override List<ContentCard> GetContentCardsByPage(int pageNumber, int pageSize, ref Dictionary<Guid, string> distinctThumbnailPathsFromDataset)
        {
            List<ContentCard> cards = new List<ContentCard>();

            IntegrationApplicationCollection collection = new IntegrationApplicationCollection();
            collection.LoadByApplicationType(IntegrationApplication.ApplicationType.Workday);

            foreach (IntegrationApplication ia in collection)
            {
                ContentCard cc = MaterialDesignUserControlWrapper.GetMaterialDesignUserControlByPageAndWrapperVirtualPath<ContentCard>(_page, "~/MaterialDesign/UserControlWrappers/ContentCardWrapper.ascx");
                // The prefix and the integration's Id together form the card's control ID.
                cc.ID = "workday_" + ia.Id.Value.ToString();
                // The caption is the ValueString of the connection name setting, fetched through
                // this type's key enum.
                cc.Info0_PrimaryText = ia.GetSetting<IntegrationApplication.Workday.Key>(IntegrationApplication.Workday.Key.ConnectionName).ValueString;
                cc.ThumbnailLocation = VirtualPathUtility.ToAbsolute("~/images/integration/Workday.png");
                cc.EnableThumbnailOverlay = false;
                cc.HideActionBar = true;
                cc.AllowSelect = false;

                // The card keeps its click behaviour as client-side script text.
                cc.ClientEvents_OnClick = GetOnClickScriptByIntegrationApplication(ia);

                cards.Add(cc);
            }

            return cards;
        }

        public string GetOnClickScriptByIntegrationApplication(IntegrationApplication ia)
        {
            // ToAbsolute resolves ~ to the site's virtual root, for example /app.
            // IntegrationHelper then appends the Id-based query string before the URL is handed to
            // md_redirectTo.
            return "md_redirectTo(\""
                + VirtualPathUtility.ToAbsolute("~/Admin/Integration/Workday/Integration.aspx")
                + IntegrationHelper.GetQueryStringForIntegrationApplication(ia.Id.Value)
                + "\");";
        }
    }
}
