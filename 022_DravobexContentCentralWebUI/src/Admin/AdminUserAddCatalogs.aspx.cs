//  ================================================================================================
/// <summary>
///   Admin User Add Catalogs page
/// </summary>
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Xml.Linq;

using EntitySpaces.Interfaces;

using Infragistics.WebUI.WebDataInput;

using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.NetExt;

namespace Dravobex.ContentCentral.WebUI.Admin
{
	/// <summary>
	///   Provides an interface for selecting one or more catalogs to grant admin rights to a user
	/// </summary>
	public partial class AdminUserAddCatalogs : AdminBasePage
	{
        //------------------------------------------------------------------------------------------
        #region user defined structures

        [Serializable]
        private class UserAdminCatalog : IComparable<UserAdminCatalog>
        {
            //--------------------------------------------------------------------------------------
            public UserAdminCatalog(Guid Id, string name, string description)
            {
                this.Id     = Id;
                this.Name   = name;
                this.Description    = description;
            }

            /// <summary>
            /// The enclosing class is marked Serializable because a list of it is stored in
            /// ViewState under VS_UserAdminCatalogs.
            /// </summary>
            private Guid _Id = System.Guid.Empty;
            public Guid Id
            {
                get { return _Id; }
                set { _Id = value; }
            }

            private string _Name = "";
            public string Name
            {
                get { return _Name; }
                set { _Name = value; }
            }

            private string _Description = "";
            public string Description
            {
                get { return _Description; }
                set { _Description = value; }
            }

            //--------------------------------------------------------------------------------------
            public int CompareTo(UserAdminCatalog other)
            {
                // The sort key is the name followed by its lower-case form, compared with the
                // culture-sensitive string.CompareTo. Example: "beta" vs "Alpha" compares
                // "betabeta" with "Alphaalpha". A null Name or a null other throws
                // NullReferenceException.
                string formattedName = (Name.ToString() + Name.ToLower());
                string formattedOtherName = (other.Name.ToString() + other.Name.ToLower());
                return formattedName.CompareTo(formattedOtherName); 
            }
        }	    
	    
	    #endregion
        //------------------------------------------------------------------------------------------
        #region private variables

        private User  currentUser;

        /// <summary>
        /// Loaded in OnLoad from the id query string. Its Id drives the catalog query, the
        /// memberships created and the return URL.
        /// </summary>
        private User editUser = new User();
        /// <summary>
        /// The catalogs offered to the user. They are built once on the first load and restored
        /// from ViewState on postbacks.
        /// </summary>
        private List<UserAdminCatalog> UserAdminCatalogs = new List<UserAdminCatalog>();
        /// <summary>
        /// Checked state per catalog id, accumulated across grid pages and held in Session. This
        /// keeps choices made on pages that are no longer shown.
        /// </summary>
        private Dictionary<Guid, bool> CatalogState = new Dictionary<Guid, bool>();

        /// <summary>
        /// The session key is a fixed string, so the first load removes it to stop choices from an
        /// earlier visit reappearing.
        /// </summary>
        private const string    Session_CatalogState = "Session_CatalogState";
        private const string    VS_UserAdminCatalogs = "VS_UserAdminCatalogs";
        #endregion

        /// <summary>
        ///  Page initialization
        /// </summary>
        //------------------------------------------------------------------------------------------
        protected override void OnInit(EventArgs e)
		{
			// Assigned before base.OnInit runs, so base initialization already has this page's
			// permission type.
			PagePermissionType = AdminPermission.PermissionType.Catalogs;

			base.OnInit(e);

            // refresh the current user
            currentUser = myUtil.GetCurrentUser(this);
        }
        
        //------------------------------------------------------------------------------------------
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // the id parm is required, if it's missing redirect to the user catalogs page
            if (Request.QueryString["id"] == null
             || (editUser.LoadByPrimaryKey(new Guid(Request.QueryString["id"])) == false))
            {
                // A malformed id makes new Guid throw FormatException before any load. A missing
                // id or unknown user is redirected away, and Response.Redirect(string) ends the
                // request so later code does not run.
                RemoveSessionParms();
                Response.Redirect("~/Admin/AdminUserCatalogs.aspx");
            }
			
			// if the user is a capture point backing service user
			if (editUser.Id.HasValue)
			{
    			// Backing service users cannot be edited here; they are sent to the users page.
    			if (new BusinessObjects.Integration.CapturePoint.IntegrationClientManager().IsBackingServiceUser(editUser.Id.Value))
    			{
    				RemoveSessionParms();
                    Response.Redirect("~/Admin/AdminUsers.aspx");
    				return;
    			}
			}

