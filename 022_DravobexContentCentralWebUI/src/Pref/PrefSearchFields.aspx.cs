/*
 * Lets the signed-in user pick a catalog and a document type from two drop-downs, then choose
 * which of that document type's fields are their default search fields, and in what order. On the
 * first request it fills the catalog list and selects the first entry. It then calls the catalog
 * and doc-type selection handlers directly, which refill the doc-type list and load the two list
 * boxes from the database. The add, remove, up and down buttons only rearrange list items on the
 * page. Nothing is saved until Apply writes the ordered field ids for the current user and doc
 * type. The selected drop-down indexes are kept in ViewState and written back onto the drop-downs
 * in OnPreRender.
 */
namespace Dravobex.ContentCentral.WebUI.Pref
{
    #region Using Directives
    using Dravobex.ContentCentral.BusinessObjects;
    using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;
    using EntitySpaces.Interfaces;
    using Infragistics.Web.UI.ListControls;
    using Infragistics.WebUI.WebDataInput;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Web;
    using System.Web.Security;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;
    using System.Web.UI.WebControls.WebParts;
    #endregion

    /// <summary>
    /// Page code for the search-field preferences screen, built on PrefBasePage; it uses myUtil and
    /// the RemoveSessionParms override from that base.
    /// </summary>
    public class PrefSearchFields : PrefBasePage
    {
        #region Controls
        protected HtmlGenericControl body;
        protected HtmlForm Form1;
        protected wucPrefTop WucPrefTop1;
        protected ScriptManager scriptManager1;
        protected Label labelSelectCatalog;
        protected Panel panelDataLists;
        protected Label labelCatalog;
        protected WebDropDown wddCatalogs1;
        protected Label labelDocType;
        protected WebDropDown wddDocTypes1;
        protected Panel panelError;
        protected Label labelError;
        protected HtmlGenericControl divFields;
        protected Label Label3;
        protected ListBox lbAvailableFields;
        protected ImageButton ibAdd;
        protected ImageButton ibRemove;
        protected Label Label4;
        protected ListBox lbSearchFields;
        protected LinkButton lbAddTemplateFields;
        protected ImageButton ibUp;
        protected ImageButton ibDown;
        protected WebImageButton ibApply;
        protected WebImageButton ibBack;
        protected Panel panelConfirmation;
        protected Label labelConfirmation;
        #endregion

        #region Private Fields
        // ViewState Keys
        private static readonly String selectedCatalogIndex_int    = "selectedCatalogIndex_int";
        /// <summary>
        /// Together with the catalog key above, these strings name ViewState entries holding the
        /// last selected drop-down indexes. OnPreRender casts them straight to int, so they must
        /// always hold an int; OnLoad seeds them with -1 on the first request.
        /// </summary>
        private static readonly String selectedDocTypeIndex_int    = "selectedDocTypeIndex_int";

        /// <summary>
        /// Replaced in OnLoad on every request, before any handler or loader reads it.
        /// </summary>
        private User currentUser = new User();
        /// <summary>
        /// Only its CheckCreatedByWhenLoadingCatalogList flag is used, passed to both the catalog
        /// and the doc-type loads.
        /// </summary>
        FolderSettings folderSettings = new FolderSettings();
        #endregion

        #region Event Handlers

        #region Page Events
        //-----------------------------------------------------------------------
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Loaded before the theme call because that call needs currentUser.Id.Value.
            currentUser = myUtil.GetCurrentUser(this);

            Guid themeId = UITheme.SetSideBarProperties(System.Web.HttpContext.Current, body, null, currentUser.Id.Value);
            Header.Controls.Add(UITheme.CreateCssLink(themeId));

            if (!IsPostBack)
            {
                // -1 marks "nothing selected yet" and keeps OnPreRender's cast valid even when no
                // selection handler stores an index.
                this.ViewState[selectedCatalogIndex_int] = -1;
                this.ViewState[selectedDocTypeIndex_int] = -1;
                
                divFields.Visible = false;
                ibApply.Visible = false;
                this.labelSelectCatalog.Visible = true;

                FillCatalogCombo();
                if (wddCatalogs1.Items.Count > 0)
                {
                    this.SelectedCatalogIndex = 0;
                    // The handler reads neither argument, so passing nulls runs the same cascade
                    // as a user selection: refill doc types, select the first, load the field
                    // lists.
                    wddCatalogs1_SelectionChanged(null, null);
                }

                // This check runs after the catalog cascade has already filled the lists. It then
                // hides them and shows the error panel instead.
                if (!currentUser.HasSpecifiedPermissionForAnyDocType("AllowDocSearch", true))
                {
                    this.labelError.Text = base.GetLocalResourceObject("SR_NoSearchPermission").ToString();
                    this.panelDataLists.Visible = false;
                    this.divFields.Visible = false;
                    this.panelError.Visible = true;
                    this.ibApply.Visible = false;
                    return;
                }

                // Rebuilds the doc-type list from the catalog now selected. When the list has
                // entries, it selects the first one and reloads the field lists for it.
                FillDocTypeCombo();
                if (wddDocTypes1.Items.Count > 0)
                {
                    this.SelectedDocTypeIndex = 0;
                    wddDocTypes1_SelectionChanged(null, null);
                }
            }

