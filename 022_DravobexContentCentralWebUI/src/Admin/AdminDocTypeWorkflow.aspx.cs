/*
 * Landing page for a document type's workflow settings. It shows the catalog and doc type names
 * and descriptions and builds a menu of links to the workflow sub-pages. The labels are filled
 * only on the first request. The menu is rebuilt on every request, because controls added in code
 * are not recreated by ASP.NET on postback. NavItemBuilder appends each menu entry to panelTools
 * and creates the wrapping containers on its first call. Menu entries are added only for the
 * Professional and Enterprise editions, so in any other edition panelTools gets no children.
 */
using EntitySpaces.Core;
using EntitySpaces.DynamicQuery;
using EntitySpaces.Interfaces;

using Infragistics.WebUI.Shared;
using Infragistics.WebUI.WebDataInput;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Licensing;

using System;
using System.Collections;
using System.Collections.Generic;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

namespace Dravobex.ContentCentral.WebUI.Admin
{
	public class AdminDocTypeWorkflow : DocTypeAdminForAnyCatalogBasePage
	{
		protected wucAdminTop WucAdminTop1;

		protected System.Web.UI.WebControls.Label Label1;
		protected System.Web.UI.WebControls.Label Label5;
		protected System.Web.UI.WebControls.Label labelCatalogName;
		protected System.Web.UI.HtmlControls.HtmlTableRow trCatalogDescription;
		protected System.Web.UI.WebControls.Label Label7;
		protected System.Web.UI.WebControls.Label labelCatalogDescription;

		protected System.Web.UI.WebControls.Label Label2;
		protected System.Web.UI.WebControls.Label uxDocType;
		protected System.Web.UI.HtmlControls.HtmlTableRow trDocTypeDescription;
		protected System.Web.UI.WebControls.Label Label4;
		protected System.Web.UI.WebControls.Label uxDocTypeDescription;

		protected System.Web.UI.WebControls.Panel panelTools;
		protected Infragistics.WebUI.WebDataInput.WebImageButton ibBack;

		#region Page Load Event
		protected override void OnLoad(EventArgs e)
		{
			// Call the base
			base.OnLoad(e);

			// Labels are set only on the first request, not on postbacks such as the Back click.
			if (!IsPostBack)
			{
				// Get the current DocType
				DocType docType = new DocType();
				// The loaded doc type supplies both its own text and, through
				// UpToCatalogByCatalogId, the catalog text.
				docType.LoadByPrimaryKey(_editDocTypeId);

				// Set the labels
				labelCatalogName.Text = docType.UpToCatalogByCatalogId.Name;
				if (!string.IsNullOrEmpty(docType.UpToCatalogByCatalogId.Description))
				{
					labelCatalogDescription.Text = docType.UpToCatalogByCatalogId.Description;
				}
				else
				{
					// The catalog description row is hidden when the description is null or empty.
					trCatalogDescription.Visible = false;
				}
				uxDocType.Text = docType.Name;
				if (!string.IsNullOrEmpty(docType.Description))
				{
					uxDocTypeDescription.Text = docType.Description;
				}
				else
				{
					// The doc type description row is hidden in the same way when its description
					// is empty.
					trDocTypeDescription.Visible = false;
				}
			}

			// Add navigation items to the page
			NavItemBuilder navItemBuilder = new NavItemBuilder(panelTools);

			// NOTE: Workflow actions/rules/triggers/message templates are not supported
			// in the LITE edition
			User user = myUtil.GetCurrentUser(this);
			// Only these two editions get entries, and the builder creates no containers until its
			// first AddNavItem call, so other editions render an empty panelTools.
			if (_edition == ContentCentralEdition.Professional ||
			    _edition == ContentCentralEdition.Enterprise)
			{
				navItemBuilder.AddNavItem(GetLocalResourceObject("SR_Triggers").ToString(), 
				                          GetLocalResourceObject("SR_TriggersDesc").ToString(), 
				                          "~/Admin/Catalogs/Workflow/AdminDocTypeWorkflowTriggers.aspx",
				                          "../../../Classic/images/workflowtriggers.png");

				navItemBuilder.AddNavItem(GetLocalResourceObject("SR_Actions").ToString(), 
				                          GetLocalResourceObject("SR_ActionsDesc").ToString(), 
				                          "~/Admin/Catalogs/Workflow/AdminDocTypeWorkflowActions.aspx",
				                          "../../../Classic/images/workflowactions.png");

				navItemBuilder.AddNavItem(GetLocalResourceObject("SR_Rules").ToString(), 
				                          GetLocalResourceObject("SR_RulesDesc").ToString(), 
				                          "~/Admin/Catalogs/Workflow/AdminDocTypeWorkflowRules.aspx",
				                          "../../../Classic/images/workflowrules.png");

				// Message templates reuse the doc type message templates page, with workflow=1
				// added to the query string.
				navItemBuilder.AddNavItem(GetLocalResourceObject("SR_MessageTemplates").ToString(), 
				                          GetLocalResourceObject("SR_MessageTemplatesDesc").ToString(), 
				                          "~/Admin/Catalogs/AdminDocTypeMessageTemplates.aspx?workflow=1",
				                          "../../../Classic/images/admin_messagetemplates.png");

				navItemBuilder.AddNavItem(GetLocalResourceObject("SR_ExportQueue").ToString(), 
				                          GetLocalResourceObject("SR_ExportQueueDesc").ToString(), 
				                          "~/Admin/Catalogs/Workflow/AdminDocTypeExportQueue.aspx",
				                          "../../../Classic/images/workflowexporttemplates.png");
				navItemBuilder.AddNavItem(GetLocalResourceObject("SR_ExportHistory").ToString(), 
				                          GetLocalResourceObject("SR_ExportHistoryDesc").ToString(), 
				                          "~/Admin/Catalogs/Workflow/AdminDocTypeExportHistory.aspx",
				                          "../../../Classic/images/workflowexporttemplates.png");
			}
		}
		#endregion

