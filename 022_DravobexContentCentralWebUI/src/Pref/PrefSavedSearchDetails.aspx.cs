/*
 * Edits or deletes one saved search, chosen by the id query value. Page_Load runs on every request
 * and loads the search, the current user and that user's options before any button handler runs.
 * With action=delete it shows a confirmation panel, otherwise the edit panel. Applying saves the
 * user's hidden-search list and then the search itself, with the title and public flag gated by
 * ownership and administrator rights; confirming marks the search deleted within the current
 * user's collection, and every button ends with a redirect to the saved searches list.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.NetExt;
using Infragistics.WebUI.WebDataInput;
using System.Diagnostics;
using System.Web.UI.HtmlControls;
using Dravobex.ContentCentral.WebUI.Controls;

namespace Dravobex.ContentCentral.WebUI.Pref
{
	public class PrefSavedSearchDetails : PrefBasePage
	{

        /// <summary>
        /// Per-user options; its HiddenSearches list decides whether a search counts as active for
        /// this user.
        /// </summary>
        UserOptions uo;
        SavedSearch ss;
        Guid searchId;
        User currentUser;
        /// <summary>
        /// True only when the action query value is exactly "delete".
        /// </summary>
        bool delete;

		#region Standard Stuff
		protected System.Web.UI.HtmlControls.HtmlGenericControl body;
		protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected wucPrefTop WucPrefTop1;
        protected Panel pnlUpdate;
        protected Label labelHeader;

        protected Label lblTitle;
        protected TextBox txtTitle;
        protected CheckBox chbIsActive;
        protected CheckBox chbIsPublic;
        protected Panel pnlDelete;

        protected Label lblDeleteConfirm;
        protected Label lblWarning;

        protected WebImageButton ibConfirm;
        protected WebImageButton ibApply;
        protected WebImageButton ibCancel;
		#endregion

        protected override void OnInit(EventArgs e)
        {
            Guid themeId = UITheme.SetSideBarProperties(
                HttpContext.Current,
                this.body,
                null,
                myUtil.GetUserId(this));
            this.Header.Controls.Add(UITheme.CreateCssLink(themeId));
            base.OnInit(e);
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // A missing or malformed id makes the Guid constructor throw. The list page sends the
            // 32-digit "N" form, which this constructor accepts.
            searchId = new Guid(Request["id"]);
            delete = Request["action"] == "delete";

            ss = new SavedSearch();
            ss.LoadByPrimaryKey(searchId);

            currentUser = myUtil.GetCurrentUser(this);

            uo = new UserOptions();
            uo.LoadByPrimaryKey(currentUser.Id.Value);
            
            // Panel and button visibility are set on every request, postbacks included, so the
            // chosen mode holds through the button click.
            if (delete)
            {
                this.ibApply.Visible = false;
                this.ibConfirm.Visible = true;
                this.pnlDelete.Visible = true;
                this.pnlUpdate.Visible = false;
                this.lblDeleteConfirm.Text = string.Format(GetLocalResourceObject("SR_LabelConfirmDelete").ToString(), ss.Title);
            }
            else
            {
                this.ibApply.Visible = true;
                this.ibConfirm.Visible = false;
                this.pnlDelete.Visible = false;
                this.pnlUpdate.Visible = true;
                SetValues();
            }
        }

        private void SetValues()
        {
            // Filled only on first display, so values the user posted back are not overwritten by
            // stored ones before ibApply_Click reads them.
            if (!IsPostBack)
            {
                // Only the owner or an administrator may rename the search.
                this.txtTitle.Enabled = this.ss.Owner == currentUser.Id 
                                        || currentUser.IsAdministrator();
                this.txtTitle.Text = ss.Title;
                // A null IsPublic shows as unchecked.
                this.chbIsPublic.Checked = ss.IsPublic ?? false;
                // The box is checked unless the search id is in the user's hidden list.
                this.chbIsActive.Checked = !this.uo.HiddenSearches.Contains(searchId);
                this.chbIsPublic.Enabled = currentUser.IsAdministrator();
            }
        }

		protected void ibApply_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
		{
            // We need to refetch the entity because when we do the batch clear and ignore, if
            // we do the IsPublic update first the object in ss will have Owner = NULL, and will subsequently
            // fail the "If" statement below which will cause the Title to go unwritten...even if the
            // logged in user is/will be an admin...

            ss = new SavedSearch();
            ss.LoadByPrimaryKey(searchId);

            if (currentUser.IsAdministrator())
            {
                // Administrators decide publicity, and ownership follows it: a public search gets
                // no owner, and a private one becomes owned by the administrator who saved it.
                ss.IsPublic = chbIsPublic.Checked;
                if (ss.IsPublic.GetValueOrDefault()) ss.Owner = null;
                else ss.Owner = currentUser.Id;
            }

            //assign title
            if (ss.Owner == currentUser.Id || currentUser.IsAdministrator())
            {
                // For non-administrators this depends only on the stored Owner; for administrators
                // the check passes whatever Owner was set above.
                this.ss.Title = txtTitle.Text;
            }
            
            //assign Hidden/IsActive and save the changes to the user options if it needs to be updated
            if (chbIsActive.Checked)
            {
                uo.HiddenSearches.Remove(searchId);
            }
            else
            {
                uo.HiddenSearches.Add(searchId);
            }

            // User options are saved before the search and whether or not the title could be
            // changed, so the active choice persists on its own.
            uo.Save();

            LogHelper.Log("Saved Search \"" + ss.Title + "\" (" + ss.SearchId.ToString() + ") has been updated as requested by " + currentUser.UserName,
                            TraceEventType.Verbose, "Search");

            //and finally save the savedsearch object
            ss.Save();

            RemoveSessionParms();
            Response.Redirect("~/Classic/Pref/PrefSavedSearches.aspx");
		}

        protected void ibConfirm_Click(object sender, ButtonEventArgs e)
        {
            SavedSearchCollection coll = new SavedSearchCollection();
            // Deletion works through the collection LoadCurrentUser returns, and the search must
            // be in it: FirstOrDefault yields null for an id outside the collection, and its Title
            // is read next. The local ss hides the field of the same name.
            coll.LoadCurrentUser((Guid)currentUser.Id);

            //get the search for current object
            SavedSearch ss = coll
                                .Where(p => p.SearchId == this.searchId)
                                .FirstOrDefault();

            //delete this search
            LogHelper.Log("Saved Search \"" + ss.Title + "\" (" + ss.SearchId.ToString() + ") has been deleted as requested by " + currentUser.UserName,
                            TraceEventType.Verbose, "Search");
            // MarkAsDeleted only flags the entity; the deletion is written when coll.Save runs
            // below.
            ss.MarkAsDeleted();

            //save the entire collection
            coll.Save();
            
            RemoveSessionParms();
            Response.Redirect("~/Classic/Pref/PrefSavedSearches.aspx");
        }

        protected void ibCancel_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
        {
            RemoveSessionParms();

            Response.Redirect("~/Classic/Pref/PrefSavedSearches.aspx");
        }

        public override void RemoveSessionParms()
        {
        }
    }
}
