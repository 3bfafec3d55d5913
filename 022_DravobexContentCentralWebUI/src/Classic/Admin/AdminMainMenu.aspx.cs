/*
 * Builds the admin main menu as a grid of icon-and-link entries, two per row. OnLoad adds one
 * entry for each admin area in a fixed order. Some areas are skipped by product edition, and the
 * rest are passed to NavItemBuilder with the permission each needs. NavItemBuilder drops entries
 * the user may not see. It places the shown ones in pairs, using a stack of controls to track
 * which container is open. The order of the AddNavItem calls decides both the order on screen and
 * which entries share a row.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Policy;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Dravobex.ContentCentral.BusinessObjects;
using static Dravobex.ContentCentral.BusinessObjects.AdminPermission;
using Dravobex.ContentCentral.WebUI.Admin;
using Dravobex.ContentCentral.BusinessObjects.Licensing;

namespace Dravobex.ContentCentral.WebUI.Classic.Admin
{
    public class AdminMainMenu : AdminBasePage
    {
        protected HtmlForm Form1;
        protected wucAdminTop WucAdminTop1;
        protected Panel panelTools;

        protected override void OnInit(EventArgs e)
        {
            PagePermissionType = BusinessObjects.AdminPermission.PermissionType.MainMenu;
            base.OnInit(e);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Every entry is appended under panelTools in call order.
            var builder = new NavItemBuilder(this.panelTools);

            User currentUser = myUtil.GetCurrentUser(this);
            // Worked out once and passed to every call, so administrators skip the per-item
            // permission checks.
            bool isAdmin = currentUser.IsAdministrator();

            // PermissionType.NotAllowed marks an item for full administrators only. AddNavItem never
            // shows it to anyone else.
            builder.AddNavItem(GetLocalResourceObject("SR_SystemSettings").ToString(), GetLocalResourceObject("SR_SystemSettingsDesc").ToString(), "~/Classic/Admin/AdminSystemSettings.aspx", "../images/admin_systemSettings.png", isAdmin, currentUser, PermissionType.NotAllowed);
            // External data sources, workflow and message templates are offered only in the
            // Enterprise and Hosting editions.
            if (_edition == ContentCentralEdition.Enterprise || _edition == ContentCentralEdition.Hosting)
            {
                builder.AddNavItem(GetLocalResourceObject("SR_ExternalDataSources").ToString(), GetLocalResourceObject("SR_ExternalDataSourcesDesc").ToString(), "~/Classic/Admin/AdminExternalDataSources.aspx", "../images/admin_datasource.png", isAdmin, currentUser, PermissionType.ExternalDataSources);
            }
            // Users and Groups appear in every edition. Whether a non-administrator sees them
            // depends only on their permissions.
            builder.AddNavItem(GetLocalResourceObject("SR_Users").ToString(), GetLocalResourceObject("SR_UsersDesc").ToString(), "~/Classic/Admin/AdminUsers.aspx", "../images/admin_users.png", isAdmin, currentUser, PermissionType.Users);
            builder.AddNavItem(GetLocalResourceObject("SR_Groups").ToString(), GetLocalResourceObject("SR_GroupsDesc").ToString(), "~/Classic/Admin/AdminGroups.aspx", "../images/admin_groups.png", isAdmin, currentUser, PermissionType.Groups);

            builder.AddNavItem(GetLocalResourceObject("SR_GlobalFields").ToString(), GetLocalResourceObject("SR_GlobalFieldsDesc").ToString(), "~/Classic/Admin/AdminGlobalFields.aspx", "../images/admin_fields.png", isAdmin, currentUser, PermissionType.GlobalFields);
            builder.AddNavItem(GetLocalResourceObject("SR_SystemFields").ToString(), GetLocalResourceObject("SR_SystemFieldsDesc").ToString(), "~/Classic/Admin/AdminSystemFields.aspx", "../images/admin_fields.png", isAdmin, currentUser, PermissionType.SystemFields);
            builder.AddNavItem(GetLocalResourceObject("SR_CatalogsDocumentTypes").ToString(), GetLocalResourceObject("SR_CatalogsDocumentTypesDesc").ToString(), "~/Classic/Admin/Catalogs/AdminDocTypes.aspx", "../images/admin_catalogs.png", isAdmin, currentUser, PermissionType.Catalogs);
            // The Workgroup edition gets no packets, reports, export templates or menu tools.
            if (_edition != ContentCentralEdition.Workgroup)
            {
                // The edition checks are split into separate blocks so the screen order stays:
                // packet templates, workflow, message templates, then report templates.
                builder.AddNavItem(GetLocalResourceObject("SR_PacketTemplates").ToString(), GetLocalResourceObject("SR_PacketTemplatesDesc").ToString(), "~/Classic/Admin/AdminPacketTemplates.aspx", "../images/admin_packets.png", isAdmin, currentUser, PermissionType.PacketTemplates);
            }
            if (_edition == ContentCentralEdition.Enterprise || _edition == ContentCentralEdition.Hosting)
            {
                builder.AddNavItem(GetLocalResourceObject("SR_Workflow").ToString(), GetLocalResourceObject("SR_WorkflowDesc").ToString(), "~/Classic/Admin/Workflow/AdminWorkflow.aspx", "../images/admin_workflow.png", isAdmin, currentUser, PermissionType.Workflow);
                builder.AddNavItem(GetLocalResourceObject("SR_MessageTemplates").ToString(), GetLocalResourceObject("SR_MessageTemplatesDesc").ToString(), "~/Classic/Admin/AdminMessageTemplates.aspx", "../images/admin_messagetemplates.png", isAdmin, currentUser, PermissionType.MessageTemplates);
            }
            if (_edition != ContentCentralEdition.Workgroup)
            {
                builder.AddNavItem(GetLocalResourceObject("SR_ReportTemplates").ToString(), GetLocalResourceObject("SR_ReportTemplatesDesc").ToString(), "~/Classic/Admin/AdminReportTemplates.aspx", "../images/admin_reports.png", isAdmin, currentUser, PermissionType.ReportTemplates);
                builder.AddNavItem(GetLocalResourceObject("SR_ExportTemplates").ToString(), GetLocalResourceObject("SR_ExportTemplatesDesc").ToString(), "~/Classic/Admin/Workflow/AdminWorkflowExportTemplates.aspx", "../images/workflowexporttemplates.png", isAdmin, currentUser, PermissionType.ExportDataTemplates);
                builder.AddNavItem(GetLocalResourceObject("SR_CustomMenuItems").ToString(), GetLocalResourceObject("SR_CustomMenuItemsDesc").ToString(), "~/Classic/Admin/AdminCustomMenuItems.aspx", "../images/admin_menuitems.png", isAdmin, currentUser, PermissionType.CustomMenuItems);
                builder.AddNavItem(GetLocalResourceObject("SR_UserMenus").ToString(), GetLocalResourceObject("SR_UserMenusDesc").ToString(), "~/Classic/Admin/AdminuserMenus.aspx", "../images/admin_menuitems.png", isAdmin, currentUser, PermissionType.UserMenus);
            }
            // Themes and the event viewer appear in every edition, subject only to the user's
            // permissions.
            builder.AddNavItem(GetLocalResourceObject("SR_Themes").ToString(), GetLocalResourceObject("SR_ThemesDesc").ToString(), "~/Classic/Admin/AdminThemes.aspx", "../images/admin_themes.png", isAdmin, currentUser, PermissionType.Themes);

            builder.AddNavItem(GetLocalResourceObject("SR_EventViewer").ToString(), GetLocalResourceObject("SR_EventViewerDesc").ToString(), "~/Classic/Admin/AdminEventViewer.aspx", "../images/admin_eventlog.png", isAdmin, currentUser, PermissionType.EventViewer);

        }

        /// <summary>
        /// Lays out entries in pairs. The bottom of the stack is the page container. Before the
        /// first entry of a pair, a "navContainer" div is pushed, and after the second entry it is
        /// popped. Trace: entry 1 opens div A; entry 2 joins A, then a break is added and A is
        /// popped; entry 3 opens div B.
        /// </summary>
        private class NavItemBuilder
        {
            /// <summary>
            /// Counts only entries actually shown, because the permission check returns before this
            /// is incremented. Hidden entries therefore never leave a gap in a pair.
            /// </summary>
            private int itemsAdded = 0;
            private Stack<Control> _controlStack = new Stack<Control>();

            public NavItemBuilder(Control container)
            {
                _controlStack.Push(container);
            }

            public void AddNavItem(string navText, string navDescription, string navUrl, string imageSource, bool isAdministrator, User currentUser, PermissionType permissionRequired)
            {
                // Administrators see every item. Anyone else needs the item's specific permission,
                // and a NotAllowed item is hidden from them.
                if (!isAdministrator)
                {
                    // Returns before adding any markup, so a hidden entry leaves nothing on the
                    // page.
                    if (permissionRequired == PermissionType.NotAllowed || !currentUser.HasSpecifiedAdminPermissions(permissionRequired))
                    {
                        return;
                    }
                }
                if (itemsAdded % 2 == 0)
                {
                    HtmlGenericControl div = new HtmlGenericControl("div");
                    div.Attributes["class"] = "navContainer";
                    // Only the first container gets the top margin, which spaces the grid below
                    // whatever comes before it.
                    if (itemsAdded == 0)
                    {
                        div.Attributes["style"] = "margin-top:25px";                         
                    }
                    // The new div goes into the current top, which is the page container at this
                    // point, and then becomes the top itself.
                    _controlStack.Peek().Controls.Add(div);
                    _controlStack.Push(div);
                }
                HtmlGenericControl navItemDiv = new HtmlGenericControl("div");
                navItemDiv.Attributes["class"] = "navItem";
                _controlStack.Peek().Controls.Add(navItemDiv);


                HtmlGenericControl navIconDiv = new HtmlGenericControl("div");
                navIconDiv.Attributes["class"] = "navIcon";
                navItemDiv.Controls.Add(navIconDiv);

                var navIconLink = new HyperLink();
                navIconLink.BorderWidth = Unit.Point(0);
                navIconLink.NavigateUrl = navUrl;
                navIconLink.ToolTip = navText;
                navIconDiv.Controls.Add(navIconLink);

                HtmlImage navIconImage = new HtmlImage();
                navIconImage.Border = 0;
                // Every icon is drawn at 64 by 64 pixels whatever the source image size, so the
                // entries line up.
                navIconImage.Height = 64;
                navIconImage.Width = 64;
                navIconImage.Src = imageSource;
                navIconLink.Controls.Add(navIconImage);

                HtmlGenericControl navLinkDiv = new HtmlGenericControl("div");
                navLinkDiv.Attributes["class"] = "navLink";
                navItemDiv.Controls.Add(navLinkDiv);

                var navLink = new HyperLink();
                navLink.NavigateUrl = navUrl;
                // Encoded so any markup characters in the translated text show as plain text.
                navLink.Text = HttpUtility.HtmlEncode(navText);
                navLinkDiv.Controls.Add(navLink);

                HtmlGenericControl navDesc = new HtmlGenericControl("div");
                navDesc.Attributes["class"] = "navDesc";
                // InnerHtml would render tags, so the description is encoded first.
                navDesc.InnerHtml = HttpUtility.HtmlEncode(navDescription);
                navItemDiv.Controls.Add(navDesc);

                itemsAdded++;
                if (itemsAdded % 2 == 0)
                {
                    // After the second entry of a pair, a line break ends the row and the stack
                    // returns to the outer container. When the count is odd, the last container
                    // holds one entry, gets no break and stays on the stack.
                    _controlStack.Peek().Controls.Add(new LiteralControl("<br />"));
                    _controlStack.Pop();
                }
                // The line break goes into whatever is on top: inside the open container after the
                // first entry of a pair, or into the outer container after the second.
                _controlStack.Peek().Controls.Add(new LiteralControl("\r\n"));
            }
        }

        /// <summary>
        /// Clears all session variables used by this page.
        /// </summary>
        public override void RemoveSessionParms()
        {
        }
    }
}
