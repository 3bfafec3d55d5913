using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using EntitySpaces.Interfaces;
using EntitySpaces.Core;

using Infragistics.Web.UI.NavigationControls;

using Dravobex.ASPNET;
using Dravobex.ASPNET.Controls;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.ResourceFiles;

namespace Dravobex.ContentCentral.WebUI.Actions
{
    public partial class DocumentResults : SecurityBasePage
    {
        /// <summary>
        /// Create ColumnInfo object containing the columns to display in the specified grid type.
        /// </summary>
        public void CreateSearchColumnInfo()
        {
            // Empty collections from these two calls mean "no restriction": no doc types means
            // every searchable doc type is used, and no catalog names means every catalog is used.
            StringCollection catalogNamesToSearch = GetCatalogNamesToSearch();
            StringCollection docTypesToSearch = GetDocTypesToSearch();
            // When no doc type was requested, this fills docTypesToSearch with every doc type the
            // user may search, so the later column filtering and the multi-type check below work
            // on the real set of types.
            if (docTypesToSearch.Count == 0)
            {
                //load ALL catalogs
                CatalogCollection catalogs = new CatalogCollection();
                catalogs.LoadCatalogsByMembershipAndOptionalPermission(this.currentUser,
                    "AllowDocSearch",
                    folderSettings.CheckCreatedByWhenLoadingCatalogList);

                //from the Catalog list, find the ones specified in the search request
                foreach (Catalog catalog in catalogs)
                {
                    // An empty name list matches every catalog the user may search. Otherwise only
                    // catalogs whose names are listed are expanded.
                    if (catalogNamesToSearch.Count == 0 || catalogNamesToSearch.Contains(catalog.Name))
                    {
                        DocTypeCollection docTypes = new DocTypeCollection();
                        docTypes.LoadByCatalogAndSpecifiedPermission(catalog.Id.Value,
                            this.currentUser,
                            "AllowDocSearch",
                            folderSettings.CheckCreatedByWhenLoadingCatalogList);

                        foreach (DocType docType in docTypes)
                        {
                            // Ids are stored in the "N" format, 32 hex digits with no hyphens. The
                            // Contains checks on workflow columns and the Guid parsing further
                            // down compare against this same format, so all of them must keep
                            // using it.
                            docTypesToSearch.Add(docType.Id.Value.ToString("N"));
                        }
                    }
                }
            }
            // Saved per-user result fields take priority. The else branch gives the minimal
            // default of an optional thumbnail column plus the document name.
            if (this.userGridResultsFields.Count > 0)
            {
                GridColumn.ColumnInfoCollection masteGridColumns = GridColumn.GetMasterGridColumnInfoByGridType(gridType);
                GridColumn.ColumnInfoCollection masterColumnInfo = SystemField.MasterColumnInfo;
                // Create the the user supplied columns
                foreach (GridResultsField userField in this.userGridResultsFields)
                {
                    // Fields the user keeps but has hidden are skipped entirely, so they never
                    // reach ColumnInfoItems.
                    if (userField.DisplayInGrid.Value)
                    {
                        GridColumn.ColumnInfo masterGridColumn = null;
                        switch (userField.FieldTypeEnum)
                        {
                            case GridColumn.TypeOfField.Grid:
                                // Only the column keyed "Thumbnail" depends on the thumbnail
                                // setting. Other Thumbnail-typed columns, such as Version, are
                                // still looked up.
                                if (userField.GridColumnKey == "Thumbnail" && !gridSettings.EnableThumbnails)
                                {
                                    continue;
                                }
                                masterGridColumn = masteGridColumns.FromKey(userField.GridColumnKey);
                                break;
                            case GridColumn.TypeOfField.System:
                                GridColumn.ColumnInfo masterSystemColumn = masterColumnInfo.FromKey(userField.GridColumnKey);
                                // A system column that has both a field type and a CustomGuid is
                                // tied to one workflow object. It is shown only when that object
                                // belongs to a searched doc type. Otherwise masterGridColumn stays
                                // null and the column is dropped.
                                if (masterSystemColumn != null && masterSystemColumn.SystemFieldType.HasValue && masterSystemColumn.CustomGuid.HasValue)
                                {
                                    #region Special handling of Workflow columns (Display only for/if report is based on selected DocType)
                                    SystemField.TypeOfField systemFieldType = (SystemField.TypeOfField)masterSystemColumn.SystemFieldType;

                                    // System field types not handled here leave masterGridColumn
                                    // null, so such columns are never shown.
                                    switch (systemFieldType)
                                    {
                                        case SystemField.TypeOfField.ApprovalProcessStatus:
                                            ApprovalProcess apQueue = new ApprovalProcess();
                                            if (apQueue.LoadByPrimaryKey(masterSystemColumn.CustomGuid.Value))
                                            {
                                                // The approval process belongs to a single doc type.
                                                // The column appears only if that doc type is among
                                                // the searched ones.
                                                if (docTypesToSearch.Contains(apQueue.DocTypeId.Value.ToString("N")))
                                                {
                                                    masterGridColumn = masterSystemColumn;
                                                }
                                            }
                                            break;
                                        case SystemField.TypeOfField.PacketCompletionStatus:
                                            PacketTemplateDocTypeCollection ptDocTypes = new PacketTemplateDocTypeCollection();
                                            // A packet template can cover several doc types. One
                                            // searched match is enough to show the column.
                                            if (ptDocTypes.LoadByPacketTemplate(masterSystemColumn.CustomGuid.Value))
                                            {
                                                foreach (PacketTemplateDocType ptDocType in ptDocTypes)
                                                {
                                                    if (docTypesToSearch.Contains(ptDocType.DocTypeId.Value.ToString("N")))
                                                    {
                                                        masterGridColumn = masterSystemColumn;
                                                        // This break leaves only the foreach. The outer
                                                        // break below still ends the switch case.
                                                        break;
                                                    }
                                                }
                                            }
                                            break;
                                    }
                                    #endregion
                                }
                                else
                                {
                                    masterGridColumn = masterColumnInfo.FromKey(userField.GridColumnKey);
                                }
                                break;
                            case GridColumn.TypeOfField.DocType:
                                masterGridColumn = masteGridColumns.FromKey(userField.GridColumnKey);
                                break;
                        }
                        // A column is added only if it was resolved, allows user access, and
                        // either is not admin-only or admin-only fields are opened to users or the
                        // user is an administrator.
                        if (masterGridColumn != null && masterGridColumn.AllowUserAccess &&
                            (this.docPropsSettings.AllowAdminOnlySystemFieldsForUsers || !masterGridColumn.IsAdminOnly || this.currentUser.IsAdministrator()))
                        {
                            // The key and header of the shared master column object are changed
                            // here, for the same JavaScript reason given further down.
                            if (masterGridColumn.Key.Contains("'"))
                            {
                                masterGridColumn.Key = masterGridColumn.Key.Replace("'", "_");
                            }
                            if (masterGridColumn.LocalizedHeader.Contains("'"))
                            {
                                masterGridColumn.LocalizedHeader = masterGridColumn.LocalizedHeader.Replace("'", "_");
                            }
                            ColumnInfoItems.Add(masterGridColumn);
                        }
                    }
                }
            }
            else
            {
                // If there are no defined search results fields for the user then
                // default to the Document Name
                if (!ColumnInfoItems.AllKeys.Contains("Thumbnail") && gridSettings.EnableThumbnails)
                {
                    GridColumn.ColumnInfo columnInfo = new GridColumn.ColumnInfo(GridColumn.TypeOfField.Grid,
                        "Thumbnail",
                        GridColumn.TypeOfData.Text, null, null, null);
                    ColumnInfoItems.Add(columnInfo);
                }
                // The document name column is created with the Thumbnail field type and the
                // "dtf_*DocName" key. That key is exempt from the tally removal below.
                GridColumn.ColumnInfo docNameColumnInfo = new GridColumn.ColumnInfo(GridColumn.TypeOfField.Grid,
                    "dtf_*DocName",
                    GridColumn.TypeOfData.Text, null, null, null);
                docNameColumnInfo.LocalizedHeader =
                    "*" + LocalizedResources.SR_DocTypeField_SpecialResultsFields_DocName;
                ColumnInfoItems.Add(docNameColumnInfo);
            }

            // Check for the output of multiple document types... and if more than one is found
            // create a catalog, document type, and document filename column
            if (docTypesToSearch.Count > 1)
            {
                AddMultipleDocTypeSearchColumnsToColumnInfo(ColumnInfoItems);
            }

            // if this is a search of all versions then add the Version and Thumbnail columns
            if (this.searchAllVersions)
            {
                // Thumbnail may already be present from the user's fields. The check keeps it
                // unique before Version is added.
                if (!ColumnInfoItems.AllKeys.Contains("Thumbnail") && gridSettings.EnableThumbnails)
                {
                    GridColumn.ColumnInfo columnInfo = new GridColumn.ColumnInfo(GridColumn.TypeOfField.Grid,
                        "Thumbnail",
                        GridColumn.TypeOfData.Text, null, null, null);
                    ColumnInfoItems.Add(columnInfo);
                }
                ColumnInfoItems.Add(new GridColumn.ColumnInfo(GridColumn.TypeOfField.Grid, "Version", GridColumn.TypeOfData.Text, null, null, null));
            }

            //search for data fields from each of the searched docTypes using user's default search results fields
            fieldTally = new Dictionary<string, int>();
            foreach (string docStringID in docTypesToSearch)
            {
                // This parse relies on the "N" strings added above. Any other string format in
                // docTypesToSearch would throw here.
                Guid docTypeId = new Guid(docStringID);
                DocTypeDefaultUserSearchResultFieldCollection resultFields = new DocTypeDefaultUserSearchResultFieldCollection();
                resultFields.LoadByDocTypeAndUser(docTypeId, this.currentUserId);
                foreach (DocTypeDefaultUserSearchResultField field in resultFields)
                {
                    string docFieldName = field.UpToDocTypeFieldByDocTypeFieldId.Name;
                    GridColumn.ColumnInfo fieldInfo = new GridColumn.ColumnInfo(GridColumn.TypeOfField.DocType,
                        docFieldName,
                        GridColumn.TypeOfData.Text,
                        field.UpToDocTypeFieldByDocTypeFieldId.Format,
                        null, null);

                    // The tally uses the key before apostrophes are replaced, while
                    // ColumnInfoItems holds the replaced key.
                    if (!fieldTally.ContainsKey(fieldInfo.Key))
                    {
                        fieldTally.Add(fieldInfo.Key, 1);
                    }
                    else
                    {
                        fieldTally[fieldInfo.Key]++;
                    }

                    // Validate the column name by replacing any apostrophes w/ underscore since values w/ them cause the JavaScript functions getColumnText and getGridActDat to fail
                    if (fieldInfo.Key.Contains("'"))
                    {
                        fieldInfo.Key = fieldInfo.Key.Replace("'", "_");
                    }

                    // A field shared by several doc types is added once. Its header comes from the
                    // first doc type that lists it.
                    if (!ColumnInfoItems.AllKeys.Contains(fieldInfo.Key))
                    {
                        string columnHeader = docFieldName;
                        // Special result fields get a localized header instead of the raw field
                        // name, matched with an ordinal-culture comparison.
                        if (DocTypeField.SpecialResultsFields.Contains(docFieldName, StringComparer.InvariantCulture))
                        {
                            columnHeader = DocTypeField.GetSpecialFieldLocalizedFromKey(docFieldName);
                        }

                        fieldInfo.LocalizedHeader = columnHeader;
                        // Validate the header by replacing any apostrophes w/ underscore since values w/ them cause the JavaScript functions getColumnText and getGridActDat to fail
                        if (fieldInfo.LocalizedHeader.Contains("'"))
                        {
                            fieldInfo.LocalizedHeader = fieldInfo.LocalizedHeader.Replace("'", "_");
                        }

                        ColumnInfoItems.Add(fieldInfo);
                    }
                }
            }

            foreach (KeyValuePair<string, int> keyValuePair in fieldTally)
            {
                // Fields not listed for every searched doc type are removed. For example, with 3
                // searched types, a field counted 2 times gives 2 < 3, so it is removed. DocName,
                // Catalog and DocType are exempt because they apply to every row.
                if (keyValuePair.Value < docTypesToSearch.Count
                    && keyValuePair.Key != "dtf_*DocName"
                    && keyValuePair.Key != "dtf_*Catalog"
                    && keyValuePair.Key != "dtf_*DocType"
                    && ColumnInfoItems.AllKeys.Contains(keyValuePair.Key))
                {
                    ColumnInfoItems.Remove(keyValuePair.Key);
                }
            }

            // Add default field if there is no values in ColumnInfoItems
            if (ColumnInfoItems.Items.Count == 0)
            {
                GridColumn.ColumnInfo docNameColumnInfo = new GridColumn.ColumnInfo(GridColumn.TypeOfField.Grid,
                    "dtf_*DocName",
                    GridColumn.TypeOfData.Text, null, null, null);
                docNameColumnInfo.LocalizedHeader =
                    "*" + LocalizedResources.SR_DocTypeField_SpecialResultsFields_DocName;
                ColumnInfoItems.Add(docNameColumnInfo);
            }

            // if thumbnail images are in use then we also need to track the document path to the thumbnail
            // since we cannot raise an event on server side when the user clicks the link/image
            // so adding this column is necessary for the JavaScript work to gather the download path
            if (ColumnInfoItems.AllKeys.Contains("Thumbnail"))
            {
                ColumnInfoItems.Add(new GridColumn.ColumnInfo(GridColumn.TypeOfField.Grid, "ThumbnailPathHidden", GridColumn.TypeOfData.Text, null, null, null));
            }
        }

