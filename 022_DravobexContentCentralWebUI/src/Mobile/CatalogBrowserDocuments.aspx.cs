/*
 * Lists the documents of one folder on a mobile page, one record at a time, with back and
 * parent-folder links. OnInit reads the current user and the folderId and catalogId query values.
 * The first, non-postback load adds three bound fields and binds. Binding runs LoadData, which
 * counts the folder's visible document versions, loads them all in one page and turns each row
 * into a BrowseItem in BrowseDoc, the data source. Paging links and the page-index event change
 * PageIndex and bind again, and the view link redirects with the shown record's document id.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

using Dravobex.ContentCentral.BusinessObjects;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;
using static Dravobex.ContentCentral.BusinessObjects.GridColumn;
using Dravobex.NetExt;

namespace Dravobex.ContentCentral.WebUI.Mobile
{
    public class CatalogBrowserDocuments : MobileSecurityBasePage
    {
        #region Controls

        protected HtmlHead Head1;
        protected HtmlForm form1;
        protected HtmlGenericControl cbNav;
        protected HtmlGenericControl divNav1;
        protected LinkButton lnkPrev;
        protected LinkButton lnkNext;
        protected LinkButton lnkViewDocument;
        protected HtmlGenericControl divError;
        protected Label labelError;
        protected DetailsView detailsViewDocuments;
        protected LinkButton lnkBack;
        protected LinkButton lnkHome;
        protected HtmlAnchor lnkHelp;
        protected LinkButton lnkLogout;

        #endregion

        #region BrowseItem

        /// <summary>
        /// Row shape for the details view, one per loaded document version. It holds the parent
        /// document's id rather than the version's, so the data key and the view link point at the
        /// document. All strings start empty rather than null.
        /// </summary>
        public class BrowseItem
        {
            #region Private Members

            private Guid _id = Guid.Empty;
            private string _name = "";
            private string _catalog = "";
            private string _doctype = "";

            #endregion

            #region Properties

            public Guid Id
            {
                get { return _id; }
                set { _id = value; }
            }

            public string Name
            {
                get { return _name; }
                set { _name = value; }
            }

            public string Catalog
            {
                get { return _catalog; }
                set { _catalog = value; }
            }

            public string DocType
            {
                get { return _doctype; }
                set { _doctype = value; }
            }

            #endregion
        }

        #endregion


        #region Protected Methods

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            // The user id is read before any loading, because the count and the paged load both
            // filter by it, and LoadData also loads this user for their permission-limiting field
            // values.
            currentUserId = ((User)myUtil.GetCurrentUser(this)).Id.Value;

            // Query values are parsed straight into Guids, so a value that is not Guid text throws
            // FormatException. A missing value leaves the field at Guid.Empty.
            if (Request.QueryString["folderId"] != null)
            {
                string encrypted_id = (string)Request.QueryString["folderId"];
                folderId = new Guid(encrypted_id);
            }

            if (Request.QueryString["catalogId"] != null)
            {
                string encrypted_id = (string)Request.QueryString["catalogId"];
                catalogId = new Guid(encrypted_id);
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // The error panel is hidden on every request, so the no-records message shows only
            // when ShowNoDocuments sets it again during this request.
            divError.Visible = false;

            // Fields and the first bind happen only on the first load; on postbacks the paging
            // handlers bind after they change PageIndex.
            if (!IsPostBack)
            {
                PrepareCatalogBrowserViewDoc();

                detailsViewDocuments_Bind();
            }
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Fills BrowseDoc for the current folder and sets up the back link and the parent-folder
        /// links. It appends without clearing, so it must run once per request or rows would be
        /// duplicated. A folder that does not load, or one with zero visible documents, ends in the
        /// no-records message.
        /// </summary>
        protected void LoadData()
        {
            // get the folder settings
            FolderSettings config = new FolderSettings();

            // get the doctypefield settings
            DocPropsSettings docPropsConfig = new DocPropsSettings();

            User user = new User();

            user.LoadByPrimaryKey(currentUserId);


            // get the current folder
            DocumentFolder currentFolder = new DocumentFolder();

            if (currentFolder.LoadByPrimaryKey(folderId))
            {
                bool isCatalog = false;
                Catalog catalog = new Catalog();
                if (catalog.LoadByPrimaryKey(catalogId))
                {
                    foreach (CatalogFolderToCatalog catalogFolderCatalog in catalog.CatalogFolderToCatalogCollectionByCatalogId)
                    {
                        // Each top folder of the catalog is compared with the current folder as a
                        // full path, case-insensitively, after the same FilePath.GetDirectory
                        // treatment of a separator-terminated path. The first match stops the
                        // search.
                        DirectoryInfo folderDirectory = new DirectoryInfo(currentFolder.DocFolder);
                        DirectoryInfo catalogTopDirectory = new DirectoryInfo(catalogFolderCatalog.Folder);
                        if (string.Compare(FilePath.GetDirectory(folderDirectory.FullName + Path.DirectorySeparatorChar),
                              FilePath.GetDirectory(catalogTopDirectory.FullName + Path.DirectorySeparatorChar), StringComparison.CurrentCultureIgnoreCase) == 0)
                        {
                            isCatalog = true;
                            break;
                        }
                    }
                    // At a catalog top folder, Back returns to the catalog browser's start; deeper
                    // down, it returns to the parent folder within the same catalog. When the
                    // catalog does not load, the back link is left untouched.
                    if (isCatalog)
                    {
                        lnkBack.PostBackUrl = CatalogBrowser.GetBaseUrl(myUtil);
                    }
                    else
                    {
                        DocumentFolder parentFolder = currentFolder.GetParent();
                        lnkBack.PostBackUrl = CatalogBrowser.GetPostBackUrl(parentFolder.Id.Value, catalogId, myUtil);
                    }
                }
                // add on the other parent links on the right
                Panel panelCatalogBrowserNav = CatalogBrowser.AddParentFoldersNav(cbNav);

                // cross off previous hyperlinks and create new ones
                CatalogBrowser.CreateParentFolderLinks(currentFolder, catalogId,
                    panelCatalogBrowserNav, myUtil,
                    string.IsNullOrEmpty(config.CatalogBrowserNameOverride) ?
                        GetLocalResourceObject("SR_CatalogBrowser").ToString() :
                        config.CatalogBrowserNameOverride);

                // get the approval queue settings
                ApprovalProcessSettings appConfig =
                    new ApprovalProcessSettings();
                WorkQueueSettings wqConfig =
                    new WorkQueueSettings();

                // Get the total count of matching records for the CatalogBrowser
                //   using the same query that the we will use to get the actual
                //   paged results.
                int totalRecords = DocumentVersionFileCBCollection.GetCountByFolder(
                    currentUserId,
                    (Guid?)null,
                    currentFolder.DocFolder,
                    wqConfig.HideFromSystem,
                    appConfig.HideFromSystem,
                    config.CheckCreatedByWhenLoadingCatalogList,
                    docPropsConfig.EnableFieldForLimitingPermissions ?
                        docPropsConfig.GlobalDocTypeFieldIdForLimitingPermissions : (Guid?)null,
                    (from fv in user.UserDocTypePermissionLimitingFieldValueCollectionByUserId
                     select fv.FieldValue).ToArray(),
                    (ColumnFilters2)null,
                    (ColumnInfoCollection)null);

                // A count of zero skips the load entirely and shows the no-records message.
                if (totalRecords != 0)
                {
                    // get the document version records
                    DocumentVersionFileCBCollection documentVersions = new DocumentVersionFileCBCollection();
                    // The load uses the same filter arguments as the count, so page 1 with a page
                    // size of totalRecords returns every matching row in one call; for 37 matches
                    // that is page 1 of size 37. When limiting permissions is off, null goes in as
                    // the field id, and the user's field values are passed either way.
                    documentVersions.LoadByFolderPaged(
                        currentUserId,
                        (Guid?)null,
                        currentFolder.DocFolder,
                        1,
                        totalRecords,
                        DocTypeFieldDataType.Text,
                        (new DocumentVersionFileCB()).es.Source,
                        "BaseName",
                        "", false,
                        wqConfig.HideFromSystem,
                        appConfig.HideFromSystem,
                        config.CheckCreatedByWhenLoadingCatalogList,
                        docPropsConfig.EnableFieldForLimitingPermissions ?
                            docPropsConfig.GlobalDocTypeFieldIdForLimitingPermissions : (Guid?)null,
                        (from fv in user.UserDocTypePermissionLimitingFieldValueCollectionByUserId
                         select fv.FieldValue).ToArray(),
                        (ColumnFilters2)null,
                        (ColumnInfoCollection)null);

                    foreach (DocumentVersionFileCB dv in documentVersions)
                    {
                        // set the the columnname value pairs
                        BrowseItem item = new BrowseItem();
                        // The document id, not the version id, becomes the item Id, which the
                        // details view uses as its data key.
                        item.Id = dv.UpToDocumentVersion.DocumentId.Value;
                        item.Name = dv.BaseName;
                        item.Catalog = dv.CatalogName;
                        item.DocType = dv.DocTypeName;
                        BrowseDoc.Add(item);
                    }
                }

                else
                {
                    // there are no records, so show the
                    // NoRecords panel
                    ShowNoDocuments(currentFolder);
                    return;
                }
            }
            else
            {
                // the folder doesn't exist, so show the
                //  NoRecords panel

                ShowNoDocuments(currentFolder);
                return;
            }
        }

        /// <summary>
        /// Hides the record navigation and shows the localized no-records text; it does not clear
        /// BrowseDoc or the bound view.
        /// </summary>
        private void ShowNoDocuments(DocumentFolder currentFolder)
        {
            divNav1.Visible = false;
            divError.Visible = true;
            labelError.Text = GetLocalResourceObject("SR_NoRecords").ToString();
        }

        /// <summary>
        /// Adds the Name, Catalog and DocType bound fields. Their DataField names must match
        /// BrowseItem properties, or binding fails. This runs only on the first load, so the fields
        /// are added once.
        /// </summary>
        private void PrepareCatalogBrowserViewDoc()
        {
            // Add a column to display the document's name

            BoundField bfName = new BoundField();
            bfName.DataField = "Name";
            bfName.HeaderText = GetLocalResourceObject("SR_Name").ToString();
            bfName.SortExpression = "Name";
            bfName.HeaderStyle.CssClass = "instrumentHeader";
            bfName.ItemStyle.CssClass = "instrumentCell";
            bfName.ItemStyle.Width = Unit.Percentage(60);
            detailsViewDocuments.Fields.Add(bfName);

            // Add a column to display the document's catalog
            BoundField bfCatalog = new BoundField();
            bfCatalog.DataField = "Catalog";
            bfCatalog.HeaderText = GetLocalResourceObject("SR_Catalog").ToString();
            bfCatalog.SortExpression = "Catalog";
            bfCatalog.HeaderStyle.CssClass = "instrumentHeader";
            bfCatalog.ItemStyle.CssClass = "instrumentCell";
            bfCatalog.ItemStyle.Width = Unit.Percentage(60);
            detailsViewDocuments.Fields.Add(bfCatalog);

            // Add a column to display the document's doc type
            BoundField bfDocType = new BoundField();
            bfDocType.DataField = "DocType";
            bfDocType.HeaderText = GetLocalResourceObject("SR_DocType").ToString();
            bfDocType.SortExpression = "DocType";
            bfDocType.HeaderStyle.CssClass = "instrumentHeader";
            bfDocType.ItemStyle.CssClass = "instrumentCell";
            bfDocType.ItemStyle.Width = Unit.Percentage(60);
            detailsViewDocuments.Fields.Add(bfDocType);
        }

        /// <summary>
        /// Loads the data, then binds BrowseDoc with Id as the key, so DataKey holds the shown
        /// record's document id. A DetailsView shows one record per page, so PageIndex selects
        /// which document is displayed.
        /// </summary>
        protected void detailsViewDocuments_Bind()
        {
            LoadData();

            detailsViewDocuments.DataSource = BrowseDoc;
            detailsViewDocuments.DataKeyNames = new string[] { "Id" };
            detailsViewDocuments.DataBind();
        }

        protected void lnkViewDocument_Click(object sender, EventArgs e)
        {
            // DataKey.Value is the first key value, the Id. The redirect happens only when a
            // record is bound, and it passes that id as the id query value.
            if (detailsViewDocuments.DataKey.Value != null)
            {
                UrlParams urlParams = new UrlParams("~/Mobile/ViewDocument.aspx");
                urlParams["id"] = detailsViewDocuments.DataKey[0].ToString();
                Response.Redirect(urlParams.Url);
            }
        }


        protected void lnkPrev_Click(object sender, EventArgs e)
        {
            // Each page change rebinds, because BrowseDoc is a new list on every request and is
            // empty until LoadData runs.
            detailsViewDocuments.PageIndex--;
            detailsViewDocuments_Bind();
        }

        protected void lnkNext_Click(object sender, EventArgs e)
        {
            detailsViewDocuments.PageIndex++;
            detailsViewDocuments_Bind();
        }

        /// <summary>
        /// Handles the view's own pager by taking the requested index from the event before
        /// rebinding.
        /// </summary>
        protected void detailsViewDocuments_PageIndexChanging(object sender, DetailsViewPageEventArgs e)
        {
            detailsViewDocuments.PageIndex = e.NewPageIndex;
            detailsViewDocuments_Bind();
        }

        protected void lnkLogout_Click(object sender, EventArgs e)
        {
            myUtil.Logout(true, true, null, true);
        }

        protected void lnkHome_Click(object sender, EventArgs e)
        {
            Response.Redirect("~/Mobile/Home.aspx");
        }

        #endregion

        #region Private Members

        private Guid currentUserId = Guid.Empty;
        private Guid folderId;
        private Guid catalogId;

        /// <summary>
        /// Data source for the details view, filled by LoadData on each request that binds.
        /// </summary>
        private List<BrowseItem> BrowseDoc = new List<BrowseItem>();

        #endregion

    }
}
