/*
 * Filterable data source that exposes its current ColumnFilters2, an applied flag and per-column
 * FilterRestrictions keyed by string. ApplyFilter replaces the filters with new column filters.
 */
using System.Collections.Generic;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Controls;

namespace Dravobex.ContentCentral.WebUI.MaterialDesign.DataAccess.Base
{
    public interface IFilterableDataSource : IFilterableOrSortableDataSourceBase
    {
        ColumnFilters2 Filters { get; }
        bool IsFilterApplied { get; }
        Dictionary<string, FilterPresenter.FilterRestrictions> FilterRestrictions { get; }
        void ApplyFilter(ColumnFilters2 columnFilters);
    }
}
