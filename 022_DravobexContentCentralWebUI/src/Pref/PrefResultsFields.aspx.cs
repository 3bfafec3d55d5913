/*
 * Lets a user choose, for one grid type, which columns appear in the results grid and in what
 * order. The first load fills the grid-type list and loads the saved columns, or generated
 * defaults, into three list boxes: grid fields, system fields and chosen results fields. The
 * loaded column collection is kept in session so that postbacks can restore it. Add, Remove, Up
 * and Down only rearrange the list boxes. Apply deletes the saved rows for the grid type and
 * writes the chosen columns in list order, then every DocType column from the session collection,
 * then a hidden "x_Hidden" column.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Licensing;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.WebUI.Pref
{
	public class PrefResultsFields :PrefBasePage
	{
		private User currentUser; 

		/// <summary>
		/// The session key under which the loaded column collection survives postbacks;
		/// ibApply_Click reads DocType columns from that collection.
		/// </summary>
		private const string SessionGridItems = "SessionGridItems";
		private GridColumn.ColumnInfoCollection GridItems = new GridColumn.ColumnInfoCollection();

		private DocPropsSettings docPropSettings = new DocPropsSettings();

		/// <summary>
		/// Set by LoadGridResultsFields, which runs on first load and on a grid-type change;
		/// ibApply_Click fetches it again for itself.
		/// </summary>
		private GridColumn.ColumnInfoCollection masterColumnInfoForGridType;

		/// <summary>
		/// Set only by LoadGridResultsFields; it is used there to filter and fill the system-field
		/// list.
		/// </summary>
		private GridColumn.ColumnInfoCollection masterColumnInfoForSystemType;

		protected HtmlGenericControl body;
		protected HtmlForm Form1;
		protected wucPrefTop WucPrefTop1;
		protected Label labelHeader;
		protected Label Label1;
		protected DropDownList listGridType;
		protected ListBox lbGridFields;
		protected Label Label2;
		protected ListBox lbSystemFields;
		protected ImageButton ibAdd;
		protected ImageButton ibRemove;
		protected Label Label4;
		protected ListBox lbResultsFields;
		protected ImageButton ibUp;
		protected ImageButton ibDown;
		protected Panel panelBrowserWarning;
		protected Label labelBrowserWarning;
		protected Infragistics.WebUI.WebDataInput.WebImageButton ibApply;
		protected Infragistics.WebUI.WebDataInput.WebImageButton ibBack;
		protected Panel panelConfirmation;
		protected Label labelConfirmation;

		/// <summary>
		/// Parses the dropdown's value, an enum member name, back into the enum. Enum.Parse throws
		/// if the value is empty or not a member name.
		/// </summary>
		private GridColumn.TypeOfGrid SelectedGridType
		{
			get
			{
				return (GridColumn.TypeOfGrid)Enum.Parse(typeof(GridColumn.TypeOfGrid), 
						listGridType.SelectedValue);
			}
		}

		
		protected override void OnInit(EventArgs e)
		{
			base.OnInit(e);
            
            // The user is loaded in OnInit so that OnLoad and every click handler can rely on
            // currentUser.
            currentUser = myUtil.GetCurrentUser(this);
            
            // the following statement formats the page according to company theme
            Guid sideBarTabId = UITheme.SetSideBarProperties(System.Web.HttpContext.Current, this.body, null, currentUser.Id.Value);
            this.Header.Controls.Add(UITheme.CreateCssLink(sideBarTabId));
        }

		//==========================================================================
		// Event:   Page_Load
		// Purpose: Initialize the panels
		//==========================================================================
		protected  override void OnLoad(EventArgs e)
        {
			base.OnLoad(e);
		
			// Put user code to initialize the page here
			if (IsPostBack)
			{
				// If the session entry is gone, GridItems stays an empty collection, and Apply
				// then writes no DocType columns.
				if (Session[SessionGridItems] != null)
				{
					GridItems = (GridColumn.ColumnInfoCollection)Session[SessionGridItems];
				}
			}
			else
			{
				// Clears any collection left from an earlier visit before the grid type is loaded
				// again.
				Session.Remove(SessionGridItems); //Fix for bug 15693.

				FillGridTypeCombo();
				LoadGridResultsFields();
			}

            // The warning shows only when the Browse Catalog grid is selected. The confirmation is
            // hidden on every load, and ibApply_Click turns it back on after a save.
            panelBrowserWarning.Visible = SelectedGridType == GridColumn.TypeOfGrid.BrowseCatalog;
            panelConfirmation.Visible = false;
		}

		private void FillGridTypeCombo()
		{
			// SortedList is keyed by the localized display name, so the dropdown is sorted by the
			// text users see. Its Add throws if two names localize to the same text or a resource
			// lookup returns null.
			SortedList sortedList = new SortedList();
			List<string> gridTypes;
            // Guests can configure only the Notifications grid.
            if (currentUser.IsGuest)
            {
                gridTypes = new List<string>();
                gridTypes.Add("Notifications");
            }
            else
            {
                // Starts from every grid-type name and removes the types that are not offered.
                // List.Remove ignores names that are not present.
                gridTypes = new List<string>(Enum.GetNames(typeof(GridColumn.TypeOfGrid)));
                gridTypes.Remove("SearchResultsInFolder");
                gridTypes.Remove("SearchResultsInAllFolders");
                gridTypes.Remove("OperationResults");
                gridTypes.Remove("UserProfile");
                gridTypes.Remove("ApprovalDetailInfo");
                gridTypes.Remove("MyRoutedDocuments");
                gridTypes.Remove("MyApprovalFolder");


                UserLicense userLic = new UserLicense();
                // These two editions drop further grid types; any other edition keeps the full
                // remaining list.
                switch (userLic.Edition)
                {
                    case ContentCentralEdition.DocManagementSearch:
                        gridTypes.Remove("Notifications");
                        gridTypes.Remove("Approvals");
                        gridTypes.Remove("FolderManagement");
                        gridTypes.Remove("FolderManagementResults");
                        gridTypes.Remove("UserFileDirectory");
                        break;
                    case ContentCentralEdition.DocManagementOem:
                        gridTypes.Remove("RecycleBin");
                        gridTypes.Remove("RecycleBinResults");
                        gridTypes.Remove("Notifications");
                        gridTypes.Remove("Approvals");
                        gridTypes.Remove("FolderManagement");
                        gridTypes.Remove("FolderManagementResults");
                        gridTypes.Remove("UserFileDirectory");
                        break;
                }
			}


			foreach(string name in gridTypes)
			{
                // DocumentUpdate and DocumentHistory are never offered, even when present in
                // gridTypes.
                if (name != "DocumentUpdate"
                    && name != GridColumn.TypeOfGrid.DocumentHistory.ToString())
				sortedList.Add(Dravobex.ContentCentral.BusinessObjects.ResourceFiles.LocalizedResources.ResourceManager.GetString("SR_GridType_" + name), name); 
			}

			// Key, the display text, becomes the visible text, and Value, the enum name, becomes
			// the item value that SelectedGridType parses.
			listGridType.DataSource = sortedList;
			listGridType.DataTextField = "Key";
			listGridType.DataValueField = "Value";
			listGridType.DataBind();
			listGridType.SelectedValue = GridColumn.TypeOfGrid.BrowseCatalog.ToString();  //Folder Browser grid selected by default.
		}

		private void LoadGridResultsFields()
		{
			GridResultsFieldCollection grfColl = new GridResultsFieldCollection();
			// When no saved rows load for this user and grid type, defaults are generated from the
			// grid type currently selected in the dropdown.
			if (!grfColl.LoadByGridType(currentUser.Id.Value, SelectedGridType, false))
			{
				grfColl = GridResultsFieldCollection.GenerateDefaultByUserAndGridType(currentUser.Id.Value, 
					(GridColumn.TypeOfGrid)Enum.Parse(typeof(GridColumn.TypeOfGrid), listGridType.SelectedValue));
			}

			// The ordered collection is stored in session so that later postbacks, above all
			// Apply, see the same columns.
			GridItems = grfColl.ColumnInfoCollectionInOrder;
			Session.Add(SessionGridItems, GridItems);

			this.masterColumnInfoForGridType = GridColumn.GetMasterGridColumnInfoByGridType(SelectedGridType);
			// The flags tell the system-field lookup whether the grid is Browse Catalog or
			// SearchResultsInFolder.
			this.masterColumnInfoForSystemType = SystemField.GetMasterColumnInfo(currentUser.Id.Value, 
					(SelectedGridType == GridColumn.TypeOfGrid.BrowseCatalog), 
					(SelectedGridType.ToString() == "SearchResultsInFolder"), false);

			lbResultsFields.Items.Clear();
			// Saved columns enter the results list in their stored order. Skipped are columns
			// users cannot access, admin-only columns for non-administrators unless the settings
			// allow them, and any column that is not a Grid or System field present in its master
			// list. Skipped columns, DocType ones among them, stay in GridItems.
			foreach (GridColumn.ColumnInfo ci in GridItems.Items)
			{
				if (!ci.AllowUserAccess)
				{
					continue;
				}
				if (!this.docPropSettings.AllowAdminOnlySystemFieldsForUsers
					&& ci.IsAdminOnly
					&& !this.currentUser.IsAdministrator())
				{
					continue;
				}

				ListItem li = new ListItem(ci.LocalizedHeader, ci.Key);

				ListItem selectedListItem = null;
				switch (ci.FieldTypeEnum)
				{
					case GridColumn.TypeOfField.Grid:
						if (this.masterColumnInfoForGridType.AllKeys.Contains(ci.Key))
						{
							selectedListItem = li;
						}
						break;
					case GridColumn.TypeOfField.System:
						if (this.masterColumnInfoForSystemType.AllKeys.Contains(ci.Key))
						{
							selectedListItem = li;
						}
						break;
				}
				if (selectedListItem != null)
				{
					this.lbResultsFields.Items.Add(selectedListItem);
				}
			}

			lbGridFields.Items.Clear();
			// Offers each master grid column not already in the results list. ListItem equality
			// compares both text and value, so a match needs the same header and key.
			foreach (GridColumn.ColumnInfo masterColumnInfoForGridType in this.masterColumnInfoForGridType.Items)
			{
				ListItem li = new ListItem(masterColumnInfoForGridType.LocalizedHeader, masterColumnInfoForGridType.Key);
				if (!this.lbResultsFields.Items.Contains(li))
				{
					this.lbGridFields.Items.Add(li);
				}
			}

			this.lbSystemFields.Items.Clear();
			// Applies the same access and admin-only filters as the results list before offering
			// system fields.
			foreach (GridColumn.ColumnInfo masterColumnInfoForSystemType in this.masterColumnInfoForSystemType.Items)
			{
				if (!masterColumnInfoForSystemType.AllowUserAccess)
				{
					continue;
				}
				if (!this.docPropSettings.AllowAdminOnlySystemFieldsForUsers
					&& masterColumnInfoForSystemType.IsAdminOnly
					&& !this.currentUser.IsAdministrator())
				{
					continue;
				}
				ListItem li = new ListItem(masterColumnInfoForSystemType.LocalizedHeader, masterColumnInfoForSystemType.Key);
				if (!this.lbResultsFields.Items.Contains(li))
				{
					this.lbSystemFields.Items.Add(li);
				}
			}
		}

		protected void ibAdd_Click(object sender, System.Web.UI.ImageClickEventArgs e)
		{
			//move selected items from Available Fields to Document Results Fields list
			this.AddItemsFrom(this.lbGridFields);
			// Items from the grid list are appended first and then those from the system list,
			// each group in its original order.
			this.AddItemsFrom(this.lbSystemFields);
		}

		protected void AddItemsFrom(ListBox listBox)
		{
			// The insert position is fixed before the backward loop, so each later insert pushes
			// earlier ones down. Example: selected A at index 0 and C at index 2 with 5 results; C
			// goes to position 5, then A goes to 5, giving A, C.
			int insertPosition = this.lbResultsFields.Items.Count;
			for (int i = listBox.Items.Count - 1; i > -1; i--)
			{
				ListItem li = listBox.Items[i];
				if (li.Selected)
				{
					listBox.Items.RemoveAt(i);
					this.lbResultsFields.Items.Insert(insertPosition, li);
					li.Selected = false;
				}
			}
		}

		/// <summary>
		/// Sends each selected result back to its source list: keys starting with "sys_" go to
		/// system fields, all others to grid fields. The fixed positions keep their relative order
		/// as in AddItemsFrom.
		/// </summary>
		protected void ibRemove_Click(object sender, System.Web.UI.ImageClickEventArgs e)
		{
			//move the selected items from the Document Results Fileds list to the Document Properties List.
			int insertPosition = this.lbGridFields.Items.Count;
			int insertPositionForSystemFields = this.lbSystemFields.Items.Count;
			for (int i = this.lbResultsFields.Items.Count - 1; i > -1; i--)
			{
				ListItem li = this.lbResultsFields.Items[i];
				if (li.Selected)
				{
					this.lbResultsFields.Items.RemoveAt(i);
					if (li.Value.StartsWith("sys_"))
					{
						this.lbSystemFields.Items.Insert(insertPositionForSystemFields, li);
					}
					else
					{
						this.lbGridFields.Items.Insert(insertPosition, li);
					}
					li.Selected = false;
				}
			}
		}

		protected void ibUp_Click(object sender, System.Web.UI.ImageClickEventArgs e) //DOC RESULTS FIELDS
		{
			// SelectedIndex is the first selected index, or -1 when none is selected. Index 0
			// cannot move up, and with several items selected only the first one moves.
			int currentIndex = lbResultsFields.SelectedIndex;
			if (currentIndex < 1)
			{
				return;
			}
			foreach (ListItem li in lbResultsFields.Items)
			{   //clear the selected list item
				li.Selected=false;
			}
			lbResultsFields.Items[currentIndex].Selected = true; //select the target one
			ListItem liTarget = lbResultsFields.Items[currentIndex]; //get a pointer to it
			lbResultsFields.Items.Remove(liTarget); //remove it
			lbResultsFields.Items.Insert(currentIndex - 1, liTarget); //reinsert it
		}

		protected void ibDown_Click(object sender, System.Web.UI.ImageClickEventArgs e)
		{
			int currentIndex = lbResultsFields.SelectedIndex;
			// Nothing moves when no item is selected or the selected item is already last.
			if (currentIndex < 0 || currentIndex >= lbResultsFields.Items.Count - 1)
			{
				return;
			}
			foreach (ListItem li in lbResultsFields.Items)
			{   //clear the selected list item
				li.Selected = false;
			}
			lbResultsFields.Items[currentIndex].Selected = true; //select the target one
			ListItem liTarget = lbResultsFields.Items[currentIndex]; //get a pointer to it
			lbResultsFields.Items.Remove(liTarget); //remove it
			lbResultsFields.Items.Insert(currentIndex + 1, liTarget); //reinsert it below the move down. This places it one position down
		}

		/// <summary>
		/// Reloads all three lists and replaces the session collection for the newly chosen grid
		/// type.
		/// </summary>
		protected void listGridType_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			LoadGridResultsFields();			
		}

		
		protected void ibApply_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
		{
            // First we delete all the current elements from the list.
            GridResultsFieldCollection rfColl = new GridResultsFieldCollection();
            // Existing saved rows for this user and grid type are deleted and saved away first, so
            // Apply replaces the stored layout rather than merging into it.
            if (rfColl.LoadByGridType(currentUser.Id.Value, SelectedGridType, true))
            {
                rfColl.MarkAllAsDeleted();
                rfColl.Save();
            }

			// then we add the new collection
			this.masterColumnInfoForGridType = GridColumn.GetMasterGridColumnInfoByGridType(SelectedGridType);
			// FieldOrder follows list order. A key that resolves to no column is skipped and does
			// not use up an index.
			int index = 0;
			foreach(ListItem li in lbResultsFields.Items)
			{
				GridColumn.ColumnInfo column  = null;
				if(li.Value.StartsWith("sys_"))
				{
					// "sys_" keys are resolved against the system-field master info; all other
					// keys against the selected grid type's master columns.
					column = SystemField.MasterColumnInfo.FromKey(li.Value);
				}
				else
				{
					column = this.masterColumnInfoForGridType.FromKey(li.Value);
				}

				if(column != null)
					this.AddNewGridResultFieldToCollection(rfColl, column, index++);
			}//end foreach

			//Follwing code adds the unselected columns to Document properties list. This is done to avoid grid errors.
			foreach (GridColumn.ColumnInfo column in this.GridItems.Items)
			{
				if (column.FieldTypeEnum == GridColumn.TypeOfField.DocType) //it is unmatched node, Add it to document properties list
				{
					this.AddNewGridResultFieldToCollection(rfColl, column, index++);
				}
			}

			//Add a "x_Hidden" grid column.
			GridResultsField grf = rfColl.AddNew();
			grf.UserId = currentUser.Id.Value;
			grf.GridTypeEnum = SelectedGridType;
			grf.FieldTypeEnum = GridColumn.TypeOfField.Grid;
			grf.DisplayInGrid = false;
			grf.GridColumnKey = "x_Hidden";
			
			rfColl.Save();
            panelConfirmation.Visible = true;

        }

		/// <summary>
		/// Adds one row to the collection for the current user and selected grid type, with the
		/// column's key, field type and the given order. Nothing is saved until the caller calls
		/// Save.
		/// </summary>
		protected void AddNewGridResultFieldToCollection(GridResultsFieldCollection grfc, GridColumn.ColumnInfo columnInfo, int fieldOrder)
		{
			GridResultsField grfObj = grfc.AddNew();
			grfObj.UserId = currentUser.Id.Value;
			grfObj.GridTypeEnum = SelectedGridType;
			grfObj.GridColumnKey = columnInfo.Key;
			grfObj.FieldTypeEnum = columnInfo.FieldTypeEnum;
			grfObj.FieldOrder = fieldOrder;
		}
		

		
		protected void ibBack_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
		{
			RemoveSessionParms();
			Response.Redirect("~/Classic/Pref/PrefMainMenu.aspx");		
		}

		public override void RemoveSessionParms()
		{
			;
		}

		
	}
}
