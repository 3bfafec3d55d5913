/*
 * Shows the catalog and doc type for _editDocTypeId and offers links to the workflow admin pages.
 * The header labels are filled only on the first request; on postbacks, view state keeps their
 * text. The navigation tiles are rebuilt into panelTools on every request, but only for the
 * Professional and Enterprise editions. NavItemBuilder lays the tiles out in pairs by keeping a
 * stack of container controls. The back button clears session parameters and returns to the doc
 * type list.
 */
using System;
using System.Linq;
using System.Collections;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Collections.Generic;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Licensing;

namespace Dravobex.ContentCentral.WebUI.Classic.Admin
{
    /// <summary>
    /// A page from which a doc type workflow can be administered.
    /// </summary>
    public partial class AdminDocTypeWorkflow : Dravobex.ContentCentral.WebUI.Admin.DocTypeAdminForAnyCatalogBasePage
    {
        #region Page Events

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Label text and row visibility are kept in view state, so they need setting only on
            // the first request.
            if (!IsPostBack)
            {
                // Get the doc type info
                DocType editDocType = new DocType();
                editDocType.LoadByPrimaryKey(_editDocTypeId);

                // Fill out the page
                labelCatalogName.Text = editDocType.UpToCatalogByCatalogId.Name;

                // Add the catalog description (if any)
                if (!string.IsNullOrEmpty(editDocType.UpToCatalogByCatalogId.Description))
                    labelCatalogDescription.Text = editDocType.UpToCatalogByCatalogId.Description;
                else
                    trCatalogDescription.Visible = false;

                uxDocType.Text = editDocType.Name;

                // Add the doc type description (if any)
                if (!string.IsNullOrEmpty(editDocType.Description))
                    uxDocTypeDescription.Text = editDocType.Description;
                else
                    trDocTypeDescription.Visible = false;
            }

            // Dynamically added controls are not kept by view state, so the tiles are built again
            // on every request, postbacks included.
            NavItemBuilder builder = new NavItemBuilder(panelTools);

            User authUser = myUtil.GetCurrentUser(this);
            // Editions other than these two get an empty tools panel.
            if (_edition == ContentCentralEdition.Professional || _edition == ContentCentralEdition.Enterprise)
            {
                builder.AddNavItem(GetLocalResourceObject("SR_Triggers").ToString(), GetLocalResourceObject("SR_TriggersDesc").ToString(), "~/Classic/Admin/Catalogs/Workflow/AdminDocTypeWorkflowTriggers.aspx", "../../../images/workflowtriggers.png");
                builder.AddNavItem(GetLocalResourceObject("SR_Actions").ToString(), GetLocalResourceObject("SR_ActionsDesc").ToString(), "~/Classic/Admin/Catalogs/Workflow/AdminDocTypeWorkflowActions.aspx", "../../../images/workflowactions.png");
                builder.AddNavItem(GetLocalResourceObject("SR_Rules").ToString(), GetLocalResourceObject("SR_RulesDesc").ToString(), "~/Classic/Admin/Catalogs/Workflow/AdminDocTypeWorkflowRules.aspx", "../../../images/workflowrules.png");

                // Reuses the doc type message template page, passing workflow=1 in its query
                // string.
                builder.AddNavItem(GetLocalResourceObject("SR_MessageTemplates").ToString(), GetLocalResourceObject("SR_MessageTemplatesDesc").ToString(), "~/Classic/Admin/Catalogs/AdminDocTypeMessageTemplates.aspx?workflow=1", "../../../images/admin_messagetemplates.png");
            }
        }
        #endregion        

        #region UI Events

        protected void ibBack_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
        {
            RemoveSessionParms();
            Response.Redirect("~/Classic/Admin/Catalogs/AdminDocTypes.aspx");
        }

        #endregion        

        /// <summary>
        /// Remove any session parameters.
        /// </summary>
        public override void RemoveSessionParms()
        {
        }

