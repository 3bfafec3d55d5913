/*
 * Shows the Workday custom reports stored for one integration application as content cards. The
 * constructor loads the application and its reports once, and GetTotalFiles and
 * GetContentCardsByPage both use that snapshot. The cards are ordered by report name. Each card
 * links to the CustomReport.aspx page for its application and report.
 */
using Dravobex.ASPNET.Controls.MaterialDesign.Base;
using Dravobex.ASPNET.Controls.MaterialDesign.Components;
using Dravobex.ContentCentral.BusinessObjects;
using static Dravobex.ContentCentral.BusinessObjects.GridColumn;
using Dravobex.ContentCentral.BusinessObjects.Integration.Workday;
using Dravobex.ContentCentral.BusinessObjects.Integration.Workday.API.CustomReports;
using Dravobex.ContentCentral.WebUI.Admin.Integration;
using Dravobex.ContentCentral.WebUI.MaterialDesign.DataAccess.Base;
using Dravobex.ContentCentral.WebUI.MaterialDesign.UserControlWrappers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;

namespace Dravobex.ContentCentral.WebUI.MaterialDesign.DataAccess
{
    public class ContentCardCollectionWorkdayIntegrationCustomReportsDataSource : LocalContentCardCollectionDataSource
    {
        /// <summary>
        /// Both fields are set once in the constructor and shared by every later call on this
        /// instance.
        /// </summary>
        private IntegrationApplication _integrationApplication;
        private ReportCollection _customReports;

        public ContentCardCollectionWorkdayIntegrationCustomReportsDataSource(System.Web.UI.Page page, User currentUser, System.Web.SessionState.HttpSessionState sessionState, Guid integrationApplicationId)
            : base(page, currentUser, sessionState)
        {
            _integrationApplication = new IntegrationApplication();
            // An unknown application id throws here, so no instance exists without a loaded
            // application.
            if (!_integrationApplication.LoadByPrimaryKey(integrationApplicationId))
                throw new Exception(Properties.Resources.exception_Integration_CannotLoadIntegrationApplication);

            // The reports are read from the database at construction, so reports added later do
            // not appear in this instance.
            _customReports = Workday.GetAllReportsFromDatabase(integrationApplicationId);
        }

        public override int GetTotalFiles()
        {
            // This is the size of the snapshot taken at construction, which equals the number of
            // cards built.
            return _customReports.Count;
        }

        public override List<ContentCard> GetContentCardsByPage(int pageNumber, int pageSize, ref Dictionary<Guid, string> distinctThumbnailPathsFromDataset)
        {
            List<ContentCard> returnList = new List<ContentCard>();

            // The counter starts at -1 so that the first card, after the increment, gets index 0.
            int counter = -1;

            Guid integrationApplicationId = _integrationApplication.Id.Value;

            // The cards are sorted by report name on each call, so a card's index depends on where
            // its name falls in that order.
            foreach (Report customReportRow in _customReports.Values.OrderBy(x => x.Name))
            {
                counter++;

                ContentCard cc = MaterialDesignUserControlWrapper.GetMaterialDesignUserControlByPageAndWrapperVirtualPath<ContentCard>(_page, "~/MaterialDesign/UserControlWrappers/ContentCardWrapper.ascx");
                // The index is zero-padded to four digits. With an application Guid G, the third
                // report by name gets "workday_G_customReport0002".
                cc.ID = "workday_" + integrationApplicationId.ToString() + "_customReport" + counter.ToString("D4");                
                cc.Info0_PrimaryText = customReportRow.Name;                
                cc.EnableThumbnailOverlay = false;
                cc.HideActionBar = true;
                cc.AllowSelect = false;
                // The click target is chosen by report Guid, not by the position-based card ID.
                cc.ClientEvents_OnClick = GetOnClickScriptByIntegrationApplication(integrationApplicationId, customReportRow.Id);

                returnList.Add(cc);
            }

            return returnList;
        }

        // Helpers
        public static string GetOnClickScriptByIntegrationApplication(Guid integrationApplicationId, Guid customReportId)
        {
            // Returns a JavaScript md_redirectTo call to the absolute Workday CustomReport.aspx
            // URL plus a query string built from the application and report ids.
            return "md_redirectTo(\"" + VirtualPathUtility.ToAbsolute("~/Admin/Integration/Workday/CustomReports/CustomReport.aspx") + IntegrationHelper.GetQueryStringForIntegrationApplicationWorkdayCustomReport(integrationApplicationId, customReportId) + "\");";
        }
    }
}
