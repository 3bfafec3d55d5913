/*
 * Extends the ASP.NET GridView with a pager-row label that reports the record total and, across
 * several pages, the current page and page count. DataBind(int) stores the total and then binds.
 * OnRowCreated adds the label next to the built-in pager and records it in PageInfo; OnDataBound,
 * which follows row creation, fills it through UpdatePageInfo. CreateChildControls keeps the
 * bottom pager row visible even for a single page, so the total still shows. SetPageFromSession
 * restores a saved page index, and GetColumnIndexByHeaderText finds a column by its header text.
 */
using System;
using System.Collections.Generic;
using System.Web.UI.WebControls;
using System.ComponentModel;
using System.Web.UI;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;
using Dravobex.ContentCentral.BusinessObjects.ResourceFiles;

namespace Dravobex.ContentCentral.WebUI.Controls
{
    public class GridViewWithPageInfo : GridView
    {
        #region Private Fields
        public const string infoLabel = "lblPageInfo";
        private Label _PageInfo;
        private string _ItemDescriptionPlural;
        private int _TotalItems;
        #endregion

        #region Constructors
        public GridViewWithPageInfo()
        {
            this._ItemDescriptionPlural = LocalizedResources.SR_GridViewWithPageInfo_Records;
            // -1 means no total has been supplied yet; UpdatePageInfo throws while the value
            // remains -1.
            this._TotalItems = -1;
            try
            {
                // If reading the configured page size throws, the exception is swallowed and
                // PageSize keeps the GridView default.
                this.PageSize = new DataTableSettings().DataTablePageSize;
            }
            catch { }
            this.AutoGenerateColumns = false;
            this.CellPadding = 0;
            this.CellSpacing = 0;
            this.CssClass = "dataGrid";
            this.RowStyle.CssClass = "dataGridCell";
            this.HeaderStyle.CssClass = "dataGridHeader";
            // Empty results use GridView's own empty-data row with this style, not a placeholder
            // table.
            this.EmptyDataRowStyle.CssClass = "dataGridNoData";
            this.PagerStyle.CssClass = "dataGridPager";
            this.PagerStyle.HorizontalAlign = HorizontalAlign.Left;
            this.PagerSettings.Mode = PagerButtons.NextPrevious;
            this.PagerSettings.NextPageText = Resources.LocalizedResources.SR_GridViewWithPageInfo_NextPageText;
            this.PagerSettings.PreviousPageText = Resources.LocalizedResources.SR_GridViewWithPageInfo_PrevPageText;
        }
        #endregion

        #region Overrides
        protected override void OnRowCreated(GridViewRowEventArgs e)
        {
            base.OnRowCreated(e);
            switch (e.Row.RowType)
            {
                case DataControlRowType.Pager:
                    {
                        TableCell cell = e.Row.Controls[0] as TableCell;
                        TableRow container = cell.Parent as TableRow;
                        // Stops a second label from being added to the same pager row.
                        if (container.FindControl(infoLabel) == null)
                        {
                            int visibleColumns = 0;
                            foreach (DataControlField col in this.Columns)
                            {
                                if (col.Visible)
                                {
                                    visibleColumns += 1;
                                }
                            }
                            // With 4 visible columns, floor(4/2) = 2, which drops to 1 because 4 >
                            // 3, so the info cell spans 1 column and the pager cell spans 3.
                            int adjustedColumns = Convert.ToInt32(Math.Floor((double)visibleColumns / 2));
                            if (visibleColumns > 3) adjustedColumns -= 1;
                            TableCell infoCell = new TableCell();
                            infoCell.ColumnSpan = adjustedColumns;
                            infoCell.HorizontalAlign = HorizontalAlign.Right;
                            Label lblPageInfo = new Label();
                            lblPageInfo.ID = infoLabel;
                            lblPageInfo.CssClass = "dataGridPagerInfo";
                            this.PageInfo = lblPageInfo;
                            infoCell.Controls.Add(lblPageInfo);
                            container.Controls.Add(infoCell);
                            cell.Attributes.Add("colspan", (visibleColumns - adjustedColumns).ToString());
                            // The NextPrevious pager renders its links inside a nested table,
                            // whose first row holds one cell per link.
                            Table nav = cell.Controls[0] as Table;
                            nav.CellPadding = 0;
                            nav.CellSpacing = 0;
                            TableRow navigationRow = nav.Rows[0];

                            // On the first page the built-in pager leaves out the previous link,
                            // so its text is inserted as a plain, unlinked cell at the start. The
                            // last page gets the next text appended the same way, and a single
                            // page gets both.
                            if (this.PageIndex == 0)
                            {
                                TableCell newCell = new TableCell();
                                newCell.Text = this.PagerSettings.PreviousPageText;
                                navigationRow.Cells.AddAt(0, newCell);
                            }
                            if (this.PageIndex == this.PageCount - 1)
                            {
                                TableCell newCell = new TableCell();
                                newCell.Text = this.PagerSettings.NextPageText;
                                navigationRow.Cells.Add(newCell);
                            }

                        }
                        break;
                    }
            }
        }

