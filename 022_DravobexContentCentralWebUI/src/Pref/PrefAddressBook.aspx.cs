using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Dravobex.ContentCentral.BusinessObjects;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using Infragistics.Web.UI.GridControls;
using Infragistics.WebUI.WebDataInput;

namespace Dravobex.ContentCentral.WebUI.Pref {
	/// <summary>
	/// Editable personal address book: rows are keyed by the item Guid in "N" form, deletions go
	/// through a checkbox column, and contacts can be imported from a CSV upload.
	/// </summary>
	public class PrefAddressBook : PrefBasePage {
		private Guid currentUserId = Guid.Empty;

		private readonly string keyId = "keyId";
		private readonly string keyContactName = "keyContactName";
		private readonly string keyCompanyName = "keyCompanyName";
		private readonly string keyEmail = "keyEmail";
    private readonly string keyFax = "keyFax";

		private readonly string addFailed = "addFailed";

    /// <summary>
    /// Stays -1 unless a grid page was saved in session on an earlier postback; BindData only
    /// restores paging when it is 0 or more.
    /// </summary>
    private int pageIndexFromSession = -1;

    private readonly string sessionAddressBookPageNumber = "sessionAddressBookPageNumber";

    /// <summary>
    /// Set by the update and delete handlers so the grid binds once, in PreRender, after the
    /// database has changed.
    /// </summary>
    bool bindInPreRender = false;

		protected HtmlGenericControl styleHead;
		protected HtmlGenericControl body;
		protected HtmlForm Form1;
		protected wucPrefTop WucPrefTop1;
		protected Infragistics.Web.UI.WebScriptManager WebScriptManager1;
		protected Label labelHeader;
		protected WebDataGrid wgAddressBook;
		protected WebImageButton igwibDelete;
		protected WebImageButton igwibUploadNew;
		protected Panel panelUpload;
		protected Label labelUploadHeader;
		protected Brettle.Web.NeatUpload.InputFile inputFile;
		protected Brettle.Web.NeatUpload.ProgressBar progressBar;
		protected WebImageButton ibUpload;
		protected WebImageButton ibBack;

		protected override void OnInit (EventArgs e) {
			base.OnInit (e);

			SetThemeProperties ();
		} // end OnInit()

    /// <summary>
    /// Runs after the postback event handlers, so a rebind here shows the rows they just saved or
    /// deleted.
    /// </summary>
    protected override void OnPreRender(EventArgs e) {
			base.OnPreRender(e);

      if (this.bindInPreRender)
      {
        this.BindData();
        this.wgAddressBook.DataBind();
      } // end if
    } // end OnPreRender()

		/// <summary>
		/// Runs in OnInit, before wgAddressBook_Init has set currentUserId, so the lookup uses
		/// Guid.Empty and in practice falls back to the active theme from configuration.
		/// </summary>
		protected void SetThemeProperties () {
			UITheme theme = new UITheme();
			Guid themeId = Guid.Empty;
			UIThemeMember user_Theme = new UIThemeMember();
			if (user_Theme.LoadByPrimaryKey(this.currentUserId)) {
				themeId = user_Theme.UIThemeId.Value;
			} // end if
			else {
				XmlKeyedSection.ActiveTheme activeTheme = new XmlKeyedSection.ActiveTheme();
				themeId = new Guid (activeTheme.ThemeId);
			} // end else
			theme.LoadByPrimaryKey (themeId);

			//Add ig element css to header
			string igcss = null;

			// Each rule is written twice, with and without the IE6 suffix, so both grid class sets
			// get the theme colours.
			igcss = 
			string.Format 
			( ".igg_Header {{ background-color:{0}; color:{1}; }}" 
				, theme.General.MenuBackgroundColor
				, theme.General.MenuFontColor
				);
			igcss += 
			string.Format 
			( "tbody.igg_ItemIE6 tr td {{ background-color:{0}; }}" 
				, theme.Results.RowColor
				);
			igcss += 
			string.Format 
			( "tbody.igg_Item tr td {{ background-color:{0}; }}" 
				, theme.Results.RowColor
				);
			igcss += 
			string.Format 
			( "tbody tr.igg_AltIE6 td {{ background-color:{0}; }}" 
				, theme.Results.AlternateRowColor
				);
			igcss +=
			string.Format
			( "tbody tr.igg_Alt td {{ background-color:{0}; }}"
				, theme.Results.AlternateRowColor
				);
			igcss += 
			string.Format 
			( "tbody tr td.igg_SelectedCellIE6 {{ background-color:{0}; }}" 
				, theme.Results.SelectedRowColor
				);
			igcss +=
			string.Format
			( "tbody tr td.igg_SelectedCell {{ background-color:{0}; }}"
				, theme.Results.SelectedRowColor
				);
			igcss += 
			string.Format 
			( ".igg_Pager {{ background-color:{0}; }}" 
				, theme.General.MenuBackgroundColor
				);
			igcss += 
			string.Format 
			( ".igg_PageLink {{ color:{0}; }}" 
				, theme.General.MenuFontColor
				);
			igcss += 
			string.Format 
			( ".igg_PageCurrent {{ color:{0}; }}" 
				, theme.General.MenuFontColor
				);
			igcss += 
			string.Format 
			( ".igg_FilterRow {{ color:{0}; }}" 
				, theme.General.FontHighlightColor
				);
			igcss += 
			string.Format 
			( ".igg_FilterRuleDropDownSelectedItem {{ background-color:{0}; }}" 
				, theme.Results.SelectedRowColor
				);
			igcss += 
			string.Format 
			( ".igg_FilterRuleDropDownHoverItem {{ background-color:{0}; }}" 
				, theme.Results.SelectedRowColor
				);
			igcss += 
			string.Format 
			( ".igg_FilterRuleDropDown {{ color:{0}; }}" 
				, theme.General.FontColor
				);

			// Appended, not replaced, so any style text already in the page stays.
			this.styleHead.InnerText += igcss;
		} // end SetThemeProperties()