		#region Back Button Event
		/// <summary>
		/// Leaves the workflow area for the doc types list.
		/// </summary>
		protected void ibBack_Click(object sender, ButtonEventArgs e)
		{
			// Remove session variables
			RemoveSessionParms();

			// Return to the previous page
			Response.Redirect("~/Admin/Catalogs/AdminDocTypes.aspx");
		}
		#endregion

		#region Remove Session Parms
		public override void RemoveSessionParms()
		{
		}
		#endregion

		#region Nav Item Builder Class
		/// <summary>
		/// Builds the menu markup inside one container control, using a stack whose top is the
		/// parent for the next appended control.
		/// </summary>
		private class NavItemBuilder
		{
			/// <summary>
			/// Starts with the container passed in. After the first item, the top is the inner
			/// items div, and nothing is ever popped, so every later item lands there.
			/// </summary>
			private Stack<Control> _controlStack = new Stack<Control>();
			/// <summary>
			/// Counts entries added. Zero marks the first call, which also builds the surrounding
			/// structure.
			/// </summary>
			private Int32 itemsAdded;

			public NavItemBuilder(Control container)
			{
				_controlStack.Push(container);
			}

			public void AddNavItem(string navText, string navDescription, string navUrl, string imageSource)
			{
				// On the first call the result is container > div.navContainer > (hr.separator,
				// then div.navItemsContainer). The order of these three blocks sets that nesting.
				if (itemsAdded == 0)
				{
					HtmlGenericControl navContainer = new HtmlGenericControl("div");
					navContainer.Attributes["class"] = "navContainer";
					_controlStack.Peek().Controls.Add(navContainer);
					_controlStack.Push(navContainer);
				}

				if (itemsAdded == 0)
				{
					HtmlGenericControl hrSep = new HtmlGenericControl("hr");
					hrSep.Attributes["class"] = "separator";
					hrSep.Attributes["style"] = "margin-bottom: 0px";
					_controlStack.Peek().Controls.Add(hrSep);
				}

				// Pushed last, so the first item and every later one go into this inner div, after
				// the separator.
				if (itemsAdded == 0)
				{
					HtmlGenericControl navItemContainer = new HtmlGenericControl("div");
					navItemContainer.Attributes["class"] = "navItemsContainer";
					_controlStack.Peek().Controls.Add(navItemContainer);
					_controlStack.Push(navItemContainer);
				}

				// Each entry is a div.navItem holding a 64×64 icon link and a content div with the
				// title link and the description.
				HtmlGenericControl navItem = new HtmlGenericControl("div");
				navItem.Attributes["class"] = "navItem";
				_controlStack.Peek().Controls.Add(navItem);

				HtmlGenericControl navIcon = new HtmlGenericControl("div");
				navIcon.Attributes["class"] = "navIcon";
				navItem.Controls.Add(navIcon);

				HyperLink navIconLink = new HyperLink();
				navIconLink.BorderWidth = Unit.Point(0);
				navIconLink.NavigateUrl = navUrl;
				navIconLink.ToolTip = navText;
				navIcon.Controls.Add(navIconLink);

				HtmlImage imgIcon = new HtmlImage();
				imgIcon.Border = 0;
				imgIcon.Height = 64;
				imgIcon.Width = 64;
				imgIcon.Src = imageSource;
				navIconLink.Controls.Add(imgIcon);

				HtmlGenericControl navContent = new HtmlGenericControl("div");
				navContent.Attributes["class"] = "navContent";
				navItem.Controls.Add(navContent);

				HtmlGenericControl navLink = new HtmlGenericControl("div");
				navLink.Attributes["class"] = "navLink";
				navContent.Controls.Add(navLink);

				HyperLink lnkTitle = new HyperLink();
				lnkTitle.NavigateUrl = navUrl;
				// The text is HTML-encoded because HyperLink renders Text as given.
				lnkTitle.Text = HttpUtility.HtmlEncode(navText);
				navLink.Controls.Add(lnkTitle);

				HtmlGenericControl navDesc = new HtmlGenericControl("div");
				navDesc.Attributes["class"] = "navDesc";
				// InnerHtml receives encoded text, so the description shows literally and markup
				// in it is not interpreted.
				navDesc.InnerHtml = HttpUtility.HtmlEncode(navDescription);
				navContent.Controls.Add(navDesc);

				itemsAdded += 1;

				// Adds a line break to the rendered HTML after each item inside the items
				// container.
				_controlStack.Peek().Controls.Add(new LiteralControl("\r\n"));
			}
		}
		#endregion
	}
}
