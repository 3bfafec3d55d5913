/*
 * Holds page state and helper types for the DocumentResults page and its results grid. String
 * fields hold field names as text, and other fields keep browse context, user, sort and column
 * settings, thumbnail lookups and status-icon permissions for reuse while the page runs.
 * SortedColumn and DataOrder carry sort choices, mapping grid sort directions and column data
 * types onto other enums. The ITemplate classes build the controls for the empty-grid message, a
 * row checkbox and three icon columns, each with a fixed control ID and a default image URL.
 */
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.WebUI.FolderBrowser;
using System;
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

namespace Dravobex.ContentCentral.WebUI.Actions
{
    public partial class DocumentResults : SecurityBasePage
    {
        /// <summary>
        /// Each of these strings holds the same text as the member's own name.
        /// </summary>
        public string fldDocTypeId = "fldDocTypeId";
        public string fldDocId = "fldDocId";
        public string fldDocVersionId = "fldDocVersionId";
        public string fldCustomId = "fldCustomId";
        public string fldSearchResultEncoded = "fldSearchResultEncoded";
        public string fldQueueType = "fldQueueType";
        public string fldDtSearchIndex = "fldDtSearchIndex";

        private System.Guid browseCatalogId = System.Guid.Empty;
        private string browsePath = "";
        public System.Guid currentUserId = System.Guid.Empty;
        private ClipboardDocInfo docClipboardInfo = new ClipboardDocInfo();
        private GridInfo gridInfo = new GridInfo();
        private List<Guid> catalogsForFieldOnlySearch = new List<Guid>();
        private List<Guid> docTypesForFieldOnlySearch = new List<Guid>();
        public GridResultsFieldCollection userGridResultsFields = new GridResultsFieldCollection();
        internal List<SortedColumn> SortedColumns = new List<SortedColumn>();
        public GridColumn.ColumnInfoCollection ColumnInfoItems = new GridColumn.ColumnInfoCollection();
        public DataOrder dataOrder = new DataOrder();
        public string disableAPSelectSortColumn = "";

        private readonly string catalogIdPrefix = "ctg_";

        private Dictionary<Guid, string> dThumbnailIdPath = new Dictionary<Guid, string>();
        /// <summary>
        /// Starts at -1, below any valid index; if it is incremented before each use, the first
        /// thumbnail gets index 0.
        /// </summary>
        private int thumbnailImageIndexCounter = -1;
        private Dictionary<Guid, string> dThumbnailIdIndex = new Dictionary<Guid, string>();
        private string thumbnailScript = "";
        private int _GridTotalPages = 1;

        private bool loadGlobalItemsFromDatabase = true;

        //store this information so we don't have to hit the db for every grid row returned
        private readonly Dictionary<Guid, DocTypePermission> _statusIconDocTypePermissions = new Dictionary<Guid, DocTypePermission>();
        private readonly Dictionary<Guid, DocTypePermission> _statusIconCreatorPermissions = new Dictionary<Guid, DocTypePermission>();
        #region Constructors
        public DocumentResults()
        {
        }
        #endregion
        /// <summary>
        /// Builds the no-permission message for one file by appending ": " and the localized
        /// SR_NoPermissionForDocument resource; for "report.pdf" the result is "report.pdf: "
        /// followed by that text. If the resource returns null, string concatenation treats it as
        /// empty, leaving only the file name and ": ".
        /// </summary>
        private string chl(string file)
        {
            return file + ": " + GetLocalResourceObject("SR_NoPermissionForDocument");
        }

        #region SortedColumn
        /// <summary>
        /// Records one sorted grid column as a key and a direction.
        /// </summary>
        internal class SortedColumn
        {
            public string Key = "";
            public SortDirection2 Direction;
            /// <summary>
            /// Converts the Infragistics direction by casting its underlying numeric value, so the
            /// mapping holds only while SortDirection2 uses the same numbers for the same
            /// directions.
            /// </summary>
            public SortedColumn(string key, Infragistics.Web.UI.SortDirection sortDirection)
            {
                Key = "";
                Key = key;
                Direction = (SortDirection2)sortDirection;
            }
            public SortedColumn(string key, SortDirection2 sortDirection)
            {
                // Takes a SortDirection2 directly, so no conversion is needed.
                Key = key;
                Direction = sortDirection;
            }
        }
        #endregion

        #region DataOrder
        /// <summary>
        /// Describes how result data is ordered: custom value, direction, column data type and the
        /// table, column and column-info key involved.
        /// </summary>
        public class DataOrder
        {
            public string Custom;
            public bool Descending;
            public GridColumn.TypeOfData DataType;

