/*
 * Adjusts the navigation drawer's menu for the signed-in user on each load by hiding items rather
 * than removing them. OnLoad picks a branch from the user read when the control is built. Guests
 * are cut down to the work queue entry. Other users lose capture entries switched off in the
 * capture settings, and the retention policies entry when the permission check fails. The
 * administration entry is hidden for anyone lacking that permission, guests included. Every hide
 * goes through HideNavDrawerMenuItem, which looks the item up in the drawer by ID.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Dravobex.ContentCentral;
using Dravobex.ContentCentral.WebUI;

namespace Dravobex.ContentCentral.WebUI
{
    public class NavDrawer : Base.UserControlViewBase
    {
        protected ASPNET.Controls.MaterialDesign.Components.ASCX.NavDrawer md_navdrawer;

        /// <summary>
        /// Read in the field initializer, so the control has to be constructed during a request
        /// where HttpContext.Current yields the authenticated user.
        /// </summary>
        readonly BusinessObjects.User _currentUser = Security.Authentication.GetAuthenticatedUser(HttpContext.Current);

        public ASPNET.Controls.MaterialDesign.Components.NavDrawer NavDrawerInternal
        {
            get { return md_navdrawer; }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (_currentUser.IsGuest)
            {
                EvaluateAllVisibilityForGuestUser();
            }
            else
            {
                EvaluateCaptureVisibility();
                EvaluateCustomPoliciesVisibility();
            }
            // Checked after either branch, so a guest without the admin permission also loses this
            // entry.
            if (!_currentUser.HasPermissionForAdminButton)
            {
                HideNavDrawerMenuItem("menuitem_Administration");
            }
            md_navdrawer.ImageLocation = "~/images/cclogo.png";
        }

        private void EvaluateAllVisibilityForGuestUser()
        {
            // The dashboard item's parent is the list that holds the top-level menu items.
            var dashboardMenuParent = Base.Utility.Utility.FindControlRecursive(md_navdrawer, "menuitem_Dashboard").Parent; //get the Menu UL
            var parentOfWorkQueueChildren = Base.Utility.Utility.FindControlRecursive(md_navdrawer, "menuitem_WorkAreas_WorkQueue");
            // Hides every top-level item except Work Areas, which has to stay visible because it
            // contains the work queue entry.
            foreach (Control ctrl in dashboardMenuParent.Controls)
            {
                if (ctrl is ASPNET.Controls.MaterialDesign.Components.NavDrawerMenuItem)
                {
                    if (ctrl.ID != "menuitem_WorkAreas") HideNavDrawerMenuItem(ctrl.ID);
                }
            }
            // Then, inside Work Areas' own list, hides every sibling of the work queue item, so a
            // guest sees only Work Areas with Work Queue beneath it.
            foreach (Control ctrl in parentOfWorkQueueChildren.Parent.Controls)
            {
                if (ctrl is ASPNET.Controls.MaterialDesign.Components.NavDrawerMenuItem && ctrl != parentOfWorkQueueChildren) HideNavDrawerMenuItem(ctrl.ID);
            }
        }

        // For Bug 3483 enable/disable menu items per the web capture settings
        private void EvaluateCaptureVisibility()
        {
            // Each capture entry is hidden on its own when its matching flag is false; entries
            // whose flags are true keep the visibility they have in the markup.
            var captureUISettings = new BusinessObjects.XmlKeyedSection.CaptureUISettings();
            if (!captureUISettings.CaptureUIShowDirectScan)
            {
                HideNavDrawerMenuItem("menuitem_Capture_DirectScan");
            }
            if (!captureUISettings.CaptureUIShowZonal)
            {
                HideNavDrawerMenuItem("menuitem_Capture_DirectScanZonal");
            }
            if (!captureUISettings.CaptureUIShowQCard)
            {
                HideNavDrawerMenuItem("menuitem_Capture_QCard");
            }
            if (!captureUISettings.CaptureUIShowQCardPacket)
            {
                HideNavDrawerMenuItem("menuitem_Capture_QCardPacket");
            }
            if (!captureUISettings.CaptureUIShowDocTypeQCard)
            {
                HideNavDrawerMenuItem("menuitem_Capture_DocTypeQCard");
            }
            if (!captureUISettings.CaptureUIShowElectronic)
            {
                HideNavDrawerMenuItem("menuitem_Capture_Electronic");
            }
            if (!captureUISettings.CaptureUIShowForm)
            {
                HideNavDrawerMenuItem("menuitem_Capture_Form");
            }
        }

        private void EvaluateCustomPoliciesVisibility()
        {
            var folderSettings = new BusinessObjects.XmlKeyedSection.FolderSettings();
            // The folder setting's CheckCreatedByWhenLoadingCatalogList value is passed to the
            // check, and the entry is hidden unless the user has AllowRetentionOverride for some
            // document type.
            if (!_currentUser.HasSpecifiedPermissionForAnyDocType("AllowRetentionOverride", folderSettings.CheckCreatedByWhenLoadingCatalogList))
            {
                HideNavDrawerMenuItem("menuitem_WorkAreas_RetentionPolicies");
            }
        }

        /// <summary>
        /// Hides a NavDrawerMenuItem, given its id; does nothing if no such control is found.
        /// </summary>
        private void HideNavDrawerMenuItem(string id)
        {
            var item = Base.Utility.Utility.FindControlRecursive(md_navdrawer, id);
            if (item != null)
            {
                item.Visible = false;
            }
        }

    }
}
