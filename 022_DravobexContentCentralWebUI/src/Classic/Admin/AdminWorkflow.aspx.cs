/*
 * Builds the workflow admin menu. For Enterprise and Ultimate editions it adds links to the
 * trigger, action, rule and export template lists, plus message templates when the current user
 * holds that permission; other editions get no nav items at all. NavItemBuilder turns each link
 * into icon, title and description markup inside panelTools and groups the items two per row
 * container, keeping the open container on a stack. The back button returns to the main admin
 * menu.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Dravobex.ContentCentral.BusinessObjects;
using static Dravobex.ContentCentral.BusinessObjects.AdminPermission;
using Dravobex.ContentCentral.BusinessObjects.Licensing;
using Dravobex.ContentCentral.WebUI.Admin;

namespace Dravobex.ContentCentral.WebUI.Classic.Admin
{
    public partial class AdminWorkflow : AdminBasePage
    {
		#region [ OnInit ]

        protected override void OnInit(EventArgs e)
        {
            // Assigned before base.OnInit so the base page already sees it during its own
            // initialization.
            this.PagePermissionType = PermissionType.Workflow;

			base.OnInit(e);
		}

		#endregion

		#region [ OnLoad ]

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

            NavItemBuilder navBuilder = new NavItemBuilder(panelTools);

			// Any other edition leaves panelTools without nav items.
			if (_edition == ContentCentralEdition.Enterprise || _edition == ContentCentralEdition.Ultimate)
			{
                navBuilder.AddNavItem(
                    GetLocalResourceObject("SR_Triggers").ToString(),
                    GetLocalResourceObject("SR_TriggersDesc").ToString(),
                    "~/Classic/Admin/Workflow/AdminWorkflowTriggers.aspx",
                    "../../images/workflowtriggers.png");
                navBuilder.AddNavItem(
                    GetLocalResourceObject("SR_Actions").ToString(),
                    GetLocalResourceObject("SR_ActionsDesc").ToString(),
                    "~/Classic/Admin/Workflow/AdminWorkflowActions.aspx",
                    "../../images/workflowactions.png");
                navBuilder.AddNavItem(
                    GetLocalResourceObject("SR_Rules").ToString(),
                    GetLocalResourceObject("SR_RulesDesc").ToString(),
                    "~/Classic/Admin/Workflow/AdminWorkflowRules.aspx",
                    "../../images/workflowrules.png");
                // The workflow=1 query value is handed to the export template list; what it
                // changes is decided by that page.
                navBuilder.AddNavItem(
                    GetLocalResourceObject("SR_ExportTemplates").ToString(),
                    GetLocalResourceObject("SR_ExportTemplatesDesc").ToString(),
                    "~/Classic/Admin/Workflow/AdminWorkflowExportTemplates.aspx?workflow=1",
                    "../../images/workflowexporttemplates.png");

                // This is checked separately from the Workflow permission, so an admin with
                // workflow rights but without message template rights sees four items instead of
                // five.
                if (myUtil.GetCurrentUser(this).HasSpecifiedAdminPermissions(PermissionType.MessageTemplates))
                    navBuilder.AddNavItem(GetLocalResourceObject("SR_MessageTemplates").ToString(),
                                          GetLocalResourceObject("SR_MessageTemplatesDesc").ToString(),
                                          "~/Classic/Admin/AdminMessageTemplates.aspx?workflow=1",
                                          "../../images/admin_messagetemplates.png");
            }
        }

		#endregion

		#region [ Events ]

		protected void ibBack_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
		{
			this.RemoveSessionParms();
			Response.Redirect("~/Classic/Admin/AdminMainMenu.aspx");
		}

		#endregion

        public override void RemoveSessionParms()
        {
            // Nothing to do
        }

        #region [ Private Classes ]

        /// <summary>
        /// Lays out nav items in pairs. The stack starts with the outer container, and while a pair
        /// is open its navContainer div sits on top. With five items, the first two go into one
        /// container and the next two into a second. The fifth goes into a third container, which
        /// gets no closing br and is never popped.
        /// </summary>
        private class NavItemBuilder
        {
            private Stack<System.Web.UI.Control> _controlStack = new Stack<System.Web.UI.Control>();
            /// <summary>
            /// Count of items added so far; its parity decides when a container opens and when it
            /// closes.
            /// </summary>
            private int itemsAdded = 0;

            public NavItemBuilder(System.Web.UI.Control container)
            {
                _controlStack.Push(container);
            }

            public void AddNavItem(string navText, string navDescription, string navUrl, string imageSource)
            {
                // Items at counts 0, 2, 4 and so on open a new navContainer inside the current top
                // and push it, so this item and the next one land in it.
                if ((itemsAdded % 2) == 0)
                {
                    HtmlGenericControl navContainer = new HtmlGenericControl("div");
                    navContainer.Attributes["class"] = "navContainer";
                    _controlStack.Peek().Controls.Add(navContainer);
                    _controlStack.Push(navContainer);
                }

                // Only the very first item gets the separator, placed inside the first container
                // ahead of that item.
                if (itemsAdded == 0)
                {
                    HtmlGenericControl hr = new HtmlGenericControl("hr");
                    hr.Attributes["class"] = "separator";
                    hr.Attributes["style"] = "margin-bottom: 0px";
                    _controlStack.Peek().Controls.Add(hr);
                }

                HtmlGenericControl navItem = new HtmlGenericControl("div");
                navItem.Attributes["class"] = "navItem";
                _controlStack.Peek().Controls.Add(navItem);

                HtmlGenericControl navIcon = new HtmlGenericControl("div");
                navIcon.Attributes["class"] = "navIcon";
                navItem.Controls.Add(navIcon);

                // The icon gets its own link, so both the image and the title text navigate to
                // navUrl.
                HyperLink navicon = new HyperLink();
                navicon.BorderWidth = Unit.Point(0);
                navicon.NavigateUrl = navUrl;
                navicon.ToolTip = navText;
                navIcon.Controls.Add(navicon);

                HtmlImage img = new HtmlImage();
                img.Border = 0;
                img.Height = 64;
                img.Width = 64;
                img.Src = imageSource;
                navicon.Controls.Add(img);

                HtmlGenericControl navLink = new HtmlGenericControl("div");
                navLink.Attributes["class"] = "navLink";
                navItem.Controls.Add(navLink);

                HyperLink link = new HyperLink();
                link.NavigateUrl = navUrl;
                // HyperLink.Text is rendered without encoding, so the title is encoded here.
                link.Text = HttpUtility.HtmlEncode(navText);
                navLink.Controls.Add(link);

                HtmlGenericControl navDesc = new HtmlGenericControl("div");
                navDesc.Attributes["class"] = "navDesc";
                // Encoding before assigning InnerHtml makes the description show as literal text.
                navDesc.InnerHtml = HttpUtility.HtmlEncode(navDescription);
                navItem.Controls.Add(navDesc);

                itemsAdded++;
                // After every second item, the pair is closed with a br and the stack drops back
                // to the outer container.
                if ((itemsAdded % 2) == 0)
                {
                    LiteralControl navStop = new LiteralControl("<br />");
                    _controlStack.Peek().Controls.Add(navStop);

                    _controlStack.Pop();
                }

                // The newline goes to whatever is on top at this point: the still-open container
                // after an odd item, or the outer container after an even one.
                LiteralControl nl = new LiteralControl("\r\n");
                _controlStack.Peek().Controls.Add(nl);
            }
        }

        #endregion
    }
}
