namespace Dravobex.ContentCentral.WebUI.MaterialDesign.DataAccess.Base
{
    /// <summary>
    /// Marks a filterable data source whose filtering is turned off for its use: the filter panel
    /// offers it no columns.
    /// </summary>
    public interface IDontFilterOverride
    {
    }

    /// <summary>
    /// Marks a sortable data source whose sorting is turned off for its use: the sort panel offers
    /// it no columns.
    /// </summary>
    public interface IDontSortOverride
    {
    }
}
