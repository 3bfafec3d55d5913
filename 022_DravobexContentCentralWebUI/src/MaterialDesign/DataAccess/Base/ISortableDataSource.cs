/*
 * Sortable data source that reports one current SortOrder but applies a list of DataOrder entries.
 * The isSavingCatalogSort flag tells it whether a catalog sort is being saved, and
 * AllowCatalogLevelSort reports whether that is allowed.
 */
using System.Collections.Generic;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Controls;

namespace Dravobex.ContentCentral.WebUI.MaterialDesign.DataAccess.Base
{
    public interface ISortableDataSource : IFilterableOrSortableDataSourceBase
    {
        SortPresenter.DataOrder SortOrder { get; }
        bool IsSortApplied { get; }
        void ApplySort(List<SortPresenter.DataOrder> sortedColumns, bool isSavingCatalogSort);

        bool AllowCatalogLevelSort { get; }
    }
}
