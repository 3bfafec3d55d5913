using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;

using Dravobex.ASPNET.Controls.MaterialDesign.Components;
using Dravobex.ASPNET.Controls.MaterialDesign.Base;

using Dravobex.ContentCentral.BusinessObjects;
using static Dravobex.ContentCentral.BusinessObjects.GridColumn;
using Dravobex.ContentCentral.BusinessObjects.Web;
using Dravobex.ContentCentral.WebUI.MaterialDesign.DataAccess.Base;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Utility;
using Dravobex.ContentCentral.WebUI.Messages;

using EntitySpaces.Core;
using Common = Dravobex.ContentCentral.WebUI.MaterialDesign.DataAccess.Base.Common;

namespace Dravobex.ContentCentral.WebUI.MaterialDesign.DataAccess
{
    using Dravobex.ContentCentral.WebUI.Properties;
    public class ContentCardCollectionMessagesDataSource : LocalContentCardCollectionDataSource, ISortableDataSource
    {
        private TypeOfGrid _contentLocation;
        private ColumnInfoCollection _fieldsForFilteringOrSorting;
        private ColumnInfoCollection _fields;
        private DataOrder _sortOrder;

        private const string msgFieldFromKey = "From";
        private const string msgFieldSubjectKey = "Subject";
        private const string msgFieldDateReceivedKey = "Date Received";

        public Controls.SortPresenter.DataOrder SortOrder
        {
            get { return Common.ConvertDataOrderClass_ContentCardCollectionDataSourceToFilterAndSort(_sortOrder); }
        }

        public ColumnInfoCollection FieldsForFilteringOrSorting
        {
            get { return _fieldsForFilteringOrSorting; }
        }

        public bool IsSortApplied
        {
            get { return _sortOrder != null && !string.IsNullOrEmpty(_sortOrder.ColumnInfoKey); }
        }

        public ContentCardCollectionMessagesDataSource(Page page, User currentUser, HttpSessionState sessionState) : base(page, currentUser, sessionState, null)
        {
            _contentLocation = TypeOfGrid.Messages;

            InitMetadata();
        }

        private void InitMetadata()
        {
            UserMessage msg = new UserMessage();
            _fields = new ColumnInfoCollection();

            // Each key here is the grid column key stored with the user's sort preferences. The
            // last argument is the database column used for ordering, so "From" sorts by FromName
            // and "Date Received" sorts by ReceivedUtc.
            _fields.Add(new ColumnInfo(TypeOfField.Grid, msgFieldFromKey, TypeOfData.Text, null, msg.es.Source, "FromName") { LocalizedHeader = Resources.user_Messages_From });
            _fields.Add(new ColumnInfo(TypeOfField.Grid, msgFieldSubjectKey, TypeOfData.Text, null, msg.es.Source, msgFieldSubjectKey) { LocalizedHeader = Resources.user_Messages_Subject });
            _fields.Add(new ColumnInfo(TypeOfField.Grid, msgFieldDateReceivedKey, TypeOfData.Date, null, msg.es.Source, "ReceivedUtc") { LocalizedHeader = Resources.user_Messages_DateReceived });

            InitializeFields(_fields, _fields);

            _fieldsForFilteringOrSorting = _fields;

            // This runs after _fields is filled, because the saved sort keys are matched against
            // those fields.
            _sortOrder = GetSortedColumnsFromDB();
        }

