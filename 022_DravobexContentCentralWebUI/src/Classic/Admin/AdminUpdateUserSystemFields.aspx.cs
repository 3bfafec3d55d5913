/*
 * Lets an admin pick user-accessible system fields and append them, in a chosen order, to every
 * user's grid layouts. The available fields come from MasterColumnInfo, keep one entry per key and
 * are listed sorted by key; four buttons move items between the two list boxes and within the
 * second one, whose order becomes the field order. Apply loads each user's layout for every grid
 * type except All, or seeds it from the master columns when the load fails, adds the chosen fields
 * it lacks starting at the numeric editor's value, and saves each collection.
 */
namespace Dravobex.ContentCentral.WebUI.Classic.Admin
{
    #region Using Directives

    using System;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using static Dravobex.ContentCentral.BusinessObjects.GridColumn;
	using System.Collections;
	using Dravobex.ContentCentral.BusinessObjects;
	using static Dravobex.ContentCentral.BusinessObjects.SystemField;

    #endregion

    /// <summary>
    /// GUI for AdminUpdateUserSystemFields.aspx
    /// </summary>
    public class AdminUpdateUserSystemFields: WebUI.Admin.AdminBasePage
	{
		#region Fields

        protected System.Web.UI.HtmlControls.HtmlGenericControl body;
		protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected Infragistics.Web.UI.WebScriptManager WebScriptManager1;
        protected Dravobex.ContentCentral.WebUI.Classic.Admin.wucAdminTop WucAdminTop1;
        protected System.Web.UI.WebControls.Label labelHeader;
        protected System.Web.UI.WebControls.Label Label2;
        protected System.Web.UI.WebControls.ListBox lbAvailableFields;
        protected System.Web.UI.WebControls.ImageButton ibAdd;
        protected System.Web.UI.WebControls.ImageButton ibRemove;
        protected System.Web.UI.WebControls.Label Label4;
        protected System.Web.UI.WebControls.ListBox lbFieldsToAddFields;
        protected System.Web.UI.WebControls.ImageButton ibUp;
        protected System.Web.UI.WebControls.ImageButton ibDown;
        protected System.Web.UI.WebControls.Label labelFieldOrderStart;
        protected Infragistics.Web.UI.EditorControls.WebNumericEditor wneFieldOrderStart;
        protected System.Web.UI.WebControls.Label labelNote;

        protected Infragistics.WebUI.WebDataInput.WebImageButton ibApply;
        protected Infragistics.WebUI.WebDataInput.WebImageButton ibBack;

        protected System.Web.UI.WebControls.Label labelPleaseWait;

		#endregion

		#region Methods

		#region OnInit

		override protected void OnInit(System.EventArgs e)
		{
			PagePermissionType = AdminPermission.PermissionType.SystemFields;
			base.OnInit(e);
		}

		#endregion

		#region OnLoad

		override protected void OnLoad(System.EventArgs e)
		{
			base.OnLoad(e);
			if (!IsPostBack)
			{
                // The default starting order number for added fields.
                wneFieldOrderStart.ValueInt = 100;
				LoadEnabledSystemFields();
			}			
		}

        #endregion

        #region LoadEnabledSystemFields        

        private void LoadEnabledSystemFields()
		{
			// Do not use master column menu as it already does exclusion.
			SortedList allFields = new SortedList();
            // The SortedList keeps the first column seen for each key and orders the list by key,
            // not by header text.
            foreach (ColumnInfo theField in MasterColumnInfo.Items)
            {
                if (theField.AllowUserAccess && !allFields.ContainsKey(theField.Key))
                {
                    allFields.Add(theField.Key, theField.LocalizedHeader);
                }
            }

			// Bind field list
			this.lbAvailableFields.Items.Clear();
			this.lbAvailableFields.DataSource = allFields;
			// The localized header is shown and the column key is the item's value.
			this.lbAvailableFields.DataTextField = "Value";
			this.lbAvailableFields.DataValueField = "Key";
			this.lbAvailableFields.DataBind();
		}

		#endregion

		#region ibAdd_Click

		protected void ibAdd_Click(object sender, System.Web.UI.ImageClickEventArgs e)
		{
			// Walks backwards so RemoveAt never shifts an index still to be visited. Each item is
			// inserted at the original count, so earlier items land in front: with A and C
			// selected and 3 items on the right, C goes to position 3, then A to position 3,
			// giving A, C.
			int numberDisplayed = this.lbFieldsToAddFields.Items.Count;
			for (int i = this.lbAvailableFields.Items.Count - 1; i > -1; i--)
			{
				ListItem selectedItem = this.lbAvailableFields.Items[i];
				if (selectedItem.Selected)
				{
					this.lbAvailableFields.Items.RemoveAt(i);
					this.lbFieldsToAddFields.Items.Insert(numberDisplayed, selectedItem);
					selectedItem.Selected = false;
				}
			}
		}

		#endregion

		#region ibRemove_Click

		protected void ibRemove_Click(object sender, System.Web.UI.ImageClickEventArgs e)
		{
			// Same backward walk; removed items go back to the end of the available list, not to
			// their sorted place.
			int numberDisplayed = this.lbAvailableFields.Items.Count;
			for (int i = lbFieldsToAddFields.Items.Count - 1; i > -1; i--)
			{
				ListItem selectedItem = this.lbFieldsToAddFields.Items[i];
				if (selectedItem.Selected)
				{
					this.lbFieldsToAddFields.Items.RemoveAt(i);
					this.lbAvailableFields.Items.Insert(numberDisplayed, selectedItem);
					selectedItem.Selected = false;
				}
			}
		}

