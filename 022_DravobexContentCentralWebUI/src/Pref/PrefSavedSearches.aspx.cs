/*
 * Lists the current user's saved searches in a paged grid and stores the user's auto-execute
 * choice. Page_Load reloads the user options and the search collection on every request. It binds
 * the grid only on first display, and binding repeats on page changes, with the page number kept
 * in session. Each bound row gets a title link, active and public labels, and a delete button
 * hidden from non-administrators on searches without an owner; row commands redirect to the
 * details page with the search id, adding action=delete for deletion.
 */
using System;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI;
using Infragistics.WebUI.WebDataInput;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.NetExt;
using Dravobex.ContentCentral.WebUI.Controls;

namespace Dravobex.ContentCentral.WebUI.Pref
{
	public class PrefSavedSearches : PrefBasePage
	{
        UserOptions uo;
        SavedSearchCollection ssc;
        User currentUser;
        bool isAdmin;
        /// <summary>
        /// Session key holding the grid's current page between requests.
        /// </summary>
        const string sessionSavedSearchesPageNo = "sessionSavedSearchesPageNo";
		#region Standard Stuff
		protected System.Web.UI.HtmlControls.HtmlHead Head1;
		protected System.Web.UI.HtmlControls.HtmlGenericControl body;
		protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected wucPrefTop WucPrefTop1;
        protected System.Web.UI.WebControls.Label labelHeader;

        protected System.Web.UI.HtmlControls.HtmlGenericControl divNoSearches;
        protected System.Web.UI.WebControls.Label labelNoSearches;
        protected DataGridWithPageInfo dgSearches;

        protected System.Web.UI.WebControls.CheckBox chbAutoExecute;
        protected Infragistics.WebUI.WebDataInput.WebImageButton ibApply;
		protected Infragistics.WebUI.WebDataInput.WebImageButton ibCancel;
		#endregion

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            Guid themeId = UITheme.SetSideBarProperties(
                HttpContext.Current,
                this.body,
                null,
                myUtil.GetUserId(this));
            this.Header.Controls.Add(UITheme.CreateCssLink(themeId));

            currentUser = myUtil.GetCurrentUser(this);
            // Computed once per request so each row in dgSearches_ItemDataBound can reuse it.
            isAdmin = currentUser.IsAdministrator();
        }

        
        protected void Page_Load(object sender, EventArgs e)
        {
            // Loaded on postbacks too, so the click and grid handlers work with current data.
            uo = new UserOptions();
            uo.LoadByPrimaryKey(currentUser.Id.Value);

            ssc = new SavedSearchCollection();
            ssc.LoadCurrentUser((Guid)myUtil.GetCurrentUser(this).Id);

            // Binding happens only on first display; dgSearches_PageIndexChanged rebinds when
            // paging.
            if (!IsPostBack)
            {
                chbAutoExecute.Checked = uo.AutoExecuteSearches;
                BindData();
            }
        }

        private void BindData()
        {
            // SetPageFromSession gets the stored page and the item count, and whatever it returns
            // is written back under the same key.
            Session.Add(sessionSavedSearchesPageNo, dgSearches.SetPageFromSession(
                Session[sessionSavedSearchesPageNo], ssc.Count));

            // The hidden column and DataKeyField both use the search id field name from the query,
            // so DataKeys holds each row's id for dgSearches_ItemCommand.
            BoundColumn col = new BoundColumn();
            col.DataField = ((SavedSearchQuery)ssc.Query).SearchId.ToString();
            col.Visible = false;
            this.dgSearches.Columns.Add(col);

			this.dgSearches.DataKeyField = ((SavedSearchQuery)ssc.Query).SearchId.ToString(); //primary key
            this.dgSearches.DataSource = ssc;

            // With no searches the grid is hidden and the empty message is shown instead.
            if (ssc.Count > 0)
            {
                dgSearches.Visible = true;
                divNoSearches.Visible = false;

                dgSearches.DataBind(ssc.Count);
            }
            else
            {
                dgSearches.Visible = false;
                divNoSearches.Visible = true;
            }
        }

