/*
 * Builds the administration main menu as a grid of icon tiles inside panelTools. OnInit requires
 * the MainMenu admin permission. OnLoad fetches the current user once and calls the nested
 * NavItemBuilder for each candidate tile in display order. The licensed edition in _edition, and
 * an enabled subscription account for Billing, decide which tiles are offered; AddNavItem's
 * permission test decides which of those appear. NavItemBuilder keeps a stack of container
 * controls, so the first tile creates the wrapping divs and every later tile is appended to the
 * innermost one.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Collections;
using System.Collections.Generic;
using Infragistics.WebUI.WebDataInput;
using Dravobex.NetExt;

using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Licensing;
using Dravobex.ASPNET.Controls;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.WebUI.Admin
{
    public class AdminMainMenu : AdminBasePage
    {
        protected wucAdminTop	WucAdminTop1;
        protected System.Web.UI.WebControls.Panel panelTools;
        /// <summary>
        /// Turns a sequence of AddNavItem calls into nested divs under one container. The stack
        /// starts with the given container, and the first accepted item pushes two wrapper divs, so
        /// every later item goes into the navItemsContainer div.
        /// </summary>
        private class NavItemBuilder
        {
            Stack<Control> _controlStack = new Stack<Control>();
            /// <summary>
            /// Counts accepted tiles only. It stays 0 while every call is filtered out, so a user
            /// with no visible tiles gets no wrapper divs at all.
            /// </summary>
            private int itemsAdded;

            /// <summary>
            /// The container is the bottom of the stack and receives the outer navContainer div.
            /// </summary>
            public NavItemBuilder(Control container)
            {
                _controlStack.Push(container);
            }

            /// <summary>
            /// Appends one tile holding a 64 by 64 linked icon, a text link and a description, with
            /// both links pointing at navUrl. Administrators skip the permission test entirely;
            /// other users need permissionRequired granted.
            /// </summary>
            public void AddNavItem(string navText, string navDescription, string navUrl,
                                    string imageSource, bool isAdministrator, 
                                    User currentUser, Dravobex.ContentCentral.BusinessObjects.AdminPermission.PermissionType permissionRequired)
            {
                if (!isAdministrator)
                {
                    // NotAllowed marks a tile meant for administrators only. A non-administrator
                    // never sees it, even though the permission check would pass for any signed-in
                    // user.
                    if (permissionRequired == Dravobex.ContentCentral.BusinessObjects.AdminPermission.PermissionType.NotAllowed ||
                        !currentUser.HasSpecifiedAdminPermissions(permissionRequired))
                    {
                        return;
                    }
                }
                // First accepted tile: the outer navContainer div goes into the container and
                // becomes the top of the stack.
                if (itemsAdded == 0)
                {
                    var mainContainerControl = new HtmlGenericControl("div");
                    mainContainerControl.Attributes["class"] = "navContainer";
                    mainContainerControl.Attributes["style"] = "margin-top:25px";
                    _controlStack.Peek().Controls.Add(mainContainerControl);
                    _controlStack.Push(mainContainerControl);
                }
                // Still the first tile, so navItemsContainer nests inside the div just pushed.
                // From here on the stack holds container, navContainer and navItemsContainer and
                // never grows again.
                if (itemsAdded == 0)
                {
                    var navContainer = new HtmlGenericControl("div");
                    navContainer.Attributes["class"] = "navItemsContainer";
                    _controlStack.Peek().Controls.Add(navContainer);
                    _controlStack.Push(navContainer);
                }
                var navItem = new HtmlGenericControl("div");
                navItem.Attributes["class"] = "navItem";
                // Each tile is added to the top of the stack, which is always navItemsContainer at
                // this point.
                _controlStack.Peek().Controls.Add(navItem);

                var navIcon = new HtmlGenericControl("div");
                navIcon.Attributes["class"] = "navIcon";
                navItem.Controls.Add(navIcon);

                var navIconLink = new HyperLink();
                navIconLink.BorderWidth = System.Web.UI.WebControls.Unit.Point(0);
                navIconLink.NavigateUrl = navUrl;
                // The icon link has no text of its own, so the tooltip gives it the tile name on
                // hover.
                navIconLink.ToolTip = navText;
                navIcon.Controls.Add(navIconLink);

                var navIconImage = new HtmlImage();
                navIconImage.Border = 0;
                navIconImage.Height = 64;
                navIconImage.Width = 64;
                navIconImage.Src = imageSource;
                navIconLink.Controls.Add(navIconImage);

                var navContent = new HtmlGenericControl("div");
                navContent.Attributes["class"] = "navContent";
                navItem.Controls.Add(navContent);

                var navLink = new HtmlGenericControl("div");
                navLink.Attributes["class"] = "navLink";
                navContent.Controls.Add(navLink);

                var navTextItem = new HyperLink();
                navTextItem.NavigateUrl = navUrl;
                // HyperLink.Text is written out as HTML, so the name is encoded first and shows as
                // literal text.
                navTextItem.Text = HttpUtility.HtmlEncode(navText);
                navLink.Controls.Add(navTextItem);

                var navDescItem = new HtmlGenericControl("div");
                navDescItem.Attributes["class"] = "navDesc";
                // Encoding before assigning to InnerHtml makes the description appear as literal
                // text rather than markup.
                navDescItem.InnerHtml = HttpUtility.HtmlEncode(navDescription);
                navContent.Controls.Add(navDescItem);

                // Incremented only after a tile is built, so filtered calls never trigger the
                // wrapper creation above.
                this.itemsAdded++;

                // Puts a line break after each tile in the rendered markup, inside
                // navItemsContainer.
                var literal = new LiteralControl("\r\n");
                _controlStack.Peek().Controls.Add(literal);                
            }
        }

        protected override void OnInit(EventArgs e)
        {
            // This must be set before base.OnInit, because the base page's permission check reads
            // it there. The menu itself needs any admin menu permission (MainMenu).
            this.PagePermissionType = AdminPermission.PermissionType.MainMenu;
            base.OnInit(e);
        }


        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // The builder writes straight into panelTools, so tiles appear in the order of the
            // calls below.
            var navItemBuilder = new NavItemBuilder(panelTools);

            // Fetched once and passed to every call; the administrator flag lets AddNavItem skip
            // the per-permission check.
            User currentUser = myUtil.GetCurrentUser(this);
            bool userIsAdministrator = currentUser.IsAdministrator();

            // NotAllowed limits the System Settings tile to administrators.
            navItemBuilder.AddNavItem(GetLocalResourceObject("SR_SystemSettings").ToString(),
                                        GetLocalResourceObject("SR_SystemSettingsDesc").ToString(),
                                        "~/Admin/AdminSystemSettings.aspx", 
                                        "../Classic/images/admin_systemSettings.png", userIsAdministrator, currentUser,
                                        AdminPermission.PermissionType.NotAllowed);
            // External Data Sources is offered only in the Enterprise and Hosting editions.
            if (_edition == ContentCentralEdition.Enterprise || _edition == ContentCentralEdition.Hosting)
            {
                navItemBuilder.AddNavItem(GetLocalResourceObject("SR_ExternalDataSources").ToString(),
                                            GetLocalResourceObject("SR_ExternalDataSourcesDesc").ToString(),
                                        "~/Admin/AdminExternalDataSources.aspx", 
                                        "../Classic/images/admin_datasource.png", userIsAdministrator, currentUser,
                                        AdminPermission.PermissionType.ExternalDataSources);
            }
            navItemBuilder.AddNavItem(GetLocalResourceObject("SR_Users").ToString(),
                                        GetLocalResourceObject("SR_UsersDesc").ToString(),
                                        "~/Admin/AdminUsers.aspx", 
                                        "../Classic/images/admin_users.png", userIsAdministrator, currentUser,
                                        AdminPermission.PermissionType.Users);
            navItemBuilder.AddNavItem(GetLocalResourceObject("SR_Groups").ToString(),
                                        GetLocalResourceObject("SR_GroupsDesc").ToString(),
                                        "~/Admin/AdminGroups.aspx", 
                                        "../Classic/images/admin_groups.png", userIsAdministrator, currentUser,
                                        AdminPermission.PermissionType.Groups);
            navItemBuilder.AddNavItem(GetLocalResourceObject("SR_GlobalFields").ToString(),
                                        GetLocalResourceObject("SR_GlobalFieldsDesc").ToString(),
                                        "~/Admin/AdminGlobalFields.aspx", 
                                        "../Classic/images/admin_fields.png", userIsAdministrator, currentUser,
                                        AdminPermission.PermissionType.GlobalFields);
            navItemBuilder.AddNavItem(GetLocalResourceObject("SR_SystemFields").ToString(),
                                        GetLocalResourceObject("SR_SystemFieldsDesc").ToString(),
                                        "~/Admin/AdminSystemFields.aspx", 
                                        "../Classic/images/admin_fields.png", userIsAdministrator, currentUser,
                                        AdminPermission.PermissionType.SystemFields);
            navItemBuilder.AddNavItem(GetLocalResourceObject("SR_CatalogsDocumentTypes").ToString(),
                                        GetLocalResourceObject("SR_CatalogsDocumentTypesDesc").ToString(),
                                        "~/Admin/Catalogs/AdminDocTypes.aspx", 
                                        "../Classic/images/admin_catalogs.png", userIsAdministrator, currentUser,
                                        AdminPermission.PermissionType.Catalogs);
            // Packet Templates is offered in every edition except Workgroup.
            if (_edition != ContentCentralEdition.Workgroup)
            {
                navItemBuilder.AddNavItem(GetLocalResourceObject("SR_PacketTemplates").ToString(),
                                            GetLocalResourceObject("SR_PacketTemplatesDesc").ToString(),
                                            "~/Admin/AdminPacketTemplates.aspx", 
                                            "../Classic/images/admin_packets.png", userIsAdministrator, currentUser,
                                            AdminPermission.PermissionType.PacketTemplates);
            }
            // Workflow and Message Templates are offered only in the Enterprise and Hosting
            // editions.
            if (_edition == ContentCentralEdition.Enterprise || _edition == ContentCentralEdition.Hosting)
            {
                navItemBuilder.AddNavItem(GetLocalResourceObject("SR_Workflow").ToString(),
                                            GetLocalResourceObject("SR_WorkflowDesc").ToString(),
                                            "~/Admin/Workflow/AdminWorkflow.aspx", 
                                            "../Classic/images/admin_workflow.png", userIsAdministrator, currentUser,
                                            AdminPermission.PermissionType.Workflow);
                navItemBuilder.AddNavItem(GetLocalResourceObject("SR_MessageTemplates").ToString(),
                                            GetLocalResourceObject("SR_MessageTemplatesDesc").ToString(),
                                            "~/Admin/AdminMessageTemplates.aspx", 
                                            "../Classic/images/admin_messagetemplates.png", userIsAdministrator, currentUser,
                                            AdminPermission.PermissionType.MessageTemplates);
            }
            // The report, export, custom menu, user menu and integration tiles are offered in
            // every edition except Workgroup.
            if (_edition != ContentCentralEdition.Workgroup)
            {
                navItemBuilder.AddNavItem(GetLocalResourceObject("SR_ReportTemplates").ToString(),
                                            GetLocalResourceObject("SR_ReportTemplatesDesc").ToString(),
                                            "~/Admin/AdminReportTemplates.aspx", 
                                            "../Classic/images/admin_reports.png", userIsAdministrator, currentUser,
                                            AdminPermission.PermissionType.ReportTemplates);
                navItemBuilder.AddNavItem(GetLocalResourceObject("SR_ExportTemplates").ToString(),
                                            GetLocalResourceObject("SR_ExportTemplatesDesc").ToString(),
                                            "~/Admin/Workflow/AdminWorkflowExportTemplates.aspx", 
                                            "../Classic/images/workflowexporttemplates.png", userIsAdministrator, currentUser,
                                            AdminPermission.PermissionType.ExportDataTemplates);
                navItemBuilder.AddNavItem(GetLocalResourceObject("SR_CustomMenuItems").ToString(),
                                            GetLocalResourceObject("SR_CustomMenuItemsDesc").ToString(),
                                            "~/Admin/AdminCustomMenuItemsv7.aspx", 
                                            "../Classic/images/admin_menuitems.png", userIsAdministrator, currentUser,
                                            AdminPermission.PermissionType.CustomMenuItems);
                navItemBuilder.AddNavItem(GetLocalResourceObject("SR_UserMenus").ToString(),
                                            GetLocalResourceObject("SR_UserMenusDesc").ToString(),
                                            "~/Admin/md/AdminUserActions.aspx", 
                                            "../Classic/images/admin_menuitems.png", userIsAdministrator, currentUser,
                                            AdminPermission.PermissionType.UserMenus);
                navItemBuilder.AddNavItem(GetLocalResourceObject("SR_Integrations").ToString(),
                                            GetLocalResourceObject("SR_IntegrationsDesc").ToString(),
                                            "~/Admin/AdminIntegrations.aspx", 
                                            "../Classic/images/admin_integrations.png", userIsAdministrator, currentUser,
                                            AdminPermission.PermissionType.Integrations);
            }
            // Themes and Event Viewer are offered in every edition, subject to their permissions.
            navItemBuilder.AddNavItem(GetLocalResourceObject("SR_Themes").ToString(),
                                        GetLocalResourceObject("SR_ThemesDesc").ToString(),
                                        "~/Admin/AdminThemesv7.aspx", 
                                        "../Classic/images/admin_themes.png", userIsAdministrator, currentUser,
                                        AdminPermission.PermissionType.Themes);
            navItemBuilder.AddNavItem(GetLocalResourceObject("SR_EventViewer").ToString(),
                                        GetLocalResourceObject("SR_EventViewerDesc").ToString(),
                                        "~/Admin/AdminEventViewer.aspx", 
                                        "../Classic/images/admin_eventlog.png", userIsAdministrator, currentUser,
                                        AdminPermission.PermissionType.EventViewer);
            // The Billing tile appears only when a subscription account loads and is enabled.
            // Enabled.Value throws if a loaded account has a null Enabled. The NotAllowed permission
            // limits this tile to administrators.
            var subscriptionAccount = new SubscriptionAccount();
			// When no subscription account loads, Enabled is never read and the Billing tile is
			// skipped.
			if (subscriptionAccount.LoadSubscriptionAccount())
			{
                if (subscriptionAccount.Enabled.Value)
				{
                    navItemBuilder.AddNavItem(GetLocalResourceObject("SR_Billing").ToString(),
                                                GetLocalResourceObject("SR_BillingDesc").ToString(),
                                                "~/Billing/Billing.aspx",
                                                "../Classic/images/admin_billing.png", userIsAdministrator, currentUser,
                                                AdminPermission.PermissionType.NotAllowed);
				}
			}
            // Offered in every edition and gated by the Integrations permission, the same one that
            // governs the Integrations tile.
            navItemBuilder.AddNavItem(GetLocalResourceObject("SR_MigrateToNucleusOne").ToString(),
                                        GetLocalResourceObject("SR_MigrateToNucleusOneDesc").ToString(),
                                        "~/Admin/AdminMigrateToNucleusOne.aspx",
                                        "../images/integration/admin_migrate_to_nucleus_one_dark.png", userIsAdministrator, currentUser,
                                        AdminPermission.PermissionType.Integrations);
        }

        /// <summary>
        /// Empty override: nothing in this page is kept in session.
        /// </summary>
        public override void RemoveSessionParms()
        {
        }
	}
}
