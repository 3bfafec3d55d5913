/*
 * Supplies the rows and display text for an on-demand combo box that lists the members of one
 * group, fixed by the group id given to the constructor. GetNextRowsAsJavascriptStringArray picks
 * either a membership collection filtered by typed text or the group's full collection. It turns
 * each membership into a display string plus the user id and appends them to a JavaScript 2D array
 * string. GetDisplayTextFromValue goes the other way, finding the membership whose UserId matches
 * a stored value. With no group id, lookups return null and the row list comes back empty.
 */
using System;
using System.Linq;
using Dravobex.ASPNET.Controls;
using Dravobex.ASPNET.Controls.MaterialDesign.Controls.OnDemandComboBox;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.NetExt;
using EntitySpaces.Interfaces;
using OnDemandComboBox = Dravobex.ASPNET.Controls.MaterialDesign.Controls.OnDemandComboBox.OnDemandComboBox;

namespace Dravobex.ContentCentral.WebUI.MaterialDesign.DataAccess
{
    #region OnDemandComboBox filter classes

    public partial class OnDemandComboBoxGroupUsersDataSource : IOnDemandComboBoxDataSource
    {
        
        #region Vars

        /// <summary>
        /// When null, every collection lookup returns null, so no rows are ever produced.
        /// </summary>
        private Guid? _groupId;
        
        #endregion

        #region Constructor

        public OnDemandComboBoxGroupUsersDataSource(Guid? groupId)
        {
            _groupId = groupId;
        }

        #endregion

        #region Data Functions

        /// <summary>
        /// Returns the group's memberships ordered by name, or null when there is no group so that
        /// callers can stop early.
        /// </summary>
        private GroupMembershipCollection GetCompleteCollection()
        {
            if (_groupId == null)
            {
                return null;
            }

            GroupMembershipCollection col = GroupMembershipCollection.LoadByGroupOrderedByName(_groupId.Value);
            return col;
        }

        #endregion

        #region Interface Implementation

        /// <summary>
        /// The page number and page size are not used here, so every matching membership is
        /// emitted. Text filtering happens only for a single-select on-demand box with non-empty
        /// display text; any other box gets the complete list.
        /// </summary>
        public string GetNextRowsAsJavascriptStringArray(int pageNumber, int pageSize, bool isOnDemand, bool isMultiSelect,
                                                         OnDemandComboBoxValue filter,
                                                         OnDemandComboBox._ODCB_FilterStyle filterStyle
                                                             = OnDemandComboBox._ODCB_FilterStyle.Contains)
        {
            //generate and return the string
            string ret = OnDemandComboBoxUtility.GetNewJavascriptArrayForListItems();

            // This empty default stays in place when there is no filter and no group, so the loop
            // adds nothing and an empty array is returned.
            GroupMembershipCollection col = new GroupMembershipCollection();

            if (isOnDemand && !isMultiSelect && filter != null && filter.DisplayText != null && filter.DisplayText.Length > 0)
            {
                col = GetFilteredDataCollectionFromDisplayText(filter.DisplayText, filterStyle);
            }
            else if (_groupId != null)
            {
                col = GetCompleteCollection();
            }

            if (col == null)
            {
                return ret;
            }

            //now loop through the rows and add each one
            foreach(GroupMembership gm in col)
            {
                // For example, "Ann" plus an empty last name trims to "Ann" and is shown as "Ann
                // (domain name)". If both names are empty, " " trims to "", and only the domain
                // user name is shown.
                string fullName = (gm.UpToUserByUserId.FirstName + " " + gm.UpToUserByUserId.LastName).Trim();
                string displayString = ((fullName != null) && (fullName.Length > 0)
                                            ? fullName + " (" + gm.UpToUserByUserId.DomainUserName + ")"
                                            : gm.UpToUserByUserId.DomainUserName);
                // The user id string is the value that GetDisplayTextFromValue later maps back to
                // a member.
                OnDemandComboBoxUtility.AddJavascriptArray2dListItem(ref ret, new OnDemandComboBoxValue(displayString, gm.UserId.Value.ToString()));
            }

            //Return the javascript string
            return ret;

        }


        /// <summary>
        /// Returns only the domain user name, not the full-name form used in the list rows. Returns
        /// null for an empty value, a missing group or no match.
        /// </summary>
        public string GetDisplayTextFromValue(string value)
        {
            GroupMembershipCollection col = GetFilteredDataCollectionFromValue(value);
            if (col != null && col.Count > 0)
            {
                return col[0].UpToUserByUserId.DomainUserName;
            }
            return null;
        }

        public int GetSelectedItemPosition(OnDemandComboBoxValue selectedValue)
        {
            //ODCBs don't set the position, so always return -1
            return -1;
        }

        public void DataBind()
        {
            //do nothing, we've got our own collection
        }


        #endregion

        #region Data Access

        /// <summary>
        /// Returns null for empty text, a missing group, or when the load reports no success.
        /// </summary>
        public GroupMembershipCollection GetFilteredDataCollectionFromDisplayText(string displayText, OnDemandComboBox._ODCB_FilterStyle filterStyle)
        {
            //filter and order using the display string
            if (displayText == null || displayText.Length == 0 || _groupId == null)
            {
                return null;
            }
            GroupMembershipCollection col = new GroupMembershipCollection();
            if (filterStyle == OnDemandComboBox._ODCB_FilterStyle.StartsWith)
            {
                if (!col.LoadByGroupAndContainsDomainUserName(_groupId.Value, displayText))
                {
                    return null;
                }
            }
            else
            {
                if (!col.LoadByGroupAndContainsDomainUserName(_groupId.Value, displayText))
                {
                    return null;
                }
            }
            return col;

        }


        public GroupMembershipCollection GetFilteredDataCollectionFromValue(string value)
        {
            //filter and order using the value
            if (string.IsNullOrEmpty(value))
            {
                return null;
            }

            GroupMembershipCollection col = GetCompleteCollection();
            if (col == null || col.Count == 0)
            {
                return null;
            }
            
            // This is an in-memory filter on the full group. Single quotes are doubled so that a
            // value such as a'b becomes 'a''b' and stays one literal in the filter expression.
            col.Filter = string.Format("{0} = '{1}'", "UserId", value.Replace("'", "''"));

            return col;
        }


        #endregion

        #region Properties

        /// <summary>
        /// Each row carries both a display text and a value, which matches the 2D list items built
        /// above.
        /// </summary>
        public bool IsTwoDimensional { get { return true; } }

        #endregion
    }

    #endregion
}