        protected void dgSearches_PageIndexChanged(object sender, DataGridPageChangedEventArgs e)
		{
            // Stored first so that SetPageFromSession in BindData picks up the new page.
            Session.Add(sessionSavedSearchesPageNo, e.NewPageIndex);
            BindData();
		}

        protected void dgSearches_ItemDataBound(object sender, DataGridItemEventArgs e)
        {
            // Only data rows carry a SavedSearch; header, footer and pager rows are skipped.
            if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem || e.Item.ItemType == ListItemType.SelectedItem)
            {
                //get the search item
                SavedSearch ss = e.Item.DataItem as SavedSearch;

                // A search with no Owner shows no delete button to non-administrators; the details
                // page clears Owner when an administrator makes a search public.
                if (ss.Owner == null && !isAdmin)
                {
                    ImageButton btn = (ImageButton)e.Item.FindControl("imgBtnDelete");
                    btn.Visible = false;
                }

                //title
                HyperLink hl = (HyperLink)e.Item.FindControl("hlTitle");
                hl.Text = ss.Title;
                // The URL is appended, so the template's NavigateUrl acts as a prefix for the
                // search's own URL.
                hl.NavigateUrl += ss.SearchUrl();

                Label lallowUpdate = (Label)e.Item.FindControl("lblIsActive");
                // These labels are optional in the template. The active label reads No when the id
                // is in the user's hidden list.
                if (lallowUpdate != null)
                {
                    lallowUpdate.Text = uo.HiddenSearches.Contains(ss.SearchId.Value) ? 
                        GetLocalResourceObject("SR_No").ToString() : GetLocalResourceObject("SR_Yes").ToString();
                }

                Label lAllowOwner = (Label)e.Item.FindControl("lblIsPublic");
                if (lAllowOwner != null)
                {
                    // Reading Value requires IsPublic to be set on every listed search.
                    lAllowOwner.Text = ss.IsPublic.Value ? GetLocalResourceObject("SR_Yes").ToString() : 
                        GetLocalResourceObject("SR_No").ToString();
                }
            }
        }

        protected void dgSearches_ItemCommand(object source,
            DataGridCommandEventArgs e)
        {
            if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem || e.Item.ItemType == ListItemType.SelectedItem)
            {
                UrlParams g = null;

                switch (e.CommandName)
                {
                    // Any command other than "Delete" opens the details page.
                    case "Details":
                    default:
						g = new UrlParams("~/Classic/Pref/PrefSavedSearchDetails.aspx");
                        // "N" formats the id as 32 hex digits without hyphens, and the details
                        // page parses it back with new Guid.
                        g["id"] = ((Guid)this.dgSearches.DataKeys[e.Item.ItemIndex]).ToString("N");
                        Response.Redirect(g.Url);
                        break;

                    case "Delete":
						g = new UrlParams("~/Classic/Pref/PrefSavedSearchDetails.aspx");
                        g["id"] = ((Guid)this.dgSearches.DataKeys[e.Item.ItemIndex]).ToString("N");
                        // For this value the details page switches to its delete confirmation.
                        g["action"] = "delete";
                        Response.Redirect(g.Url);
                        break;
                }
            }
        }

        protected void ibApply_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
        {
            // Saved from the checkbox that Page_Load filled from this same setting on first
            // display.
            uo.AutoExecuteSearches= chbAutoExecute.Checked;
            uo.Save();

            RemoveSessionParms();
            Response.Redirect("~/Classic/Pref/PrefMainMenu.aspx");
        }

        protected void ibCancel_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
        {
            RemoveSessionParms();

            Response.Redirect("~/Classic/Pref/PrefMainMenu.aspx");
        }

        public override void RemoveSessionParms()
        {
        }
    }
}
