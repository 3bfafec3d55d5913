/*
 * Drives the folder widget's configuration box. On a normal load it fills the catalog list and
 * rebuilds the combos for an existing widget. That means an optional root combo for the
 * CatalogFolderToCatalog, then one combo per document-folder level from the root down to the saved
 * folder, plus start-up scripts. Ajax requests name an event type: AddSubfolder renders one more
 * combo below the deepest level, GetSubfolderButtonVisibility reports whether the deepest folder
 * has subfolders, and Apply saves catalog, root and folder onto the dashboard item.
 * GetDeepestFolder works out the deepest chosen folder from form data, using the hidden
 * _odcb_deepestId field, which holds a combo ID.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.IO.Compression;
using System.Web.UI;
using System.Web.UI.WebControls.WebParts;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Web;
using Dravobex.ContentCentral.WebUI.MaterialDesign.DataAccess;
using Dravobex.ASPNET.Controls.MaterialDesign.Base;
using Dravobex.ASPNET.Controls.MaterialDesign.Components;
using Dravobex.ASPNET.Controls.MaterialDesign.Controls.OnDemandComboBox;
using Dravobex.ASPNET.Controls.MaterialDesign.DataAccess;
using static Dravobex.ContentCentral.BusinessObjects.UserDashboardItem;
using Dravobex.ASPNET.Controls.MaterialDesign.Utility;
using Dravobex.ContentCentral.WebUI.Dashboard.Widgets.Base;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.WebUI.Dashboard.Widgets
{
    using Dravobex.ContentCentral.WebUI.Properties;
    /// <summary>
    /// _formData, _currentUser and _UserDashboardItem are not declared in this class and come
    /// through Base.WidgetPresenter.
    /// </summary>
    public class FolderWidgetConfigurePresenter : Base.WidgetPresenter
    {
        //Instance Fields
        private FolderWidgetConfigureView_I _localView { get; set; }

        //Instance Fields for OnDemandComboBox Ids
        private const string keyOdcbCatalogFolderToCatalogId = "_odcb_cftc";
        /// <summary>
        /// A subfolder combo's ID is this prefix followed by the GUID of the folder whose children
        /// it lists. GetOnDemandComboBoxDataSource cuts the prefix off by its length to get that
        /// GUID back.
        /// </summary>
        private const string keyOdcbSubFolderId = "_odcb_subfolder_";
        /// <summary>
        /// Key of the hidden form field whose value is the ID of a combo (the root key or a
        /// subfolder combo ID), not a folder ID.
        /// </summary>
        private const string keyOdcbIdForDeepestLevel = "_odcb_deepestId";

        /// <summary>
        /// Only non-Ajax construction touches the view's controls; Ajax presenters read _formData
        /// and the view's getters.
        /// </summary>
        public FolderWidgetConfigurePresenter(FolderWidgetConfigureView_I view, NameValueCollection formData = null, bool isAjax = false) : base(view, formData, isAjax)
        {
            _localView = view;
            if (!isAjax)
            {
                _localView.CatalogList = new OnDemandComboBoxCatalogDataSource(_currentUser);
                SetExistingItemValues();
            }
        }

        /// <summary>
        /// Returns without changes when there is no saved dashboard item, as when a new widget is
        /// being configured.
        /// </summary>
        public void SetExistingItemValues()
        {
            if (_UserDashboardItem == null)
            {
                return;
            }
            Dravobex.ContentCentral.BusinessObjects.UserDashboardItem.FolderWidget folderWidget = _UserDashboardItem.Widget as Dravobex.ContentCentral.BusinessObjects.UserDashboardItem.FolderWidget;

            // Set before any combo is built, because GetOnDemandComboBoxDataSource reads
            // _localView.CatalogId to load the catalog for the root combo. The view's setter
            // caches the value, so this works without posted form data.
            _localView.CatalogId = folderWidget.CatalogId;

            Catalog catalogObject = new Catalog();
            // Ends up as the ID of the last combo added, which is the deepest one; stays null when
            // no level combo is added.
            String folderLevelControlId = null;

            if (catalogObject.LoadByPrimaryKey(folderWidget.CatalogId))
            {

                //The CatalogFolderToCatalog is the 'root' of the folder hierarchy. So, break instantiation into two cases: CFTC and Document Folder
                DocumentFolder cftcDF = new DocumentFolder();
                // Holds the root folder only when a saved CatalogFolderToCatalogId loads;
                // otherwise it stays an empty object, whose Id the walk below never matches.
                DocumentFolder deepestFolder = new DocumentFolder();
                DocumentFolder tempInnerLoopDocFolder = new DocumentFolder();

                bool deepestFolderHasSubFolders = false;

                // With a saved root, the root folder is loaded and a root combo is shown with that
                // entry selected. Without one, the first entry's folder serves as the root and no
                // root combo is added.
                if (catalogObject.CatalogFolderToCatalogCollectionByCatalogId.Count > 0)
                {
                    if (folderWidget.CatalogFolderToCatalogId != null)
                    {
                        CatalogFolderToCatalog cftcObject = new CatalogFolderToCatalog();
                        if (cftcObject.LoadByPrimaryKey(folderWidget.CatalogFolderToCatalogId.Value))
                        {
                            cftcDF.LoadByFolder(cftcObject.Folder);

                            deepestFolder = cftcDF;

                            Control folderLevelControl = GetFolderLevelControlForCatalogFolderToCatalog(folderWidget.CatalogFolderToCatalogId.Value);
                            folderLevelControlId = folderLevelControl.ID;
                            _localView.AddFolderLevelControl(folderLevelControl);
                            deepestFolderHasSubFolders = DocumentFolderCollection.GetSubFolderCount(deepestFolder.DocFolder, deepestFolder.FolderDepth.Value) > 0;
                        }
                    }
                    else
                    {
                        cftcDF.LoadByFolder(((CatalogFolderToCatalog)catalogObject.CatalogFolderToCatalogCollectionByCatalogId[0]).Folder);
                        deepestFolderHasSubFolders = DocumentFolderCollection.GetSubFolderCount(cftcDF.DocFolder, cftcDF.FolderDepth.Value) > 0;
                    }
                }
                else
                {
                    //This is a Catalog without a defined CatalogFolderToCatalog. IT should be of Catalog Type DocumentFolder
                    cftcDF.LoadByFolder(((CatalogFolderToCatalog)catalogObject.CatalogFolderToCatalogCollectionByCatalogId[0]).Folder);
                    deepestFolderHasSubFolders = DocumentFolderCollection.GetSubFolderCount(cftcDF.DocFolder, cftcDF.FolderDepth.Value) > 0;
                }

                // The saved folder lies below the root, so its own subfolder count replaces the
                // root's value in deepestFolderHasSubFolders.
                if (folderWidget.DocumentFolderId != null)
                {
                    if (tempInnerLoopDocFolder.LoadByPrimaryKey(folderWidget.DocumentFolderId.Value))
                    {
                        deepestFolderHasSubFolders = DocumentFolderCollection.GetSubFolderCount(tempInnerLoopDocFolder.DocFolder, tempInnerLoopDocFolder.FolderDepth.Value) > 0;
                        List<Control> docFolderControlList = new List<Control>();

                        // Walks upward from the saved folder, one path level per pass, building
                        // for each parent a combo that lists the parent's children with the
                        // current folder selected. Example: root R and saved folder R\A\B. The
                        // first pass loads R\A and builds a combo with B selected; the second pass
                        // loads R, builds a combo with A selected, and stops because R is the
                        // root.
                        while (true)
                        {
                            // When a root was saved, the walk stops as soon as it stands on the
                            // root folder itself; if the saved folder is the root, no combos are
                            // built.
                            if (folderWidget.CatalogFolderToCatalogId != null && tempInnerLoopDocFolder.Id == deepestFolder.Id)
                            {
                                break;
                            }

                            // Captured before tempInnerLoopDocFolder is replaced by its parent,
                            // because this ID becomes the selected value in the parent's combo.
                            Guid tempGuid = tempInnerLoopDocFolder.Id.Value;

                            //Separate this to a variable because tempInner sets below
                            string parentFolderName = Path.GetDirectoryName(tempInnerLoopDocFolder.DocFolder.TrimEnd(Path.DirectorySeparatorChar));

                            // A parent path shorter than the root path lies above the root, so the
                            // walk stops without building a combo for it.
                            if (parentFolderName.TrimEnd(Path.DirectorySeparatorChar).Length < cftcDF.DocFolder.TrimEnd(Path.DirectorySeparatorChar).Length)
                            {
                                break;
                            }

                            tempInnerLoopDocFolder = new DocumentFolder();
                            if (!tempInnerLoopDocFolder.LoadByFolder(parentFolderName))
                            {
                                break;
                            }

                            Control folderLevelControl = GetFolderLevelControlForDocumentFolder(tempInnerLoopDocFolder, tempGuid);
                            docFolderControlList.Add(folderLevelControl);

                            // Stops once the combo listing the root's own children has been built.
                            if (tempInnerLoopDocFolder.Id == cftcDF.Id)
                            {
                                break;
                            }
                        }
                        
                        // Combos were collected deepest-first, so they are added in reverse to
                        // show root-side levels on top. Index 0, the one with the saved folder
                        // selected, is added last and its ID becomes the deepest.
                        for (int i = docFolderControlList.Count - 1; i >= 0; i--)
                        {
                            if (i == 0)
                            {
                                folderLevelControlId = docFolderControlList[i].ID;
                            }
                            _localView.AddFolderLevelControl(docFolderControlList[i]);
                        }
                    }
                }
                //Due to REST API latency issues, we should disable the SubfolderButton (+) if we detect there are no subfolders. Otherwise, taking the time to load up the subfolders
                //in a popup message will cause it to look like we're bugging out.
                _localView.AddScriptContentToInitialScriptsContainer(String.Format("action_dashboard_folderwidget_setSubfolderButtonVisibility({0});", deepestFolderHasSubFolders.ToString().ToLowerInvariant()));
                _localView.AddScriptContentToInitialScriptsContainer(String.Format("action_dashboard_folderwidget_setUpButtonVisibility();", deepestFolderHasSubFolders.ToString().ToLowerInvariant()));

                // String.Format writes a null folderLevelControlId as an empty string, so the
                // script receives '' when no level combo exists.
                _localView.AddScriptContentToInitialScriptsContainer(String.Format("action_dashboard_folderwidget_setDeepestFolderControlId('{0}');", folderLevelControlId));
            }
        }

        /// <summary>
        /// Builds a combo listing df's children. The combo's ID encodes df's GUID, and its data
        /// source is resolved from that ID. When selectedValueOptional is given, that child is
        /// preselected. Its change handler passes the combo's own ID to the client.
        /// </summary>
        public Control GetFolderLevelControlForDocumentFolder(DocumentFolder df, Guid? selectedValueOptional = null)
        {
            OnDemandComboBox odcb_subfolder = new OnDemandComboBox(Resources.dashboard_Subfolder, "~/Dashboard/Widgets/FolderWidgetConfigure.ascx");
            odcb_subfolder.ID = keyOdcbSubFolderId + df.Id.Value.ToString();
            odcb_subfolder.IsOnDemand = true;
            odcb_subfolder.DataSource = GetOnDemandComboBoxDataSource(odcb_subfolder.ID);
            odcb_subfolder.DataBind();
            odcb_subfolder.ClientEvents_OnChange = String.Format("action_dashboard_folderwidget_folderChanged('{0}');", odcb_subfolder.ID);
            if (selectedValueOptional != null)
            {
                odcb_subfolder.SetSelectedValue(new OnDemandComboBoxValue(selectedValueOptional.Value.ToString()));
            }
            return odcb_subfolder;
        }

        /// <summary>
        /// The root combo always uses the same fixed ID, so a page holds at most one. Its data
        /// source lists the current catalog's CatalogFolderToCatalog entries.
        /// </summary>
        public Control GetFolderLevelControlForCatalogFolderToCatalog(Guid? selectedValueOptional = null)
        {
            OnDemandComboBox odcb_cftc = new OnDemandComboBox(Resources.dashboard_RootFolder, "~/Dashboard/Widgets/FolderWidgetConfigure.ascx");
            odcb_cftc.ID = keyOdcbCatalogFolderToCatalogId;
            odcb_cftc.DataSource = GetOnDemandComboBoxDataSource(odcb_cftc.ID);
            odcb_cftc.DataBind();
            odcb_cftc.ClientEvents_OnChange = String.Format("action_dashboard_folderwidget_removeFolderControls('{0}');", keyOdcbCatalogFolderToCatalogId);
            if (selectedValueOptional != null)
            {
                odcb_cftc.SetSelectedValue(new OnDemandComboBoxValue(selectedValueOptional.Value.ToString()));
            }
            return odcb_cftc;
        }

        /// <summary>
        /// Needs a non-null CatalogId; Ajax_GetContent checks this before any event runs. Returns a
        /// root combo when no deepest folder is resolved and the catalog has more than one root
        /// entry; otherwise returns a subfolder combo under the deepest folder. Returns null if the
        /// catalog does not load.
        /// </summary>
        public Control GetNewFolderLevelControl()
        {
            Catalog c = new Catalog();
            if (c.LoadByPrimaryKey(_localView.CatalogId.Value))
            {
                DocumentFolder df = GetDeepestFolder();

                if (df == null && c.CatalogFolderToCatalogCollectionByCatalogId.Count > 1)
                {
                    Guid? nothing = null;
                    return GetFolderLevelControlForCatalogFolderToCatalog(nothing);
                }
                else
                {
                    Guid? nothing = null;
                    return GetFolderLevelControlForDocumentFolder(df, nothing);
                }
            }
            return null;
        }

        /// <summary>
        /// Renders the new combo to HTML and appends a script naming it the deepest combo. Returns
        /// null when no combo could be built.
        /// </summary>
        public String GetNewFolderLevelControlAsStringContent()
        {
            Control newFolderLevelControl = GetNewFolderLevelControl();
            if (newFolderLevelControl != null)
            {
                String returnVal = String.Empty;
                using (HtmlTextWriter htw = new HtmlTextWriter(new StringWriter()))
                {
                    newFolderLevelControl.RenderControl(htw);

                    // Read inside the using block, while the wrapped StringWriter is still open.
                    returnVal = htw.InnerWriter.ToString();
                    returnVal += HtmlHelper.GetScriptElementAsString(String.Format("action_dashboard_folderwidget_setDeepestFolderControlId('{0}');", newFolderLevelControl.ID));
                }
                return returnVal;
            }
            return null;
        }

        /// <summary>
        /// Works in two steps. First it picks the root folder: the posted root selection when the
        /// catalog has several entries and one is chosen, otherwise the first entry. Then it reads
        /// the hidden deepest-combo field. If that field is empty, the result is the root if one is
        /// chosen, null if several entries exist and none is chosen, and otherwise the single root.
        /// If the field equals the root key, the result is the root, and it throws if the root
        /// failed to load. Any other value is a subfolder combo ID, and the result is the folder
        /// selected in that combo. Returns null if the catalog does not load.
        /// </summary>
        public DocumentFolder GetDeepestFolder()
        {
            Catalog c = new Catalog();

            if (c.LoadByPrimaryKey(_localView.CatalogId.Value))
            {
                //Instantiate the CatalogFolderToCatalogObject. See the assumption below.
                DocumentFolder df = new DocumentFolder();
                Guid? cftcIdFormData = OnDemandComboBox.GetSelectedValueAsGuidByFormDataAndId(_formData, keyOdcbCatalogFolderToCatalogId);
                CatalogFolderToCatalog catalogFolderToCatalogObject = new CatalogFolderToCatalog();
                bool hasCatalogFolderToCatalogObjectData = false;

                if (c.CatalogFolderToCatalogCollectionByCatalogId.Count > 1 && cftcIdFormData != null)
                {
                    //In this case, we know that there are possibly more nested folders, as this is not the deepest indicated in the hierarchy.
                    hasCatalogFolderToCatalogObjectData = catalogFolderToCatalogObject.LoadByPrimaryKey(cftcIdFormData.Value);
                    if (hasCatalogFolderToCatalogObjectData)
                    {
                        df.LoadByFolder(catalogFolderToCatalogObject.Folder);
                    }
                }
                else
                {
                    //We're just assuming if there's more than one cftc that the _formData variable was passed nulled
                    //Also assuming that this is a Document Folder... If document folder, CatalogFolderToCatalogCollectionByCatalogId should contain 1 object.
                    df.LoadByFolder(((CatalogFolderToCatalog)c.CatalogFolderToCatalogCollectionByCatalogId[0]).Folder);
                }

                // Starts empty and is only loaded by the last branch; the other branches replace
                // it.
                DocumentFolder deepestFolder = new DocumentFolder();
                string idValue = _formData[keyOdcbIdForDeepestLevel];

                if (String.IsNullOrEmpty(idValue))
                {
                    if (cftcIdFormData != null)
                    {
                        if (!hasCatalogFolderToCatalogObjectData)
                        {
                            throw new Exception(Resources.exception_CannotDetermineDeepestFolderLevel);
                        }
                        else
                        {
                            deepestFolder = df;
                        }
                    }
                    else if (c.CatalogFolderToCatalogCollectionByCatalogId.Count > 1)
                    {
                        // Null means no root is chosen yet in a catalog with several roots.
                        // Callers then offer a root combo, show the subfolder button and save no
                        // document folder.
                        deepestFolder = null;
                    }
                    else
                    {
                        deepestFolder = df;
                    }
                }
                else if (idValue == keyOdcbCatalogFolderToCatalogId)
                {
                    if (!hasCatalogFolderToCatalogObjectData)
                    {
                        throw new Exception(Resources.exception_CannotDetermineDeepestFolderLevel);
                    }
                    else
                    {
                        deepestFolder = df;
                    }
                }
                else
                {
                    // Example: the field holds "_odcb_subfolder_" plus a parent GUID, the
                    // selection in that combo is the child's GUID, and that child becomes the
                    // deepest folder.
                    Guid? dfId = OnDemandComboBox.GetSelectedValueAsGuidByFormDataAndId(_formData, idValue);
                    if (dfId == null || !deepestFolder.LoadByPrimaryKey(dfId.Value))
                    {
                        throw new Exception(Resources.exception_CannotDetermineDeepestFolderLevel);
                    }
                }

                return deepestFolder;
            }
            return null;
        }

        /// <summary>
        /// Called with each combo's ID while it is built. The root key maps to the current
        /// catalog's entries, and the result is null-free only when CatalogId is set and the
        /// catalog loads. For other IDs the text after the subfolder prefix's length is parsed as a
        /// GUID. IDs that do not parse or name no folder fall through to the base implementation.
        /// </summary>
        public override IOnDemandComboBoxDataSource GetOnDemandComboBoxDataSource(string id)
        {
            if (id == keyOdcbCatalogFolderToCatalogId /*For CatalogFolderToCatalog OnDemandComboBox*/ )
            {
                if (_localView.CatalogId != null)
                {
                    Catalog c = new Catalog();
                    if (c.LoadByPrimaryKey(_localView.CatalogId.Value))
                    {
                        return new OnDemandComboBoxCatalogFolderToCatalogDataSource(c);
                    }
                }
            }
            else /*For DocumentFolder OnDemandComboBox*/
            {
                String subfolderSubId = id.Substring(keyOdcbSubFolderId.Length);
                Guid parsedSubfolderSubId;
                if (Guid.TryParse(subfolderSubId, out parsedSubfolderSubId))
                {
                    DocumentFolder df = new DocumentFolder();
                    if (df.LoadByPrimaryKey(parsedSubfolderSubId))
                    {
                        return new OnDemandComboBoxDocumentFolderDataSource(df);
                    }
                }
            }
            return base.GetOnDemandComboBoxDataSource(id);
        }

        /// <summary>
        /// Requires a chosen catalog and throws otherwise. FolderChange, event types that fail to
        /// parse, and parsed numbers outside the defined values all return null.
        /// </summary>
        public override String Ajax_GetContent(String targetTypeOptional)
        {
            if (_localView.CatalogId == null)
            {
                throw new Exception(Resources.dashboard_PleaseChooseCatalog);
            }

            string eventTypeString = KeyValueUtility.GetEventTypeFromCollection(_formData);
            EventType eventType;
            if (Enum.TryParse(eventTypeString, out eventType))
            {
                switch (eventType)
                {
                    case EventType.GetSubfolderButtonVisibility:
                        DocumentFolder parentFolder = GetDeepestFolder();
                        // Shown when no deepest folder is resolved or it has no data; otherwise
                        // shown only when it has at least one subfolder.
                        bool isSubfolderButtonVisible = parentFolder == null || !parentFolder.es.HasData || DocumentFolderCollection.GetSubFolderCount(parentFolder.DocFolder, parentFolder.FolderDepth.Value) > 0;

                        return HtmlHelper.GetScriptElementAsString(String.Format("action_dashboard_folderwidget_setSubfolderButtonVisibility({0});", isSubfolderButtonVisible.ToString().ToLowerInvariant()));
                    case EventType.AddSubfolder:
                        return GetNewFolderLevelControlAsStringContent();
                    case EventType.Apply:
                        DocumentFolder df = GetDeepestFolder();
                        // Read directly from the form, so the saved root is whatever the root
                        // combo holds, even when a deeper folder is chosen.
                        Guid? cftcIdFormData = OnDemandComboBox.GetSelectedValueAsGuidByFormDataAndId(_formData, keyOdcbCatalogFolderToCatalogId);

                        // No dashboard item means a new widget. The document folder is stored only
                        // when the deepest folder resolved to a loaded one.
                        if (_localView.UserDashboardItem == null)
                        {
                            Guid? docFolderId = null;
                            if (df != null && df.es.HasData)
                            {
                                docFolderId = df.Id;
                            }

                            UserDashboardItem.CreateAndSaveNewFolderWidget(_currentUser.Id.Value, _localView.CatalogId, cftcIdFormData, docFolderId);
                        }
                        else
                        {
                            // Overwrites all three fields on the existing widget. The document
                            // folder is cleared when none resolved, so an earlier folder does not
                            // persist after a root-only choice.
                            Dravobex.ContentCentral.BusinessObjects.UserDashboardItem.FolderWidget folderWidget = _localView.UserDashboardItem.Widget as Dravobex.ContentCentral.BusinessObjects.UserDashboardItem.FolderWidget;
                            folderWidget.CatalogId = _localView.CatalogId.Value;
                            folderWidget.CatalogFolderToCatalogId = cftcIdFormData;
                            if (df != null && df.es.HasData)
                            {
                                folderWidget.DocumentFolderId = df.Id;
                            }
                            else
                            {
                                folderWidget.DocumentFolderId = null;
                            }

                            _localView.UserDashboardItem.Save();
                        }

                        // After saving, the client hides the action box and reloads the page to
                        // show the updated widget.
                        return HtmlHelper.GetScriptElementAsString(Core.Ajax_GetHideActionBoxString() + Core.Ajax_GetReloadCurrentPageFunctionString());
                }
            }
            
            return null;
        }

        /// <summary>
        /// Enum.TryParse accepts either the name or the number, so a posted "3" maps to Apply.
        /// </summary>
        public enum EventType
        {
            GetSubfolderButtonVisibility = 0,
            AddSubfolder = 1,
            FolderChange = 2,
            Apply = 3
        }
    }
}
