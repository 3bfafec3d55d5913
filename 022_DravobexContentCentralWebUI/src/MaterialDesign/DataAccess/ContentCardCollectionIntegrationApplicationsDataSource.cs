/*
 * Lists the kinds of integration application that can be set up, not the stored integrations. It
 * makes one card per value of the ApplicationType enum, skips the values in _internalIntegrations
 * and orders the rest by enum name. GetTotalFiles works out its count from the same enum and the
 * same exclusion array, so the count and the card list change together. Each card's thumbnail path
 * and landing page folder come from the enum name. Adding an enum value therefore calls for a
 * matching image and admin page folder. GetSecondaryTextByIntegrationApplication looks up per-type
 * text in the assembly's resources.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Reflection;
using System.Resources;
using Dravobex.ASPNET.Controls.MaterialDesign.Base;
using Dravobex.ASPNET.Controls.MaterialDesign.Components;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.WebUI.MaterialDesign.DataAccess.Base;
using Dravobex.ContentCentral.WebUI.Model.Utility;

namespace Dravobex.ContentCentral.WebUI.MaterialDesign.DataAccess
{
    public class ContentCardCollectionIntegrationApplicationsDataSource : LocalContentCardCollectionDataSource
    {
        /// <summary>
        /// Application types kept out of the selectable list. Both GetTotalFiles and
        /// GetContentCardsByPage exclude these values.
        /// </summary>
        private IntegrationApplication.ApplicationType[] _internalIntegrations = {
            IntegrationApplication.ApplicationType.DravobexCCStandardIntegration
        };

        public ContentCardCollectionIntegrationApplicationsDataSource(System.Web.UI.Page page, User currentUser, System.Web.SessionState.HttpSessionState sessionState)
            : base(page, currentUser, sessionState)
        {
        }

        public override int GetTotalFiles()
        {
            // For example, with seven enum values and the one excluded type, the count is 6.
            return Enum.GetValues(typeof(IntegrationApplication.ApplicationType)).Length - _internalIntegrations.Length;
        }

        public override List<ContentCard> GetContentCardsByPage(int pageNumber, int pageSize, ref Dictionary<Guid, string> distinctThumbnailPathsFromDataset)
        {
            List<ContentCard> cards = new List<ContentCard>();

            // Exclude the internally used integration applications
            IOrderedEnumerable<IntegrationApplication.ApplicationType> apps = Enum.GetValues(typeof(IntegrationApplication.ApplicationType))
                .Cast<IntegrationApplication.ApplicationType>()
                .Where(x => !_internalIntegrations.Contains(x))
                .OrderBy(x => x.ToString());

            foreach (IntegrationApplication.ApplicationType app in apps)
            {
                ContentCard cc = MaterialDesignUserControlWrapper.GetMaterialDesignUserControlByPageAndWrapperVirtualPath<ContentCard>(_page, "~/MaterialDesign/UserControlWrappers/ContentCardWrapper.ascx");
                // Enum names are unique, so "app_" plus the name gives each card a distinct
                // control ID.
                cc.ID = "app_" + app.ToString();

                // When the localized description is null or empty, the card's primary text is left
                // at its default value.
                string caption = app.GetLocalizedDescription(false);
                if (!string.IsNullOrEmpty(caption))
                {
                    cc.Info0_PrimaryText = caption;
                }

                // The image file name must match the enum name exactly, followed by .png.
                cc.ThumbnailLocation = VirtualPathUtility.ToAbsolute("~/images/integration/" + app.ToString() + ".png");
                cc.EnableThumbnailOverlay = false;
                cc.HideActionBar = true;
                cc.AllowSelect = false;

                cc.ClientEvents_OnClick = GetOnClickScriptByIntegrationApplication(app);

                cards.Add(cc);
            }

            return cards;
        }

        public string GetSecondaryTextByIntegrationApplication(IntegrationApplication.ApplicationType app)
        {
            Assembly currentAssembly = Assembly.GetExecutingAssembly();
            // The resource base name is the assembly's simple name followed by
            // ".Properties.Resources". This is the name the project's default Resources file is
            // embedded under.
            ResourceManager resourceManager = new ResourceManager(currentAssembly.GetName().Name + ".Properties.Resources", currentAssembly);

            if (resourceManager != null)
            {
                // The key takes the form IntegrationApplication_<enum name>_SecondaryText.
                // GetString returns null when no such key exists.
                return resourceManager.GetString("IntegrationApplication_" + app.ToString() + "_SecondaryText");
            }

            return null;
        }

        public string GetOnClickScriptByIntegrationApplication(IntegrationApplication.ApplicationType app)
        {
            // Each type's landing page is Default.aspx in a folder named after the enum value. No
            // query string is added, because no stored integration has been chosen yet.
            return "md_redirectTo(\""
                + VirtualPathUtility.ToAbsolute("~/Admin/Integration/" + app.ToString() + "/Default.aspx")
                + "\");";
        }
    }
}