        /// <summary>
        /// Adds the DocName, Catalog and DocType identifying columns, each only if its key is not
        /// already present.
        /// </summary>
        protected void AddMultipleDocTypeSearchColumnsToColumnInfo(GridColumn.ColumnInfoCollection columnInfoItems)
        {
            if (!columnInfoItems.AllKeys.Contains(DocTypeField.SpecialResultsFieldDocName))
            {
                GridColumn.ColumnInfo docNameColumnInfo = new GridColumn.ColumnInfo(GridColumn.TypeOfField.DocType,
                    DocTypeField.SpecialResultsFieldDocName,
                    GridColumn.TypeOfData.Text, null, null, null);
                docNameColumnInfo.LocalizedHeader =
                    DocTypeField.PREFIX_FOR_LOCALIZED_FIELD + LocalizedResources.SR_DocTypeField_SpecialResultsFields_DocName;

                if (!columnInfoItems.AllKeys.Contains(docNameColumnInfo.Key))
                {
                    columnInfoItems.Add(docNameColumnInfo);
                }
            }

            GridColumn.ColumnInfo catalogColumnInfo = new GridColumn.ColumnInfo(GridColumn.TypeOfField.DocType,
                DocTypeField.SpecialResultsFieldCatalog,
                GridColumn.TypeOfData.Text, null, null, null);
            catalogColumnInfo.LocalizedHeader =
                DocTypeField.PREFIX_FOR_LOCALIZED_FIELD + LocalizedResources.SR_DocTypeField_SpecialResultsFields_Catalog;

            if (!columnInfoItems.AllKeys.Contains(catalogColumnInfo.Key))
            {
                columnInfoItems.Add(catalogColumnInfo);
            }
            GridColumn.ColumnInfo docTypeColumnInfo = new GridColumn.ColumnInfo(GridColumn.TypeOfField.DocType,
                DocTypeField.SpecialResultsFieldDocType,
                GridColumn.TypeOfData.Text, null, null, null);
            docTypeColumnInfo.LocalizedHeader =
                DocTypeField.PREFIX_FOR_LOCALIZED_FIELD + LocalizedResources.SR_DocTypeField_SpecialResultsFields_DocType;

            if (!columnInfoItems.AllKeys.Contains(docTypeColumnInfo.Key))
            {
                columnInfoItems.Add(docTypeColumnInfo);
            }
        }