        /// <summary>
        /// Builds the user's saved sort for the messages grid. If nothing is saved, or the saved
        /// key matches no field, an empty DataOrder comes back and IsSortApplied is false.
        /// </summary>
        private DataOrder GetSortedColumnsFromDB()
        {
            DataOrder defaultSort = new DataOrder();
            GridResultsFieldCollection db_fields = new GridResultsFieldCollection();

            if (db_fields.LoadByGridType(_currentUser.Id.Value, TypeOfGrid.Messages, false))
            {
                List<SortedColumn> sortedColumns = GetSortFieldsFromDatabase(db_fields);

                // The filter and sort set in GetSortFieldsFromDatabase stay on db_fields. This
                // loop therefore walks only the sorted rows, lowest SortIndex first, and stops at
                // the first key that is also a known message field.
                if (sortedColumns.Count > 0)
                {
                    foreach (GridResultsField ugrf in db_fields)
                    {
                        ColumnInfo ci = _fields.Items.FirstOrDefault(x => x.Key == ugrf.GridColumnKey);
                        SortedColumn sc = sortedColumns.FirstOrDefault(x => x.Key == ugrf.GridColumnKey);

                        if (ci != null && sc != null)
                        {
                            defaultSort.DataTable = ci.DataTable;
                            defaultSort.DataColumn = ci.DataColumn;
                            defaultSort.ColumnInfoKey = ci.Key;
                            defaultSort.Custom = null;
                            defaultSort.DataType = ci.DataType;
                            defaultSort.Descending = sc.Direction == SortDirection2.Descending ? true : false;

                            break;
                        }
                    }
                }
            }

            return defaultSort;
        }
        private List<SortedColumn> GetSortFieldsFromDatabase(GridResultsFieldCollection db_fields)
        {
            List<SortedColumn> scList = new List<SortedColumn>();

            // Only rows with SortIndex above zero take part in sorting. They are ordered by
            // SortIndex so that the first row is the primary sort column.
            db_fields.Filter = string.Format("{0} > 0", Dravobex.ContentCentral.BusinessObjects.SQLHelper.DataViewExpression.EscapeColumnName(GridResultsField.ColumnNames.SortIndex));
            db_fields.Sort = string.Format("{0} ASC", Dravobex.ContentCentral.BusinessObjects.SQLHelper.DataViewExpression.EscapeColumnName(GridResultsField.ColumnNames.SortIndex));

            // Only the primary sort column is returned. Further saved sort columns are ignored, so
            // the list holds zero or one entry.
            if (db_fields.Count > 0)
            {
                scList.Add(new SortedColumn(db_fields[0].GridColumnKey, db_fields[0].SortDirection));
            }

            return scList;
        }
        
        /// <summary>
        /// Counts only the unread messages. GetTotalFiles passes false instead and counts all of
        /// the user's messages.
        /// </summary>
        public int GetUnreadTotal()
        {
            return UserMessageCollection.GetCount(_currentUser.Id.Value, true);
        }
        public override int GetTotalFiles()
        {
            return UserMessageCollection.GetCount(_currentUser.Id.Value, false);
        }