        protected override void OnDataBound(EventArgs e)
        {
            base.OnDataBound(e);
            UpdatePageInfo();
        }
        #endregion

        #region Public Methods               
        public void DataBind(int TotalItems)
        {
            this.TotalItems = TotalItems;
            // The total is stored before binding because OnDataBound calls UpdatePageInfo, which
            // throws while TotalItems is -1. Border and icon styles are applied after the bind.
            DataBind();
            if (TotalItems > 0)
            {
                this.BorderWidth = 1;
                this.BorderStyle = BorderStyle.Ridge;

                foreach (DataControlField col in this.Columns)
                {
                    // Only exact TemplateField instances without header text get the icon style.
                    if (col.GetType() == typeof(TemplateField) && string.IsNullOrEmpty(col.HeaderText))
                    {
                        col.ItemStyle.CssClass = "dataGridIcon";
                    }
                }
            }
            else
            {
                this.BorderWidth = 0;
            }
        }

        protected override int CreateChildControls(System.Collections.IEnumerable dataSource, bool dataBinding)
        {
            // GridView hides the pager when there is a single page; forcing it visible keeps the
            // info label on screen. BottomPagerRow is null when no bottom pager was built, for
            // example with paging turned off.
            int rows = base.CreateChildControls(dataSource, dataBinding);

            // Always display pager row 
            if (this.BottomPagerRow != null)
            {
                this.BottomPagerRow.Visible = true;
            }

            return rows;
        }

        public void UpdatePageInfo()
        {
            if (PageInfo != null)
            {
                if (TotalItems == -1)
                {
                    throw new Exception("Please use DataBind(int TotalItems) instead of DataBind().");
                }
                string PageInformation;
                // An empty description leaves the label text unchanged.
                if (false == string.IsNullOrEmpty(ItemDescriptionPlural))
                {
                    if (PageCount > 1)
                    {
                        // For example, 1234 items on page index 0 of 3 pages give the label, then
                        // "1,234", a broken-bar separator, and the localized page text with 1 as
                        // {2} and 3 as {3}.
                        PageInformation = string.Format("{0}: {1} &nbsp;&brvbar;&nbsp; " + LocalizedResources.SR_GridViewWithPageInfo_PageInfoText,
                            ItemDescriptionPlural, TotalItems.ToString("N0"), (PageIndex + 1).ToString("N0"), PageCount.ToString("N0"));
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
            int pageIndexFromSession = this.PageIndex;
            if (pageIndex != null)
            {
                pageIndexFromSession = (int)pageIndex;
                if (pageIndexFromSession != this.PageIndex)
                {
                    // For example, 45 records at PageSize 20 give 3 pages, so a saved index of 3
                    // becomes 2 and a saved index of 5 becomes 0. Convert.ToInt16 throws
                    // OverflowException above 32767 pages.
                    int oldPageCount = Convert.ToInt16(Math.Ceiling((decimal)totalRecords / (decimal)this.PageSize));
                    if (pageIndexFromSession < oldPageCount)
                    {
                        this.PageIndex = pageIndexFromSession;
                    }
                    else if ((pageIndexFromSession - 1) < oldPageCount)
                    {
                        this.PageIndex = pageIndexFromSession - 1;
                    }
                    else
                    {
                        this.PageIndex = 0;
                    }
                }
            }
            return pageIndexFromSession;
        }
        
        /// <summary>
        /// Returns the position of the first column whose header text matches exactly (ordinal and
        /// case-sensitive), hidden columns included, or -1 when none matches.
        /// </summary>
        public int GetColumnIndexByHeaderText(string headerText)
        {
            foreach (DataControlField col in this.Columns)
            {
                if (col.HeaderText == headerText)
                {
                    return this.Columns.IndexOf(col);
                }
            }
            return -1;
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
        public int TotalItems
        {
            get { return _TotalItems; }
            set { _TotalItems = value; }
        }
        #endregion
    }
}
