using System.Collections.Specialized;
using System.Linq;
using System.Xml;
using Dravobex.ASPNET.Controls;
using Dravobex.ASPNET.Controls.MaterialDesign.Controls.OnDemandComboBox;
using Dravobex.ContentCentral.BusinessObjects;
using OnDemandComboBox = Dravobex.ASPNET.Controls.MaterialDesign.Controls.OnDemandComboBox.OnDemandComboBox;

namespace Dravobex.ContentCentral.WebUI.MaterialDesign.DataAccess
{
    public partial class OnDemandComboBoxGroupUsersDataSource
    {
        /// <summary>
        /// One page (pageNumber from 0) of the group's users as XML list items, narrowed by the typed
        /// text when there is one; shown as in the script list, "Full Name (login)" with the user id
        /// as value.
        /// </summary>
        public System.Xml.XmlDocument GenerateAndReturnXmlFromData(NameValueCollection formData, int pageNumber, int pageSize, bool isMultiSelect, string filterDisplay, OnDemandComboBox._ODCB_FilterStyle filterStyle)
        {
            GroupMembershipCollection col = string.IsNullOrEmpty(filterDisplay)
                ? GetCompleteCollection()
                : GetFilteredDataCollectionFromDisplayText(filterDisplay, filterStyle);

            XmlNode itemsNode;
            XmlDocument xmlResult = OnDemandComboBoxUtility.GetNewXmlDocumentForListItems(formData, out itemsNode);
            if (col != null)
            {
                foreach (GroupMembership gm in col.Cast<GroupMembership>().Skip(pageSize * pageNumber).Take(pageSize))
                {
                    string fullName = (gm.UpToUserByUserId.FirstName + " " + gm.UpToUserByUserId.LastName).Trim();
                    string displayString = fullName.Length > 0
                        ? fullName + " (" + gm.UpToUserByUserId.DomainUserName + ")"
                        : gm.UpToUserByUserId.DomainUserName;
                    OnDemandComboBoxUtility.AddXmlDocument2dListItem(ref xmlResult, ref itemsNode, new OnDemandComboBoxValue(displayString, gm.UserId.Value.ToString()));
                }
            }
            return xmlResult;
        }
    }
}
