/*
 * Turns the current user's address-book entries into selectable content cards, one page at a time.
 * The constructor calls InitMetadata, which registers four text columns under the private key
 * strings. GetContentCardsByPage later finds those columns by key to attach card metadata.
 * GetTotalFiles and GetContentCardsByPage each reload the user's whole collection, and paging
 * happens in memory. Each card gets a click handler and a delete action, and both carry form data
 * built from the entry's id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.SessionState;
using System.Web.UI.WebControls;
using Dravobex.ASPNET.Controls.MaterialDesign.Base;
using Dravobex.ASPNET.Controls.MaterialDesign.Components;
using Dravobex.ContentCentral.BusinessObjects;
using static Dravobex.ContentCentral.BusinessObjects.GridColumn;
using Dravobex.ContentCentral.WebUI.Action;
using Dravobex.ContentCentral.WebUI.MaterialDesign.DataAccess.Base;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Utility;
using Dravobex.ContentCentral.WebUI.PacketList;
using Dravobex.ContentCentral.BusinessObjects.Web;

namespace Dravobex.ContentCentral.WebUI.MaterialDesign.DataAccess
{
    public class ContentCardCollectionAddressBookDataSource : LocalContentCardCollectionDataSource
    {
        #region Fields
        private ColumnInfoCollection _fieldsForFilteringOrSorting;
        private ColumnInfoCollection _fields;
        private DataOrder _sortOrder;

        /// <summary>
        /// GetContentCardsByPage looks columns up with First(x =&gt; x.Key == ...), so every key it
        /// uses must have been added in InitMetadata, or First throws.
        /// </summary>
        private readonly string keyId = "keyId";
        private readonly string keyContactName = "keyContactName";
        private readonly string keyCompanyName = "keyCompanyName";
        private readonly string keyEmail = "keyEmail";
        private readonly string keyFax = "keyFax";
        #endregion

        public ContentCardCollectionAddressBookDataSource(System.Web.UI.Page page, User currentUser, HttpSessionState sessionState) :
            base(page, currentUser, sessionState, null)
        {
            // Runs in the constructor so that _fields is filled before any page is requested.
            InitMetadata();
        }

        private void InitMetadata()
        {
            _fields = new ColumnInfoCollection();

            _fields.Add(new ColumnInfo(TypeOfField.Grid, keyContactName, TypeOfData.Text, null, "UserAddressBookItem", "ContactName") { LocalizedHeader = Properties.Resources.user_AddressBookEntry_ContactName });
            _fields.Add(new ColumnInfo(TypeOfField.Grid, keyCompanyName, TypeOfData.Text, null, "UserAddressBookItem", "CompanyName") { LocalizedHeader = Properties.Resources.user_AddressBookEntry_CompanyName });
            _fields.Add(new ColumnInfo(TypeOfField.Grid, keyEmail, TypeOfData.Text, null, "UserAddressBookItem", "Email") { LocalizedHeader = Properties.Resources.user_AddressBookEntry_Email });
            _fields.Add(new ColumnInfo(TypeOfField.Grid, keyFax, TypeOfData.Text, null, "UserAddressBookItem", "Fax") { LocalizedHeader = Properties.Resources.user_AddressBookEntry_Fax });

            // The same four-column collection is passed as both arguments.
            InitializeFields(_fields, _fields);

            _sortOrder = new DataOrder();
        }


        /// <summary>
        /// Nothing is cached, so each call loads every entry for the user and counts them in
        /// memory.
        /// </summary>
        public override int GetTotalFiles()
        {
            var collection = new UserAddressBookItemCollection();
            collection.LoadByUser(_currentUser.Id.Value);
            return collection.Count;
        }

        public override List<ContentCard> GetContentCardsByPage(int pageNumber, int pageSize, ref Dictionary<Guid, string> distinctThumbnailPathsFromDataset)
        {
            List<ContentCard> contentCards = new List<ContentCard>();

            var addressBookItems = new UserAddressBookItemCollection();
            addressBookItems.LoadByUser(_currentUser.Id.Value);
            // pageNumber is zero-based: with pageNumber 2 and pageSize 10, entries 21–30 are
            // taken. A page past the end gives an empty list.
            foreach (var addressBookItem in addressBookItems.Skip(pageNumber * pageSize).Take(pageSize))
            {
                var contentCard = MaterialDesignUserControlWrapper.GetMaterialDesignUserControlByPageAndWrapperVirtualPath<ContentCard>(_page, "~/MaterialDesign/UserControlWrappers/ContentCardWrapper.ascx");
                contentCard.ID = ComponentHelper.GetContentCardIdForGuid(addressBookItem.Id.Value);

                //primary text line
                contentCard.Info0_PrimaryText = addressBookItem.ContactNameXssSafe;

                //card can be selected
                contentCard.AllowSelect = true;

                //secondary text line
                contentCard.Info0_SecondaryText = addressBookItem.CompanyNameXssSafe;

                //metadata
                if (this.DisplayingTableNotCards)
                {
                    // Contact and company are already the primary and secondary text of a card, so
                    // they are added as metadata columns only in table mode.
                    this.AddMetadataToCard(_fields.Items.First(x => x.Key == keyContactName), addressBookItem.ContactNameXssSafe, contentCard);
                    this.AddMetadataToCard(_fields.Items.First(x => x.Key == keyCompanyName), addressBookItem.CompanyNameXssSafe, contentCard);
                }
                // Email and fax are added whether the view shows cards or a table.
                this.AddMetadataToCard(_fields.Items.First(x => x.Key == keyEmail), addressBookItem.EmailXssSafe, contentCard);
                this.AddMetadataToCard(_fields.Items.First(x => x.Key == keyFax), addressBookItem.FaxXssSafe, contentCard);

                // The click handler and the delete action share this form data, so both target the
                // same entry.
                string formData = KeyValueUtility.GetFormDataForContentItemId(addressBookItem.Id.Value);

                contentCard.ClientEvents_OnClick = $"ccweb_addressbook_ManageAddressBookItem('{formData}',true);";

                contentCard.AddDynamicAction(new ContentCardAction("~/images/md/icons/action_remove.svg", Properties.Resources.md_ContentCard_Action_Delete, $"md_ajax_actionbox_getContentForReplaceByUserControlPath('~/AddressBook/Delete.ascx','{formData}',true);", null, false));
                contentCards.Add(contentCard);
            }

            return contentCards;
        }
    }
}