        /// <summary>
        /// Builds a two-per-row grid of link tiles under one container. Each odd-numbered tile
        /// opens a "navContainer" div, and each even-numbered tile closes it with a line break.
        /// </summary>
        private class NavItemBuilder
        {
            /// <summary>
            /// Counts the tiles added so far; its parity decides when a pair div opens and closes.
            /// </summary>
            int itemsAdded;
            /// <summary>
            /// The bottom of the stack is the container passed in; while a pair is open, its div
            /// sits on top.
            /// </summary>
            private Stack<Control> _controlStack = new Stack<Control>();

            public NavItemBuilder(Control container)
            {
                // Stays on the stack for the builder's lifetime, so there is always a target for
                // Peek.
                _controlStack.Push(container);                
            }

            public void AddNavItem(string navText, string navDescription, string navUrl, string imageSource)
            {
                // An even count before adding means a new pair starts, so its div becomes the
                // target for the next tiles.
                if (itemsAdded % 2 == 0)
                {
                    HtmlGenericControl navContainer = new HtmlGenericControl("div");
                    navContainer.Attributes["class"] = "navContainer";
                    _controlStack.Peek().Controls.Add(navContainer);
                    _controlStack.Push(navContainer);
                }

                // The separator is added once, inside the first pair div, before the first tile.
                if (itemsAdded == 0)
                {
                    HtmlGenericControl sep = new HtmlGenericControl("hr");
                    sep.Attributes["class"] = "separator";
                    sep.Attributes["style"] = "margin-bottom: 0px";
                    _controlStack.Peek().Controls.Add(sep);
                }

                HtmlGenericControl navItem = new HtmlGenericControl("div");
                navItem.Attributes["class"] = "navItem";
                _controlStack.Peek().Controls.Add(navItem);

                HtmlGenericControl navIcon = new HtmlGenericControl("div");
                navIcon.Attributes["class"] = "navIcon";
                navItem.Controls.Add(navIcon);

                // The icon and the text link both point to navUrl, so either one navigates.
                HyperLink navIconLink = new HyperLink();
                navIconLink.BorderWidth = Unit.Point(0);
                navIconLink.NavigateUrl = navUrl;
                navIconLink.ToolTip = navText;
                navIcon.Controls.Add(navIconLink);

                HtmlImage navIconImage = new HtmlImage();
                navIconImage.Border = 0;
                navIconImage.Height = 64;
                navIconImage.Width = 64;
                navIconImage.Src = imageSource;
                navIconLink.Controls.Add(navIconImage);

                HtmlGenericControl navLink = new HtmlGenericControl("div");
                navLink.Attributes["class"] = "navLink";
                navItem.Controls.Add(navLink);

                HyperLink navHyperLink = new HyperLink();
                navHyperLink.NavigateUrl = navUrl;
                // The tile text is HTML-encoded before it goes into the link.
                navHyperLink.Text = HttpUtility.HtmlEncode(navText);
                navLink.Controls.Add(navHyperLink);

                HtmlGenericControl navDesc = new HtmlGenericControl("div");
                navDesc.Attributes["class"] = "navDesc";
                // InnerHtml would render markup as-is, so the description is encoded first.
                navDesc.InnerHtml = HttpUtility.HtmlEncode(navDescription);
                navItem.Controls.Add(navDesc);

                itemsAdded++;

                // After the second tile of a pair, a line break is added inside the pair div and
                // the div is popped. With four calls, tiles 1–2 share the first div and tiles 3–4
                // share the second. With three calls, the third div stays on the stack.
                if (itemsAdded % 2 == 0)
                {
                    LiteralControl newLine = new LiteralControl("<br />");
                    _controlStack.Peek().Controls.Add(newLine);
                    _controlStack.Pop();
                }

                // Add a newline to make HTML output prettier :)
                LiteralControl nl = new LiteralControl("\r\n");
                // The newline goes to the current top: the pair div after an odd tile, or the
                // outer container after an even one.
                _controlStack.Peek().Controls.Add(nl);
            }
        }
    }
}
