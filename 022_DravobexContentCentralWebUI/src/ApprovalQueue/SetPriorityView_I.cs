using Dravobex.ASPNET.Controls.MaterialDesign.DataAccess;
using Dravobex.ContentCentral.WebUI.Action.Base;
using Dravobex.ContentCentral.WebUI.Base;

namespace Dravobex.ContentCentral.WebUI.ApprovalQueue
{
    /// <summary>
    /// Set-priority action; Priority is null when nothing is picked.
    /// </summary>
    public interface SetPriorityView_I : ISkippableActionView
    {
        //
        // Properties
        //
        string ItemName
        {
            set;
        }
        OnDemandComboBox2dDataTableDataSource PriorityList
        {
            set;
        }
        int? Priority
        {
            get;
            set;
        }
        //
    }
}