            // On postback, the checkbox state comes back from Session and the catalog list from
            // ViewState. Nothing is re-queried.
            if (IsPostBack)
            {
                // recover & restore the cataloge state if necessary
                if (Session[Session_CatalogState] != null)
                {
                    CatalogState = (Dictionary<Guid, bool>)Session[Session_CatalogState];
                }

                if (ViewState[VS_UserAdminCatalogs] != null)
                {
                    // The as cast yields null if ViewState holds another type.
                    UserAdminCatalogs = (ViewState[VS_UserAdminCatalogs] as List<UserAdminCatalog>);
                }
            }
            else
            {
                // The first load discards leftover state, then builds the list before BindData,
                // which binds UserAdminCatalogs.
                Session.Remove(Session_CatalogState);
                ViewState.Remove(VS_UserAdminCatalogs);

                BuildUserAdminCatalogs();
                BindData();
            }
        }

        //------------------------------------------------------------------------------------------
        private void BuildUserAdminCatalogs()
        {
            CatalogCollection availableCatalogs = new CatalogCollection();
            // This loads the catalogs available for this user's catalog admin membership, passing
            // the three query columns the grid shows.
            availableCatalogs.LoadAvailableCatalogsForCatalogAdminMembership(
                                    editUser.Id.Value,
                                    availableCatalogs.Query.Id,
                                    availableCatalogs.Query.Name,
                                    availableCatalogs.Query.Description);

            foreach (Catalog catalog in availableCatalogs)
            {
                UserAdminCatalogs.Add(new UserAdminCatalog(
                        catalog.Id.Value,
                        catalog.Name,
                        catalog.Description));
            }

            // The list is kept in ViewState so postbacks can restore it without running the query
            // again.
            ViewState.Add(VS_UserAdminCatalogs, UserAdminCatalogs);
        }

        //------------------------------------------------------------------------------------------
        private void BindData()
        {
            // This Catalog instance is used only for its Query column names. They become the bound
            // fields' DataField values and the grid's DataKeyNames.
            Catalog catalog = new Catalog();
            
            // add the appropriate columns to the grid
            if (Array.IndexOf(
                                gvCatalogs.DataKeyNames,
                                catalog.Query.Id.ToString()) == -1)
            {
                // Id
                BoundField boundField = new BoundField();
                // Columns are added only while DataKeyNames lacks the Id column. Setting
                // DataKeyNames at the end of this block makes repeat calls, such as from paging,
                // skip adding duplicate columns.
                boundField.DataField = catalog.Query.Id.ToString();
                // The Id column is hidden but still bound, because it supplies the row's data key.
                boundField.Visible = false;
                gvCatalogs.Columns.Add(boundField);

                // Name
                boundField = new BoundField();
                boundField.DataField = catalog.Query.Name.ToString();
                // The header text comes from the page's local resources. ToString throws if the
                // resource is missing, because the lookup then returns null.
                boundField.HeaderText = GetLocalResourceObject("SR_CatalogName").ToString();
                // Sorting uses the data field name as its expression.
                boundField.SortExpression = boundField.DataField;
                boundField.ItemStyle.Font.Bold = true;
                gvCatalogs.Columns.Add(boundField);

                // Description
                boundField = new BoundField();
                boundField.DataField = catalog.Query.Description.ToString();
                boundField.HeaderText = GetLocalResourceObject("SR_Description").ToString();
                boundField.SortExpression = boundField.DataField;
                gvCatalogs.Columns.Add(boundField);

                // tell the grid which columns contain the key values
                gvCatalogs.DataKeyNames = new string[] { catalog.Query.Id.ToString() };
            }

            // bind the grid to the catalogs
            gvCatalogs.DataSource = UserAdminCatalogs;
            // This binds the full list and passes its count to the grid's DataBind overload.
            gvCatalogs.DataBind(UserAdminCatalogs.Count);
        }

