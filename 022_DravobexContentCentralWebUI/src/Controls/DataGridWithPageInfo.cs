/*
 * Extends the ASP.NET DataGrid with a label in the pager row that reports the record total and,
 * when there are several pages, the current page and page count. Callers bind through
 * DataBind(int), which stores the total and styles the grid; for a zero total it swaps in a
 * one-row placeholder table holding EmptyDataText. OnItemCreated places the label beside the
 * built-in pager and keeps a reference to it in PageInfo. OnDataBinding then fills the label
 * through UpdatePageInfo. SetPageFromSession restores a saved page index and pulls it back when
 * the record count has shrunk.
 */
using System;
using System.ComponentModel;
using System.Web.UI.WebControls;
using System.Web.UI;
using System.Data;
using System.Web;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;
using Dravobex.ContentCentral.BusinessObjects.ResourceFiles;

namespace Dravobex.ContentCentral.WebUI.Controls
{
    /// <summary>
    /// A DataGrid that shows "Page # x of x" and "Displaying x-x of x records" information at the bottom.
    /// </summary>
    public class DataGridWithPageInfo : DataGrid
    {
        #region Private Fields
        /// <summary>
        /// Control ID of the injected page info label, also used to check whether a pager row
        /// already has one.
        /// </summary>
        public const string infoLabel = "lblPageInfo";
        private Label _PageInfo;
        private string _ItemDescriptionPlural;
        private string _EmptyDataText;
        private int _TotalItems;
        #endregion

        #region Constructors
        public DataGridWithPageInfo()
        {
            this._ItemDescriptionPlural = LocalizedResources.SR_DataGridWithPageInfo_Records;
            this._EmptyDataText = "";
            // -1 marks that DataBind(int) has not supplied a total yet; UpdatePageInfo throws
            // while the value stays at -1.
            this._TotalItems = -1;
            try
            {
                // If reading the configured page size throws, the exception is swallowed and
                // PageSize keeps the DataGrid default.
                this.PageSize = new DataTableSettings().DataTablePageSize;
            }
            catch { }            
            this.AutoGenerateColumns = false;
            this.CellPadding = 0;
            this.CellSpacing = 0;
            this.CssClass = "dataGrid";
            this.HeaderStyle.CssClass = "dataGridHeader";
            this.PagerStyle.CssClass = "dataGridPager";
            this.PagerStyle.HorizontalAlign = HorizontalAlign.Left;
            this.PagerStyle.Mode = PagerMode.NextPrev;
            this.PagerStyle.NextPageText = Resources.LocalizedResources.SR_DataGridWithPageInfo_NextPageText;
            this.PagerStyle.PrevPageText = Resources.LocalizedResources.SR_DataGridWithPageInfo_PrevPageText;
        }
        #endregion

        #region Overrides
        protected override void OnItemCreated(DataGridItemEventArgs e)
        {
            base.OnItemCreated(e);
            switch (e.Item.ItemType)
            {
                case ListItemType.Pager:
                    {
                        // The pager item's first cell holds the built-in Next/Prev links, and its
                        // parent row is the pager item, where the info cell is appended.
                        TableCell cell = e.Item.Controls[0] as TableCell;
                        TableRow container = cell.Parent as TableRow;
                        // Stops a second label from being added to the same pager row.
                        if (container.FindControl(infoLabel) == null)
                        {
                            int visibleColumns = 0;
                            foreach (DataGridColumn col in this.Columns)
                            {
                                if (col.Visible)
                                {
                                    visibleColumns += 1;
                                }
                            }
                            // Splits the visible columns between the pager cell and the info cell.
                            // With 5 visible columns, floor(5/2) = 2, which drops to 1 because 5 >
                            // 3, so the info cell spans 1 column and the pager cell spans 4. With
                            // 3 columns the split is 1 and 2.
                            int adjustedColumns = Convert.ToInt32(Math.Floor((double)visibleColumns / 2));
                            if (visibleColumns > 3) adjustedColumns -= 1;
                            TableCell infoCell = new TableCell();
                            infoCell.ColumnSpan = adjustedColumns;
                            infoCell.HorizontalAlign = HorizontalAlign.Right;
                            Label lblPageInfo = new Label();
                            lblPageInfo.ID = infoLabel;
                            lblPageInfo.CssClass = "dataGridPagerInfo";
                            // If both a top and a bottom pager are created, each gets its own
                            // label, and PageInfo keeps the one created last.
                            this.PageInfo = lblPageInfo;
                            infoCell.Controls.Add(lblPageInfo);
                            container.Controls.Add(infoCell);
                            // Set as a raw attribute so the two cells together span the visible
                            // column count.
                            cell.Attributes.Add("colspan", (visibleColumns - adjustedColumns).ToString());
                        }
                        break;
                    }
            }
        }

