/*
 * Builds the preferences main menu as a grid of icon-and-text links, two per row, inside
 * panelOptions. Guests get Profile, Options and the two results-field pages. Other users also get
 * Installers, Address Book, Saved Searches, Default Doc Types, Search Fields and Event Viewer.
 * They get PIN only when the approval settings require a PIN for approval. The nested
 * NavItemBuilder keeps a stack of open containers so that each row div is opened, filled and
 * closed as items are added in call order.
 */
using System;
using System.Drawing;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.ResourceFiles;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;
using System.Collections.Generic;
using Dravobex.ContentCentral.BusinessObjects.Licensing;

namespace Dravobex.ContentCentral.WebUI.Pref
{
	public class PrefMainMenu : PrefBasePage
	{
		protected HtmlGenericControl body;
		protected HtmlForm Form1;
		protected wucPrefTop WucPrefTop1;
		protected Panel panelOptions;

        protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			
			// the following statement formats the page according to company theme
            Guid sideBarTabId = UITheme.SetSideBarProperties(System.Web.HttpContext.Current, this.body, null, myUtil.GetUserId(this));
            this.Header.Controls.Add(UITheme.CreateCssLink(sideBarTabId));

			// The only setting read from this object is RequirePINForApproval, which decides
			// whether the PIN entry is shown.
			ApprovalProcessSettings apSettings = new ApprovalProcessSettings();

			// The builder nests every item under panelOptions, so the order of the AddNavItem
			// calls below is the on-screen order.
			NavItemBuilder builder = new NavItemBuilder(this.panelOptions);
			User currentUser = myUtil.GetCurrentUser(this);
			builder.AddNavItem(GetLocalResourceObject("SR_Profile").ToString(),
				GetLocalResourceObject("SR_ProfileDesc").ToString(),
                "~/Classic/Pref/PrefUserProfile.aspx", "../images/options_profile.png");

			builder.AddNavItem(GetLocalResourceObject("SR_Options").ToString(),
				GetLocalResourceObject("SR_OptionsDesc").ToString(),
				"~/Classic/Pref/PrefGeneralOptions.aspx", "../images/options_preferences.png");

            // The first guest check hides the personal-data and configuration entries. The second
            // check, further down, does the same for Event Viewer so that it stays after the
            // results-field entries.
            if (!currentUser.IsGuest)
            {
				builder.AddNavItem(GetLocalResourceObject("SR_Installers").ToString(),
					GetLocalResourceObject("SR_InstallersDesc").ToString(),
					"~/Classic/Pref/PrefInstallers.aspx", "../images/options_installers.png");

				builder.AddNavItem(GetLocalResourceObject("SR_AddressBook").ToString(),
					GetLocalResourceObject("SR_AddressBookDesc").ToString(),
                    "~/Classic/Pref/PrefAddressBook.aspx", "../images/options_addressbook.png");

				builder.AddNavItem(GetLocalResourceObject("SR_SavedSearches").ToString(),
                    GetLocalResourceObject("SR_SavedSearchesDesc").ToString(),
                    "~/Classic/Pref/PrefSavedSearches.aspx", "../images/options_savedsearches.png");

				builder.AddNavItem(GetLocalResourceObject("SR_DefaultDocTypes").ToString(),
                    GetLocalResourceObject("SR_DefaultDocTypesDesc").ToString(),
                    "~/Classic/Pref/PrefDefaultDocTypes.aspx", "../images/options_defaultdoctypes.png");

				builder.AddNavItem(GetLocalResourceObject("SR_SearchFields").ToString(),
                    GetLocalResourceObject("SR_SearchFieldsDesc").ToString(),
                    "~/Classic/Pref/PrefSearchFields.aspx", "../images/searchfields.png");

                if (apSettings.RequirePINForApproval)
                {
                    builder.AddNavItem(GetLocalResourceObject("SR_PIN").ToString(),
                        GetLocalResourceObject("SR_PINDesc").ToString(),
                        "~/Classic/Pref/PrefPIN.aspx", "../images/options_pin.png");
                }
            }

			// The results-field entries sit outside both guest checks, so every user sees them.
			builder.AddNavItem(GetLocalResourceObject("SR_DocTypeResultsFields").ToString(),
				GetLocalResourceObject("SR_DocTypeResultsFieldsDesc").ToString(),
				"~/Classic/Pref/PrefDocTypeResultsFields.aspx", "../images/resultsfields.png");

