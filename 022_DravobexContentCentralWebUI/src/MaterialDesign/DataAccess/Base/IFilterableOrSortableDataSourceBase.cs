/*
 * Shared base for data sources that supplies the columns available for filtering or sorting.
 */
using static Dravobex.ContentCentral.BusinessObjects.GridColumn;

namespace Dravobex.ContentCentral.WebUI.MaterialDesign.DataAccess.Base
{
    public interface IFilterableOrSortableDataSourceBase
    {
        ColumnInfoCollection FieldsForFilteringOrSorting { get; }
    }
}
