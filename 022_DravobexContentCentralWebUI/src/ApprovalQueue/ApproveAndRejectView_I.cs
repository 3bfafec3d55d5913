/*
 * Skippable action view for approving or rejecting an item. The caller sets the item name, the PIN
 * prompt visibility, a direction change message, the user and reject-stage list sources, and the
 * approve-or-reject-all option. The note, the PIN, the chosen user id and the reject-to position
 * are read back, and the id and the position are nullable.
 */
using System;

using Dravobex.ASPNET.Controls.MaterialDesign.DataAccess;
using Dravobex.ContentCentral.WebUI.Action.Base;
using Dravobex.ContentCentral.WebUI.Base;
using Dravobex.ContentCentral.WebUI.MaterialDesign.DataAccess;

namespace Dravobex.ContentCentral.WebUI.ApprovalQueue
{
    public interface ApproveAndRejectView_I : ISkippableActionView
    {
        //
        // Properties
        //
        string ItemName
        {
            set;
        }
        string ItemNote
        {
            get;
        }
        string PIN
        {
            get;
        }
        bool ShowPINInput
        {
            set;
        }
        string DirectionChangeMessage
        {
            set;
        }

        /// <summary>
        /// Shows the single-user list, whose choices come through SingleUserList and whose pick is
        /// read from SingleUserId.
        /// </summary>
        void ShowSingleUserList();
        OnDemandComboBoxGroupUsersDataSource SingleUserList
        {
            set;
        }
        Guid? SingleUserId
        {
            get;
        }

        OnDemandComboBox2dDataTableDataSource RejectToStageList
        {
            set;
        }
        int? RejectToPosition
        {
            get;
        }

        bool AllowApproveOrRejectAll
        {
            set;
        }
        //
    }
}
