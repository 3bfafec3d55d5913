/*
 * Exports every row of a result grid as an XML download. OnInit reads the grid type from the
 * gridtype query value, plus queue selections from session. OnLoad stops at once if no valid grid
 * type was found. Otherwise it configures a DocumentResults from session parameters and builds its
 * column info. It then fetches pages of 1000 rows through the GetDataSet method matching the grid
 * type, merging each page into one table until a page comes back short. Finally it renames columns
 * to localized headers, writes the table as XML under a timestamped file name, and ends the
 * response.
 */
using System;
using System.Data;
using System.Xml;

namespace Dravobex.ContentCentral.WebUI.Actions
{
  public class SaveResults2 : ActionsBasePage
  {

    #region " controls "

    protected System.Web.UI.HtmlControls.HtmlForm form1;

    #endregion

    #region " fields "

    /// <summary>
    /// Filled in OnInit and read in OnLoad, both within the same request.
    /// </summary>
    Dravobex.ContentCentral.BusinessObjects.User currentUser;
    BusinessObjects.GridColumn.TypeOfGrid? gridType = null;
    Guid? selectedDocTypeId = null;
    Guid? selectedCatalogId = null;

    #endregion

    #region " form life events "

    protected override void OnInit(EventArgs e)
    {
      base.OnInit(e);
      currentUser = myUtil.GetCurrentUser(this);

      // A missing or unparsable gridtype leaves gridType null, and OnLoad then returns without
      // writing any export.
      if (Request.QueryString["gridtype"] == null) return;
      try { gridType = (Dravobex.ContentCentral.BusinessObjects.GridColumn.TypeOfGrid)Enum.Parse(typeof(BusinessObjects.GridColumn.TypeOfGrid), Request.QueryString["gridtype"]); }
      catch { return; }

      if (Session["parmQueue_SelectedDocType_Guid"] != null)
      {
        // A session value that is not a Guid is treated as no selection rather than failing the
        // request.
        try { selectedDocTypeId = (Guid)Session["parmQueue_SelectedDocType_Guid"]; }
        catch { selectedDocTypeId = null; }
      }

      if (Session["parmQueue_SelectedCatalog_Guid"] != null)
      {
        try { selectedCatalogId = (Guid)Session["parmQueue_SelectedCatalog_Guid"]; }
        catch { selectedCatalogId = null; }
      }
    }

