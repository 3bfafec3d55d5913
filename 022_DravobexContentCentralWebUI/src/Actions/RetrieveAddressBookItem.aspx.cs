/*
 * Address book popup that lists the current user's saved recipients and lets them add or delete
 * entries. OnInit reads the recipient type from the query string, shows the CC cells for email or
 * the fax cells for fax, and passes the type name to client script. LoadItems binds the list from
 * the email or fax view of the address book, depending on that type. The add and delete handlers
 * change the stored collection and then rebind the list.
 */
using System;
using System.Collections.Generic;
using System.Web.UI.WebControls;
using Infragistics.WebUI.WebDataInput;
using Dravobex.ContentCentral.BusinessObjects;
using System.Text.RegularExpressions;

namespace Dravobex.ContentCentral.WebUI.Actions
{
	public partial class RetrieveAddressBookItem : ActionsBasePage
	{
		#region Private variables

		/// <summary>
		/// Parsed from the "type" query value; Share recipients use the email list.
		/// </summary>
		private enum RecipientTypes
		{
			Email = 0,
			Fax = 1,
			Share = 2,
		};

		private User currentUser;
		/// <summary>
		/// Stays Email when the query has no type, because Email is 0.
		/// </summary>
		private RecipientTypes RecipientType;

		#endregion

		protected override void OnInit(EventArgs e)
		{
			// Pass in a javascript variable that tells the page whether to show email or fax address
			// and which fields to exclude and include (depending on the type)

			#region Get recipient type parm
			base.OnInit(e);

			if (Request.QueryString["type"] != null)
			{
				// Enum.Parse accepts a member name or its number, so "Fax" and "1" both select
				// Fax; any other value throws.
				RecipientType = (RecipientTypes)Enum.Parse(typeof(RecipientTypes), Request.QueryString["type"]);
			}

			// Don't reference controls at different levels of the control tree
			// Unexpected side effects may occur with dynamically added controls

			// http://support.microsoft.com/kb/896328  
			// Error Message: NullReferenceException occurs when you reference an ASP.NET control in a different NamingContainer

			switch (RecipientType)
			{
				// Each type turns on its own table cells; Share shows neither the CC nor the fax
				// group.
				case RecipientTypes.Email:
					tdAddCC.Visible = true;
					tdPreCC.Visible = true;
					break;

				case RecipientTypes.Fax:
					tdAddFaxTo.Visible = true;
					tdPreFaxTo.Visible = true;
					tdAddFaxCompany.Visible = true;
					tdPreFaxCompany.Visible = true;
					break;

				case RecipientTypes.Share:
					break;
			}

			// Defines a global recipientType JavaScript variable holding the enum name, for
			// example 'Fax'.
			Page.ClientScript.RegisterStartupScript(GetType(), "setRecipientType", "var recipientType = '" + RecipientType.ToString() + "';", addScriptTags: true);
			#endregion

		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			currentUser = myUtil.GetCurrentUser(this);
		
			Guid uiThemeId = UITheme.SetSideBarProperties(System.Web.HttpContext.Current, body, null, currentUser.Id.Value);
			Header.Controls.Add(UITheme.CreateCssLink(uiThemeId));
			body.Attributes["style"] += ";margin:0px 0px 25px 0px";

			// The list is bound only on the first request; the add and delete handlers rebind it
			// themselves.
			if (!IsPostBack)
			{
				LoadItems();
			}
		}

		protected void LoadItems()
		{
			UserAddressBookItemCollection uabiColl = new UserAddressBookItemCollection();
			// If loading fails, DataTextField is not set and the list is bound to the collection
			// as it stands.
			switch (RecipientType)
			{
				case RecipientTypes.Email:
					if (uabiColl.LoadByUserForEmail(currentUser.Id.Value))
					{
						listRecipients.DataTextField = "SingleLineItemForEmail";
					}
					break;
				case RecipientTypes.Fax:
					if (uabiColl.LoadByUserForFax(currentUser.Id.Value))
					{
						listRecipients.DataTextField = "SingleLineItemForFax";
					}
					break;
				case RecipientTypes.Share:
					if (uabiColl.LoadByUserForEmail(currentUser.Id.Value))
					{
						listRecipients.DataTextField = "SingleLineItemForEmail";
					}
					break;
			}
			listRecipients.DataSource = uabiColl;
			// igwibDelete_Click later parses these item values as Guid primary keys.
			listRecipients.DataValueField = uabiColl.Query.Id.ToString();
			listRecipients.DataBind();
		}

		protected void igwibAdd_Click(object sender, ButtonEventArgs e)
		{
			if (textAdd.Text.Length < 1)
				return;

			// Input is split on semicolons. RemoveEmptyEntries drops only zero-length pieces, so
			// whitespace-only pieces still reach the Trim and then the regex check.
			List<string> emails = new List<string>(textAdd.Text.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries));

			UserAddressBookItemCollection uabic = new UserAddressBookItemCollection();
			// A failed load starts a fresh collection, so new entries can still be saved.
			if (!uabic.LoadByUser(currentUser.Id.Value))
			{
				uabic = new UserAddressBookItemCollection();
			}

			foreach (string rawEmail in emails)
			{
				string email = rawEmail.Trim();
				Regex emailRegex = new Regex(BusinessObjects.User.regxEmail);
				// Addresses that fail BusinessObjects.User.regxEmail are skipped without any
				// message.
				if (emailRegex.IsMatch(email))
				{
					UserAddressBookItem uabiTemp = new UserAddressBookItem();

					// Is this email already in the PAB?
					if (!uabiTemp.LoadByUserAndContactName(currentUser.Id.Value, email))
					{
						// Only contacts not already found are added, with just the user id and
						// email set.
						uabiTemp = uabic.AddNew();
						uabiTemp.UserId = currentUser.Id.Value;
						uabiTemp.Email = email;
					}
				}
			}

			try
			{
				// Save errors are caught and ignored; the list is reloaded and the text box
				// cleared either way.
				uabic.Save();
			}
			catch (Exception)
			{
			}

			listRecipients.Items.Clear();
			LoadItems();

			textAdd.Text = "";
		}

		protected void igwibDelete_Click(object sender, ButtonEventArgs e)
		{
			UserAddressBookItemCollection uabic = new UserAddressBookItemCollection();
			// Without a loaded collection there is nothing to delete, and the list is left
			// unchanged.
			if (!uabic.LoadByUser(currentUser.Id.Value))
			{
				return;
			}

			foreach (ListItem li in listRecipients.Items)
			{
				if (li.Selected)
				{
					// Each selected item's value is parsed as a Guid and looked up in the user's
					// collection, then marked deleted; the deletions are written by Save below.
					UserAddressBookItem uabi = (UserAddressBookItem)uabic.FindByPrimaryKey(new Guid(li.Value));
					uabi.MarkAsDeleted();
				}
			}

			try
			{
				uabic.Save();
			}
			catch (Exception)
			{
			}

			listRecipients.Items.Clear();
			LoadItems();
		}
	}
}