		/// <summary>
		/// The user id and the saved page index must be ready before InitGrid binds, since BindData
		/// uses both.
		/// </summary>
		protected void wgAddressBook_Init (object sender, EventArgs e) {
      this.currentUserId = myUtil.GetUserId(this);

      // Only a fresh visit clears the page number; postbacks keep the grid on the page last
      // viewed.
      if (!IsPostBack)
      {
        // if this is the initial load of the page, forget where we were before
        Session.Remove(sessionAddressBookPageNumber);
      } // end if
      else if (Session[sessionAddressBookPageNumber] != null)
        // if there is a page number stored in the Session object, use it
        this.pageIndexFromSession = (int)Session[sessionAddressBookPageNumber];

      this.InitGrid();
		} // end wgAddressBook_Init()

		protected void InitGrid () {

			Guid themeId = UITheme.SetSideBarProperties (
				HttpContext.Current, 
				this.body, 
				null, // no need for the logo image on this page
				this.currentUserId
				);

			this.Header.Controls.Add (UITheme.CreateCssLink (themeId));

			// initialize the grid by adding its columns and then binding data to it
			BoundDataField col_id = new BoundDataField ();
			col_id.Key = this.keyId;
			col_id.Type = typeof (String);
			col_id.Hidden = true;
			this.wgAddressBook.Columns.Add (col_id);

			BoundDataField col_contactName = new BoundDataField ();
			col_contactName.Key = this.keyContactName;
			col_contactName.Header.Text = GetLocalResourceObject ("SR_Header_ContactName").ToString ();
			col_contactName.Type = typeof (String);
			this.wgAddressBook.Columns.Add (col_contactName);

			BoundDataField col_companyName = new BoundDataField ();
			col_companyName.Key = this.keyCompanyName;
			col_companyName.Header.Text = GetLocalResourceObject ("SR_Header_CompanyName").ToString ();
			col_companyName.Type = typeof (String);
			this.wgAddressBook.Columns.Add (col_companyName);

			BoundDataField col_email = new BoundDataField ();
			col_email.Key = this.keyEmail;
			col_email.Header.Text = GetLocalResourceObject ("SR_Header_Email").ToString ();
			col_email.Type = typeof (String);
			this.wgAddressBook.Columns.Add (col_email);

      BoundDataField col_fax = new BoundDataField();
      col_fax.Key = this.keyFax;
      col_fax.Header.Text = GetLocalResourceObject("SR_Header_Fax").ToString();
      col_fax.Type = typeof(String);
      this.wgAddressBook.Columns.Add(col_fax);

			this.BindData ();
		} // end InitGrid()

