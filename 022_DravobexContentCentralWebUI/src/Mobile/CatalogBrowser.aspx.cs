/*
 * Mobile page for browsing catalog folders. Each visible folder becomes a table row with a link to
 * its subfolders and a link to its documents. Without a folderId in the query string, it lists the
 * catalog folders of the catalogs loaded for the current user. With folderId and catalogId, it
 * builds a breadcrumb back to the catalog root, lists the direct child folders that pass the
 * access checks, and points the back button at the parent folder or the catalog list. OnInit
 * parses the ids, OnLoad fills the shared table and nav panel, and OnPreRender inserts the table
 * into the container.
 */
namespace Dravobex.ContentCentral.WebUI.Mobile
{
  using System;
  using System.Collections.Generic;
  using System.IO;
  using System.Web;
  using System.Web.UI;
  using System.Web.UI.HtmlControls;
  using System.Web.UI.WebControls;
  using Dravobex.ContentCentral.BusinessObjects;
  using Dravobex.ContentCentral.WebUI.Mobile;
  using Dravobex.NetExt;
  using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;
  using Dravobex.ContentCentral.WebUI.Base.Utility;

  public class CatalogBrowser: MobileSecurityBasePage
  {
    private User _currentUser;
    /// <summary>
    /// Both ids stay null when their query parameter is absent. folderId picks the mode, and folder
    /// mode reads catalogId.Value, so that mode needs both ids.
    /// </summary>
    private Guid? catalogId;
    private Guid? folderId;
    /// <summary>
    /// Filled by GetFoldersFromCache in OnLoad and then passed by ref to ShouldShowFolder for every
    /// candidate folder.
    /// </summary>
    private DocumentFolderCollection _subFoldersAndAllParentFolders;

    protected HtmlForm form1;
    protected HtmlGenericControl divContainer;
    protected HtmlGenericControl cbNav;
    protected HtmlGenericControl divError;
    protected Label labelError;
    protected HtmlGenericControl divBack;
    protected LinkButton btnBack;
    protected LinkButton btnHome;
    protected HtmlAnchor lnkHelp;
    protected LinkButton btnLogout;

    /// <summary>
    /// Rows are added during OnLoad; the table reaches the page only when OnPreRender inserts it.
    /// </summary>
    Table table = new Table();
    /// <summary>
    /// Both dictionaries are passed by ref to ShouldShowFolder on each loop pass, so anything it
    /// stores carries over from one folder to the next within a request.
    /// </summary>
    Dictionary<Guid, DocTypePermission> _docTypePermissionCache = new Dictionary<Guid, DocTypePermission>();
    Dictionary<Guid, DocTypePermission> _creatorPermissionCache = new Dictionary<Guid, DocTypePermission>();

    FolderSettings folderSettings = new FolderSettings();

    protected override void OnInit(EventArgs e)
    {
      base.OnInit(e);
      _currentUser = myUtil.GetCurrentUser(this);

      if (Request.QueryString["folderId"] != null)
      {
        string folderIdStr = Request.QueryString["folderId"];
        // The Guid constructor accepts the 32-digit "N" form written by GetPostBackUrl and throws
        // FormatException on malformed text.
        folderId = new Guid(folderIdStr);
      }
      if (Request.QueryString["catalogId"] != null)
      {
        string catalogIdStr = Request.QueryString["catalogId"];
        catalogId = new Guid(catalogIdStr);
      }
    }