		#endregion

		#region ibUp_Click

		protected void ibUp_Click(object sender, System.Web.UI.ImageClickEventArgs e)
		{
			// Get selected index
			int selectedIndex = this.lbFieldsToAddFields.SelectedIndex;
			// -1 means nothing is selected; index 0 cannot move up.
			if (selectedIndex < 1)
				return;

			foreach (ListItem listItem in this.lbFieldsToAddFields.Items)
			{
				// Deselect all list items
				listItem.Selected = false;
			}
			// Select the moved item
			this.lbFieldsToAddFields.Items[selectedIndex].Selected = true;

			// The item keeps its Selected flag when reinserted, so the selection follows it to its
			// new position.
			ListItem changingItem = this.lbFieldsToAddFields.Items[selectedIndex];
			this.lbFieldsToAddFields.Items.Remove(changingItem);
			this.lbFieldsToAddFields.Items.Insert(selectedIndex - 1, changingItem);
		}

		#endregion

		#region ibDown_Click

		protected void ibDown_Click(object sender, System.Web.UI.ImageClickEventArgs e)
		{
			// Get selected index
			int selectedIndex = this.lbFieldsToAddFields.SelectedIndex;
			// Nothing selected, or the last item, which cannot move down.
			if (selectedIndex < 0 || selectedIndex >= this.lbFieldsToAddFields.Items.Count - 1)
				return;

			foreach (ListItem listItem in this.lbFieldsToAddFields.Items)
			{
				// Deselect all list items
				listItem.Selected = false;
			}
			// Select the moved item
			this.lbFieldsToAddFields.Items[selectedIndex].Selected = true;

			ListItem changingItem = this.lbFieldsToAddFields.Items[selectedIndex];
			this.lbFieldsToAddFields.Items.Remove(changingItem);
			this.lbFieldsToAddFields.Items.Insert(selectedIndex + 1, changingItem);
		}

		#endregion

		#region ibApply_Click

		protected void ibApply_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
		{
			// Get users
			UserCollection users = new UserCollection();
			users.LoadAll();

            foreach(var user in users)
            {
                // Every grid type except All is updated for every user.
                foreach(var typeOfGrid in Enum.GetValues(typeof(TypeOfGrid)))
                {
                    // Grid types are matched by their enum name.
                    if(typeOfGrid.ToString() != "All")
                    {
                        GridResultsFieldCollection coll = new GridResultsFieldCollection();
                        // When the load returns false, the collection is seeded with every master
                        // column for this grid type, displayed, with orders 0, 1, 2, and so on.
                        if (!coll.LoadByGridType(user.Id.Value, (TypeOfGrid)typeOfGrid, true))
                        {
                            ColumnInfoCollection masterColumnInfo = GridColumn.GetMasterGridColumnInfoByGridType((TypeOfGrid)typeOfGrid);

                            int minFieldOrder = 0;
                            foreach (var someField in masterColumnInfo.Items)
                            {
                                GridResultsField newField = coll.AddNew();
                                newField.DisplayInGrid = true;
                                newField.UserId = user.Id.Value;
                                newField.FieldOrder = minFieldOrder++;
                                newField.GridTypeEnum = (TypeOfGrid)typeOfGrid;
                                newField.FieldTypeEnum = GridColumn.TypeOfField.Grid;
                                newField.GridColumnKey = someField.Key;
                            }
                        }

                        // Example: start 100 and three chosen fields give orders 100, 101, 102.
                        // The counter advances even when a field already exists, so each order
                        // stays tied to its list position.
                        int fieldOrder = wneFieldOrderStart.ValueInt;
                        foreach (ListItem listItem in this.lbFieldsToAddFields.Items)
                        {
                            // Narrows the collection to rows with this column key; an empty result
                            // means the field is missing and is added. The filter is cleared after
                            // each check.
                            coll.Filter = string.Format("{0} = '{1}'", GridResultsField.ColumnNames.GridColumnKey, listItem.Value);
                            if (coll.Count == 0)
                            {
                                GridResultsField gridField = coll.AddNew();
                                gridField.AddNew();
                                gridField.GridColumnKey = listItem.Value;
                                gridField.UserId = user.Id.Value;
                                gridField.GridTypeEnum = (TypeOfGrid)typeOfGrid;
                                gridField.FieldTypeEnum = GridColumn.TypeOfField.System;
                                gridField.DisplayInGrid = true;
                                gridField.FieldOrder = fieldOrder;
                            }
                            coll.Filter = null;
                            fieldOrder++;
                        }
                        // One save per user and grid type.
                        coll.Save();
                    }
                }
            }

            RemoveSessionParms();
			Response.Redirect("~/Classic/Admin/AdminSystemFields.aspx");
		}

		#endregion

        #region ibBack_Click

        protected void ibBack_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
		{
            RemoveSessionParms();
			Response.Redirect("~/Classic/Admin/AdminSystemFields.aspx");
		}

        #endregion

        #region IDisposable

        public override void RemoveSessionParms()
        {

        }

		#endregion

		#endregion
	}
}