            // Click events run after OnLoad, so Apply can still make the panel visible again in
            // the same request.
            panelConfirmation.Visible = false;
        }

        //-----------------------------------------------------------------------
        private int SelectedCatalogIndex
        {
            get { return wddCatalogs1.SelectedItemIndex; }
            set
            {
                int newIndex = value;
                // Indexes past the end are ignored. For example, with 3 items a value of 3 changes
                // nothing, and on an empty list even 0 is ignored because 0 > -1. Negative values
                // are not filtered.
                if (newIndex > wddCatalogs1.Items.Count - 1) { return; }
                wddCatalogs1.SelectedItemIndex = newIndex; 
            }
        }

        //-----------------------------------------------------------------------
        private int SelectedDocTypeIndex
        {
            get { return wddDocTypes1.SelectedItemIndex; }
            set
            {
                int newIndex = value;
                if (newIndex > wddDocTypes1.Items.Count - 1) { return; }
                wddDocTypes1.SelectedItemIndex = newIndex;
            }
        }

        //-----------------------------------------------------------------------
        private void FillCatalogCombo()
        {
            CatalogCollection catalogList = new CatalogCollection();
            // Only catalogs returned for this user with the AllowDocSearch permission name are
            // listed. Each item's value is the catalog id in "N" format (32 hex digits), which
            // FillDocTypeCombo parses back into a Guid.
            catalogList.LoadCatalogsByMembershipAndOptionalPermission(currentUser, "AllowDocSearch", folderSettings.CheckCreatedByWhenLoadingCatalogList); 

            wddCatalogs1.Items.Clear();
            foreach (Catalog c in catalogList)
            {
                wddCatalogs1.Items.Add(new DropDownItem(c.Name, c.Id.Value.ToString("N")));
            }
        }

        //-----------------------------------------------------------------------
        private void FillDocTypeCombo()
        {
            // Parses the catalog id stored as the selected item's value by FillCatalogCombo.
            Guid catalogId = new Guid(wddCatalogs1.SelectedValue);

            DocTypeCollection dtc = new DocTypeCollection();
            dtc.LoadByCatalogAndSpecifiedPermission(catalogId, currentUser, "AllowDocSearch", folderSettings.CheckCreatedByWhenLoadingCatalogList);

            wddDocTypes1.Items.Clear();
            foreach (DocType d in dtc)
            {
                wddDocTypes1.Items.Add(new DropDownItem(d.Name, d.Id.Value.ToString("N")));
            }
        }

        //-----------------------------------------------------------------------
        private void LoadSearchFieldsFromDB()
        {
            // Both lists are emptied first, so a reload never mixes fields from the previously
            // selected doc type.
            lbAvailableFields.Items.Clear();
            lbSearchFields.Items.Clear();

            int selectedCatalogIndex = this.SelectedCatalogIndex;
            int selectedDocTypeIndex = this.SelectedDocTypeIndex;

            // -1 from either drop-down means there is no selection, so the lists are left empty.
            if (-1 == selectedCatalogIndex ||
                -1 == selectedDocTypeIndex) { return; } 

            Guid docTypeId = new Guid(wddDocTypes1.SelectedValue);

            DocTypeDefaultUserSearchFieldCollection dusfc = new DocTypeDefaultUserSearchFieldCollection();
            // The user's saved fields are added in the order this collection yields them, and that
            // order is what the user sees and can then rearrange.
            dusfc.LoadCustom(docTypeId, currentUser.Id.Value);


            foreach (DocTypeDefaultUserSearchField dusf in dusfc)
            {
                lbSearchFields.Items.Add(new ListItem(dusf.UpToDocTypeFieldByDocTypeFieldId.Name, dusf.DocTypeFieldId.Value.ToString("N")));
            }

            DocTypeFieldCollection dtfc = new DocTypeFieldCollection();
            dtfc.LoadByDocTypeIdAndFieldType(docTypeId, 
                DocTypeFieldType.Search, // We cannot search on encrypted ones.
                DocTypeFieldLineItemType.NonLineItem); // We don't search on line items, either.

            // Fields already present in lbSearchFields are skipped, so each field id shows in
            // exactly one of the two lists. For example, if fields A, B and C are searchable and
            // the user saved B, available shows A and C.
            foreach (DocTypeField dtf in dtfc)
            {
                // Only add it to the available ones if it has not already been added
                // to what the user has already chosen to search on.

                bool existsAleady = lbSearchFields.Items.Cast<ListItem>().Any(x => new Guid(x.Value) == dtf.Id.Value);
                if (!existsAleady)
                {
                    lbAvailableFields.Items.Add(new ListItem(dtf.Name, dtf.Id.Value.ToString("N")));
                }
            }

        }