        public override List<ContentCard> GetContentCardsByPage(int pageNumber, int pageSize, ref Dictionary<Guid, string> distinctThumbnailPathsFromDataset)
        {
            List<ContentCard> ret = new List<ContentCard>();

            UserMessageCollection msgCol = new UserMessageCollection();

            // With no saved sort, _sortOrder is an empty DataOrder whose DataColumn is null, and
            // that null is passed on as the sort column.
            msgCol.LoadByUser(_currentUser.Id.Value, null, _sortOrder.DataColumn, _sortOrder.Descending);

            foreach (UserMessage msg in msgCol.Skip(pageNumber * pageSize).Take(pageSize))
            {
                ContentCard card = MaterialDesignUserControlWrapper.GetMaterialDesignUserControlByPageAndWrapperVirtualPath<ContentCard>(_page, "~/MaterialDesign/UserControlWrappers/ContentCardWrapper.ascx");
                card.ID = ComponentHelper.GetContentCardIdForGuid(msg.Id.Value);

                card.Info0_PrimaryText = MessagesHelper.GetMessageItemName(msg);

                // A missing IsRead value is shown with the unread icon.
                string msgIconLocation = (msg.IsRead.HasValue && msg.IsRead.Value ? VirtualPathUtility.ToAbsolute("~/images/md/icons/message_read.svg") : VirtualPathUtility.ToAbsolute("~/images/md/icons/message_unread.svg"));
                string receivedUtcString = LocalContentCardCollectionDataSource.GetDateAsString(msg.ReceivedUtc.Value.ToLocalTime());

                card.ThumbnailLocation = msgIconLocation;
                card.EnableThumbnailOverlay = false;
                card.AllowSelect = true;

                // Sender and subject are HTML-encoded here because the card and table text is
                // built as markup around them.
                string fromNameHtml = HttpUtility.HtmlEncode(msg.FromName);
                string subjectHtml = HttpUtility.HtmlEncode(msg.Subject);

                card.Info0_SecondaryText = fromNameHtml + "<br />" + receivedUtcString;

                string preview = msg.BodyHtml == null ? "" : msg.BodyHtml;

                // If the HTML-to-text conversion throws, a localized "preview not available" text
                // replaces the body, so one bad message does not break the page.
                if (!string.IsNullOrEmpty(preview))
                {
                    try
                    {
                        preview = HtmlToPlainText.Convert(preview, true);
                    }
                    catch
                    {
                        preview = Resources.messages_PreviewNotAvailable;
                    }
                }

                // The preview is cut to 300 characters and an ellipsis is added, so a
                // 450-character body shows 300 characters plus "…".
                if (preview.Length > 300)
                {
                    preview = preview.Substring(0, 300) + "…";
                }

                if (DisplayingTableNotCards)
                {
                    // IsRead.Value throws when IsRead is null, unlike the icon check above, which
                    // treats null as unread.
                    bool isUnread = !msg.IsRead.Value;

                    // Unread messages are shown in bold in every table column. The values are
                    // already encoded, so only the tags added here are live markup.
                    this.AddMetadataToCard(new ColumnInfo(TypeOfField.Grid, Resources.user_Messages_From, TypeOfData.Text, null, null, null), (isUnread ? "<b>" : "") + fromNameHtml + (isUnread ? "</b>" : ""), card);
                    this.AddMetadataToCard(new ColumnInfo(TypeOfField.Grid, Resources.user_Messages_Subject, TypeOfData.Text, null, null, null), (isUnread ? "<b>" : "") + subjectHtml + (isUnread ? "</b>" : ""), card);
                    this.AddMetadataToCard(new ColumnInfo(TypeOfField.Grid, Resources.user_Messages_DateReceived, TypeOfData.Date, null, null, null), (isUnread ? "<b>" : "") + receivedUtcString + (isUnread ? "</b>" : ""), card);
                }
                else
                {
                    // The plain-text preview is encoded again before display because the
                    // conversion result may contain markup characters.
                    this.AddMetadataToCard(new ColumnInfo(TypeOfField.Grid, Resources.messages_Message, TypeOfData.Text, null, null, null), HttpUtility.HtmlEncode(preview), card);
                }

                // The same form data identifies the message for the click handler and for the
                // delete, mark-read and mark-unread action boxes.
                string formData = KeyValueUtility.GetFormDataForContentItemId(msg.Id.Value);

                card.ClientEvents_OnClick = string.Format("messages_showMessageDetail('{0}');", formData);

                card.AddDynamicAction(new ContentCardAction("~/images/md/icons/action_remove.svg", Resources.md_ContentCard_Action_Delete, "md_ajax_actionbox_getContentForReplaceByUserControlPath('~/Messages/Delete.ascx','" + formData + "',true);", null, false));
                card.AddDynamicAction(new ContentCardAction("~/images/md/icons/action_markasread.svg", Resources.md_ContentCard_Action_MarkAsRead, "md_ajax_actionbox_getContentForReplaceByUserControlPath('~/Messages/MarkAsRead.ascx','" + formData + "',true);", null, false));
                card.AddDynamicAction(new ContentCardAction("~/images/md/icons/action_markasunread.svg", Resources.md_ContentCard_Action_MarkAsUnread, "md_ajax_actionbox_getContentForReplaceByUserControlPath('~/Messages/MarkAsUnread.ascx','" + formData + "',true);", null, false));

                ret.Add(card);
            }

            return ret;
        }

        public void ApplySort(List<Controls.SortPresenter.DataOrder> sortedColumns, bool isSavingCatalogSort)
        {
            Common.SaveGridLayoutFromSort(this, _contentLocation, _currentUser, null, Guid.Empty, sortedColumns, isSavingCatalogSort);
        }

        public bool AllowCatalogLevelSort
        {
            get { return true; }
        }
    }
}
