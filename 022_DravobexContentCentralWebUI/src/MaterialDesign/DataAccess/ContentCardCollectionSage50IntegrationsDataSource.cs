/*
 * Creates one clickable content card per stored integration of a single application type, for a
 * Material Design card list. GetTotalFiles and GetContentCardsByPage both load a new collection
 * filtered by that type, so they run the same query separately. Each card shows the integration's
 * company name setting and a fixed thumbnail, and has its overlay, action bar and selection turned
 * off. GetOnClickScriptByIntegrationApplication supplies a redirect script. Its query string comes
 * from Sage50Helper, this type's own helper.
 */
using System;
using System.Collections.Generic;
using System.Web;
using Dravobex.ASPNET.Controls.MaterialDesign.Base;
using Dravobex.ASPNET.Controls.MaterialDesign.Components;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.WebUI.Admin.Integration.Sage50;
using Dravobex.ContentCentral.WebUI.MaterialDesign.DataAccess.Base;

namespace Dravobex.ContentCentral.WebUI.MaterialDesign.DataAccess
{
    public class ContentCardCollectionSage50IntegrationsDataSource : LocalContentCardCollectionDataSource
    {
        public ContentCardCollectionSage50IntegrationsDataSource(System.Web.UI.Page page, User currentUser, System.Web.SessionState.HttpSessionState sessionState)
            : base(page, currentUser, sessionState)
        {
        }

        public override int GetTotalFiles()
        {
            // The count is zero when no integration of this type has been stored.
            IntegrationApplicationCollection collection = new IntegrationApplicationCollection();
            collection.LoadByApplicationType(IntegrationApplication.ApplicationType.Sage50);
            return collection.Count;
        }

        public override List<ContentCard> GetContentCardsByPage(int pageNumber, int pageSize, ref Dictionary<Guid, string> distinctThumbnailPathsFromDataset)
        {
            List<ContentCard> cards = new List<ContentCard>();

            IntegrationApplicationCollection collection = new IntegrationApplicationCollection();
            collection.LoadByApplicationType(IntegrationApplication.ApplicationType.Sage50);

            foreach (IntegrationApplication ia in collection)
            {
                ContentCard cc = MaterialDesignUserControlWrapper.GetMaterialDesignUserControlByPageAndWrapperVirtualPath<ContentCard>(_page, "~/MaterialDesign/UserControlWrappers/ContentCardWrapper.ascx");
                // The card's control ID combines the prefix with the integration's Id.
                cc.ID = "sage50_" + ia.Id.Value.ToString();
                // The caption is the ValueString of the company name setting, read with this
                // type's key enum.
                cc.Info0_PrimaryText = ia.GetSetting<IntegrationApplication.Sage50.Key>(IntegrationApplication.Sage50.Key.CompanyName).ValueString;
                cc.ThumbnailLocation = VirtualPathUtility.ToAbsolute("~/images/integration/Sage50.png");
                cc.EnableThumbnailOverlay = false;
                cc.HideActionBar = true;
                cc.AllowSelect = false;

                // The click script is plain JavaScript text run in the browser.
                cc.ClientEvents_OnClick = GetOnClickScriptByIntegrationApplication(ia);

                cards.Add(cc);
            }

            return cards;
        }

        public string GetOnClickScriptByIntegrationApplication(IntegrationApplication ia)
        {
            // The leading ~ becomes the application's virtual root, for example /app. Sage50Helper
            // adds the query string that identifies the integration by Id, and the result is
            // wrapped in md_redirectTo("...");.
            return "md_redirectTo(\"" 
                + VirtualPathUtility.ToAbsolute("~/Admin/Integration/Sage50/Integration.aspx")
                + Sage50Helper.GetQueryStringForIntegrationApplication(ia.Id.Value)
                + "\");";
        }
    }
}