			builder.AddNavItem(GetLocalResourceObject("SR_GridResultsFields").ToString(),
				GetLocalResourceObject("SR_GridResultsFieldsDesc").ToString(),
				"~/Classic/Pref/PrefGridResultsFields.aspx", "../images/resultsfields.png");

            if (!currentUser.IsGuest)
            {
				builder.AddNavItem(GetLocalResourceObject("SR_EventViewer").ToString(),
					GetLocalResourceObject("SR_EventViewerDesc").ToString(),
					"~/Classic/Pref/PrefEventViewer.aspx", "../images/options_eventlog.png");
			}
		}

		public override void RemoveSessionParms() { }


		/// <summary>
		/// Lays out menu items in rows of two. The stack's bottom is the outer container and its
		/// top is wherever the next item goes. A row div is pushed before the first item of a pair
		/// and popped after the second item.
		/// </summary>
		private class NavItemBuilder
		{
			/// <summary>
			/// Counts the items added so far. Its parity decides whether a call opens a row, closes
			/// a row, or both.
			/// </summary>
			private int itemsAdded;

			private Stack<Control> _controlStack = new Stack<Control>();

			public NavItemBuilder(Control container)
			{
				_controlStack.Push(container);
			}

			/// <summary>
			/// Each call produces a navItem div holding an icon link and a text link to the same
			/// URL, plus a description. Example: items 0 and 1 fill the first row, and item 2 opens
			/// a second row. With an odd total the last row stays on the stack with no trailing
			/// &lt;br /&gt;.
			/// </summary>
			public void AddNavItem(string navText, string navDescription,
				string navUrl, string imageSource)
			{
				if (itemsAdded % 2 == 0)
				{
					HtmlGenericControl navContainer = new HtmlGenericControl("div");
					navContainer.Attributes["class"] = "navContainer";
					// Only the very first row gets the extra top margin.
					if (itemsAdded == 0)
					{
						navContainer.Attributes["style"] = "margin-top:25px";
					}
					// The row is added to the current top first and then pushed, so the following
					// items land inside it.
					_controlStack.Peek().Controls.Add(navContainer);
					_controlStack.Push(navContainer);
				}

				HtmlGenericControl navItem = new HtmlGenericControl("div");
				navItem.Attributes["class"] = "navItem";
				_controlStack.Peek().Controls.Add(navItem);

				HtmlGenericControl navIcon = new HtmlGenericControl("div");
				navIcon.Attributes["class"] = "navIcon";
				navItem.Controls.Add(navIcon);

				// The icon link wraps a 64x64 image and carries the item name as its tooltip.
				HyperLink iconLink = new HyperLink();
				iconLink.BorderWidth = Unit.Point(0);
				iconLink.NavigateUrl = navUrl;
				iconLink.ToolTip = navText;
				navIcon.Controls.Add(iconLink);

				HtmlImage iconImage = new HtmlImage();
				iconImage.Border = 0;
				iconImage.Height = 64;
				iconImage.Width = 64;
				iconImage.Src = imageSource;
				iconLink.Controls.Add(iconImage);

				HtmlGenericControl navTextContainer = new HtmlGenericControl("div");
				navTextContainer.Attributes["class"] = "navLink";
				navItem.Controls.Add(navTextContainer);

				HyperLink navLink = new HyperLink();
				navLink.NavigateUrl = navUrl;
				// Name and description are HTML-encoded before being set as text or InnerHtml, so
				// localized text is never read as markup.
				navLink.Text = HttpUtility.HtmlEncode(navText);
				navTextContainer.Controls.Add(navLink);

				HtmlGenericControl navDesc = new HtmlGenericControl("div");
				navDesc.Attributes["class"] = "navDesc";
				navDesc.InnerHtml = HttpUtility.HtmlEncode(navDescription);
				navItem.Controls.Add(navDesc);

				itemsAdded++;
				// After the increment, an even count means this item completed a pair. The row
				// gets a line break and is popped so the next item opens a new row.
				if (itemsAdded % 2 == 0)
				{
					LiteralControl lineBreak = new LiteralControl("<br />");
					_controlStack.Peek().Controls.Add(lineBreak);
					_controlStack.Pop();
				}

				// The newline goes into whichever container is now on top: the outer container
				// after a pair, or the open row after an unpaired item.
				LiteralControl newline = new LiteralControl("\r\n");
				_controlStack.Peek().Controls.Add(newline);
			}
		}

	}
}