    protected override void OnLoad(EventArgs e)
    {
      base.OnLoad(e);
      // The back button starts disabled and is only re-enabled in folder mode, once the catalog
      // loads.
      btnBack.Enabled = false;
      divBack.Attributes["class"] = "navItemDisabled";
      divError.Visible = false;
      table.GridLines = GridLines.None;
      table.BorderStyle = BorderStyle.None;
      table.BorderWidth = Unit.Pixel(0);
      // This panel holds the breadcrumb: the plain title in catalog mode, or the links built by
      // CreateParentFolderLinks in folder mode.
      Panel parentPanel = CatalogBrowser.AddParentFoldersNav(cbNav);
      FolderSettings folderSettings = new FolderSettings()
      ;
      // If no folder id is provided, assume that we are starting in the 
      // root of one or more catalog(s)
      if (!folderId.HasValue)
      {
        Label title = new Label();
        if( String.IsNullOrEmpty(folderSettings.CatalogBrowserNameOverride) )
          title.Text = GetLocalResourceObject("SR_CatalogBrowser").ToString();
        else
          title.Text = folderSettings.CatalogBrowserNameOverride;

        title.Style.Add("font-weight", "bold");
        parentPanel.Controls.Add(title);
        CatalogCollection catalgs = new CatalogCollection();
        catalgs.LoadCatalogsByMembershipAndOptionalPermission(this._currentUser, "AllowDocSearch", folderSettings.CheckCreatedByWhenLoadingCatalogList,
          catalgs.Query.Id, catalgs.Query.Name);
        // When no catalogs load, the error shows, the breadcrumb hides and the table is left
        // empty, but OnPreRender still inserts it.
        if (catalgs.Count == 0)
        {
          divError.Visible = true;
          labelError.Text = GetLocalResourceObject("SR_NoCatalogs").ToString();
          parentPanel.Visible = false;
          return;
        }
        foreach (Catalog catalog in catalgs)
        {
          CatalogFolderToCatalogCollection colCatFolders = catalog.CatalogFolderToCatalogCollectionByCatalogId;
          foreach (CatalogFolderToCatalog catalogFolder in colCatFolders)
          {
            TableRow tr = new TableRow();
            table.Rows.Add(tr);
            string fakeFolderName = catalogFolder.Folder;
            // The link text is the last path segment, e.g. "D:\Docs\Sales" gives "Sales".
            string tempFolder = new DirectoryInfo(fakeFolderName).Name;
            // Get the matching document folder
            DocumentFolder dFolder = new DocumentFolder();
            // The row is already added, but it only gets its two cells when a document folder
            // record matches the catalog path.
            if (dFolder.LoadByFolder(fakeFolderName))
            {
              TableCell td = new TableCell();
              td.CssClass = "cbFolder";
              td.Controls.Add(CatalogBrowser.CreateSubFoldersLink(tempFolder, dFolder.Id.Value, catalogFolder.CatalogId.Value, myUtil));
              tr.Cells.Add(td);
              td = new TableCell();
              td.CssClass = "cbDocuments";
              td.Controls.Add(CreateDocumentsLink(dFolder.Id.Value, catalogFolder.CatalogId.Value));
              tr.Cells.Add(td);
            }
          }
        }
      }
      else
      {
        // Otherwise, load the control for showing the folder and all subfolders
        DocumentFolder dFolder = new DocumentFolder();
        // If the folder id matches no record, only the defaults set above render.
        if (dFolder.LoadByPrimaryKey(folderId.Value))
        {
          CatalogBrowser.CreateParentFolderLinks(dFolder, catalogId.Value, parentPanel, myUtil, String.IsNullOrEmpty(folderSettings.CatalogBrowserNameOverride) ? GetLocalResourceObject("SR_CatalogBrowser").ToString() : folderSettings.CatalogBrowserNameOverride );
          string fakeFolderPath = dFolder.DocFolder;

          // The returned collection is filtered below to direct children, so any deeper entries it
          // holds are skipped there.
          DocumentFolderCollection colFolders =
            DocumentFolderCollection.GetSubFolderEntities(
            fakeFolderPath, dFolder.FolderDepth.Value, false);
          bool fFolderCount = false;

          DocPropsSettings dps = new DocPropsSettings();

          Dravobex.ContentCentral.BusinessObjects.CatalogBrowser.GetFoldersFromCache( ref _subFoldersAndAllParentFolders, dFolder.DocFolder, false, null, null );

          // Folders with no visible files are checked for missing limiting fields only when both
          // settings are on and the user is an administrator.
          bool checkAccessForMissingFields = dps.HideFolderWhenNoVisibleFilesWithin && dps.EnableFieldForLimitingPermissions && _currentUser.IsAdministrator();
          List<string> allFolderPaths = new List<string>();

          foreach (DocumentFolder folder in colFolders)
            allFolderPaths.Add(folder.DocFolder);

          // Precompute the access map for users
          Dictionary<string, bool> folderCreatorAccessMap = Dravobex.ContentCentral.BusinessObjects.CatalogBrowser.BuildFolderCreatorAccessMap(allFolderPaths, _currentUser, folderSettings);
          Dictionary<string, bool> folderAccessMap = Dravobex.ContentCentral.BusinessObjects.CatalogBrowser.BuildFolderAccessMap( allFolderPaths, _currentUser, dps, checkAccessForMissingFields);                        

          foreach (DocumentFolder folder in colFolders)
          {
            // If the folder found in the database is directly below
            // the folder we are browsing, then display subfolders link.
            // ReLogix stores folder paths with trailing slashes. System.Io.DirectoryInfo.FullName
            // here does not have a trailing slash. Hence, we compare directory paths.
            var selectedFolderInfo = new DirectoryInfo(dFolder.DocFolder);
            var folderInfo = new DirectoryInfo(folder.DocFolder);

            // A trailing separator is appended to both sides so they compare alike. For the
            // selected folder "D:\Docs\Sales", the child "D:\Docs\Sales\East" has parent
            // "D:\Docs\Sales" and matches, while "D:\Docs\Sales\East\2020" has parent "...\East"
            // and is skipped. Matching children still have to pass ShouldShowFolder.
            if ( String.Compare( FilePath.GetDirectory(selectedFolderInfo.FullName + System.IO.Path.DirectorySeparatorChar), FilePath.GetDirectory(folderInfo.Parent.FullName + System.IO.Path.DirectorySeparatorChar), StringComparison.CurrentCultureIgnoreCase ) == 0 &&
                 Dravobex.ContentCentral.BusinessObjects.CatalogBrowser.ShouldShowFolder( folder.DocFolder, ref _subFoldersAndAllParentFolders, ref _creatorPermissionCache, ref _docTypePermissionCache, _currentUser, dps, folderSettings, checkAccessForMissingFields, folderAccessMap, folderCreatorAccessMap ))
            {
              string tempFolder = new DirectoryInfo(folder.DocFolder).Name;
              TableRow tr = new TableRow();
              table.Rows.Add(tr);
              TableCell td = new TableCell();
              td.CssClass = "cbFolder";
              td.Controls.Add(CatalogBrowser.CreateSubFoldersLink(tempFolder, folder.Id.Value, catalogId.Value, myUtil));
              tr.Cells.Add(td);
              td = new TableCell();
              td.Controls.Add(CreateDocumentsLink(folder.Id.Value, catalogId.Value));
              td.CssClass = "cbDocuments";
              tr.Cells.Add(td);

              // The flag only records that at least one child row was written; the "no subfolders"
              // message depends on it.
              if (!fFolderCount)
              {
                fFolderCount = true;
              }
            }
          }
          if (!fFolderCount)
          {
            divError.Visible = true;
            labelError.Text = GetLocalResourceObject("SR_NoSubfolders").ToString();
            divError.Controls.Add(new LiteralControl("<br />"));
          }

          bool blnRootFolder = false;
          // Check to see if current folder is a root folder
          // If it is, the back button will take us to the catalogs.
          if (catalogId.HasValue)
          {
            Catalog catalog = new Catalog();
            if (catalog.LoadByPrimaryKey(catalogId.Value))
            {
              foreach (CatalogFolderToCatalog catalogFolder in catalog.CatalogFolderToCatalogCollectionByCatalogId)
              {
                DirectoryInfo dirInfo1 = new DirectoryInfo(dFolder.DocFolder);
                DirectoryInfo dirInfo2 = new DirectoryInfo(catalogFolder.Folder);

                // Same trailing-separator comparison as above, between the current folder and each
                // catalog folder; the first match ends the search.
                if (String.Compare(FilePath.GetDirectory(dirInfo1.FullName + System.IO.Path.DirectorySeparatorChar), FilePath.GetDirectory(dirInfo2.FullName + System.IO.Path.DirectorySeparatorChar), StringComparison.CurrentCultureIgnoreCase) == 0)
                {
                  // We're in a catalog's root folder.
                  blnRootFolder = true;
                  break;
                }
              }
              // Back is enabled whenever the catalog loads. A root folder leads to the catalog
              // list; any other folder leads to its parent in the same catalog.
              btnBack.Enabled = true;
              divBack.Attributes["class"] = "navItem";
              if (blnRootFolder)
              {
                // We're in the root
                btnBack.PostBackUrl = CatalogBrowser.GetBaseUrl(myUtil);
              }
              else
              {
                // Go to parent folder
                DocumentFolder tempFolder = dFolder.GetParent();

                btnBack.PostBackUrl = GetPostBackUrl(tempFolder.Id.Value, catalogId.Value, myUtil);
              }
            }
          }
        }
      }
    }