        protected override void OnDataBinding(EventArgs e)
        {
            base.OnDataBinding(e);
            // UpdatePageInfo does nothing while PageInfo is still null, so text appears only once
            // a pager row has been created.
            UpdatePageInfo();
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Stores the total before base.DataBind runs, so UpdatePageInfo, reached through
        /// OnDataBinding, sees it instead of the -1 marker.
        /// </summary>
        public void DataBind(int TotalItems)
        {
            this.TotalItems = TotalItems;
            if (this.TotalItems > 0)
            {
                this.ItemStyle.CssClass = "dataGridCell";
                this.ShowHeader = true;
                this.PagerStyle.Visible = true;
                this.BorderWidth = 1;
                this.BorderStyle = BorderStyle.Ridge;

                foreach (DataGridColumn col in this.Columns)
                {
                    // Template columns with no header text get the icon cell style; the exact type
                    // test skips subclasses.
                    if (col.GetType() == typeof(TemplateColumn) && string.IsNullOrEmpty(col.HeaderText))
                    {
                        col.ItemStyle.CssClass = "dataGridIcon";
                    }
                }
            }
            else
            {
                // For a zero or negative total, builds a one-row table with a text column per
                // BoundColumn, so the grid still renders a single row carrying EmptyDataText.
                DataTable Source = new DataTable();
                BoundColumn KeyColumn = null;
                foreach (DataGridColumn col in this.Columns)
                {
                    if (col.GetType() == typeof(BoundColumn))
                    {
                        BoundColumn boundColumn = (BoundColumn)col;
                        DataColumn dataColumn = new DataColumn();
                        dataColumn.ColumnName = boundColumn.DataField;
                        Source.Columns.Add(dataColumn);
                        // Only the bound column matching DataKeyField stays visible and receives
                        // the message; every other column is hidden. These Visible changes stay on
                        // the Columns collection, and the non-empty branch does not set them back.
                        if (!string.IsNullOrEmpty(this.DataKeyField) && boundColumn.DataField == this.DataKeyField)
                        {
                            KeyColumn = boundColumn;
                            boundColumn.Visible = true;
                        }
                        else
                        {
                            boundColumn.Visible = false;
                        }
                    }
                    else
                    {
                        col.Visible = false;
                    }
                }
                // With no bound key column, adds an "EmptyDataField" column and makes it the
                // DataKeyField, so a later empty bind finds it as the key instead of adding
                // another.
                if (KeyColumn == null)
                {
                    BoundColumn boundColumn = new BoundColumn();
                    boundColumn.DataField = "EmptyDataField";
                    this.Columns.Add(boundColumn);
                    this.DataKeyField = boundColumn.DataField;
                    KeyColumn = boundColumn;
                    DataColumn dataColumn = new DataColumn();
                    dataColumn.ColumnName = boundColumn.DataField;
                    Source.Columns.Add(dataColumn);
                }
                DataRow dataRow = Source.NewRow();
                dataRow[KeyColumn.DataField] = EmptyDataText;
                Source.Rows.Add(dataRow);
                this.BorderWidth = 0;
                this.ItemStyle.CssClass = "dataGridNoData";
                this.PagerStyle.Visible = false;
                this.ShowHeader = false;
                // Replaces any caller-supplied DataSource for this bind.
                this.DataSource = Source;
            }
            base.DataBind();
        }

        public void UpdatePageInfo()
        {
            if (PageInfo != null)
            {
                // Reached after a plain DataBind() call, while TotalItems is still -1.
                if (TotalItems == -1)
                {
                    throw new Exception("Please use DataBind(int TotalItems) instead of DataBind().");
                }
                string PageInformation;
                // An empty description leaves the label text unchanged.
                if (false == string.IsNullOrEmpty(ItemDescriptionPlural))
                {
                    // For example, TotalItems 1234 on page index 2 of 5 pages gives the plural
                    // label, then "1,234" (N0 uses current-culture grouping), a broken-bar
                    // separator, and the localized page text with 3 as {2} and 5 as {3}. With one
                    // page, only the label and total are shown.
                    if (PageCount > 1)
                    {
                        PageInformation = string.Format("{0}: {1} &nbsp;&brvbar;&nbsp; " + LocalizedResources.SR_DataGridWithPageInfo_PageInfoText,
                            ItemDescriptionPlural, TotalItems.ToString("N0"), (CurrentPageIndex + 1).ToString("N0"), PageCount.ToString("N0"));
                    }
                    else
                    {
                        PageInformation = string.Format("{0}: {1}",
                            ItemDescriptionPlural, TotalItems.ToString("N0"));
                    }
                    PageInfo.Text = PageInformation;
                }
            }
        }

        /// <summary>
        /// pageIndex must be null or a boxed int, or the unboxing cast throws. The method returns
        /// the saved index as given, not the index it applied.
        /// </summary>
        public int SetPageFromSession(Object pageIndex, int totalRecords)
        {
            int pageIndexFromSession = this.CurrentPageIndex;
            if (pageIndex != null)
            {
                pageIndexFromSession = (int)pageIndex;
                if (pageIndexFromSession != this.CurrentPageIndex)
                {
                    // Page count for totalRecords: 45 records at PageSize 20 give ceil(2.25) = 3
                    // pages, indexes 0 to 2. A saved index of 2 is applied as is, 3 becomes 2, and
                    // 5 falls back to 0. Convert.ToInt16 throws OverflowException above 32767
                    // pages.
                    int oldPageCount = Convert.ToInt16(Math.Ceiling((decimal)totalRecords / (decimal)this.PageSize));
                    if (pageIndexFromSession < oldPageCount)
                    {
                        this.CurrentPageIndex = pageIndexFromSession;
                    }
                    else if ((pageIndexFromSession - 1) < oldPageCount)
                    {
                        this.CurrentPageIndex = pageIndexFromSession - 1;
                    }
                    else
                    {
                        this.CurrentPageIndex = 0;
                    }
                }
            }
            return pageIndexFromSession;
        }
        #endregion

        #region Properties
        public Label PageInfo
        {
            get { return _PageInfo; }
            set { _PageInfo = value; }
        }

        [Localizable(true)]
        public string ItemDescriptionPlural
        {
            get { return _ItemDescriptionPlural; }
            set { _ItemDescriptionPlural = value; }
        }

        [Localizable(true)]
        public string EmptyDataText
        {
            get { return _EmptyDataText; }
            set { _EmptyDataText = value; }
        }

        public int TotalItems
        {
            get { return _TotalItems; }
            set { _TotalItems = value; }
        }
        #endregion
    }
}
