namespace Dravobex.ContentCentral.WebUI.Actions
{
    using System;
    using Dravobex.ContentCentral.BusinessObjects;

    /// <summary>
    /// The state of a result grid (checked rows, page, selected row, scroll) for one grid type and
    /// folder, kept in the session so the grid comes back as it was left. Stored in session, so it
    /// stays serializable.
    /// </summary>
    [Serializable]
    public class GridInfo
    {
        public GridColumn.TypeOfGrid GridType;
        public string FolderName;
        public int[] CheckedRowNumbers;
        public int SelectedPageNumber;
        public int SelectedRowNumber;
        public int DivScrollLeft;
        public int DivScrollTop;

        public GridInfo()
        {
        }

        public GridInfo(GridColumn.TypeOfGrid gridType, string folderName, int[] checkedRowNumbers, int selectedPageNumber,
            int selectedRowNumber, int divScrollLeft, int divScrollTop)
        {
            this.GridType = gridType;
            this.FolderName = folderName;
            this.CheckedRowNumbers = checkedRowNumbers;
            this.SelectedPageNumber = selectedPageNumber;
            this.SelectedRowNumber = selectedRowNumber;
            this.DivScrollLeft = divScrollLeft;
            this.DivScrollTop = divScrollTop;
        }
    }
}
