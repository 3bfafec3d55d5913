/*
 * Lets an administrator pick catalogs for which a chosen user will be made a catalog
 * administrator, shown in a paged grid with one checkbox per row. On the first load the page reads
 * the user from the "id" query value, loads the catalogs offered for that user into a list kept in
 * ViewState, and binds the grid. Later postbacks restore that list, along with a dictionary of
 * checkbox choices kept in Session. Each page change saves the visible rows' checkboxes into the
 * dictionary before rebinding, and rebinding re-checks them, so choices survive paging. Apply
 * saves the checkboxes once more, adds a membership for each checked catalog that lacks one, and
 * redirects to the user's catalog list.
 */
using System;
using System.Collections.Generic;

using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.Security;
using System.Drawing;
using Dravobex.ContentCentral;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Integration.CapturePoint;
using Dravobex.ContentCentral.WebUI.Admin;
using Dravobex.ContentCentral.WebUI.Controls;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;
using Dravobex.NetExt;

namespace Dravobex.ContentCentral.WebUI.Classic.Admin
{
    public class AdminUserAddCatalogs : AdminBasePage
    {
        /// <summary>
        /// Row item for the grid; it is serializable because the whole list is stored in ViewState
        /// between postbacks.
        /// </summary>
        [Serializable]
        private class UserAdminCatalog : IComparable<UserAdminCatalog>
        {
            private Guid _Id = Guid.Empty;
            private string _Name = "";
            private string _Description = "";

            public UserAdminCatalog(Guid Id, string name, string description)
            {
                this.Id = Id;
                this.Name = name;
                this.Description = description;
            }
            public Guid Id
            {
                get { return this._Id; }
                set { this._Id = value; }
            }
            public string Name
            {
                get { return this._Name; }
                set { this._Name = value; }
            }
            public string Description
            {
                get { return this._Description; }
                set { this._Description = value; }
            }
            /// <summary>
            /// Orders by the name followed by its lower-case form, using the current culture's
            /// string comparison; for example "Sales" compares as "Salessales". A null Name on
            /// either side, or a null other, throws.
            /// </summary>
            public int CompareTo(UserAdminCatalog other)
            {
                string current = Name.ToString() + Name.ToLower();
                string otherString = other.Name.ToString() + other.Name.ToLower();
                return current.CompareTo(otherString);
            }
        }

        // page level variables
        private User currentUser;
        /// <summary>
        /// Filled by LoadByPrimaryKey in OnLoad; every later handler reads editUser.Id.Value and
        /// relies on that load having succeeded.
        /// </summary>
        private User editUser = new User();
        /// <summary>
        /// Catalogs listed in the grid; the list is built once on first load and read back from
        /// ViewState on postbacks.
        /// </summary>
        List<UserAdminCatalog> UserAdminCatalogs = new List<UserAdminCatalog>();
        /// <summary>
        /// Checkbox choice per catalog id, merged across grid pages and carried between requests in
        /// Session; ids never shown on a page have no entry and count as unchecked when applying.
        /// </summary>
        Dictionary<Guid, bool> CatalogState = new Dictionary<Guid, bool>();
        const string Session_CatalogState = "Session_CatalogState";
        const string VS_UserAdminCatalogs = "VS_UserAdminCatalogs";

        protected HtmlForm Form1;
        protected wucAdminTop WucAdminTop1;
        protected Label labelTitle;
        protected Label labelCatalogs;
        protected GridViewWithPageInfo gvCatalogs;
        protected Infragistics.WebUI.WebDataInput.WebImageButton ibApply;
        protected Infragistics.WebUI.WebDataInput.WebImageButton ibCancel;

        protected override void OnInit(EventArgs e)
        {
            this.PagePermissionType = AdminPermission.PermissionType.Users;
            base.OnInit(e);
            this.currentUser = this.myUtil.GetCurrentUser(this);
        }
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // A missing id, or one that matches no user, sends the browser back to the catalog
            // list; an id that is not a GUID makes new Guid throw a FormatException instead.
            if (Request.QueryString["id"] == null
                || !(editUser.LoadByPrimaryKey(new Guid(Request.QueryString["id"]))))
            {
                RemoveSessionParms();
                Response.Redirect("~/Classic/Admin/AdminUserCatalogs.aspx");
            }