        #endregion

        //-----------------------------------------------------------------------
        protected void ibAdd_Click(object sender, System.Web.UI.ImageClickEventArgs e)
        {
            // We will take the items selected and move them to the other side

            int insertAt = lbSearchFields.Items.Count;
            // Walks backwards so RemoveAt does not shift indexes not yet visited. Every moved item
            // is inserted at the same position, the old end of the target list, which keeps the
            // selected items in their original order. For example, selecting A (index 1) and C
            // (index 3) with 2 search fields inserts C at 2, then A at 2, giving …, A, C.
            for (int i = lbAvailableFields.Items.Count - 1; i > -1; i--)
            {
                ListItem item = lbAvailableFields.Items[i];
                if (!item.Selected) { continue; }

                lbAvailableFields.Items.RemoveAt(i);
                lbSearchFields.Items.Insert(insertAt, item);
                // Cleared so the moved item does not arrive selected in the other list.
                item.Selected = false;
            }
        }

        //-----------------------------------------------------------------------
        protected void ibRemove_Click(object sender, System.Web.UI.ImageClickEventArgs e)
        {
            // We will take the items selected and move them to the other side

            int insertAt = lbAvailableFields.Items.Count;

            // Mirrors ibAdd_Click: reverse walk, fixed insert point, order of the moved items
            // kept, items appended to the end of the available list.
            for (int i = lbSearchFields.Items.Count - 1; i > -1; i--)
            {
                ListItem item = lbSearchFields.Items[i];
                if (!item.Selected) { continue; }

                lbSearchFields.Items.RemoveAt(i);
                lbAvailableFields.Items.Insert(insertAt, item);
                item.Selected = false;
            }
        }

        //-----------------------------------------------------------------------
        protected void ibUp_Click(object sender, System.Web.UI.ImageClickEventArgs e)
        {
            // SelectedIndex is the first selected item, so with several selected only the topmost
            // one moves. Nothing happens at the top of the list or with no selection.
            int selectedIndex = lbSearchFields.SelectedIndex;
            if (-1 == selectedIndex || selectedIndex == 0) { return; }

            // All other selections are cleared so only the moved item stays selected afterwards.
            foreach (ListItem item in lbSearchFields.Items)
            {
                item.Selected = false;
            }

            lbSearchFields.Items[selectedIndex].Selected = true;
            ListItem tempItem = lbSearchFields.Items[selectedIndex];
            lbSearchFields.Items.Remove(tempItem);
            // Removing and reinserting one slot earlier swaps it with its neighbour; for example,
            // the item at index 2 ends at index 1.
            lbSearchFields.Items.Insert(selectedIndex - 1, tempItem);
        }

        //-----------------------------------------------------------------------
        protected void ibDown_Click(object sender, System.Web.UI.ImageClickEventArgs e)
        {
            int selectedIndex = lbSearchFields.SelectedIndex;
            // Same as ibUp_Click in the other direction; the last item, or no selection, is left
            // as is.
            if (-1 == selectedIndex || ((lbSearchFields.Items.Count-1) == selectedIndex)) { return; }

            foreach (ListItem item in lbSearchFields.Items)
            {
                item.Selected = false;
            }

            lbSearchFields.Items[selectedIndex].Selected = true;
            ListItem tempItem = lbSearchFields.Items[selectedIndex];
            lbSearchFields.Items.Remove(tempItem);
            // For example, the item at index 1 ends at index 2 after its later neighbour shifts
            // down on removal.
            lbSearchFields.Items.Insert(selectedIndex + 1, tempItem);
        }

        //-----------------------------------------------------------------------
        protected void ibApply_Click(object sender, ButtonEventArgs e)
        {
            // Without both selections there is no doc type to save against, so the click does
            // nothing.
            int selectedCatalogIndex = this.SelectedCatalogIndex;
            int selectedDocTypeIndex = this.SelectedDocTypeIndex;
            if (-1 == selectedCatalogIndex ||
                -1 == selectedDocTypeIndex) { return; } 

            Guid docTypeId = new Guid(wddDocTypes1.SelectedValue);

            // The ids keep the top-to-bottom order of lbSearchFields; each value is the "N"-format
            // id written when the item was created.
            List<Guid> selectedFields =
            lbSearchFields.Items.Cast<ListItem>().Select(itm => new Guid(itm.Value)).ToList<Guid>();

            // Saves the ordered list for this doc type and user, with both boolean arguments
            // passed as false.
            DocTypeDefaultUserSearchFieldCollection.UpdateFields(docTypeId, currentUser.Id.Value, selectedFields, false, false);
            // Shown only for this response; the next OnLoad hides it again.
            panelConfirmation.Visible = true;
        }

