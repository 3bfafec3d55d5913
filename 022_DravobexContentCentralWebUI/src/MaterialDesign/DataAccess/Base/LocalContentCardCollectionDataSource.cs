using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using Dravobex.ASPNET.Controls.MaterialDesign.Components;
using Dravobex.ContentCentral.BusinessObjects;
using static Dravobex.ContentCentral.BusinessObjects.GridColumn;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Utility;
using ContentCard = Dravobex.ASPNET.Controls.MaterialDesign.Components.ContentCard;
using ContentCardCollectionDataSource = Dravobex.ASPNET.Controls.MaterialDesign.DataAccess.ContentCardCollectionDataSource;
using ContentCardMetadata = Dravobex.ASPNET.Controls.MaterialDesign.Components.ContentCardMetadata;
using ContentCardTable = Dravobex.ASPNET.Controls.MaterialDesign.Components.ContentCardTable;

namespace Dravobex.ContentCentral.WebUI.MaterialDesign.DataAccess.Base
{
    public abstract class LocalContentCardCollectionDataSource : ContentCardCollectionDataSource
    {
        protected Page _page { get; set; }
        protected User _currentUser { get; set; }
        protected HttpSessionState _sessionState { get; set; }

        protected bool DisplayingTableNotCards
        {
            get
            {
                return _displayingTableNotCards;
            }
        }

        private ColumnInfoCollection _fields;
        private ContentCardMetadata[] _tableColumns;
        private ContentCardTable.TableColumnInfo[] _columnMetaData;
        /// <summary>
        /// This is read once, when the data source is built. InitializeFields checks the setting
        /// again on its own, so a change between construction and initialization can make the
        /// fields and the metadata grouping disagree.
        /// </summary>
        private bool _displayingTableNotCards = new GridSettings().UseTableViewInsteadOfCardView;

        /// <summary>
        /// Only some data sources will actually use the supplied content location.  This is the
        /// "context" of where it is the user is and is meant to be used to differentiate the data
        /// source behavior.
        /// </summary>
        private TypeOfGrid _contentLocation;

        /// <summary>
        /// This method eventually calls data source to get the actual data.  It
        /// also handles creating an appropriate content card collection.  If
        /// virtual is applied this is able to get just a piece of data to make
        /// it possible to have a virtually infinite number of records at a time.
        /// </summary>
        public abstract List<ContentCard> GetContentCardsByPage(int pageNumber, int pageSize, ref Dictionary<Guid, string> distinctThumbnailPathsFromDataset);

        /// <summary>
        /// This is implemented in the base because it is always a simple call.  Just uses the extensibility objects.
        /// </summary>
        public override List<ContentCard> GetContentCardsByPage(int pageNumber, int pageSize, out ContentCardCollectionDataSource.CountInfo countInfo)
        {
            // This product is never read. With page 3 and size 20 it would give 60.
            int totalRowsToProcess = pageNumber * pageSize;

            Dictionary<Guid, string> distinctThumbnailPathsFromDataset = new Dictionary<Guid, string>();
            List<ContentCard> contentCards = GetContentCardsByPage(pageNumber, pageSize, ref distinctThumbnailPathsFromDataset);

            // The dictionary is stored under the same session key that other grid code reads for
            // thumbnails. HttpSessionState.Add replaces any earlier entry with that key, so each
            // page fetch overwrites the thumbnails of the previous page.
            _sessionState.Add("parmGlobal_GridThumbnails_dict", distinctThumbnailPathsFromDataset);

            // Counts cover only the cards on this page, not the whole dataset. For example, 20
            // cards with 3 folders give CountInfo(17, 3).
            int folderCount = contentCards.Count(x => x.IsFolder == true);
            countInfo = new ContentCardCollectionDataSource.CountInfo(contentCards.Count - folderCount, folderCount);
            return contentCards;
        }

        public override int GetTotalFolders()
        {
            return 0;
        }