        /// <summary>
        /// Adds the specified Document Types Fields in the specified document types to the columns to display.
        /// </summary>
        /// <param name="docTypes">document types where the fields are found</param>
        /// <param name="columnInfoItems">this.ColumnInfoItems</param>
        protected void AddUserResultFieldsToColumnInfo(DocTypeCollection docTypes, GridColumn.ColumnInfoCollection columnInfoItems)
        {
            //keep a tally of each column found, if we find less field than the number of searched document types
            //the field is considered to be a custom field and will then be removed.
            Dictionary<string, int> keyTally = new Dictionary<string, int>();
            // This lists keys already forced to String, so later doc types do not compare their
            // type again and the column is not re-flagged.
            List<string> doTypeColumnStringKeyList = new List<string>();

            // Each doc type contributes the current user's default result fields. A key repeated
            // across types counts once per occurrence in keyTally.
            foreach (DocType docType in docTypes)
            {
                DocTypeDefaultUserSearchResultFieldCollection resultFields = new DocTypeDefaultUserSearchResultFieldCollection();
                resultFields.LoadByDocTypeAndUser(docType.Id.Value, this.currentUserId);
                foreach (DocTypeDefaultUserSearchResultField field in resultFields)
                {
                    DocTypeField docTypeField = field.UpToDocTypeFieldByDocTypeFieldId;
                    // Ignore "special results" fields for document search and show them for Datagrid and webpart
                    if (gridType.ToString() != "DataGridView")
                    {
                        bool isSpecialFieldToIgnore = DocTypeField.SpecialResultsFields.Contains(docTypeField.Name, StringComparer.InvariantCulture);
                        if (isSpecialFieldToIgnore)
                        {
                            continue;
                        }
                    }
                    GridColumn.ColumnInfo columnInfo = new GridColumn.ColumnInfo(GridColumn.TypeOfField.DocType,
                        docTypeField.Name,
                        GridColumn.TypeOfData.Text,
                        docTypeField.Format,
                        docTypeField.UseNumberGroupSeparator.Value,
                        docTypeField.ZeroFillDecimal.Value,
                        docTypeField.DecimalLength.Value,
                        docTypeField.es.Source,
                        "Name"
                        );
                    switch (docTypeField.DataTypeEnum)
                    {
                        // Unknown data types fall through to Text and display as strings.
                        default:
                        case DocTypeFieldDataType.Text:
                            columnInfo.DataType = GridColumn.TypeOfData.Text;
                            break;
                        case DocTypeFieldDataType.Numeric:
                            columnInfo.DataType = GridColumn.TypeOfData.Numeric;
                            break;
                        case DocTypeFieldDataType.Date:
                            columnInfo.DataType = GridColumn.TypeOfData.Date;
                            break;
                    }
                    // Only multi-line Text fields are memo fields. Numeric and Date fields never
                    // are, whatever MultiLineText holds.
                    columnInfo.isMemoField = (docTypeField.DataTypeEnum == DocTypeFieldDataType.Text && docTypeField.MultiLineText == true) ? true : false;

                    if (!keyTally.ContainsKey(columnInfo.Key))
                    {
                        keyTally.Add(columnInfo.Key, 1);
                    }
                    else
                    {
                        keyTally[columnInfo.Key]++;
                    }

                    // if the columns already contains the field (e.g., found in another doctype) then
                    // update the data type to string since a column must always be setup with a single specific data type
                    if (columnInfoItems.AllKeys.Contains(columnInfo.Key) && !doTypeColumnStringKeyList.Contains(columnInfo.Key))//if this is the same key coming from another document type we need to check for data 
                    {
                        if (columnInfoItems.FromKey(columnInfo.Key).DataType != columnInfo.DataType)
                        {
                            columnInfoItems.FromKey(columnInfo.Key).DataType = GridColumn.TypeOfData.Text;
                            doTypeColumnStringKeyList.Add(columnInfo.Key);
                        }
                    }
                    else if (!columnInfoItems.AllKeys.Contains(columnInfo.Key))
                    {
                        // The header and field name come from the first doc type that supplies the
                        // key. Later duplicates only affect the data type.
                        columnInfo.LocalizedHeader = docTypeField.DisplayName;
                        columnInfo.DocTypeFieldName = docTypeField.Name;
                        columnInfoItems.Add(columnInfo);
                    }
                }
            }

            foreach (KeyValuePair<string, int> keyTallyItem in keyTally)
            {
                // Same rule as in CreateSearchColumnInfo: a field missing from any doc type in
                // docTypes is removed. Here no key is exempt.
                if (keyTallyItem.Value < docTypes.Count && columnInfoItems.AllKeys.Contains(keyTallyItem.Key))
                {
                    columnInfoItems.Remove(keyTallyItem.Key);
                }
            }
        }