            // Users recognised as backing service users of the integration client are not handled
            // here and are sent to the user list.
            if (editUser.Id.HasValue)
            {
                IntegrationClientManager icm = new IntegrationClientManager();
                if (icm.IsBackingServiceUser(editUser.Id.Value))
                {
                    RemoveSessionParms();
                    Response.Redirect("~/Classic/Admin/AdminUsers.aspx");
                    return;
                }
            }

            // Postbacks reuse the list and choices saved by earlier requests; a fresh load clears
            // both stores first, so choices from an earlier visit do not carry into this one.
            if (IsPostBack)
            {
                if (Session[Session_CatalogState] != null)
                {
                    CatalogState = (Dictionary<Guid, bool>)Session[Session_CatalogState];
                }

                if (ViewState[VS_UserAdminCatalogs] != null)
                {
                    UserAdminCatalogs = ViewState[VS_UserAdminCatalogs] as List<UserAdminCatalog>;
                }
            }
            else
            {
                Session.Remove(Session_CatalogState);
                ViewState.Remove(VS_UserAdminCatalogs);
                BuildUserAdminCatalogs();
                BindData();
            }
        }

        /// <summary>
        /// Loads only the Id, Name and Description columns of the catalogs returned for the edited
        /// user, copies them into UserAdminCatalogs, and stores that list in ViewState for later
        /// postbacks.
        /// </summary>
        private void BuildUserAdminCatalogs()
        {
            CatalogCollection cc = new CatalogCollection();
            cc.LoadAvailableCatalogsForCatalogAdminMembership((Guid)editUser.Id.Value, new EntitySpaces.Interfaces.esQueryItem[] { cc.Query.Id, cc.Query.Name, cc.Query.Description });

            foreach (Catalog c in cc)
            {
                UserAdminCatalogs.Add(new UserAdminCatalog((Guid)c.Id.Value, c.Name, c.Description));
            }
            ViewState.Add(VS_UserAdminCatalogs, UserAdminCatalogs);
        }

        /// <summary>
        /// Adds the hidden Id column plus the Name and Description columns only while the Id column
        /// name is missing from DataKeyNames. That block sets DataKeyNames at its end, so repeated
        /// calls from paging do not add the columns twice; the in-memory list is then bound.
        /// </summary>
        private void BindData()
        {
            Catalog c = new Catalog();
            if (Array.IndexOf(gvCatalogs.DataKeyNames, c.Query.Id.ToString()) == -1)
            {
                BoundField bfId = new BoundField();
                bfId.DataField = c.Query.Id.ToString();
                bfId.Visible = false;
                gvCatalogs.Columns.Add(bfId);

                BoundField bfCatalog = new BoundField();
                bfCatalog.DataField = c.Query.Name.ToString();
                bfCatalog.HeaderText = GetLocalResourceObject("SR_CatalogName").ToString();
                bfCatalog.SortExpression = bfCatalog.DataField;
                bfCatalog.ItemStyle.Font.Bold = true;
                gvCatalogs.Columns.Add(bfCatalog);

                BoundField bfDescription = new BoundField();
                bfDescription.DataField = c.Query.Description.ToString();
                bfDescription.HeaderText = GetLocalResourceObject("SR_Description").ToString();
                bfDescription.SortExpression = bfDescription.DataField;
                gvCatalogs.Columns.Add(bfDescription);

                gvCatalogs.DataKeyNames = new String[] { c.Query.Id.ToString()};
            }

            this.gvCatalogs.DataSource = this.UserAdminCatalogs;
            this.gvCatalogs.DataBind(UserAdminCatalogs.Count);
        }