            /// <summary>
            /// Narrows the grid data type to three field types: Numeric and Date map to their
            /// counterparts, and every other TypeOfData falls back to Text.
            /// </summary>
            public DocTypeFieldDataType FieldDataType
            {
                get
                {
                    switch (DataType)
                    {
                        case GridColumn.TypeOfData.Numeric:
                            return DocTypeFieldDataType.Numeric;
                        case GridColumn.TypeOfData.Date:
                            return DocTypeFieldDataType.Date;
                        default:
                            return DocTypeFieldDataType.Text;
                    }
                }
            }

            public string DataTable = "";
            public string DataColumn = "";
            public string ColumnInfoKey = "";
        }
        #endregion
        #region CustomEmptyRowsTemplate

        /// <summary>
        /// Grid template for the no-rows state.
        /// </summary>
        private class CustomEmptyRowsTemplate : ITemplate
        {
            private string Message = "";

            public CustomEmptyRowsTemplate(string message)
            {
                Message = message;
            }

            /// <summary>
            /// Adds a single Label holding the message given at construction, under the fixed ID
            /// lblGridEmpty.
            /// </summary>
            public void InstantiateIn(Control container)
            {
                Label lbl = new Label();
                lbl.Text = Message;
                lbl.ID = "lblGridEmpty";

                container.Controls.Add(lbl);
            }

        }
        #endregion
        #region colCheckTemplate

        /// <summary>
        /// Row-selection checkbox column.
        /// </summary>
        private class colCheckTemplate : ITemplate
        {
            public void InstantiateIn(Control container)
            {
                CheckBox Check = new CheckBox();
                Check.ID = "checkGridRow";
                // The checkbox passes itself to checkGridRow_click when clicked, so that client
                // function has to exist on the rendered page.
                Check.Attributes.Add("onclick", "checkGridRow_click(this);");
                container.Controls.Add(Check);
            }
        }
        #endregion
        #region colDocumentStatusTemplate

        /// <summary>
        /// Document status icon column.
        /// </summary>
        private class colDocumentStatusTemplate : ITemplate
        {
            /// <summary>
            /// Set once in the constructor and copied onto the alternate text of each image this
            /// template creates.
            /// </summary>
            private string AlternateText { get; set; }

            public colDocumentStatusTemplate(string alternateText)
            {
                AlternateText = alternateText;
            }

            public void InstantiateIn(Control container)
            {
                HtmlGenericControl span = new HtmlGenericControl("span");
                // The span centers the icon, keeps it on one line and aligns it to the top of the
                // cell.
                span.Attributes.Add("style", "display:block;text-align:center;white-space:nowrap;vertical-align:top");
                Image img = new Image();
                img.ID = "ibDocumentStatus";
                img.AlternateText = AlternateText;
                img.BorderStyle = BorderStyle.None;
                // The image is created with this default URL and the ID ibDocumentStatus.
                img.ImageUrl = "~/Classic/images/checkoutdisabled.png";
                span.Controls.Add(img);
                container.Controls.Add(span);
            }
        }
        #endregion
        #region colApprovalProcessDirectionTemplate

        /// <summary>
        /// Approval-process direction icon column, built like the status column; only the ID,
        /// default image and alternate text differ.
        /// </summary>
        private class colApprovalProcessDirectionTemplate : ITemplate
        {
            private string AlternateText { get; set; }

            public colApprovalProcessDirectionTemplate(string alternateText)
            {
                AlternateText = alternateText;
            }

            public void InstantiateIn(Control container)
            {
                HtmlGenericControl span = new HtmlGenericControl("span");
                span.Attributes.Add("style", "display:block;text-align:center;white-space:nowrap;vertical-align:top");
                Image img = new Image();
                img.ID = "ibApprovalProcessDirection";
                img.AlternateText = AlternateText;
                img.BorderStyle = BorderStyle.None;
                // The image is created with this default URL and the ID
                // ibApprovalProcessDirection.
                img.ImageUrl = "~/Classic/images/ap_approved.png";
                span.Controls.Add(img);
                container.Controls.Add(span);
            }
        }
        #endregion
        #region colQueueTypeTemplate

        /// <summary>
        /// Queue type icon column with the same span and image layout as the other two icon
        /// templates.
        /// </summary>
        private class colQueueTypeTemplate : ITemplate
        {
            private string AlternateText { get; set; }

            public colQueueTypeTemplate(string alternateText)
            {
                AlternateText = alternateText;
            }

            public void InstantiateIn(Control container)
            {
                HtmlGenericControl span = new HtmlGenericControl("span");
                span.Attributes.Add("style", "display:block;text-align:center;white-space:nowrap;vertical-align:top");
                Image img = new Image();
                img.ID = "ibQueueType";
                img.AlternateText = AlternateText;
                img.BorderStyle = BorderStyle.None;
                // The image is created with this default URL and the ID ibQueueType.
                img.ImageUrl = "~/Classic/images/cq_personal.png";
                span.Controls.Add(img);
                container.Controls.Add(span);
            }
        }
        #endregion
    }
}
