/*
 * Skippable action view for assigning an item. Assignment type, packet template, approval process
 * and priority each have a write-only data source for a combo box and a nullable property to read
 * or set the choice. Assignment type, packet template and the single-user list also have
 * write-only visibility flags. The chosen single user and the note can only be read, and
 * assign-all can only be written.
 */
using System;

using Dravobex.ASPNET.Controls.MaterialDesign.DataAccess;
using static Dravobex.ContentCentral.BusinessObjects.ApprovalProcessStep;
using Dravobex.ContentCentral.WebUI.Base;
using Dravobex.ContentCentral.WebUI.MaterialDesign.DataAccess;
using Dravobex.ContentCentral.WebUI.Action.Base;

namespace Dravobex.ContentCentral.WebUI.ApprovalQueue
{
    public interface AssignView_I : ISkippableActionView
    {
        //
        // Properties
        //
        string ItemName
        {
            set;
        }

        /// <summary>
        /// The enum data source lists the AssignmentType values.
        /// </summary>
        OnDemandComboBoxEnumDataSource<AssignmentType> AssignmentTypeDataSource
        {
            set;
        }
        bool AssignmentTypeIsVisible
        {
            set;
        }
        /// <summary>
        /// Shares its name with its enum type and is nullable, so it can hold no choice.
        /// </summary>
        AssignmentType? AssignmentType
        {
            get;
            set;
        }
        OnDemandComboBox2dDataTableDataSource PacketTemplateDataSource
        {
            set;
        }
        Guid? PacketTemplateId
        {
            get;
            set;
        }
        bool PacketTemplateIsVisible
        {
            set;
        }
        OnDemandComboBox2dDataTableDataSource ApprovalProcessDataSource
        {
            set;
        }
        Guid? ApprovalProcessId
        {
            get;
            set;
        }
        OnDemandComboBox2dDataTableDataSource PriorityDataSource
        {
            set;
        }
        int? Priority
        {
            get;
            set;
        }
        OnDemandComboBoxGroupUsersDataSource SingleUserDataSource
        {
            set;
        }
        bool SingleUserIsVisible
        {
            set;
        }
        /// <summary>
        /// Read-only and nullable; unlike the other choices, it cannot be preset through this
        /// interface.
        /// </summary>
        Guid? SingleUserId
        {
            get;
        }
        string ItemNote
        {
            get;
        }
        bool AllowAssignAll
        {
            set;
        }
        //
    }
}