        /// <summary>
        /// Copies the checkbox of every data row on the current grid page into CatalogState, keyed
        /// by the row's data key, and writes the dictionary back to Session; entries for rows on
        /// other pages keep their earlier values. For example, checking catalog A on page 1 and
        /// moving to page 2 leaves A as true and the other page-1 rows as false.
        /// </summary>
        protected void UpdateCatalogState()
        {
            CheckBox chk;
            foreach (GridViewRow row in gvCatalogs.Rows)
            {
                if (row.RowType == DataControlRowType.DataRow)
                {
                    System.Guid key = (System.Guid)new System.Guid(gvCatalogs.DataKeys[row.RowIndex].Value.ToString());
                    chk = row.FindControl("checkAddCatalog") as CheckBox;
                    if (chk != null)
                    {
                        if (!CatalogState.ContainsKey(key))
                        {
                            CatalogState.Add(key, chk.Checked);
                        }
                        else
                        {
                            CatalogState[key] = chk.Checked;
                        }
                    }
                }
            }
            // Session.Add replaces any existing entry stored under the same key.
            Session.Add(Session_CatalogState, CatalogState);
        }

        /// <summary>
        /// Restores a row's checkbox from CatalogState while the grid binds, so a catalog checked
        /// on an earlier visit to this grid page shows as checked again; rows with no entry keep
        /// the template's default.
        /// </summary>
        protected void gvCatalogs_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType != DataControlRowType.DataRow)
            {
                return;
            }

            CheckBox chk;
            System.Guid key = (System.Guid)gvCatalogs.DataKeys[e.Row.RowIndex][0];

            if (CatalogState.ContainsKey(key))
            {
                chk = e.Row.FindControl("checkAddCatalog") as CheckBox;
                if (chk != null)
                {
                    chk.Checked = CatalogState[key];
                }
            }
        }

        /// <summary>
        /// The current page's checkboxes must be saved before PageIndex changes and the grid
        /// rebinds, or the choices on the rows being left would be lost.
        /// </summary>
        protected void gvCatalogs_PageIndexChanging(object sender, GridViewPageEventArgs e)
        {
            UpdateCatalogState();
            gvCatalogs.PageIndex = e.NewPageIndex;

            BindData();
        }

        /// <summary>
        /// Saves the last visible page's checkboxes first, then walks the full catalog list rather
        /// than the grid rows, so choices from every page are applied.
        /// </summary>
        protected void ibApply_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
        {
            UpdateCatalogState();

            CatalogAdminMembership cam;

            foreach (UserAdminCatalog uac in this.UserAdminCatalogs)
            {
                // Only checked catalogs are acted on; an unchecked one never removes an existing
                // membership.
                if (CatalogState.ContainsKey(uac.Id) && CatalogState[uac.Id])
                {
                    cam = new CatalogAdminMembership();
                    // An existing membership for the same user and catalog is left as it is, so
                    // applying twice creates no duplicate.
                    if (!cam.LoadByUserAndCatalog((Guid)editUser.Id.Value, (Guid)uac.Id))
                    {
                        cam.AddNew();
                        cam.CatalogId = uac.Id;
                        cam.UserId = editUser.Id;
                        cam.Save();
                    }
                }
            }

            UrlParams parms = new UrlParams("~/Classic/Admin/AdminUserCatalogs.aspx");
            // The "N" format writes the id as 32 hex digits without hyphens.
            parms["id"] = ((Guid)editUser.Id.Value).ToString("N");

            RemoveSessionParms();

            Response.Redirect(parms.Url);
        }

        /// <summary>
        /// Discards all choices without saving and returns to the user's catalog list.
        /// </summary>
        protected void ibCancel_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
        {
            UrlParams parms = new UrlParams("~/Classic/Admin/AdminUserCatalogs.aspx");
            parms["id"] = ((Guid)editUser.Id.Value).ToString("N");

            RemoveSessionParms();

            Response.Redirect(parms.Url);
        }

        /// <summary>
        /// Clears nothing, so the choices stay under Session_CatalogState until the next first-time
        /// load of this page removes them.
        /// </summary>
        public override void RemoveSessionParms()
        {

        }

    }
}