    protected void BindData() {
			// create the dataset
			DataSet dsAddressBookItems = new DataSet();

			// create a new datatable in it and add columns to it
			DataTable dtContacts = new DataTable();
      DataColumn col_id = new DataColumn(this.keyId, typeof(String));
			dtContacts.Columns.Add (col_id);
			dtContacts.Columns.Add (new DataColumn(this.keyContactName, typeof(String)));
			dtContacts.Columns.Add (new DataColumn(this.keyCompanyName, typeof(String)));
			dtContacts.Columns.Add (new DataColumn(this.keyEmail, typeof(String)));
      dtContacts.Columns.Add(new DataColumn(this.keyFax, typeof(String)));
			// The Guid string key lets the grid find rows through DataKeyFields.
			dtContacts.PrimaryKey = new DataColumn[] { col_id }; 
			dsAddressBookItems.Tables.Add (dtContacts);

			// load the addressbook item and iterate through the collection
			UserAddressBookItemCollection collItems = new UserAddressBookItemCollection();

			if (collItems.LoadByUser (this.currentUserId)) {
				foreach (UserAddressBookItem item in collItems) {
					// add each item to the datatable
					DataRow row = dtContacts.NewRow();
          row[this.keyId] = item.Id.Value.ToString("N");
					row[this.keyContactName] = item.ContactName;
					row[this.keyCompanyName] = item.CompanyName;
					row[this.keyEmail] = item.Email;
          row[this.keyFax] = item.Fax;
					dtContacts.Rows.Add (row);
				} // end foreach
			} // end if
      // The page index is set before the data source is attached so the restored page is the one
      // shown.
      if (this.pageIndexFromSession > -1)
        this.wgAddressBook.Behaviors.Paging.PageIndex = this.pageIndexFromSession;
			this.wgAddressBook.ClearDataSource();
			this.wgAddressBook.DataSource = dsAddressBookItems;
			this.wgAddressBook.DataKeyFields = this.keyId;
		} // end BindData()

    /// <summary>
    /// Saved in session because the columns and data are rebuilt on every request and the index
    /// would otherwise return to the first page.
    /// </summary>
    protected void wgAddressBook_PageIndexChanged(object sender, PagingEventArgs e) {
      this.pageIndexFromSession = this.wgAddressBook.Behaviors.Paging.PageIndex;
      this.Session.Add(this.sessionAddressBookPageNumber, this.pageIndexFromSession);
    } // end wgAddressBook_PageIndexChanged()

		protected void wgAddressBook_RowAdding (object sender, RowAddingEventArgs e) {
			// add an item to the AddressBook for the current user
			if (0 < e.Values.Count) {
				UserAddressBookItem item = new UserAddressBookItem();
				

				// make sure the item doesn't already exist
				string contactName = (string) e.Values[this.keyContactName];
				string email = (string) e.Values[this.keyEmail];
				string fax = (string) e.Values[this.keyFax];

				bool valid = true;

				string errorText = "";

				// A blank contact name takes the email, else the fax; with none of the three the
				// row is rejected.
				if (string.IsNullOrEmpty(contactName)) {
					if (!string.IsNullOrEmpty(email)) {
						contactName = email;
					} else if (!string.IsNullOrEmpty(fax)) {
						contactName = fax;
					} else {
						valid = false;
						errorText = GetLocalResourceObject("SR_Error_Invalid").ToString();
					} // end else
				} // end if

				// Contact names are unique per user; an existing match rejects the add.
				if (valid && item.LoadByUserAndContactName (this.currentUserId, contactName)) {
					valid = false;
					errorText = GetLocalResourceObject("SR_Error_Duplicate").ToString();
				} // end if

				if (valid) {
					// A name equal to one of the error texts is refused, so an error text shown in
					// a cell cannot be saved back as a contact.
					if (contactName == GetLocalResourceObject ("SR_Error_Duplicate").ToString()
                      || contactName == GetLocalResourceObject("SR_Error_Invalid").ToString()) {
						errorText = contactName;
						valid = false;
					} // end if
				} // end if

				if(valid) { 
					item = new UserAddressBookItem();

					// this item is valid, continue with the processing
					item.AddNew();
          item.UserId = this.currentUserId;
          item.ContactName = contactName;
          if (e.Values.ContainsKey(this.keyCompanyName) && e.Values[this.keyCompanyName] != null)
            item.CompanyName = (string)e.Values[this.keyCompanyName];
          if (e.Values.ContainsKey(this.keyEmail) && e.Values[this.keyEmail] != null)
            item.Email = (string)e.Values[this.keyEmail];
          if (e.Values.ContainsKey(this.keyFax) && e.Values[this.keyFax] != null)
            item.Fax= (string)e.Values[this.keyFax];
					item.Save();

					// set the new key value for the row
					if (item.Id.HasValue) {
						if (e.Values.ContainsKey(this.keyId)) {
                            e.Values[this.keyId] = item.Id.Value.ToString("N");
						} // end if
						else {
                            e.Values.Add(this.keyId, item.Id.Value.ToString("N"));
						} // end else
					} // end if

					// re-do the data source from the database
					this.BindData();
				} // end if
			} // end if
		} // end wgAddressBook_RowAdding()