        public LocalContentCardCollectionDataSource(Page page, User currentUser, HttpSessionState sessionState, TypeOfGrid? contentLocation = null)
        {
            _page = page;
            _currentUser = currentUser;
            _sessionState = sessionState;
            // When no location is supplied, _contentLocation keeps the enum's default value.
            if (contentLocation != null)
            {
                this._contentLocation = contentLocation.Value;
            }
        }

        public override void DataBind()
        {
        }

        public virtual bool TableViewAllowed { get { return true; } }

        public virtual bool IsAnApprovalQueue { get { return false; } }

        public ColumnInfoCollection Fields { get { return _fields; } }

        public static string GetDateAsString(DateTimeOffset date)
        {
            return Utility.DateTimeHelper.GetDateInLocalTimeAsString(date);
        }

        protected string GetDurationAsString(TimeSpan timeSpan)
        {
            return DateTimeHelper.GetDurationAsString(timeSpan);
        }

        protected void AddMetadataToCard(ColumnInfo field, string value, ContentCard contentCard)
        {
            AddMetadataToCard(field, value, contentCard, _contentLocation, _displayingTableNotCards);
        }

        public static void AddMetadataToCard(ColumnInfo field, string value, ContentCard contentCard, TypeOfGrid contentLocation, bool displayingTableNotCards)
        {
            AddMetadataToCard(field, value, valueTrailingImageUrl: null, contentCard, contentLocation, displayingTableNotCards);
        }

        public static void AddMetadataToCard(ColumnInfo field, string value, string valueTrailingImageUrl, ContentCard contentCard, TypeOfGrid contentLocation, bool displayingTableNotCards)
        {
            // A value is added when it is non-empty, or always in table view so every row fills
            // every column even when blank; in card view an empty value is skipped.
            if (!(string.IsNullOrEmpty(value) == false || displayingTableNotCards))
            {
                // Skip this one
                return;
            }

            // Field types not listed in this switch add nothing to the card.
            switch (field.FieldTypeEnum)
            {
                case TypeOfField.Grid:
                    // always show these on in the footer on the card UNLESS in table view, in which case, they get to be in their own column
                    var group = displayingTableNotCards || contentLocation == TypeOfGrid.Search || contentLocation.ToString() == "GeneralQueue" || contentLocation == TypeOfGrid.ApprovalQueue || contentLocation.ToString() == "ERPInvoiceFolder" ? ContentCard.MetadataGroup.Client : ContentCard.MetadataGroup.Footer;
                    contentCard.AddClientMetadata(group, new ContentCardMetadata(field.Key, field.LocalizedHeader, value) { ValueTrailingImageUrl = valueTrailingImageUrl });
                    break;
                case TypeOfField.DocType:
                    // Doc type fields keep their own DocType group on cards. In table view they
                    // join Client so they line up with the columns.
                    var groupDocTypeFieldsToUse = displayingTableNotCards ? ContentCard.MetadataGroup.Client : ContentCard.MetadataGroup.DocType;
                    contentCard.AddClientMetadata(groupDocTypeFieldsToUse, new ContentCardMetadata(field.Key, field.LocalizedHeader, value) { ValueTrailingImageUrl = valueTrailingImageUrl });
                    break;
                case TypeOfField.Calculated:
                    // Always go with client if in table mode.  Otherwise, this should have already been aligned with formatting and get's skipped, so doesn't matter
                    //      If you need footer columns, change the formatting which will then map to this.
                    var group2 = displayingTableNotCards == false && (contentLocation == TypeOfGrid.Search || contentLocation.ToString() == "GeneralQueue" || contentLocation == TypeOfGrid.ApprovalQueue || contentLocation.ToString() == "ERPInvoiceFolder") ? ContentCard.MetadataGroup.Footer : ContentCard.MetadataGroup.Client;
                    contentCard.AddClientMetadata(group2, new ContentCardMetadata(field.Key, field.LocalizedHeader, value) { ValueTrailingImageUrl = valueTrailingImageUrl });
                    break;
            }
        }