    protected override void OnLoad(EventArgs e)
    {
      base.OnLoad(e);
      if (gridType == null) return;

      // The loop below also uses this as its end-of-data test: a page with fewer rows means the
      // last page was read.
      int pageSize = 1000;
      DocumentResults docResults = new DocumentResults
      {
        ThisIsForSaveAllResults = true,
        gridType = gridType.Value,
        currentUser = currentUser,
        currentUserId = currentUser.Id.Value
      };

      #region " Check for Session parms "
      // This is a direct cast, so a session value that is not a Guid throws here.
      if (Session["parmDocumentResults_QuickLinkId_Guid"] != null)
        docResults.quickLinkId = (Guid)Session["parmDocumentResults_QuickLinkId_Guid"];

      // The encrypted folder path is applied only when browsing a catalog, and only if one is
      // stored in session.
      if (gridType.Value == BusinessObjects.GridColumn.TypeOfGrid.BrowseCatalog &&
        Session["parmDocumentResults_BrowseFolderPathEncrypted_string"] != null)
        docResults.SetCatalogBrowserVariables((string)Session["parmDocumentResults_BrowseFolderPathEncrypted_string"]);

      if (gridType.Value == BusinessObjects.GridColumn.TypeOfGrid.PacketSearch)
        docResults.SetPacketSearchVariables();
      #endregion

      // Result fields and global settings are loaded before the column info is built; filters and
      // table preparation follow, before any rows are fetched.
      docResults.LoadUserGridResultsFields(docResults.userGridResultsFields, true);

      docResults.LoadGlobalSettings();

      if (gridType.Value == BusinessObjects.GridColumn.TypeOfGrid.Search)
      {
        // The all-versions flag is taken from session only for Search grids, before their column
        // info is built.
        if (Session["parmSearchResults_SearchAllVersions_bool"] != null)
          docResults.searchAllVersions = (bool)Session["parmSearchResults_SearchAllVersions_bool"];
        docResults.CreateSearchColumnInfo();
      }
      else
        docResults.CreateColumnInfo();

      // Column filters are loaded once and passed to every page fetch below.
      BusinessObjects.ColumnFilters2 cf = new BusinessObjects.ColumnFilters2();
      docResults.GetFilteredColumnsFromDB(cf);

      DataTable dtFinalResults = new DataTable();

      docResults.dtResults = new DataTable();
      docResults.PrepareDataTableAndGrid(true, null);

      // Starting at pageSize makes the loop run at least once. For 2500 rows, the pages hold 1000,
      // 1000 and 500, and the loop stops after the third; for exactly 2000 rows, a third empty
      // page ends it.
      int curRowCount = pageSize;
      int curPage = 0;
      while (curRowCount == pageSize)
      {
        // The page table is cleared before each fetch so that Merge adds only this page's rows.
        docResults.dtResults.Clear();
        curPage++;
        // A grid type not listed here leaves the page table empty, so the row count is 0 and the
        // loop ends after one pass.
        switch(gridType.Value)
        {
          case BusinessObjects.GridColumn.TypeOfGrid.Search:
            docResults.GetDataSet_Search(curPage, false);
            break;
          case BusinessObjects.GridColumn.TypeOfGrid.PacketSearch:
            docResults.GetDataSet_PacketSearch(curPage, pageSize, cf, false);
            break;
          case BusinessObjects.GridColumn.TypeOfGrid.FieldOnlySearch:
            docResults.GetDataSet_FieldOnlySearch(curPage, pageSize, cf, false);
            break;
          case BusinessObjects.GridColumn.TypeOfGrid.CheckedOut:
            docResults.GetDataSet_CheckedOut(curPage, pageSize, cf, false);
            break;
          case BusinessObjects.GridColumn.TypeOfGrid.BrowseCatalog:
            docResults.GetDataSet_BrowseCatalog(curPage, pageSize, cf, false);
            break;
          case BusinessObjects.GridColumn.TypeOfGrid.ApprovalQueue:
            docResults.GetDataSet_ApprovalQueue(curPage, pageSize, cf, false);
            break;
          case BusinessObjects.GridColumn.TypeOfGrid.AdminApprovalQueue:
            docResults.GetDataSet_AdminApprovalQueue(curPage, pageSize, cf, false);
            break;
          case BusinessObjects.GridColumn.TypeOfGrid.AllVersions:
            // AllVersions needs the document id from session; without it the method returns and no
            // export is written.
            if (Session["parmDocumentResults_AllVersionsDocumentId_Guid"] == null) return;
            docResults.GetDataSet_AllVersions(curPage, pageSize, cf, false, (Guid)Session["parmDocumentResults_AllVersionsDocumentId_Guid"]);
            break;
          case BusinessObjects.GridColumn.TypeOfGrid.HistoryApprovalQueue:
            docResults.GetDataSet_HistoryApprovalQueue(curPage, pageSize, cf, false, null);
            break;
          case BusinessObjects.GridColumn.TypeOfGrid.WorkQueue:
            docResults.GetDataSet_WorkQueue(curPage, pageSize, cf, false, null, null);
            break;
          case BusinessObjects.GridColumn.TypeOfGrid.AdminWorkQueue:
            docResults.GetDataSet_AdminWorkQueue(curPage, pageSize, cf, false, null, null);
            break;
          case BusinessObjects.GridColumn.TypeOfGrid.Retention:
            docResults.GetDataSet_Retention(curPage, pageSize, cf, false);
            break;
          case BusinessObjects.GridColumn.TypeOfGrid.CodingQueue:
            docResults.GetDataSet_CodingQueue(curPage, pageSize, cf, false);
            break;
        }

        // Merge appends the rows, matching columns by name, into the accumulated table.
        dtFinalResults.Merge(docResults.dtResults);
        curRowCount = docResults.dtResults.Rows.Count;
      }

      #region " rename columns with friendly names "

      // Only columns present in the results are renamed. Grid fields keep their key, System and
      // DocType fields get a localized label plus their localized header, and other field types
      // keep their key.
      foreach (Dravobex.ContentCentral.BusinessObjects.GridColumn.ColumnInfo colInfo in docResults.ColumnInfoItems.Items)
      {
        if (!dtFinalResults.Columns.Contains(colInfo.Key)) continue;
        switch (colInfo.FieldTypeEnum)
        {
          case BusinessObjects.GridColumn.TypeOfField.Grid:
            dtFinalResults.Columns[colInfo.Key].ColumnName = colInfo.Key;
            break;
          case BusinessObjects.GridColumn.TypeOfField.System:
            dtFinalResults.Columns[colInfo.Key].ColumnName = BusinessObjects.ResourceFiles.LocalizedResources.SR_SystemFieldColon + " " + colInfo.LocalizedHeader;
            break;
          case BusinessObjects.GridColumn.TypeOfField.DocType:
            dtFinalResults.Columns[colInfo.Key].ColumnName = BusinessObjects.ResourceFiles.LocalizedResources.SR_FieldColon + " " + colInfo.LocalizedHeader;
            break;
        }
      }
      #endregion

      Response.ContentType = "application/octet-stream";
      // The name has the form grid type + "Results_" + UTC yyyyMMdd_HHmmss + "UTC.xml", for
      // example SearchResults_<date>_<time>UTC.xml.
      Response.AppendHeader("Content-Disposition", "attachment;filename=\"" + gridType.Value.ToString() + "Results_" + DateTime.UtcNow.ToString("yyyyMMdd_HHmmss") + "UTC.xml\"");
      Response.Clear();
      // The writer sends UTF-16 text straight to the response output stream.
      XmlTextWriter writer = new XmlTextWriter(Response.OutputStream, System.Text.Encoding.Unicode);
      writer.WriteStartDocument();

      // Adding the table to a DataSet named ContentCentral gives the XML its root element. Each
      // row becomes an element named after the table, such as SearchItem.
      dtFinalResults.TableName = gridType.Value.ToString() + "Item";
      DataSet ds = new DataSet("ContentCentral");
      ds.Tables.Add(dtFinalResults);
      // IgnoreSchema writes the rows without an inline XSD.
      dtFinalResults.WriteXml(writer, System.Data.XmlWriteMode.IgnoreSchema);

      Response.Flush();
      // End stops page processing so no page markup follows the XML.
      Response.End();
    }
    #endregion

  }

}