		protected void wgAddressBook_RowUpdating (object sender, RowUpdatingEventArgs e) {
			// update the row in the database
			bool somethingChanged = false;

			// See if the row is actually dirty before continuing
			foreach (System.Collections.DictionaryEntry de in e.Values) {
				if (!e.OldValues.ContainsKey (de.Key)
					|| e.OldValues [de.Key] != de.Value)
				{
					somethingChanged = true;
					break;
				} // end if
			} // end foreach

			if (!somethingChanged) {
				return;
			} // end if

			bool valid = true;

			// first get the contact info
			GridRecord row = this.wgAddressBook.Rows.FromIDPair(e.RowID);
			if (row != null) {
				// A row whose key is the add failure marker is not updated; its key is cleared so
				// a later attempt can go on.
				if ((string)row.DataKey [0] == this.addFailed) {
					// If this record never got an ID because the add process failed in a previous step, 
					// remove the invalid GUID and retry
					row.DataKey [0] = null;
					valid = false;
				} // end if

				if (valid) {
					// A null key becomes the empty Guid so the Guid constructor does not throw;
					// that id loads no record and nothing is saved.
					if (row.DataKey [0] == null) {
						row.DataKey [0] = Guid.Empty.ToString("N");
					} // end if

					Guid idContactBusinessCard = new Guid((string) row.DataKey [0]);
					UserAddressBookItem contact = new UserAddressBookItem();
					// The owner check stops an id posted from the client from editing another
					// user's contact.
					if (contact.LoadByPrimaryKey (idContactBusinessCard) && contact.UserId == this.currentUserId) {
						string newContactName = (string) e.Values [keyContactName];

						// find out if there's another contact with the same name in the same address book
						UserAddressBookItem dupItem = new UserAddressBookItem();
						if (dupItem.LoadByUserAndContactName (this.currentUserId, newContactName)) {
							
							// another contact found with the new contactname; if it's not this one, 
							// then error without updating
							if (dupItem.Id.Value != contact.Id.Value) {
								row.Items.FindItemByKey (this.keyContactName).Text = contact.ContactName + " (Error: Duplicate Value)";
							} // end if

							else {
							// otherwise no problem, this is the same one we're updating, so it's ok
							contact.ContactName = newContactName;
							} // end else
						
						} // end if
						else {
							contact.ContactName = newContactName;
						} // end else
						contact.CompanyName = (string) e.Values [keyCompanyName];
						contact.Email = (string) e.Values [keyEmail];
						contact.Fax = (string) e.Values [keyFax];
						contact.Save();

						// don't want to bind twice because then the page will show the cached values until a refresh
						// so just setting this flag will let us DataBind in PreRender like we normally do
						this.bindInPreRender = true;
					} // end if
				} // end if
			} // end if
		} // end wgAddressBook_RowUpdating()

		protected void igwibDelete_Click (object sender, ButtonEventArgs e) {
			// loop through each checked row and delete it
			UserAddressBookItemCollection colAddressBookItems = new UserAddressBookItemCollection();

			foreach (GridRecord row in this.wgAddressBook.Rows) { 
				// if the row hasn't gotten an id yet, we don't care about it because it can't be selected in the data grid
				Guid itemId;
				// Keys that are not valid Guid strings count as empty and are skipped instead of
				// stopping the whole delete.
				try { 
					itemId = new Guid((string) row.DataKey [0]);
				} // end try
				catch {						
					// probably failed because the row is allowing editing because of a previous error
					// and it contains a blank Guid; no problem, it's a blank GUID so just ignore it
					itemId = Guid.Empty;
				} // end catch
				if (itemId != Guid.Empty 
					&& (bool) row.Items.FindItemByKey("colRowCheck").Value) {
					UserAddressBookItem item = new UserAddressBookItem();
					// Only items owned by the current user are put in the collection, so every
					// checked row is deleted in one Save.
					if (item.LoadByPrimaryKey (itemId) && item.UserId == this.currentUserId) {
						colAddressBookItems.AttachEntity (item);
					} // end if
				} // end if
			} // end foreach

			if (colAddressBookItems.Count > 0) {
				colAddressBookItems.MarkAllAsDeleted();
				colAddressBookItems.Save();

				// don't want to bind twice because then the page will show the cached values until a refresh
				// so just setting this flag will let us DataBind in PreRender like we normally do
				this.bindInPreRender = true;
			} // end if
		} // end igwibDelete_Click()