        /// <summary>
        /// Build the system main menu
        /// </summary>
        protected void BuildMenus()
        {
            // This script is built up in pieces. Each CreateMenuItems call appends a case for
            // every custom item, and the closing braces are appended only after the last call, so
            // every call must come between this line and the registration. substring(6) drops the
            // first six characters of the menu key to get the custom menu id.
            string customMenuItemScript =
                    @"function ExecuteCustomMenuItemAction(key, aryRows) {
					var customMenuId = key.substring(6);
					if (customMenuId) {
						switch (customMenuId) {";

            //create the file menu item
            CreateMenuItems(uwmResultsMenu, typeof(UserMenuFileType).Name, true, LocalizedResources.SR_UserMenuFile, ref customMenuItemScript);
            //create the edit menu item
            CreateMenuItems(uwmResultsMenu, typeof(UserMenuEditType).Name, true, LocalizedResources.SR_UserMenuEdit, ref customMenuItemScript);
            //create the modify menu item
            CreateMenuItems(uwmResultsMenu, typeof(UserMenuModifyType).Name, true, LocalizedResources.SR_UserMenuModify, ref customMenuItemScript);
            //find the append submenu in the modify menu and attach the appendable items to it.
            DataMenuItem appendableMenuItem = uwmResultsMenu.Items.FindDataMenuItemByKey(typeof(UserMenuModifyType).Name).Items.FindDataMenuItemByKey(typeof(UserMenuModifyType).Name + UserMenuModifyType.Append.ToString());
            if (appendableMenuItem != null)
            {
                // Append items go straight into the existing submenu, so no new menu is created
                // and no title is needed.
                CreateMenuItems(appendableMenuItem,
                     typeof(UserMenuModifyAppendType).Name, false, null, ref customMenuItemScript);
            }
            //find the replace submenu in the modify menu and attach the replaceable items to it.
            DataMenuItem replaceMenuItem = uwmResultsMenu.Items.FindDataMenuItemByKey(typeof(UserMenuModifyType).Name).Items.FindDataMenuItemByKey(typeof(UserMenuModifyType).Name + UserMenuModifyType.Replace.ToString());
            if (replaceMenuItem != null)
            {
                CreateMenuItems(replaceMenuItem,
                     typeof(UserMenuModifyReplaceType).Name, false, null, ref customMenuItemScript);
            }
            //create the view menu item
            CreateMenuItems(uwmResultsMenu, typeof(UserMenuViewType).Name, true, LocalizedResources.SR_UserMenuView, ref customMenuItemScript);
            //create the pdf stream menu item
            CreateMenuItems(uwmResultsMenu, typeof(UserMenuPdfStreamingType).Name, true, LocalizedResources.SR_UserMenuPdfStreaming, ref customMenuItemScript);
            //create the approval queue menu item
            CreateMenuItems(uwmResultsMenu, typeof(UserMenuApprovalQueueType).Name, true, LocalizedResources.SR_UserMenuApprovalQueue, ref customMenuItemScript);
            //create the work queue menu item
            CreateMenuItems(uwmResultsMenu, typeof(UserMenuWorkQueueType).Name, true, LocalizedResources.SR_UserMenuWorkQueue, ref customMenuItemScript);

            //add the closing brackets for the ExecuteCustomMenuItemAction function
            customMenuItemScript +=
                    @"default:break;}}}";
            // The script is registered once, under the fixed key "customMenuScript", with script
            // tags added.
            ClientScript.RegisterClientScriptBlock(this.Page.GetType(),
                "customMenuScript",
                customMenuItemScript, true);
        }

        /// <summary>
        /// Fills a menu from one menu enum type. Saved UserMenuItem rows in display order come
        /// first, then every enum value that is not disabled and not yet present, then the enabled
        /// custom items of this parent menu. Menu item keys are the type name followed by the enum
        /// value name.
        /// </summary>
        protected void CreateMenuItems(
            object parent,
            string enumTypeString,
            bool createNewMenuForItems,
            string newMenuTitle,
            ref string customMenuItemScript)
        {
            //Arrays of menu items and sub menu items that should be removed at the end of the process
            List<string> disabledMenuItems = new List<string>();

            // Only types resolved from the business objects assembly are used. Any other name
            // builds nothing and appends no script.
            Type defaultTypeToLoad = GetBusinessObjectsTypeFromTypeNameString(enumTypeString);
            //if the type supplied does not belong to business objects then just ignore it.
            if (defaultTypeToLoad == null)
            {
                return;
            }

            DataMenuItemCollection itemsToAdd;

            //create new Menu Items collection
            //See if a new menu should be created for the menu items.  
            DataMenuItem newMenu =
                new DataMenuItem(newMenuTitle)
                {
                    Key = defaultTypeToLoad.Name
                };
            if (createNewMenuForItems)
            {
                //we want a new menu so we need to define the collection inside this new variable
                itemsToAdd = newMenu.Items;
            }
            else
            {
                // Without a new menu, items go directly into the parent. Parents of any other type
                // get nothing.
                if (parent is WebDataMenu)
                {
                    itemsToAdd = (parent as WebDataMenu).Items;
                }
                else if (parent is DataMenuItem)
                {
                    itemsToAdd = (parent as DataMenuItem).Items;
                }
                else
                {
                    //Can't determine what collection to use for adding the items, just return
                    return;
                }
            }

            //attempt to load the menu item collection from the database.
            UserMenuItemCollection customizedMenuItems = new UserMenuItemCollection();
            // If no saved rows load, only the enum defaults and the enabled custom items are
            // added.
            if (customizedMenuItems.LoadByUserMenuTypeInDisplayOrder(defaultTypeToLoad))
            {
                // On any exception the error is only written to the debug output. Items added
                // before the failure stay in place and the enum pass below still runs.
                try
                {
                    //create the menu items
                    foreach (UserMenuItem uiMenuItem in customizedMenuItems)
                    {
                        // Names of disabled entries are kept so that the enum pass below does not
                        // add them back as defaults.
                        if (!uiMenuItem.Enabled.Value)
                        {
                            //add the item to the disabled list and skip it
                            disabledMenuItems.Add(uiMenuItem.UserMenuItemType);
                        }
                        else
                        {
                            //check which type of item should be created by the information in UserMeuItemType
                            object itemTypeFound = Enum.Parse(defaultTypeToLoad, uiMenuItem.UserMenuItemType);
                            // The Custom check must come before the File check. Custom items are
                            // only handled in the second pass, so they follow the standard items.
                            if (itemTypeFound.ToString().EndsWith(UserMenuFileType.CustomMenuItem.ToString()))
                            {                     
                             }//No custom menu items to process here..
                            else if (itemTypeFound.ToString().EndsWith(UserMenuFileType.SubMenuItem.ToString()))
                            {
                                //the item is a path for sub menu items.. split the path into a list
                                List<string> pathList = uiMenuItem.SubMenuPath.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries).ToList<string>();
                                //we only allow the creation of sub menu items at this time.. this will change if we 
                                //chose to allow unlimited nesting later.  When unlimited nesting is in place, it will be 
                                //necessary to keep track if a sub path contains a sub path.  For now just build the first level.
                                if (pathList.Count <= 1)
                                {
                                    //build all submenu items by using a recursive function
                                    BuildSubMenuLevel(customizedMenuItems, pathList, itemsToAdd);
                                }
                            }
                            else
                            {
                                //Another item was found that is not a custom or default menu, create the custom menu item based on the user's settings
                                DataMenuItem menuItem = new DataMenuItem(GetMenuItemTitleFromEnumType(itemTypeFound))
                                {
                                    Key = defaultTypeToLoad.Name + itemTypeFound.ToString()
                                };
                                //add the current menu item to the menu collection
                                itemsToAdd.Add(menuItem);
                            }
                        }
                    }

                    //now that the items are created, attach the action javascript to the custom menu itmes
                    foreach (UserMenuItem uiMenuItem in customizedMenuItems)
                    {
                        #region Add action java script for custom menu items
                        // This second pass adds custom items and their script cases after all
                        // standard items, in display order.
                        if (uiMenuItem.Enabled.Value)
                        {
                            //check which type of item should be created by the information in UserMeuItemType
                            object itemTypeFound = Enum.Parse(defaultTypeToLoad, uiMenuItem.UserMenuItemType);
                            if (itemTypeFound.ToString().EndsWith(UserMenuFileType.CustomMenuItem.ToString()))
                            {
                                CreateCustomMenuItemAndAddToMenuItems(uiMenuItem.UpToCustomMenuItemByCustomMenuItemId, itemsToAdd,
                                    ref customMenuItemScript);
                            }
                        }
                        #endregion
                    }
                }
                catch (Exception ex)
                {
                    //if there is an error then default values to menu will be used.
                    System.Diagnostics.Debug.WriteLine(ex.Message);
                }
            }
            //create all items that have not been disabled or customized
            foreach (object menuEnumType in Enum.GetValues(defaultTypeToLoad))
            {
                if (menuEnumType.ToString().EndsWith(UserMenuFileType.CustomMenuItem.ToString()))
                {
                    //the item is a custom menu item, we don't need to create it here, it will be looped through later.
                }
                else
                {
                    if (menuEnumType.ToString().EndsWith(UserMenuFileType.SubMenuItem.ToString()))
                    {
                        //since there was no customized menu database entrites for this group we should make the 
                        //sub menu root available.
                    }
                    else if (!disabledMenuItems.Contains(menuEnumType.ToString()))
                    {
                        //look for the item in the itemsToAdd
                        string menuItemKey = defaultTypeToLoad.Name + menuEnumType.ToString();
                        // Searching by key keeps a standard item that was already created from a
                        // saved row from appearing twice.
                        DataMenuItem menuItem = itemsToAdd.FindDataMenuItemByKey(menuItemKey);

                        if (menuItem == null)
                        {
                            //was not found in the items to add so lets add this not named item
                            menuItem = new DataMenuItem(GetMenuItemTitleFromEnumType(menuEnumType))
                            {
                                Key = menuItemKey
                            };
                            itemsToAdd.Add(menuItem);
                        }
                    }
                }
            }

            //Add java script action to Custom Menu Items, i.e., those that don't directly map to Enums
            CustomMenuItemCollection menuCustomMenuItems = new CustomMenuItemCollection();
            // These custom items are matched by the menu type name. Their script is appended to
            // the same shared script as the saved custom items.
            menuCustomMenuItems.LoadEnabledByParentMenu(defaultTypeToLoad.Name);
            foreach (CustomMenuItem customMenuItem in menuCustomMenuItems)
            {
                CreateCustomMenuItemAndAddToMenuItems(customMenuItem, itemsToAdd, ref customMenuItemScript);
            }

            // An empty new menu is never attached, so a top-level menu whose items are all
            // disabled disappears. FindDataMenuItemByKey for it in BuildMenus then finds nothing.
            if (createNewMenuForItems && itemsToAdd.Count > 0)
            {
                //since new menu items have been created we need to assign them to the proper parent container
                if (parent is WebDataMenu)
                {
                    (parent as WebDataMenu).Items.Add(newMenu);
                }
                else if (parent is DataMenuItem)
                {
                    (parent as DataMenuItem).Items.Add(newMenu);
                }
            }
            else
            {
                //no new menu was created so we don't need to do anything.
            }
        }
    }
}
