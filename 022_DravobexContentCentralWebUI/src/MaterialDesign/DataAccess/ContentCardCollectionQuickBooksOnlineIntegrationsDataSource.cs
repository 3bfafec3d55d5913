/*
 * Produces one clickable content card for each stored integration of a single application type,
 * for a Material Design card list. The count and the cards each come from a separate, newly loaded
 * collection filtered by that type. Each card takes its caption from the integration's company
 * setting and uses a fixed lowercase thumbnail. It has its overlay, action bar and selection
 * disabled. GetOnClickScriptByIntegrationApplication builds a browser redirect to the integration
 * page, passing the Id through a query string from IntegrationHelper.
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
    public class ContentCardCollectionQuickBooksOnlineIntegrationsDataSource : LocalContentCardCollectionDataSource
    {
        public ContentCardCollectionQuickBooksOnlineIntegrationsDataSource(System.Web.UI.Page page, User currentUser, System.Web.SessionState.HttpSessionState sessionState)
            : base(page, currentUser, sessionState)
        {
        }

        public override int GetTotalFiles()
        {
            // The total is the number of matching integrations after loading, and zero when there
            // are none.
            IntegrationApplicationCollection collection = new IntegrationApplicationCollection();
            collection.LoadByApplicationType(IntegrationApplication.ApplicationType.QuickBooksOnline);
            return collection.Count;
        }

        public override List<ContentCard> GetContentCardsByPage(int pageNumber, int pageSize, ref Dictionary<Guid, string> distinctThumbnailPathsFromDataset)
        {
            List<ContentCard> cards = new List<ContentCard>();

            IntegrationApplicationCollection collection = new IntegrationApplicationCollection();
            collection.LoadByApplicationType(IntegrationApplication.ApplicationType.QuickBooksOnline);

            foreach (IntegrationApplication ia in collection)
            {
                ContentCard cc = MaterialDesignUserControlWrapper.GetMaterialDesignUserControlByPageAndWrapperVirtualPath<ContentCard>(_page, "~/MaterialDesign/UserControlWrappers/ContentCardWrapper.ascx");
                // The prefix joined to the integration's Id forms the card's control ID.
                cc.ID = "qbo_" + ia.Id.Value.ToString();
                // The caption is the ValueString of the company setting, looked up with this
                // type's own key enum.
                cc.Info0_PrimaryText = ia.GetSetting<IntegrationApplication.QuickBooksOnline_Key>(IntegrationApplication.QuickBooksOnline_Key.Company).ValueString;
                cc.ThumbnailLocation = VirtualPathUtility.ToAbsolute("~/images/integration/quickbooksonline.png");
                cc.EnableThumbnailOverlay = false;
                cc.HideActionBar = true;
                cc.AllowSelect = false;

                // The click behaviour is held as script text that the browser runs.
                cc.ClientEvents_OnClick = GetOnClickScriptByIntegrationApplication(ia);

                cards.Add(cc);
            }

            return cards;
        }

        public string GetOnClickScriptByIntegrationApplication(IntegrationApplication ia)
        {
            // ToAbsolute turns the ~ into the application's virtual root. IntegrationHelper
            // appends the query string for the integration's Id, and the URL is passed to
            // md_redirectTo on the client.
            return "md_redirectTo(\""
                + VirtualPathUtility.ToAbsolute("~/Admin/Integration/QuickBooksOnline/Integration.aspx")
                + IntegrationHelper.GetQueryStringForIntegrationApplication(ia.Id.Value)
                + "\");";
        }
    }
}