		protected void igwibUploadNew_Click(object sender, ButtonEventArgs e)
		{
			// Hide Upload button and show Upload panel
			this.igwibUploadNew.Visible = false;
			this.panelUpload.Visible = true;
		} // end igwibUploadNew_Click()

		protected void ibUpload_Click (object sender, ButtonEventArgs e) {
			if (inputFile.HasFile) {
				List<String[]> ourData = new List<String[]>();

				try	{
					// read the data file and load it into our "database" - an ASP.NET List<>
					using (StreamReader reader = new StreamReader(inputFile.FileContent)) {
						List<string> emailsExisting = new List<string>();
						// Peek returns -1 at the end of the stream; it is 0 only for a NUL
						// character, so a line starting with one also ends the read.
						while (reader.Peek () > 0) {
							try {
								string line = reader.ReadLine ();
								// The split is on plain commas with no quote handling, so a quoted
								// field that contains a comma moves the columns along.
								string[] dataArray = line.Split(new string[] { "," }, StringSplitOptions.None);
                // Lines are de-duplicated on the lowercase first column; a later line with the
                // same name is dropped.
                if (!emailsExisting.Contains(dataArray[0].ToLower()))
                {
                  emailsExisting.Add(dataArray[0].ToLower());
                  ourData.Add(dataArray);
                }
							} // end try
							catch {
								// Any failure on a line ends reading; the lines already read are
								// still imported.
								break;
							} // end catch
						} // end while
					} // end using

					// delete the uploaded file
					this.inputFile.Dispose();
				} // end try
				catch {
					// On a read error the finally block below still runs and imports whatever was
					// read before the failure.
					return;
				} // end catch
				finally { 
					// insert rows into the addressbook
					UserAddressBookItemCollection itemsNew = new UserAddressBookItemCollection();
					Regex regxEmail = new Regex (Dravobex.ContentCentral.BusinessObjects.User.regxEmail);

					foreach (String[] newRow in ourData) {
						// if the same contact already exists, use that one
						UserAddressBookItem item = new UserAddressBookItem();
						// The lookup uses the untrimmed name while the saved name is trimmed, so a
						// name with padding can create a second record.
						if (item.LoadByUserAndContactName (this.currentUserId, newRow [0])) { //contactname
							itemsNew.AttachEntity(item);
						} // end if
						else { // otherwise add a new database record
							item = itemsNew.AddNew();
							item.UserId = this.currentUserId;
						} // end else

						// add or update the fields
            item.ContactName = newRow[0].Trim();
						if (newRow.Length > 1) item.CompanyName = newRow [1].Trim(); 
						// An email is stored only when it matches the user email pattern;
						// otherwise the field is left as it was.
						if (newRow.Length > 2 && regxEmail.IsMatch (newRow [2].Trim()))
							item.Email = newRow [2].Trim();
            if (newRow.Length > 3) item.Fax = newRow[3].Trim();
					} // end foreach

					// One failing record makes the whole Save fail, and the error is swallowed.
					try {
						itemsNew.Save();
					} // end try
					catch {
						// do nothing, because there were probably just records in the file that conflicted
					} // end catch

					// add rows to the WebDataGrid
					this.BindData ();
					this.wgAddressBook.DataBind();

					// Show Upload button and hide Upload panel
					this.igwibUploadNew.Visible = true;
					this.panelUpload.Visible = false;
				} // end finally
			} // end if
		} // end ibUpload_Click()

		protected void ibBack_Click (object sender, ButtonEventArgs e) {
			this.RemoveSessionParms();
			this.Response.Redirect ("~/Classic/Pref/PrefMainMenu.aspx");
		} // end ibBack_Click()

		/// <summary>
		/// Left empty on purpose; the main menu page clears the session parameters.
		/// </summary>
		public override void RemoveSessionParms () {
			// do nothing, the main menu will do it
		} // end RemoveSessionParms()
	} // end class
} // end namespace
