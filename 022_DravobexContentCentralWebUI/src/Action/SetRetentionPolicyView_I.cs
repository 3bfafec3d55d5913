/*
 * Skippable action view for setting a retention policy. Three flags (retain-for, retain
 * indefinitely and remove policy) are each read and written, and the retain-for length is split
 * into a multiplier and an interval, both carried as strings. The interval choices come through an
 * on-demand combo box data source. The item name and the visibility of the remove option can only
 * be written.
 */
using System;
using Dravobex.ASPNET.Controls.MaterialDesign.Controls.OnDemandComboBox;
using Dravobex.ContentCentral.WebUI.Action.Base;
using Dravobex.ContentCentral.WebUI.Base;
using Dravobex.NetExt;

namespace Dravobex.ContentCentral.WebUI.Action
{
    public interface SetRetentionPolicyView_I : ISkippableActionView
    {
        //
        // Properties
        //
        string ItemName
        {
            set;
        }
        bool RetainForIsChecked
        {
            get;
            set;
        }
        bool RetainIndefinitelyIsChecked
        {
            get;
            set;
        }
        bool RemovePolicyIsChecked
        {
            get;
            set;
        }
        bool RemovePolicyIsVisible
        {
            set;
        }
        string TimeMultiplier
        {
            get;
            set;
        }
        string TimeInterval
        {
            get;
            set;
        }
        IOnDemandComboBoxDataSource TimeIntervalDataSource
        {
            set;
        }

        //
    }
}
