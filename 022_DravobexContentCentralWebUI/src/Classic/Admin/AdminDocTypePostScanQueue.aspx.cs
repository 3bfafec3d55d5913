/*
 * Lets an administrator choose which user is stored as a document type's NonQCardUser. OnInit
 * loads the document type whose id the base page holds in _editDocTypeId, or returns to the
 * document type list when there is none. OnLoad fills the catalog and type labels on the first
 * request only, together with a drop-down of every user who has permission on the type, directly
 * or through a group. ibApply_Click writes the chosen user id back to the stored type, and both
 * buttons end on the same list page.
 */
using System;
using System.Collections;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Infragistics.WebUI.WebDataInput;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.WebUI.Admin;

namespace Dravobex.ContentCentral.WebUI.Classic.Admin
{
    public class AdminDocTypePostScanQueue : DocTypeAdminForAnyCatalogBasePage
    {
        protected HtmlForm form1;
        protected wucAdminTop WucAdminTop1;
        protected Label Label4;
        protected Label Label12;
        protected Label labelCatalogName;
        protected HtmlTableRow trCatalogDescription;
        protected Label Label13;
        protected Label labelCatalogDescription;
        protected Label Label5;
        protected Label labelDocType;
        protected HtmlTableRow trDocTypeDescription;
        protected Label Label6;
        protected Label labelDocTypeDescription;
        protected HtmlGenericControl labelUser;
        protected DropDownList listUser;
        protected WebImageButton ibApply;
        protected WebImageButton ibCancel;

        /// <summary>
        /// Loaded in OnInit on every request, including postbacks, so OnLoad and ibApply_Click can
        /// read its Id without another lookup.
        /// </summary>
        DocType editDocType = new DocType();

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            // The one-argument Response.Redirect ends the request, so OnLoad never runs with an
            // unloaded editDocType.
            if (_editDocTypeId == Guid.Empty)
            {
                RemoveSessionParms();
                Response.Redirect("~/Classic/Admin/Catalogs/AdminDocTypes.aspx");
            }
            else
            {
                editDocType.LoadByPrimaryKey(_editDocTypeId);
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Permissions are loaded on every request but are read only inside the first-request
            // branch below.
            DocTypePermissionCollection dtpCol = new DocTypePermissionCollection();
            dtpCol.LoadByDocType(editDocType.Id.Value);

            if (!IsPostBack)
            {
                // Load panel info
                labelCatalogName.Text = editDocType.UpToCatalogByCatalogId.Name;

                // An empty description hides the whole table row rather than leaving a blank
                // label.
                if (!(string.IsNullOrEmpty(editDocType.UpToCatalogByCatalogId.Description)))
                {
                    labelCatalogDescription.Text = editDocType.UpToCatalogByCatalogId.Description;
                }
                else
                {
                    trCatalogDescription.Visible = false;
                }

                labelDocType.Text = editDocType.Name;

                if (!(string.IsNullOrEmpty(editDocType.Description)))
                {
                    labelDocTypeDescription.Text = editDocType.Description;
                }
                else
                {
                    trDocTypeDescription.Visible = false;
                }

                // Load user dropdown
                SortedList users = new SortedList(System.Collections.CaseInsensitiveComparer.DefaultInvariant);
                // Keys are domain user names compared case-insensitively, so the list binds in
                // alphabetical order; values are user ids as strings.
                foreach (DocTypePermission dtPermission in dtpCol)
                {
                    if (dtPermission.TypeEnum == GuidType.User)
                    {
                        User user = new User();
                        user.LoadByPrimaryKey(dtPermission.UserId.Value);

                        // A user with both a direct grant and a group grant, or with two group
                        // grants, reaches this point more than once; the value check keeps a
                        // single entry. SortedList.Add throws on a repeated key, so two different
                        // users whose names match ignoring case would fail here.
                        if (!(users.ContainsValue(user.Id.Value.ToString())))
                        {
                            users.Add(user.DomainUserName, user.Id.Value.ToString());
                        }
                    }
                    else if (dtPermission.TypeEnum == GuidType.Group)
                    {
                        // Each member of a permitted group is added as an individual user.
                        GroupMembershipCollection gmCol = GroupMembershipCollection.LoadByGroupOrderedByName(dtPermission.GroupId.Value);
                        foreach (GroupMembership gmMember in gmCol)
                        {
                            User user = new User();
                            user.LoadByPrimaryKey(gmMember.UserId.Value);

                            if (!(users.ContainsValue(user.Id.Value.ToString())))
                            {
                                users.Add(user.DomainUserName, user.Id.Value.ToString());
                            }
                        }
                    }
                }

                // Load the listbox
                listUser.DataSource = users;
                // Binding a SortedList yields DictionaryEntry items, so Key becomes the shown name
                // and Value the submitted id.
                listUser.DataTextField = "Key";
                listUser.DataValueField = "Value";
                listUser.DataBind();

                // Preselects the stored user by id string; with no stored value the first name in
                // sort order stays selected.
                if (editDocType.NonQCardUser.HasValue)
                {
                    listUser.SelectedValue = editDocType.NonQCardUser.Value.ToString();
                }
            }
        }

        protected void ibApply_Click(object sender, ButtonEventArgs e)
        {
            try
            {
                DocType docType = new DocType();
                docType.LoadByPrimaryKey(editDocType.Id.Value);
                // An empty list submits an empty SelectedValue, which makes the Guid constructor
                // throw. The empty catch then skips the save, and the redirect below still runs.
                docType.NonQCardUser = new Guid(listUser.SelectedValue);
                docType.Save();
            }
            catch { }

            RemoveSessionParms();
            Response.Redirect("~/Classic/Admin/Catalogs/AdminDocTypes.aspx");
        }

        protected void ibCancel_Click(object sender, ButtonEventArgs e)
        {
            RemoveSessionParms();
            Response.Redirect("~/Classic/Admin/Catalogs/AdminDocTypes.aspx");
        }

        public override void RemoveSessionParms()
        {

        }
    }
}