    protected override void OnPreRender(EventArgs e)
    {
      base.OnPreRender(e);
      // AddAt places the table at child index 4 of the container, so the container must already
      // hold at least four controls, or AddAt throws.
      divContainer.Controls.AddAt(4, table);
    }

    /// <summary>
    /// Creates the breadcrumb panel, appends it to the given parent and returns it so callers can
    /// fill it.
    /// </summary>
    public static Panel AddParentFoldersNav( Control parent )
    {
      Panel lbTop = new Panel();
      lbTop.CssClass = "cbNavItem";
      parent.Controls.Add(lbTop);
      return lbTop;
    }

    /// <summary>
    /// Builds the breadcrumb right to left. It appends " &gt; " and the current folder name, then
    /// walks up the parents, inserting each at index 0 with a separator at index 1 once an earlier
    /// ancestor exists. With catalog folder "D:\Docs\Sales" and current "D:\Docs\Sales\East", it
    /// inserts link "Sales", then reaches "D:\Docs\" and inserts the root link, giving root &gt;
    /// Sales &gt; East. The walk also ends when GetParent returns null or the path is one character
    /// or less.
    /// </summary>
    public static void CreateParentFolderLinks(DocumentFolder folder, Guid catalogId, Panel parentControl, Utility util, string rootLinkText )
    {
      parentControl.Controls.Add(new LiteralControl(" > "));
      Label lbFolder = new Label();
      lbFolder.Text = new DirectoryInfo( folder.DocFolder ).Name;
      parentControl.Controls.Add(lbFolder);

      // Load the catalog. We need its root folder to know when we've hit the Catalog folder.
      DocumentFolder tempFolder = folder;
      // 0 because we're adding in backwards order.
      int intCountDownIndex = 0;

      Catalog catalog = new Catalog();
      catalog.LoadByPrimaryKey(catalogId);

      while (tempFolder != null && tempFolder.DocFolder.Length > 1)
      {
        tempFolder = tempFolder.GetParent();
        if (tempFolder != null)
        {
          DirectoryInfo dirFolder = new DirectoryInfo(tempFolder.DocFolder);
          CatalogFolderToCatalogCollection colCatalog = catalog.CatalogFolderToCatalogCollectionByCatalogId;
          // Only the first of the catalog's folders decides where the walk stops.
          string rootCatalogFolder = colCatalog[0].Folder;
          // Computes the directory above the catalog folder. "D:\Docs\Sales" plus separator gives
          // "D:\Docs\Sales\"; two GetDirectoryName calls give "D:\Docs"; the separator is then
          // appended again, giving "D:\Docs\".
          string strCatalogRoot = System.IO.Path.GetDirectoryName(System.IO.Path.GetDirectoryName(rootCatalogFolder + System.IO.Path.DirectorySeparatorChar)) + System.IO.Path.DirectorySeparatorChar;

          if (String.Compare(FilePath.GetDirectory(dirFolder.FullName + System.IO.Path.DirectorySeparatorChar), FilePath.GetDirectory(strCatalogRoot), StringComparison.CurrentCultureIgnoreCase) == 0)
          {
            LinkButton lbTemp1 = new LinkButton();
            // This is the same URL GetBaseUrl builds: the page with no ids, which shows the
            // catalog list.
            lbTemp1.PostBackUrl = util.CCBaseUrl + "/Mobile/CatalogBrowser.aspx";
            lbTemp1.Text = rootLinkText;
            parentControl.Controls.AddAt(0, lbTemp1);

            // Add a separator afterwards if needed
            if (intCountDownIndex > 0)
              parentControl.Controls.AddAt(1, new LiteralControl(" > "));

            break;
          }
          DirectoryInfo tempDir = new DirectoryInfo(tempFolder.DocFolder);
          string tempName = tempDir.Name;
          LinkButton lbTemp = CatalogBrowser.CreateSubFoldersLink(tempName, tempFolder.Id.Value, catalogId, util);
          parentControl.Controls.AddAt(0, lbTemp);
          if (intCountDownIndex > 0)
            parentControl.Controls.AddAt(1, new LiteralControl(" > "));
        }
        // The count rises on each pass, even when GetParent returned null, and only decides
        // whether a separator follows the newly inserted first control.
        intCountDownIndex++;
      }

    }

