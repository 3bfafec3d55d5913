/*
 * Sortable list view. Items go in as an enumerable and come back as an array in the user's order.
 * It also takes style strings and an additional-content method name, and registers startup script.
 */
using System.Collections.Generic;
using Dravobex.ContentCentral.WebUI.Base;

namespace Dravobex.ContentCentral.WebUI.MaterialDesign.Controls
{
    public interface SortableListView_I : IUserControlViewBase
    {
        IEnumerable<SortableListPresenter.ListItem> ListDataSource { set; }
        SortableListPresenter.ListItem[] OrderedListItems { get; }
        string GetAdditionalContentFormDataMethodName { set; }
        string ItemContainerStyles { set; }
        string AdditionalContentItemContainerStyles { set; }
        void RegisterStartupScript(string script);
    }
}