        //-----------------------------------------------------------------------
        protected void ibBack_Click(object sender, ButtonEventArgs e)
        {
            // RemoveSessionParms has an empty body on this page, so the call clears nothing before
            // the redirect.
            this.RemoveSessionParms();
            Response.Redirect("~/Classic/Pref/PrefMainMenu.aspx");
        }
        #endregion

        #region Public Methods

        //-----------------------------------------------------------------------
        protected override void OnPreRender(EventArgs e)
        {
            // This is done because the catalog DDL is recreated
            // between PostBacks. I first have to set the
            // SelectedCatalogIndex property so the DocTypeDDL
            // can be created before saving SelectedCatalogIndex
            wddCatalogs1.SelectedItemIndex = (int) this.ViewState[selectedCatalogIndex_int];
            // Both drop-downs are set from ViewState just before rendering. The rendered selection
            // is therefore the last index a selection handler stored, or -1 if none was stored.
            wddDocTypes1.SelectedItemIndex = (int) this.ViewState[selectedDocTypeIndex_int];

            base.OnPreRender(e);
        }

        //-----------------------------------------------------------------------
        protected void wddCatalogs1_SelectionChanged(object sender, DropDownSelectionChangedEventArgs e)
        {
            // The field area is shown before the index is checked; the doc-type handler hides it
            // again when no doc type ends up selected.
            divFields.Visible = true;
            ibApply.Visible = true;
            labelSelectCatalog.Visible = true;

            int selectedCatalogIndex = this.SelectedCatalogIndex;
            if (-1 != selectedCatalogIndex)
            {
                // Stored so OnPreRender can restore the catalog selection after the drop-down is
                // refilled.
                this.ViewState[selectedCatalogIndex_int] = selectedCatalogIndex;

                FillDocTypeCombo();
                // Selects the first doc type of the refilled list; the setter ignores 0 when that
                // list is empty.
                this.SelectedDocTypeIndex = 0;
                wddDocTypes1_SelectionChanged(null, null);
            }
        }

        //-----------------------------------------------------------------------
        protected void wddDocTypes1_SelectionChanged(object sender, DropDownSelectionChangedEventArgs e)
        {
            divFields.Visible = true;
            ibApply.Visible = true;
            labelSelectCatalog.Visible = true;

            int selectedDocTypeIndex = this.SelectedDocTypeIndex;
            if (-1 != selectedDocTypeIndex)
            {
                // Stored for OnPreRender, then both list boxes are rebuilt from the database for
                // the new doc type, discarding any unsaved changes.
                this.ViewState[selectedDocTypeIndex_int] = selectedDocTypeIndex;
                LoadSearchFieldsFromDB();
            }
            else
            {
                // With no doc type there is nothing to edit or apply, so the field area and Apply
                // button are hidden.
                divFields.Visible = false;
                ibApply.Visible = false;
            }
        }
 
        //-----------------------------------------------------------------------
        protected void lbAddTemplateFields_Click(object sender, EventArgs e)
        {
            // Moves every searchable, non-line-item field of the doc type into the search list,
            // without saving.
            int selectedCatalogIndex = this.SelectedCatalogIndex;
            int selectedDocTypeIndex = this.SelectedDocTypeIndex;
            if (-1 == selectedCatalogIndex ||
                -1 == selectedDocTypeIndex) { return; } 

            DocTypeFieldCollection dtfc = new DocTypeFieldCollection();
            dtfc.LoadByDocTypeIdAndFieldType(new Guid(wddDocTypes1.SelectedValue),
                                             DocTypeFieldType.Search,
                                             DocTypeFieldLineItemType.NonLineItem);
            

            foreach (DocTypeField dtf in dtfc)
            {

                // FindByValue matches the "N"-format id string, so the same formatting must be
                // used here as when the items were created.
                ListItem foundFieldInAvailableFields = 
                    lbAvailableFields.Items.FindByValue(dtf.Id.Value.ToString("N"));
                
                if (foundFieldInAvailableFields != null)
                {
                    lbAvailableFields.Items.Remove(foundFieldInAvailableFields);
                }

                ListItem tempItem = lbSearchFields.Items.FindByValue(dtf.Id.Value.ToString("N"));
                // Fields already chosen keep their current position. Only missing ones are
                // appended, in the order the collection loads them.
                if (tempItem == null)
                {
                    lbSearchFields.Items.Add(new ListItem(dtf.Name, dtf.Id.Value.ToString("N")));
                }
            }
        }

        #endregion

        #region Session Parameters

        //-----------------------------------------------------------------------
        public override void RemoveSessionParms()
        {
        }
        #endregion
    }
}
