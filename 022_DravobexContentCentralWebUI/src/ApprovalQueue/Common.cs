/*  Dravobex.ContentCentral.WebUI.ApprovalQueue.Common
 * 
 *  This class handles the common stuff used across all views in the UI for
 *  the ApprovalQueue module.
 */

using System;
using System.Data;
using System.Web;
using Dravobex.ASPNET.Controls.MaterialDesign.Components;
using Dravobex.ASPNET.Controls.MaterialDesign.DataAccess;
using Dravobex.ASPNET.Controls.MaterialDesign.Utility;
using Dravobex.ContentCentral.WebUI.Base;

namespace Dravobex.ContentCentral.WebUI.ApprovalQueue
{
    /// <summary>
    /// Class containing Common ApprovalQueue methods.
    /// </summary>
    public static class Common
    {
        /// <summary>
        /// Shows the Administer and History header links if the
        /// user has corresponding rights.
        /// </summary>
        /// <param name="view">The user control view.</param>
        /// <param name="userId">The user id.</param>
        public static void SetAdminAndHistoryQueueVisibility(IViewBase view, Guid userId)
        {
            // The admin link takes precedence: the review query runs only when the admin query
            // returns false, so a user gets at most one of the two links.
            var docTypeCollection = new BusinessObjects.DocTypeCollection();

            if (docTypeCollection.LoadByAdminApprovalProcessSteps(userId, null, null))
            {
                view.Infobar_EnableAdmin = true;
                view.Infobar_AdminTitle = Properties.Resources.aq_ApprovalQueueAdministration;

                view.Infobar_Admin_OnClick = "md_redirectTo('" + VirtualPathUtility.ToAbsolute("~/ApprovalQueue/AdminQueue.aspx") + "');";
            }
            else if (docTypeCollection.LoadByReviewApprovalProcessSteps(userId, null, null))
            {
                view.Infobar_EnableReview = true;
                view.Infobar_ReviewTitle = Properties.Resources.aq_ApprovalQueueReview;

                view.Infobar_Review_OnClick = "md_redirectTo('" + VirtualPathUtility.ToAbsolute("~/ApprovalQueue/ReviewQueue.aspx") + "');";
            }

            // A fresh collection is used for the history check, so the history link does not
            // depend on the admin or review result.
            docTypeCollection = new BusinessObjects.DocTypeCollection();

            if (docTypeCollection.LoadByCompletedApprovalProcesses(userId, null, null))
            {
                view.Infobar_EnableHistory = true;
                view.Infobar_HistoryTitle = Properties.Resources.aq_ApprovalQueueHistory;

                view.Infobar_History_OnClick = "md_redirectTo('" + VirtualPathUtility.ToAbsolute("~/ApprovalQueue/HistoryQueue.aspx") + "');";
            }
        }

        /// <summary>
        /// Gets the priority list.
        /// </summary>
        /// <returns>Priority list datatable.</returns>
        public static DataTable GetPriorityListDataTable()
        {
            // Builds priority rows 1 to 10, each with the number as a string in the value column.
            // Only 1 and 10 get formatted highest and lowest labels; for example, row 5 is shown
            // as "5" with the value "5".
            var dt = OnDemandComboBox2dDataTableDataSource.CreateNewNameValueDataTable();

            for (var i = 1; i <= 10; i++)
            {

                var row = dt.NewRow();
                dt.Rows.Add(row);

                row[1] = i.ToString();

                switch (i)
                {
                    case 1:
                        row[0] = String.Format(Properties.Resources.ap_priorityHighestFormat, i);
                        break;

                    case 10:
                        row[0] = String.Format(Properties.Resources.ap_priorityLowestFormat, i);
                        break;

                    default:
                        row[0] = i.ToString();
                        break;
                }
            }

            return dt;
        }
    }
}