        protected void InitializeFields(ColumnInfoCollection allColumnInfoCollection, ColumnInfoCollection areaSpecificColumnInfoCollection)
        {
            // In table view the fields are filtered and ordered by the current user's saved
            // settings, so _currentUser.Id must have a value here. In card view every column is
            // used unchanged.
            if (new GridSettings().UseTableViewInsteadOfCardView)
            {
                _fields = new ColumnInfoCollection();
                foreach (var columnInfo in Dravobex.ContentCentral.BusinessObjects.UserTableViewFieldCollection.ApplyUserFieldSettings(_currentUser.Id.Value, IsAnApprovalQueue, allColumnInfoCollection.Items, areaSpecificColumnInfoCollection))
                {
                    _fields.Add(columnInfo);
                }
            }
            else
            {
                _fields = allColumnInfoCollection;
            }
            // Columns and widths are both built from the same _fields, so their order and counts
            // match one to one.
            _tableColumns = ConvertFieldsToColumns(_fields);
            _columnMetaData = GetColumnMetaDataFromFields(_fields);
        }

        protected ContentCardMetadata[] ConvertFieldsToColumns(ColumnInfoCollection fields)
        {
            // A null collection gives an empty column list. GetColumnMetaDataFromFields has no
            // such check and reads fields.Items directly.
            if (fields == null)
            {
                return new ContentCardMetadata[] { };
            }

            List<ColumnInfo> items = fields.Items;
            List<ContentCardMetadata> columns = new List<ContentCardMetadata>(items.Count);
            foreach (var item in items)
            {
                columns.Add(new ContentCardMetadata(item.Key, item.LocalizedHeader));
            }

            return columns.ToArray();
        }

        /// <summary>
        /// Returns null until InitializeFields has run.
        /// </summary>
        public ContentCardMetadata[] GetColumns()
        {
            return _tableColumns;
        }

        public ContentCardTable.TableColumnInfo[] GetColumnMetaData()
        {
            return _columnMetaData;
        }

        protected virtual ContentCardTable.TableColumnInfo[] GetColumnMetaDataFromFields(ColumnInfoCollection fields)
        {
            int defaultColumnWidth = new GridSettings().TableViewColumnWidth;
            List<ContentCardTable.TableColumnInfo> columnInfos = new List<ContentCardTable.TableColumnInfo>(fields.Items.Count);

            foreach (var field in fields.Items)
            {
                columnInfos.Add(new ContentCardTable.TableColumnInfo()
                {
                    Width = field.Width ?? defaultColumnWidth,
                    Alignment = System.Web.UI.WebControls.TextAlign.Left,
                });
            }

            return columnInfos.ToArray();
        }

        /// <summary>
        /// Reusable object that can be used to store a column to sort by and the direction by which to sort that column.
        /// </summary>
        public class SortedColumn
        {
            public string Key = "";
            public SortDirection2 Direction;

            /// <summary>
            /// Constructor for the sorted column object.
            /// </summary>
            /// <param name="key">Key of the column to sort the dataset on.</param>
            /// <param name="sortDirection">Direction on which to sort my specified column.</param>
            public SortedColumn(string key, SortDirection2 sortDirection)
            {
                Key = key;
                Direction = sortDirection;
            }
        }

        [Serializable]
        public class DataOrder
        {
            public string DataTable = "";
            public string DataColumn = "";
            public string ColumnInfoKey = "";
            public string Custom;
            public bool Descending;
            public TypeOfData DataType;

            public DocTypeFieldDataType FieldDataType
            {
                get
                {
                    // A type not listed here is sorted as text.
                    switch (DataType)
                    {
                        case TypeOfData.Date:
                            return DocTypeFieldDataType.Date;
                        case TypeOfData.Numeric:
                            return DocTypeFieldDataType.Numeric;
                        case TypeOfData.Text:
                        default:
                            return DocTypeFieldDataType.Text;
                    }
                }
            }
        }
    }
}