    /// <summary>
    /// The link posts back to this page with the folder and catalog ids, so OnInit opens that
    /// folder in folder mode.
    /// </summary>
    public static LinkButton CreateSubFoldersLink(string linkText, Guid folderLinkId, Guid catalogLinkId, Utility util)
    {
      LinkButton lbFolder = new LinkButton();
      lbFolder.Text = linkText;
      string url = GetPostBackUrl(folderLinkId, catalogLinkId, util);
      lbFolder.PostBackUrl = url;
      return lbFolder;
    }

    public static string GetPostBackUrl(Guid folderLinkId, Guid catalogLinkId, Utility util)
    {
      string baseUrl = GetBaseUrl(util);
      UrlParams url = new UrlParams(baseUrl);
      // The "N" format writes the Guid as 32 hex digits with no hyphens; OnInit parses this form
      // back.
      url["folderId"] = folderLinkId.ToString("N");
      url["catalogId"] = catalogLinkId.ToString("N");
      return url.Url;
    }

    /// <summary>
    /// Without query parameters this URL opens the page in catalog mode, listing the catalog
    /// folders.
    /// </summary>
    public static string GetBaseUrl(Utility util )
    {
      return util.CCBaseUrl + "/Mobile/CatalogBrowser.aspx";
    }

    /// <summary>
    /// Instance method because the link text comes from the page's local resources; the link
    /// targets the documents page with the same two ids.
    /// </summary>
    public LinkButton CreateDocumentsLink(Guid folderLinkId, Guid catalogLinkId)
    {
      LinkButton lbDocs = new LinkButton();
      string urlDocs = myUtil.CCBaseUrl + @"/Mobile/CatalogBrowserDocuments.aspx";
      lbDocs.Text = GetLocalResourceObject("SR_Documents").ToString();
      UrlParams url = new UrlParams(urlDocs);
      url["folderId"] = folderLinkId.ToString("N");
      url["catalogId"] = catalogLinkId.ToString("N");
      lbDocs.PostBackUrl = url.Url;

      return lbDocs;
    }

    protected void btnLogout_Click(object sender, EventArgs e)
    {
      myUtil.Logout(true, true, null);
    }

    protected void btnHome_Click(object sender, EventArgs e)
    {
      // Home is reached by server redirect, not by a posted URL.
      Response.Redirect("~/Mobile/Home.aspx");
    }

  }
}
