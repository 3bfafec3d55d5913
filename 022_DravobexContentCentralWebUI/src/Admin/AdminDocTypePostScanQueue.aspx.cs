/*
 * Lets an administrator choose, from the users who hold permission on one document type, the user
 * stored in that document type's NonQCardUser field. OnInit loads the document type picked by the
 * base page's _editDocTypeId. On the first request OnLoad shows catalog and document type details
 * and fills the user list. Directly granted users and every member of each granted group are
 * merged into that list. Apply reloads the document type, writes the chosen user id and saves;
 * Apply and Cancel both return to the document type list.
 */
#region Usings

using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Collections;
using Dravobex.ContentCentral.BusinessObjects;
using Infragistics.WebUI.WebDataInput;

#endregion

namespace Dravobex.ContentCentral.WebUI.Admin
{
	public class AdminDocTypePostScanQueue : DocTypeAdminForAnyCatalogBasePage
	{
		#region Data Members
		/// <summary>
		/// Filled in OnInit, so OnLoad and the Apply handler can rely on it holding the edited
		/// document type.
		/// </summary>
		DocType editDocType = new DocType();
		#endregion

		#region Web Form Designer Generated Code

        protected wucAdminTop WucAdminTop1;

        protected System.Web.UI.WebControls.Label Label4;
        protected System.Web.UI.WebControls.Label Label12;
        protected System.Web.UI.WebControls.Label labelCatalogName;
        protected System.Web.UI.HtmlControls.HtmlTableRow trCatalogDescription;
        protected System.Web.UI.WebControls.Label Label13;
        protected System.Web.UI.WebControls.Label labelCatalogDescription;
        protected System.Web.UI.WebControls.Label Label5;
        protected System.Web.UI.WebControls.Label labelDocType;
        protected System.Web.UI.HtmlControls.HtmlTableRow trDocTypeDescription;
        protected System.Web.UI.WebControls.Label Label6;
        protected System.Web.UI.WebControls.Label labelDocTypeDescription;
        protected System.Web.UI.HtmlControls.HtmlGenericControl labelUser;
        protected System.Web.UI.WebControls.DropDownList listUser;
        protected Infragistics.WebUI.WebDataInput.WebImageButton ibApply;
        protected Infragistics.WebUI.WebDataInput.WebImageButton ibCancel;

		protected override void OnInit(EventArgs e)
		{
            base.OnInit(e);

			//	security checks
			if (_editDocTypeId == Guid.Empty)
			{
				RemoveSessionParms();
				// Response.Redirect(url) ends the response, so an empty id never reaches
				// LoadByPrimaryKey below.
				Response.Redirect("~/Admin/Catalogs/AdminDocTypes.aspx");
			}
			this.editDocType.LoadByPrimaryKey(_editDocTypeId);
		}

		#endregion

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

			// All DocTypePermission rows for this document type; each row names either one user or
			// one group.
			DocTypePermissionCollection allDTP = new DocTypePermissionCollection();
            allDTP.LoadByDocType(this.editDocType.Id.Value);

			if (!this.IsPostBack)
			{
				this.labelCatalogName.Text = this.editDocType.UpToCatalogByCatalogId.Name;
				if (!string.IsNullOrEmpty(this.editDocType.UpToCatalogByCatalogId.Description))
				{
					this.labelCatalogDescription.Text = this.editDocType.UpToCatalogByCatalogId.Description;
				}
				else { this.trCatalogDescription.Visible = false; }

                this.labelDocType.Text = this.editDocType.Name;
				if (!string.IsNullOrEmpty(this.editDocType.Description))
				{
					this.labelDocTypeDescription.Text = this.editDocType.Description;
				}
				else { this.trDocTypeDescription.Visible = false; }

                // Keys are domain user names and values are user id strings, so the list sorts by
                // name and ignores case, e.g. "alice" comes before "Bob".
                SortedList allUsers = new SortedList(System.Collections.CaseInsensitiveComparer.DefaultInvariant);
				foreach (DocTypePermission dp in allDTP)
				{
					if (dp.TypeEnum == GuidType.User)
					{
						User user = new User();
						user.LoadByPrimaryKey(dp.UserId.Value);
						// The check is on the id, not the name, so a user granted both directly
						// and through a group appears only once.
						if (!allUsers.ContainsValue(user.Id.Value.ToString()))
						{
							allUsers.Add(user.DomainUserName, user.Id.Value.ToString());
						}
					}
					else if (dp.TypeEnum == GuidType.Group)
					{
						// A group grant is expanded to its members, so each member can be chosen
						// on their own.
						GroupMembershipCollection gms = GroupMembershipCollection.LoadByGroupOrderedByName(dp.GroupId.Value);
						foreach (GroupMembership gm in gms)
						{
							User user = new User();
							user.LoadByPrimaryKey(gm.UserId.Value);
							if (!allUsers.ContainsValue(user.Id.Value.ToString()))
							{
								allUsers.Add(user.DomainUserName, user.Id.Value.ToString());
							}
						}
					}
				}

				this.listUser.DataSource = allUsers;
				// Enumerating a SortedList yields DictionaryEntry items, so "Key" shows the user
				// name and "Value" stores the id.
				this.listUser.DataTextField = "Key";
				this.listUser.DataValueField = "Value";
				this.listUser.DataBind();

				// Preselects the current NonQCardUser when one is set; with no value, the list's
				// default first entry stays selected.
				if (this.editDocType.NonQCardUser.HasValue)
				{
					this.listUser.SelectedValue = this.editDocType.NonQCardUser.Value.ToString();
				}
			}
        }

		#region UI Event Handlers

		protected void ibApply_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
		{
			try
			{
				// Loads a fresh copy rather than using editDocType, so only NonQCardUser changes
				// before Save.
				DocType dt = new DocType();
				dt.LoadByPrimaryKey(this.editDocType.Id.Value);

				// SelectedValue holds the id string stored in the list by OnLoad.
				dt.NonQCardUser = new Guid(this.listUser.SelectedValue);

				dt.Save();
			}
			catch { }

			RemoveSessionParms();
			Response.Redirect("~/Admin/Catalogs/AdminDocTypes.aspx");
		}

		protected void ibCancel_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
		{
			RemoveSessionParms();
			Response.Redirect("~/Admin/Catalogs/AdminDocTypes.aspx");
		}

		#endregion

		#region Public Methods

		public override void RemoveSessionParms()
		{
		}

		#endregion
	}
}
