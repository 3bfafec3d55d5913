/*
 * Builds the document results grid and its backing DataTable, and sets up the page's drag-and-drop
 * upload and Content Director areas. PrepareDataTableAndGrid is the entry point: it clears the
 * grid and adds fixed and per-user columns through AddColumnToDataTableAndGrid, so dtResults and
 * wgResults1 get matching keys in the same order. It then reads the user's saved sort and filter
 * rows and ends with SetDataOrder, which turns the first usable sorted column into dataOrder. When
 * wgResults1 is null only the DataTable is built. BuildDragDropArea picks a document type from the
 * folder or a default, then either shows a disabled link or emits upload settings and client
 * script.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

using Infragistics.Web.UI.GridControls;

using Dravobex.ContentCentral.BusinessObjects;
using static Dravobex.ContentCentral.BusinessObjects.GridColumn;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;
using Dravobex.ContentCentral.WebUI.AppCode.JavaScript;
using Dravobex.ContentCentral.WebUI.Folders;
using Dravobex.NetExt;

namespace Dravobex.ContentCentral.WebUI.Actions
{
    public partial class DocumentResults : SecurityBasePage
    {
        #region PrepareDataTableAndGrid

        /// <summary>
        /// When buildForExport is true, the check and status columns are skipped. The thumbnail
        /// entries are also removed from ColumnInfoItems itself, so later code reading that
        /// collection no longer sees them. A null columnFilters skips loading saved filters but not
        /// saved sorting.
        /// </summary>
        public void PrepareDataTableAndGrid(bool buildForExport, ColumnFilters2 columnFilters)
        {
            #region SETUP FOR GRID
            // Grid steps below are guarded on wgResults1 the same way, while the DataTable columns
            // are added whether or not a grid exists.
            if (wgResults1 != null)
            {
                // setup for DOCUMENT RESULTS grid
                wgResults1.Columns.Clear();

                // check/uncheck document, status, etc. (no need if exporting)
                if (!buildForExport)
                {
                    // Template columns go in first so they sit left of the data columns; they have
                    // no DataTable counterpart.
                    AddStaticColumnsToGrid();
                }
            }
            #endregion

            // FOR ALL RESULTS SET: doc type id, doc id, document version, and custom id
            AddColumnToDataTableAndGrid(fldDocTypeId, TypeOfData.Text, null, false, false, null);
            // Identity columns are added as plain text ahead of the user columns; with a null
            // format and no decimal settings, the Text branch ignores the remaining arguments.
            AddColumnToDataTableAndGrid(fldDocId, TypeOfData.Text, null, false, false, null);
            AddColumnToDataTableAndGrid(fldDocVersionId, TypeOfData.Text, null, false, false, null);
            AddColumnToDataTableAndGrid(fldCustomId, TypeOfData.Text, null, false, false, null);
            AddColumnToDataTableAndGrid(fldSearchResultEncoded, TypeOfData.Text, null, false, false, null);
            AddColumnToDataTableAndGrid(fldQueueType, TypeOfData.Text, null, false, false, null);

            #region THUMBNAIL STUFF

            if (buildForExport)
            {
                // Each key is looked up before removal, so a layout without thumbnail columns
                // passes through unchanged.
                if (ColumnInfoItems.FromKey("Thumbnail") != null)
                {
                    ColumnInfoItems.Remove("Thumbnail");
                }
                if (ColumnInfoItems.FromKey("ThumbnailPathHidden") != null)
                {
                    ColumnInfoItems.Remove("ThumbnailPathHidden");
                }
            }

            #endregion
            #region BUILD DATATABLE FROM INFO OBJECT

            // GET THE INFO ITEMS FROM THE INFO OBJECT, BUILD DATATABLE
            foreach (ColumnInfo cii in ColumnInfoItems.Items)
            {
                // Per-user columns follow in ColumnInfoItems order, each passing its own type and
                // format settings so numeric and date formatting is applied per column.
                AddColumnToDataTableAndGrid(cii.Key, cii.DataType, cii.DataFormatString
                    , cii.GroupThousands, cii.ZeroFillDecimal, cii.DecimalLength);
            }

            #endregion
            #region SET SORTED COLUMNS

            //build the sorted columns collection for current built data table and the associated grid settings
            if (gridType == TypeOfGrid.ApprovalQueue && disableAPSelect)
            {
                // In an approval queue with selection disabled, saved user sorting is replaced by
                // one ascending sort on disableAPSelectSortColumn, and saved filters are not
                // loaded at all.
                SortedColumns.Clear();
                SortedColumns.Add(new SortedColumn(disableAPSelectSortColumn, SortDirection2.Ascending));
            }
            else
            {
                // GetSortedColumnsFromDB leaves its SortIndex filter on userGridResultsFields;
                // GetFilteredColumnsFromDB then replaces that Filter, so the view ends up filtered
                // on IsFiltered.
                GetSortedColumnsFromDB();
                if (columnFilters != null)
                {
                    GetFilteredColumnsFromDB(columnFilters);
                }
            }

            // Runs on either path so dataOrder reflects whichever SortedColumns were just set; if
            // none match a known column, dataOrder keeps its earlier values.
            SetDataOrder();

            #endregion
        }

        #endregion
        #region AddColumnToDataTableAndGrid

        /// <summary>
        /// Adds one DataColumn to dtResults and, when the grid exists, one BoundDataField with the
        /// same key, so rows bind by key. The DataColumn type can differ from the field's Type: for
        /// save-all-results, numeric and date values are stored as strings while the field still
        /// declares double or DateTime. dataFormatString is used only for dates; numeric formats
        /// come from groupThousands, zeroFillDecimal and decimalLength.
        /// </summary>
        public void AddColumnToDataTableAndGrid(string key, TypeOfData dataType, string dataFormatString, bool groupThousands, bool zeroFillDecimal, int? decimalLength)
        {
            // add a column to the data table and grid
            BoundDataField dataField = new BoundDataField();
            dataField.Key = key;

            // build datatable for regular search
            switch (key)
            {
                // These three keys are always integer columns, whatever dataType says, so size,
                // hit and relevance values group and sort as numbers.
                case "*DocSize":
                    dtResults.Columns.Add(new DataColumn(key, typeof(Int32)));

                    // setup column for grouping/sorting
                    dataField.Type = typeof(Int32);
                    break;
                case "*Hits":
                    dtResults.Columns.Add(new DataColumn(key, typeof(Int32)));

                    // setup column for grouping/sorting
                    dataField.Type = typeof(Int32);
                    break;
                case "*Relevance":
                    dtResults.Columns.Add(new DataColumn(key, typeof(Int32)));

                    // setup column for grouping/sorting
                    dataField.Type = typeof(Int32);
                    break;
                default:
                    // A dataType other than Text, Numeric or Date adds no DataTable column here,
                    // yet the grid field below is still added.
                    switch (dataType)
                    {
                        case TypeOfData.Text:
                            dtResults.Columns.Add(new DataColumn(key, typeof(string)));

                            // setup column for grouping/sorting
                            dataField.Type = typeof(string);

                            // tell it NOT to HTML encode
                            dataField.HtmlEncode = false;
                            break;
                        case TypeOfData.Numeric:
                            if (ThisIsForSaveAllResults)
                            {
                                dtResults.Columns.Add(new DataColumn(key, typeof(string)));
                            }
                            else
                            {
                                dtResults.Columns.Add(new DataColumn(key, typeof(double)));
                            }

                            // setup column for grouping/sorting
                            dataField.Type = typeof(double);

                            // Worked example: zeroFillDecimal true with decimalLength 2 gives
                            // {0:N2} when grouping (1,234.50 in an en-US culture) or {0:F2}
                            // without it (1234.50). A length of 0 or null skips zero fill and
                            // falls through to the grouping-only branch.
                            if (zeroFillDecimal && decimalLength.HasValue && (decimalLength.Value > 0))
                            {
                                if (groupThousands)
                                {
                                    dataField.DataFormatString = "{0:N";
                                }
                                else
                                {
                                    dataField.DataFormatString = "{0:F";
                                }
                                dataField.DataFormatString += decimalLength.Value.ToString() + "}";
                            }
                            else if (groupThousands)
                            {
                                // Grouping without zero fill reuses decimalLength as the N
                                // precision; for example, 3 gives {0:N3}. When neither flag is
                                // set, no format is assigned and the field keeps its default.
                                dataField.DataFormatString = "{0:N" + decimalLength.Value.ToString() + "}";
                            }
                            break;
                        case TypeOfData.Date:
                            if (ThisIsForSaveAllResults)
                            {
                                dtResults.Columns.Add(new DataColumn(key, typeof(string)));
                            }
                            else
                            {
                                dtResults.Columns.Add(new DataColumn(key, typeof(DateTime)));
                            }

                            // setup column for grouping/sorting
                            dataField.Type = typeof(DateTime);

                            // An empty item format falls back to month/day/year with 12-hour time
                            // and AM/PM; otherwise the item's pattern is wrapped, so yyyy-MM-dd
                            // becomes {0:yyyy-MM-dd}.
                            if (string.IsNullOrEmpty(dataFormatString))
                            {
                                dataField.DataFormatString = "{0:MM/dd/yyyy hh:mm:ss tt}";
                            }
                            else
                            {
                                dataField.DataFormatString = "{0:" + dataFormatString + "}";
                            }
                            break;
                    }
                    break;
            }

            if (wgResults1 != null)
            {
                // With text wrapping off, every data column gets the no-wrap CSS class; the
                // template columns from AddStaticColumnsToGrid do not.
                if (!gridSettings.EnableTextWrapping)
                {
                    dataField.CssClass = "igg_Item_NoWrap";
                }

                // add the column to the gird
                wgResults1.Columns.Add(dataField);
            }
        }

        #endregion
        #region AddStaticColumnsToGrid

        /// <summary>
        /// Adds the fixed 24-pixel icon columns in display order: the row checkbox, a hidden
        /// document status column, then an approval-direction column for approval queues or a
        /// queue-type column for coding queues. It uses wgResults1 without a null check;
        /// PrepareDataTableAndGrid calls it only inside its grid null check.
        /// </summary>
        public void AddStaticColumnsToGrid()
        {
            // ADD CHECK/UNCHECK DOCUMENT COLUMN
            TemplateDataField tdf = new TemplateDataField();
            tdf.Key = "colRowCheck";
            tdf.Width = new Unit(24, UnitType.Pixel);
            tdf.ItemTemplate = new colCheckTemplate();
            wgResults1.Columns.Add(tdf);

            #region ADD DOCUMENT STATUS

            tdf = new TemplateDataField();
            tdf.Key = "colDocumentStatus";
            tdf.Width = new Unit(24, UnitType.Pixel);
            tdf.ItemTemplate = new colDocumentStatusTemplate(
                GetLocalResourceObject("ibDocumentStatusResource1.AlternateText").ToString()
                );
            // Added hidden, so it holds its position among the static columns without being
            // displayed.
            tdf.Hidden = true;
            wgResults1.Columns.Add(tdf);

            #endregion

            if (gridType == TypeOfGrid.ApprovalQueue || gridType == TypeOfGrid.AdminApprovalQueue)
            {
                #region ADD AP DIRECTION COLUMN

                tdf = new TemplateDataField();
                tdf.Key = "colApprovalProcessDirection";
                tdf.Width = new Unit(24, UnitType.Pixel);
                tdf.ItemTemplate = new colApprovalProcessDirectionTemplate(
                    GetLocalResourceObject("ibApprovalProcessDirectionResource1.AlternateText").ToString()
                    );
                wgResults1.Columns.Add(tdf);

                #endregion
            }

            if (gridType == TypeOfGrid.CodingQueue || gridType == TypeOfGrid.AdminCodingQueue)
            {
                #region ADD QUEUE TYPE COLUMN

                tdf = new TemplateDataField();
                tdf.Key = "colQueueType";
                tdf.Width = new Unit(24, UnitType.Pixel);
                tdf.ItemTemplate = new colQueueTypeTemplate(
                    GetLocalResourceObject("ibQueueTypeResource1.AlternateText").ToString()
                    );
                wgResults1.Columns.Add(tdf);

                #endregion
            }
        }

        /// <summary>
        /// Loads the user's saved sort from rows with SortIndex above zero, taken in ascending
        /// SortIndex. Only the first row whose key is still in ColumnInfoItems is kept, so at most
        /// one sort column results. For example, saved rows with SortIndex 1 on a column no longer
        /// present and 2 on Title yield a single sort on Title. The Filter and Sort set here stay
        /// on userGridResultsFields after return.
        /// </summary>
        public void GetSortedColumnsFromDB()
        {
            // Column names are escaped for DataView expression syntax before being placed in the
            // filter and sort strings.
            userGridResultsFields.Filter = string.Format("{0} > 0", SQLHelper.DataViewExpression.EscapeColumnName("SortIndex"));
            userGridResultsFields.Sort = string.Format("{0} ASC", SQLHelper.DataViewExpression.EscapeColumnName("SortIndex"));

            SortedColumns.Clear();

            var sortingIsHandled = false;
            foreach (GridResultsField grf in userGridResultsFields)
            {
                if (ColumnInfoItems.AllKeys.Contains(grf.GridColumnKey) && !sortingIsHandled)
                {
                    sortingIsHandled = true;

                    SortedColumns.Add(new SortedColumn(grf.GridColumnKey, grf.SortDirection));

                    if (wgResults1 != null)
                    {
                        // The remove-sorting link is shown only when a grid is present and a saved
                        // sort was applied.
                        lbRemoveSorting.Visible = true;
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds columnFilters from saved rows with IsFiltered above zero, a key in
        /// ColumnInfoItems and a non-empty FilterCondition. Each filter is typed by that column's
        /// DataType, and date filters also receive its format string. The caller's collection is
        /// cleared first, so earlier filters are replaced rather than merged.
        /// </summary>
        public void GetFilteredColumnsFromDB(ColumnFilters2 columnFilters)
        {
            userGridResultsFields.Filter = string.Format("{0} > 0", SQLHelper.DataViewExpression.EscapeColumnName("IsFiltered"));

            columnFilters.Clear();
            foreach (GridResultsField grf in userGridResultsFields)
            {
                if (ColumnInfoItems.AllKeys.Contains(grf.GridColumnKey) && !string.IsNullOrEmpty(grf.FilterCondition))
                {
                    ColumnFilter2 colHeaderFilter = GetColumnFilterFromGridResultField(
                        grf, ColumnInfoItems.FromKey(grf.GridColumnKey).DataType,
                        ColumnInfoItems.FromKey(grf.GridColumnKey).DataFormatString);
                    if (colHeaderFilter.Condition != null)
                    {
                        columnFilters.Add(colHeaderFilter);
                    }
                }
            }
        }

        /// <summary>
        /// Turns one saved row into a ColumnFilter2. FilterCondition names a rule enum member and
        /// is parsed with Enum.Parse, which throws ArgumentException for a name the enum lacks. The
        /// comparison value comes from FilterNumeric, FilterDate or FilterText according to
        /// dataType; a missing value leaves the node's default. An empty FilterCondition returns a
        /// filter with only ColumnKey set and a null Condition.
        /// </summary>
        protected ColumnFilter2 GetColumnFilterFromGridResultField(GridResultsField grf, TypeOfData dataType, string dataFormatString)
        {
            ColumnFilter2 filter = new ColumnFilter2();
            filter.ColumnKey = grf.GridColumnKey;

            if (string.IsNullOrEmpty(grf.FilterCondition))
            {
                return filter;
            }

            switch (dataType)
            {
                case TypeOfData.Numeric:
                    RuleNumberNode2 numberNode = new RuleNumberNode2();
                    numberNode.Rule = (NumericFilterRules2)Enum.Parse(typeof(NumericFilterRules2), grf.FilterCondition);
                    if (grf.FilterNumeric.HasValue)
                    {
                        numberNode.Value = grf.FilterNumeric.Value;
                    }
                    filter.Condition = numberNode;
                    break;
                case TypeOfData.Date:
                    RuleDateNode2 dateNode = new RuleDateNode2(dataFormatString);
                    dateNode.Rule = (DateTimeFilterRules2)Enum.Parse(typeof(DateTimeFilterRules2), grf.FilterCondition);
                    if (grf.FilterDate.HasValue)
                    {
                        dateNode.Value = grf.FilterDate.Value;
                    }
                    filter.Condition = dateNode;
                    break;
                case TypeOfData.Text:
                // Any data type other than Numeric or Date is treated as text.
                default:
                    RuleTextNode2 textNode = new RuleTextNode2();
                    textNode.Rule = (TextFilterRules2)Enum.Parse(typeof(TextFilterRules2), grf.FilterCondition);
                    if (!string.IsNullOrEmpty(grf.FilterText))
                    {
                        textNode.Value = grf.FilterText;
                    }
                    filter.Condition = textNode;
                    break;
            }
            return filter;
        }

        /// <summary>
        /// Reads the sort the user set on the grid itself. It keeps only the first column that is a
        /// known ColumnInfoItems key and SQL-sortable; in the checked-out grid, any known column
        /// qualifies. Later sorted columns on the grid are skipped. wgResults1 must not be null
        /// here.
        /// </summary>
        protected void GetSortedColumnsFromGrid()
        {
            SortedColumns.Clear();

            var sortingIsHandled = false;
            var sci = wgResults1.Behaviors.Sorting.SortedColumns;
            foreach (SortedColumnInfo scii in sci)
            {
                if (ColumnInfoItems.AllKeys.Contains(scii.ColumnKey))
                {
                    bool issqlsortable = ColumnInfoItems.FromKey(scii.ColumnKey).IsSQLSortable;

                    if (issqlsortable || gridType == TypeOfGrid.CheckedOut)
                    {
                        if (!sortingIsHandled)
                        {
                            // ADD FIRST SORT COLUMN TO COLLECTION
                            SortedColumn sc = new SortedColumn(scii.ColumnKey, scii.SortDirection);
                            SortedColumns.Add(sc);

                            // ONLY PROCESS/ADD FIRST COLUMN
                            sortingIsHandled = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Copies the first SortedColumns entry whose key is in ColumnInfoItems into dataOrder:
        /// source table and column, key, data type, direction, and a Custom value chosen by field
        /// type. Doc type fields pass their field name, and system fields pass their CustomGuid as
        /// 32 hex digits with no hyphens (N format). A system field without a CustomGuid leaves
        /// Custom at its previous value, while other field types clear it. With no matching entry,
        /// dataOrder is not touched.
        /// </summary>
        public void SetDataOrder()
        {
            ColumnInfo ci = null;
            SortedColumn sc = null;

            foreach (SortedColumn scc in SortedColumns)
            {
                if (ColumnInfoItems.AllKeys.Contains(scc.Key))
                {
                    ci = ColumnInfoItems.FromKey(scc.Key);
                    sc = scc;
                    break;
                }
            }

            if (ci != null)
            {
                dataOrder.DataTable = ci.DataTable;
                dataOrder.DataColumn = ci.DataColumn;
                dataOrder.ColumnInfoKey = ci.Key;

                switch (ci.FieldTypeEnum)
                {
                    case TypeOfField.DocType:
                        dataOrder.Custom = ci.DocTypeFieldName;
                        break;

                    case TypeOfField.System:
                        if (ci.CustomGuid.HasValue)
                        {
                            dataOrder.Custom = ci.CustomGuid.Value.ToString("N");
                        }
                        break;

                    default:
                        dataOrder.Custom = null;
                        break;
                }

                dataOrder.DataType = ci.DataType;

                // Any direction other than Descending, including Ascending, maps to ascending
                // order.
                if (sc.Direction == SortDirection2.Descending)
                {
                    dataOrder.Descending = true;
                }
                else
                {
                    dataOrder.Descending = false;
                }
            }
        }

        /// <summary>
        /// Decides whether this folder view accepts drag-and-drop uploads and into which document
        /// type. A catalog root that is not a folder root is refused outright. Otherwise the
        /// folder's effective doc type is used if set, then the user's default for browseCatalogId,
        /// then the catalog's default. The chosen type must let the current user add documents and
        /// must not be flagged by HasRequiredField. Any failed check shows a disabled link with a
        /// matching message and returns. Only after that, and only if DragDropSettings enables the
        /// feature, are upload URLs, the drop label and client script emitted.
        /// </summary>
        protected void BuildDragDropArea(FoldersInput.FolderInfo fi)
        {
            // GetDragDropUploadId must return text in a Guid format; the Guid constructor throws
            // FormatException otherwise.
            Guid dragDropUploadId = new Guid(GetDragDropUploadId());

            DragDrop dd = new DragDrop();
            dd.LoadByPrimaryKey(dragDropUploadId);

            Guid clothingDocTypeId = Guid.Empty;
            if (fi.IsCatalogRoot && !fi.IsFolderRoot)
            {
                DisableDragDropArea(dragDropUploadId,
                    GetLocalResourceObject("SR_DragDropMultipleRoots").ToString());
                return;
            }

            DocumentFolder dfItem = new DocumentFolder();
            // If the folder cannot be loaded, or its effective properties carry no doc type,
            // clothingDocTypeId stays empty and the default lookup below runs.
            if (dfItem.LoadByFolder(browsePath))
            {
                DocumentFolder dfEffectiveItem = dfItem.GetEffectiveFolderProperties();

                if (dfEffectiveItem.DocTypeId != null)
                {
                    #region GRAB DOC TYPE; ALSO CHECK IF USER CAN ADD AND DOCTYPE HAS REQUIRED SETTINGS

                    if (DocTypePermission.GetUnifiedPermissions(dfEffectiveItem.DocTypeId.Value,
                        currentUserId, null, null, null, null).AllowDocAdd.Value)
                    {
                        if (HasRequiredField(dfEffectiveItem.UpToDocTypeByDocTypeId))
                        {
                            DisableDragDropArea(dragDropUploadId,
                                GetLocalResourceObject("SR_DragDropRequiredFields").ToString());
                            return;
                        }
                        else
                        {
                            clothingDocTypeId = dfEffectiveItem.DocTypeId.Value;
                        }
                    }
                    else
                    {
                        DisableDragDropArea(dragDropUploadId,
                            GetLocalResourceObject("SR_DragDropNoPermission").ToString());
                        return;
                    }

                    #endregion
                }
            }

            // Empty here means no folder doc type was chosen. The fallback doc type gets the same
            // permission and required-field checks but reports them with the Default message
            // variants.
            if (clothingDocTypeId == Guid.Empty)
            {
                UserDefaultDocType udt = new UserDefaultDocType();
                DocType dt = new DocType();
                // A user-level default for the catalog being browsed takes precedence over the
                // catalog's own default, which is looked up by fi.CatalogId.
                if (udt.LoadByCatalog(currentUserId, browseCatalogId))
                {
                    dt = udt.UpToDocTypeByDocTypeId;
                }
                else
                {
                    Catalog c = new Catalog();
                    c.LoadByPrimaryKey(fi.CatalogId);
                    dt = c.DefaultDocType;
                }

                #region CHECK IF USER CAN ADD AND DOCTYPE HAS REQUIRED SETTINGS

                if (DocTypePermission.GetUnifiedPermissions(dt.Id.Value,
                    currentUserId, null, null, null, null).AllowDocAdd.Value)
                {
                    if (HasRequiredField(dt))
                    {
                        DisableDragDropArea(dragDropUploadId,
                            GetLocalResourceObject("SR_DragDropRequiredFieldsDefault").ToString());
                        return;
                    }
                    else
                    {
                        clothingDocTypeId = dt.Id.Value;
                    }
                }
                else
                {
                    DisableDragDropArea(dragDropUploadId,
                        GetLocalResourceObject("SR_DragDropNoPermissionDefault").ToString());
                    return;
                }

                #endregion
            }

            #region DEFAULTS FOR DRAG AND DROP UPLOAD

            DragDropSettings dds = new DragDropSettings();
            // The feature switch is checked only after the doc type checks, so a disabled-upload
            // link can still appear when drag-and-drop is turned off.
            if (!dds.EnableDragDrop)
            {
                return;
            }

            // Builds an absolute upload URL from scheme, host and port plus the application path.
            // A root application path of / has length 1 and is skipped, so a site under /cc yields
            // /cc/Classic/Capture/DragDropUpload.aspx while a root site yields
            // /Classic/Capture/DragDropUpload.aspx.
            string initialUploadLocation = Request.Url.GetComponents(UriComponents.SchemeAndServer, UriFormat.SafeUnescaped)
                + (Request.ApplicationPath.Length > 1 ? Request.ApplicationPath : "") + "/Classic/Capture/DragDropUpload.aspx";

            UrlParams initialDragDropUrlParams = new UrlParams(initialUploadLocation);
            // A second copy of the same address, carrying test=1, is handed to the client settings
            // alongside the real upload URL.
            initialDragDropUrlParams["test"] = "1";

            // The real upload URL appends the DragDrop record's stored query string, then sets the
            // user, upload record and doc type ids in N format. NeatUpload_PostBackID gets a fresh
            // Guid each time the page is built.
            UrlParams uploadParams = new UrlParams(initialUploadLocation + dd.UploadQueryString);
            uploadParams["userId"] = myUtil.GetUserId(this).ToString("N");
            uploadParams["uploadId"] = dd.Id.Value.ToString("N");
            uploadParams["docTypeId"] = clothingDocTypeId.ToString("N");
            uploadParams["NeatUpload_PostBackID"] = Guid.NewGuid().ToString("N");

            #endregion
            #region SETUP SIMPLE DRAG DROP

            Label dragDropTargetSimpleLabel = new Label()
            {
                ID = "dragDropTargetSimpleLabel",
                CssClass = "labelSmall dragDropTarget",
                Text = (string)GetLocalResourceObject("SR_DnDPanel_DropFilesHere")
            };

            // Settings for the simple drop target carry the upload id, both URLs, and the
            // JavaScript to run on upload failure and success.
            DragDropUploadSettings dragDropUploadSimpleJsSettings =
                new DragDropUploadSettings(
                DragDropUploadType.Simple,
                dd.Id.Value.ToString("N"),
                initialDragDropUrlParams.Url, uploadParams.Url,
                "ccTop.ccUpperFrame.uploadFailure();", "ccTop.ccUpperFrame.uploadSuccess();",
                null, null);

            HtmlGenericControl jsContainerSimple = new HtmlGenericControl("div");
            jsContainerSimple.InnerHtml = Deployment.GetDragDropUploadSettingsJavaScript(this, dragDropUploadSimpleJsSettings,
                "dragDropAttributes", "dragDropParameters");
            // The settings script container is added to the placeholder before the drop label.
            phDragDropUploadContainer.Controls.Add(jsContainerSimple);

            phDragDropUploadContainer.Controls.Add(dragDropTargetSimpleLabel);

            Literal cssLiteral = new Literal()
            {
                Text = @"<link href=""" + ResolveUrl("~/css/dragAndDropUpload.css") + @""" type=""text/css"" rel=""stylesheet"" />"
            };
            // Page.Header is non-null only when the page has a server-side head element; the
            // stylesheet link is written into it directly.
            this.Header.Controls.Add(cssLiteral);

            ScriptManager.RegisterClientScriptInclude(this, GetType(), "DragDropUploadDeployJavaScriptInclude",
                ResolveUrl("~/js/dragAndDropUpload.js"));

            #endregion

            #region WIRE UP DRAG AND DROP SIMPLE

            // The script finds the drop target by the label's ID and toggles it against the
            // progress container: it hides the target and shows progress when an upload starts,
            // then reverses both on completion. It does nothing if Dravobex.DragDropUpload from
            // the included script is not loaded.
            string dragDropSimpleDeployJavaScript = @"
<script type=""text/javascript"">
    var dragAndDropSimple;
    if (Dravobex && Dravobex.DragDropUpload) {
        dragAndDropSimple = Dravobex.DragDropUpload.setupWithoutFileList('" + dragDropTargetSimpleLabel.ID + @"', 'dragDropUploadProgress');
        $(dragAndDropSimple).on('uploadStarted', function() {
            dragAndDropSimple.dropTarget.style.display = 'none';
            document.getElementById('dragDropUploadProgressContainer').style.display = '';
        });
        $(dragAndDropSimple).on('uploadComplete', function() {
            document.getElementById('dragDropUploadProgressContainer').style.display = 'none';
            dragAndDropSimple.dropTarget.style.display = '';
        });
    }
</script>";

            // Registered against the label with addScriptTags false, because the string already
            // contains its own script element.
            ScriptManager.RegisterClientScriptBlock(dragDropTargetSimpleLabel, dragDropTargetSimpleLabel.GetType(),
              "DragDropUploadSimpleDeployJavaScript", dragDropSimpleDeployJavaScript, false);

            #endregion
        }

        /// <summary>
        /// Adds the Content Director deployment script to phContentDirectorApplet, passing it the
        /// base URL, the current user id and a message for when the applet cannot be reached. The
        /// \n sequences in the verbatim strings are a backslash followed by n, not newline
        /// characters.
        /// </summary>
        private void BuildContentDirectorArea()
        {
            string notInstalled = (string)GetLocalResourceObject("SR_ContentDirectorApplet_CouldNotConnect") + @"\n\n"
                + (string)GetLocalResourceObject("SR_ContentDirectorApplet_LaunchAndTryAgain") + @"\n" +
                (string)GetLocalResourceObject("SR_ContentDirectorApplet_DownloadFromOptions");
            HtmlGenericControl jsContainerSimple = new HtmlGenericControl("div");
            ContentDirectorSettings cdSettings = new ContentDirectorSettings(myUtil.CCBaseUrl, myUtil.GetUserId(this), notInstalled);
            jsContainerSimple.InnerHtml = Deployment.GetContentDirectorDeployJavaScript(this, cdSettings);
            phContentDirectorApplet.Controls.Add(jsContainerSimple);
        }

        /// <summary>
        /// Returns true when at least one field of docType is marked required, does not depend on
        /// another field, is not auto-incremented, and is a template field; the loop stops at the
        /// first such field. An empty field collection returns false. RequiredEntry, AutoIncrement
        /// and TemplateField are read with .Value, so each must hold a value for every field the
        /// loop reaches.
        /// </summary>
        protected bool HasRequiredField(DocType docType)
        {
            DocTypeFieldCollection dtfic = docType.DocTypeFieldCollectionByDocTypeId;
            bool hasRequiredField = false;
            foreach (DocTypeField dtf in dtfic)
            {
                if (dtf.RequiredEntry.Value)
                {
                    if (!dtf.RequiredEntryDependsOnDocTypeFieldId.HasValue)
                    {
                        if (!dtf.AutoIncrement.Value)
                        {
                            if (dtf.TemplateField.Value)
                            {
                                hasRequiredField = true;
                                break;
                            }
                        }
                    }
                }
            }

            return hasRequiredField;
        }

        /// <summary>
        /// Adds a left-floated link to the drag-drop placeholder. The link calls OpenFullDragDrop
        /// with the upload id in N format and shows the message in parentheses after "Upload
        /// Disabled". Every caller returns right after, so no upload script is emitted.
        /// </summary>
        protected void DisableDragDropArea(Guid uploadId, string message)
        {
            HtmlGenericControl container = new HtmlGenericControl("div");
            container.Attributes["style"] = "float:left;margin:2px 10px 0px 10px";
            container.InnerHtml = @"
<a href='javascript:OpenFullDragDrop(""" + uploadId.ToString("N") + @""");' class='resultLink'>Upload Disabled (" + message + @")</a>
";
            phDragDropUploadContainer.Controls.Add(container);
        }

        #endregion
    }
}