        //------------------------------------------------------------------------------------------
        protected void UpdateCatalogState()
        {
            // Only the rows on the current grid page are read. Catalogs on other pages keep the
            // values recorded when they were last shown.
            foreach (GridViewRow gvr in gvCatalogs.Rows)
            {
                if (gvr.RowType == DataControlRowType.DataRow)
                {
                    // The data key is parsed from its string form into a Guid.
                    Guid catalogId = new Guid(gvCatalogs.DataKeys[gvr.RowIndex].Value.ToString());
                    CheckBox cb = (gvr.FindControl("checkAddCatalog") as CheckBox);

                    if (cb != null)
                    {
                        // This adds the first value for a catalog or overwrites a later one, so
                        // the last checkbox state read wins.
                        if (!CatalogState.ContainsKey(catalogId))
                        {
                            CatalogState.Add(catalogId, cb.Checked);
                        }
                        else
                        {
                            CatalogState[catalogId] = cb.Checked;
                        }
                    }
                }
            }
            // Session.Add replaces any existing entry under the same key.
            Session.Add(Session_CatalogState, CatalogState);
        }

        //------------------------------------------------------------------------------------------
        protected void gvCatalogs_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType != DataControlRowType.DataRow)
            {
                return;
            }

            // Here the key is cast straight to Guid, unlike UpdateCatalogState, which parses its
            // string form.
            Guid catalogId = (Guid)gvCatalogs.DataKeys[e.Row.RowIndex][0];

            // Only catalogs with a recorded state are set. Others keep the checkbox default from
            // the page markup.
            if (CatalogState.ContainsKey(catalogId))
            {
                CheckBox cb = (e.Row.FindControl("checkAddCatalog") as CheckBox);
                if (cb != null)
                {
                    cb.Checked = CatalogState[catalogId];
                }
            }
        }

        //------------------------------------------------------------------------------------------
        protected void gvCatalogs_PageIndexChanging(object sender, GridViewPageEventArgs e)
        {
            // The current page's checkboxes must be captured before the page index changes, or
            // they would be lost when the grid rebinds.
            UpdateCatalogState();
            gvCatalogs.PageIndex = e.NewPageIndex;

            // Rebinding raises RowDataBound for the new page, which restores checks from
            // CatalogState.
            BindData();
        }

        //------------------------------------------------------------------------------------------
        protected void ibApply_Click(object sender, ButtonEventArgs e)
        {
            // This captures the visible page first so its checkboxes count toward the grant.
            UpdateCatalogState();

            foreach (UserAdminCatalog userAdminCatalog in UserAdminCatalogs)
            {
                // Only catalogs recorded as checked are granted. Unchecked catalogs, and those on
                // pages never visited, are skipped, and no existing membership is removed here.
                if (CatalogState.ContainsKey(userAdminCatalog.Id)
                 && CatalogState[userAdminCatalog.Id] == true)
                {
                    // build the new catalog admin membership
                    CatalogAdminMembership newMembership = new CatalogAdminMembership();
                    // If the user already has a membership for this catalog, nothing is saved or
                    // logged, which prevents duplicates.
                    if (newMembership.LoadByUserAndCatalog(editUser.Id.Value, userAdminCatalog.Id) == false)
                    {
                        newMembership.AddNew();
                        newMembership.CatalogId = userAdminCatalog.Id;
                        newMembership.UserId = editUser.Id;
                        // The membership is saved before the event is logged, so each grant is
                        // logged once with the user's domain name and the catalog name.
                        newMembership.Save();

                        // write the event
                        LogEntry.WriteUserAdminEvent(LogEntry.ActionType.UserAdministration,
                            currentUser,
                            Request.UserHostAddress,
                            String.Format("Granted: catalog admin access for user {0} to catalog {1}",
                                              editUser.DomainUserName,
                                              userAdminCatalog.Name));
                    }
                }
            }

            // return to the Admin User Catalogs page
            UrlParams returnParms = new UrlParams("~/Admin/AdminUserCatalogs.aspx");
            // The "N" format writes the Guid as 32 hex digits with no hyphens.
            returnParms["id"] = editUser.Id.Value.ToString("N");
            RemoveSessionParms();
            Response.Redirect(returnParms.Url);
        }

        //------------------------------------------------------------------------------------------
        protected void ibCancel_Click(object sender, ButtonEventArgs e)
        {
            // return to the Admin User Catalogs page
            UrlParams returnParms = new UrlParams("~/Admin/AdminUserCatalogs.aspx");
            // Cancel returns to the user's catalogs page without granting any of the checked
            // catalogs.
            returnParms["id"] = editUser.Id.Value.ToString("N");
            RemoveSessionParms();
            Response.Redirect(returnParms.Url);
        }

        /// <summary>
        /// remove the session parms used by this admin page
        /// </summary>
        //------------------------------------------------------------------------------------------
        public override void RemoveSessionParms()
        {
        }

    }
}
