/*
 * Builds the column definitions and SQL filter fragments behind the application's document grids.
 * GetMasterGridColumnInfoByGridType turns a grid type into an ordered ColumnInfoCollection, and
 * each ColumnInfo carries a key, a data type and the table and column it reads from. Other helpers
 * decide which columns a queue grid adds and which key is the default. CreateFilterClauses walks
 * the user's column filters and appends JOIN and WHERE text to caller-owned StringBuilders, with
 * matching named parameters in esParameters. A per-call list of join aliases and a running filter
 * index keep the joins, aliases and parameter names unique. ColumnInfo also reads cell values from
 * documents, versions and post-scan documents, and builds dropdown controls for filtering system
 * fields.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Web.UI.WebControls;

using Dravobex.ContentCentral.BusinessObjects.ResourceFiles;

using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	/// <summary>
	/// Holds only constants, static helpers and nested types and keeps no instance state, so every
	/// method can be called without creating a GridColumn.
	/// </summary>
	public class GridColumn
	{
		#region Enums

		/// <summary>
		/// Says where a column's value comes from. The ColumnInfo.Key setter prefixes DocType keys
		/// with "dtf_" and System keys with "sys_". Grid keys and any other kind, including
		/// Calculated, are kept exactly as given.
		/// </summary>
		public enum TypeOfField
		{
			Grid,
			DocType,
			System,
			Calculated
		}

		/// <summary>
		/// Chooses the master column set, the default key and the SQL sources used for filtering.
		/// Messages, EventViewer, Capture and DocumentHistory get no master columns, and
		/// GetDefaultColumnInfoKeyByGridType throws for any type it does not list.
		/// </summary>
		public enum TypeOfGrid
		{
			Search,
			PacketSearch,
			FieldOnlySearch,
			CheckedOut,
			CodingQueue,
			AdminCodingQueue,
			BrowseCatalog,
			AllVersions,
			ApprovalQueue,
			AdminApprovalQueue,
			ReviewApprovalQueue,
			HistoryApprovalQueue,
			Retention,
			WorkQueue,
			AdminWorkQueue,
			Messages,
            Favorites,
            Searchv7,
            EventViewer,
            Capture,
            SignatureQueue,
            SignatureQueueDocsAwaitingSignatures,
            DocumentHistory
        }

		/// <summary>
		/// Chooses the filter helper in CreateFilterClauses and in the doc-type field path: Numeric
		/// and Date use their own helpers, and anything else is filtered as text.
		/// </summary>
		public enum TypeOfData
		{
			Text,
			Numeric,
			Date
		}

		#endregion

		#region Constants

		// Column Header Resource Keys

		public const string ColumnHeaderResourcePrefix = "SR_ColumnHeader_";

		/// <summary>
		/// The Key setter adds these prefixes to DocType and System field keys so that they cannot
		/// collide with plain grid keys. CreateFilterClauses also matches the literal "dtf_*" forms
		/// of the catalog and document-type keys.
		/// </summary>
		public const string ColumnKeyDocTypeFieldPrefix = "dtf_";
		public const string ColumnKeySystemFieldPrefix = "sys_";
		/// <summary>
		/// Prefix for every filter parameter name and for the join aliases the filter code adds
		/// ("fil_dv", "fil_dvf", "fil_ds", "fil_dtfN", "fil_dfN"). This keeps the filter's names
		/// apart from names the caller's query already uses.
		/// </summary>
		public const string FilterPrefix = "fil_";

		/// <summary>
		/// If any saved row has this key (compared without regard to case),
		/// SavedRowsChooseQueueColumns treats the saved rows as an explicit column choice and
		/// returns true at once.
		/// </summary>
		public const string ColumnKeyForHiddenColumn = "x_Hidden";

		/// <summary>
		/// Shared keys that many grids reuse for the same kind of column. The per-grid key*
		/// constants below alias them, so changing one value here renames that column in every
		/// grid.
		/// </summary>
		public const string ColumnKeyforDocumentName = "Document";
		public const string ColumnKeyForName = "Name";
		public const string ColumnKeyForThumbnails = "Thumbnail";
		public const string ColumnKeyForCatalog = "Catalog";
		public const string ColumnKeyForDocumentType = "DocumentType";

		public const string ColumnKeyForDateReceived = "DateReceived";
		public const string ColumnKeyForApprovalProcessName = "ApprovalProcess";
		public const string ColumnKeyForApprovalProcessDirection = "ApprovalProcessDirection";
		public const string ColumnKeyForApprovalProcessCurrentMember = "CurrentMember";
		public const string ColumnKeyForApprovalProcessStagePosition = "ApprovalProcessStagePosition";

		// Grid Settings Resource Keys
		public const string GridTypeResourcePrefix = "SR_GridType_";

		// Column Keys
		public const string keySchVersion = "Version";
		/// <summary>
		/// Per-grid aliases, one short tag per grid family. Several of them resolve to the same
		/// string ("Document", "Catalog", "DocumentType"), and the filter switch keys on those
		/// values rather than on the alias names.
		/// </summary>
		public const string keySv7DocumentName = ColumnKeyforDocumentName;
		public const string keySv7CatalogName = ColumnKeyForCatalog;
		public const string keySv7DocumentType = ColumnKeyForDocumentType;

		public const string keyFosThumbnail = ColumnKeyForThumbnails;
		public const string keyFosThumbnailPathHidden = "ThumbnailPathHidden";
		public const string keyFosDocumentName = ColumnKeyforDocumentName;

		public const string keyFtsCatalogName = ColumnKeyForCatalog;
		public const string keyFtsDocumentType = ColumnKeyForDocumentType;
		public const string keyFtsDocumentName = ColumnKeyforDocumentName;

		public const string keyPksThumbnail = ColumnKeyForThumbnails;
		public const string keyPksDocumentName = ColumnKeyforDocumentName;
		public const string keyPksCatalogName = ColumnKeyForCatalog;
		public const string keyPksDocumentType = ColumnKeyForDocumentType;

		public const string keyFavDocumentName = ColumnKeyforDocumentName;

		public const string keySqThumbnail = ColumnKeyForThumbnails;
		public const string keySqDocumentName = ColumnKeyforDocumentName;
		public const string keySqCatalogName = ColumnKeyForCatalog;
		public const string keySqDocumentType = ColumnKeyForDocumentType;
		public const string keySqDateReceived = ColumnKeyForDateReceived;

		public const string keyCodThumbnail = ColumnKeyForThumbnails;
		public const string keyCodDocumentName = ColumnKeyforDocumentName;
		public const string keyCodCatalogName = ColumnKeyForCatalog;
		public const string keyCodDocumentType = ColumnKeyForDocumentType;
		public const string keyCodDateCheckedOut = "DateCheckedOut";

		public const string keyPsdThumbnail = ColumnKeyForThumbnails;
		public const string keyPsdDocumentName = ColumnKeyforDocumentName;
		public const string keyPsdCatalogName = ColumnKeyForCatalog;
		public const string keyPsdDocumentType = ColumnKeyForDocumentType;
		public const string keyPsdDateCaptured = "DateCaptured";
		public const string keyPsdPagesCaptured = "PagesCaptured";

		public const string keyApsdThumbnail = ColumnKeyForThumbnails;
		public const string keyApsdDocumentName = ColumnKeyforDocumentName;
		public const string keyApsdCatalogName = ColumnKeyForCatalog;
		public const string keyApsdDocumentType = ColumnKeyForDocumentType;
		public const string keyApsdUser = "User";
		public const string keyApsdDateCaptured = "DateCaptured";
		public const string keyApsdPagesCaptured = "PagesCaptured";

		public const string keyBrwThumbnail = ColumnKeyForThumbnails;
		public const string keyBrwDocumentName = ColumnKeyforDocumentName;
		public const string keyBrwCatalogName = ColumnKeyForCatalog;
		public const string keyBrwDocumentType = ColumnKeyForDocumentType;

		public const string keyVerThumbnail = ColumnKeyForThumbnails;
		/// <summary>
		/// The all-versions grid uses its own short keys, and "File" is the default key
		/// GetDefaultColumnInfoKeyByGridType returns for that grid.
		/// </summary>
		public const string keyVerVersion = "V";
		public const string keyVerFileName = "File";
		public const string keyVerUserName = "User";
		public const string keyVerAction = "Action";
		public const string keyVerDescription = "Details";
		public const string keyVerDateCreated = "DateCreated";

		public const string keyDrpThumbnail = ColumnKeyForThumbnails;
		public const string keyDrpDocumentName = ColumnKeyforDocumentName;
		public const string keyDrpCatalogName = ColumnKeyForCatalog;
		public const string keyDrpDocumentType = ColumnKeyForDocumentType;
		public const string keyDrpUserName = "OverridingUser";
		public const string keyDrpCustomPolicy = "RetentionPolicy";
		public const string keyDrpTimeRemaining = "TimeRemaining";
		public const string keyDrpDateCreated = "DocumentDateCreated";

		public const string keyApqThumbnail = ColumnKeyForThumbnails;
		public const string keyApqName = ColumnKeyForName;
		public const string keyApqProcessName = ColumnKeyForApprovalProcessName;
		public const string keyApqPriority = "Priority";
		/// <summary>
		/// The plain approval queue uses "Deadline" while the admin queue uses "MemberDeadline" for
		/// the member deadline column. Saved settings keyed on one value will not match the other
		/// grid.
		/// </summary>
		public const string keyApqMemberDeadline = "Deadline";
		public const string keyApqDateReceived = ColumnKeyForDateReceived;
		public const string keyApqReceivedFrom = "ReceivedFrom";
		public const string keyApqPrevMember = "PrevMember";
		public const string keyApqCurrentMember = ColumnKeyForApprovalProcessCurrentMember;
		public const string keyApqNextMember = "NextMember";
		public const string keyApqNote = "NoteFromSender";
		public const string keyApqCatalogName = ColumnKeyForCatalog;
		public const string keyApqDocumentType = ColumnKeyForDocumentType;
		public const string keyApqDirection = ColumnKeyForApprovalProcessDirection;

		public const string keyAapqThumbnail = ColumnKeyForThumbnails;
		public const string keyAapqName = ColumnKeyForName;
		public const string keyAapqProcessName = ColumnKeyForApprovalProcessName;
		public const string keyAapqPriority = "Priority";
		public const string keyAapqMemberDeadline = "MemberDeadline";
		public const string keyAapqProcessDeadline = "ProcessDeadline";
		public const string keyAapqDateReceived = ColumnKeyForDateReceived;
		public const string keyAapqReceivedFrom = "ReceivedFrom";
		public const string keyAapqAssigner = "Assigner";
		public const string keyAapqCurrentMember = "CurrentMember";
		public const string keyAapqStagePosition = ColumnKeyForApprovalProcessStagePosition;
		public const string keyAapqPrevMember = "PrevMember";
		public const string keyAapqNextMember = "NextMember";
		public const string keyAapqVotes = "Votes";
		public const string keyAapqRejVotes = "RejectionVotes";
		public const string keyAapqVotesRequired = "Required";
		public const string keyAapqRejVotesRequired = "RejectionsRequired";
		public const string keyAapqCatalogName = ColumnKeyForCatalog;
		public const string keyAapqDocumentType = ColumnKeyForDocumentType;
		public const string keyAapqNote = "NoteFromSender";

		public const string keyHapqThumbnail = ColumnKeyForThumbnails;
		public const string keyHapqDocumentName = ColumnKeyForName;
		public const string keyHapqProcessName = ColumnKeyForApprovalProcessName;
		public const string keyHapqCompletionType = "Action";
		public const string keyHapqCompletionUser = "CompletedBy";
		public const string keyHapqDuration = "Duration";
		public const string keyHapqDateStarted = "StartDate";
		public const string keyHapqDateEnded = "EndDate";
		public const string keyHapqCatalogName = ColumnKeyForCatalog;
		public const string keyHapqDocumentType = ColumnKeyForDocumentType;

		public const string keyWqdThumbnail = ColumnKeyForThumbnails;
		public const string keyWqdDocumentName = ColumnKeyforDocumentName;
		public const string keyWqdCatalogName = ColumnKeyForCatalog;
		public const string keyWqdDocumentType = ColumnKeyForDocumentType;
		public const string keyWqdDateReceived = "DateReceived";
		public const string keyWqdExpiration = "Expiration";

		public const string keyAwqdThumbnail = ColumnKeyForThumbnails;
		public const string keyAwqdDocumentName = ColumnKeyforDocumentName;
		public const string keyAwqdCatalogName = ColumnKeyForCatalog;
		public const string keyAwqdDocumentType = ColumnKeyForDocumentType;
		/// <summary>
		/// "Type" is the key, and also the data column, of the admin work-queue type column.
		/// GetApprovalProcessCurrentMemberExpression reuses the same constant as the member-type
		/// column name in its CASE expression.
		/// </summary>
		public const string keyAwqdType = "Type";
		public const string keyAwqdAssignee = "UserGroup";
		/// <summary>
		/// Aliased to the work-queue constant rather than to ColumnKeyForDateReceived, but both
		/// hold "DateReceived", so the admin and plain work queues share the key.
		/// </summary>
		public const string keyAwqdDateReceived = keyWqdDateReceived;
		public const string keyAwqdExpiration = "Expiration";

        #endregion

        #region GetMasterGridColumnInfoByGridType

        //-------------------------------------------------------------------------------------------------
        public static ColumnInfoCollection GetMasterGridColumnInfoByGridType(
			TypeOfGrid gridType)
		{
			// The entity objects are created only to read es.Source, the query source name used as
			// each column's DataTable. Nothing is loaded through them.
			Catalog                         catalog = new Catalog();
			DocType                         docType = new DocType();
			Document                        document = new Document();
			DocumentVersion                 document_version = new DocumentVersion();
			DocumentVersionFile             dvf = new DocumentVersionFile();
			DocumentVersionFileCB			dvfCB = new DocumentVersionFileCB();
			DocumentS						docS = new DocumentS();
			PostScanDocument                postScanDocument = new PostScanDocument();
			DocumentCheckedOut              dco = new DocumentCheckedOut();
			DocumentRetentionPolicy         drp = new DocumentRetentionPolicy();
			ApprovalProcessStep				aps = new ApprovalProcessStep();
			ApprovalProcess					ap = new ApprovalProcess();
			ApprovalProcessMember			apm = new ApprovalProcessMember();
			ApprovalProcessCompletion		apc = new ApprovalProcessCompletion();
			WorkQueueDocument				wqd = new WorkQueueDocument();
			SignatureSession				ss = new SignatureSession();
			User							u = new User();

			// First, create master collection of ColumnInfo based on the GridType
			ColumnInfoCollection masterGridColumnInfo = new ColumnInfoCollection();
			// Columns are added in display order. A grid type with no case here returns an empty
			// collection rather than throwing.
			switch (gridType)
			{
				// The v7 search reads name, catalog and type from the single DocumentVersionFileCB
				// source, so none of its columns needs a join to the catalog or doc type tables.
				case TypeOfGrid.Searchv7:
					masterGridColumnInfo.Add(new ColumnInfo(TypeOfField.Grid, ColumnKeyforDocumentName, GridColumn.TypeOfData.Text, null, dvfCB.es.Source, "BaseName"));
					masterGridColumnInfo.Add(new ColumnInfo(TypeOfField.Grid, ColumnKeyForCatalog, GridColumn.TypeOfData.Text, null, dvfCB.es.Source, "CatalogName"));
					masterGridColumnInfo.Add(new ColumnInfo(TypeOfField.Grid, ColumnKeyForDocumentType, GridColumn.TypeOfData.Text, null, dvfCB.es.Source, "DocTypeName"));
					break;
				case TypeOfGrid.Search:
				case TypeOfGrid.FieldOnlySearch:
					// A thumbnail column has no table or column. IsSQLSortable is false for it,
					// and CreateFilterClauses throws if a grid-type filter targets it through the
					// default path.
					masterGridColumnInfo.Add(new ColumnInfo(TypeOfField.Grid, ColumnKeyForThumbnails, GridColumn.TypeOfData.Text, null, null, null));
					// Both search variants take the document name from DocumentS.CurrentBaseName,
					// which is the same source the FieldOnlySearch branches of CreateFilterClauses
					// filter on.
					masterGridColumnInfo.Add(new ColumnInfo(TypeOfField.Grid, ColumnKeyforDocumentName, GridColumn.TypeOfData.Text, null, docS.es.Source, "CurrentBaseName"));
					break;
				case TypeOfGrid.PacketSearch:
					masterGridColumnInfo.Add(new ColumnInfo(TypeOfField.Grid, ColumnKeyForThumbnails, GridColumn.TypeOfData.Text, null, null, null));
					masterGridColumnInfo.Add(new ColumnInfo(TypeOfField.Grid, ColumnKeyforDocumentName, GridColumn.TypeOfData.Text, null, dvf.es.Source, "BaseName"));
					masterGridColumnInfo.Add(new ColumnInfo(TypeOfField.Grid, ColumnKeyForCatalog, GridColumn.TypeOfData.Text, null, catalog.es.Source, "Name"));
					masterGridColumnInfo.Add(new ColumnInfo(TypeOfField.Grid, ColumnKeyForDocumentType, GridColumn.TypeOfData.Text, null, docType.es.Source, "Name"));
					break;
				case TypeOfGrid.Favorites:
					masterGridColumnInfo.Add(new ColumnInfo(TypeOfField.Grid, ColumnKeyforDocumentName, GridColumn.TypeOfData.Text, null, dvf.es.Source, "BaseName"));
					break;
				case TypeOfGrid.SignatureQueue:
				case TypeOfGrid.SignatureQueueDocsAwaitingSignatures:
					masterGridColumnInfo.Add(new ColumnInfo(TypeOfField.Grid, ColumnKeyForThumbnails, GridColumn.TypeOfData.Text, null, null, null));
					masterGridColumnInfo.Add(new ColumnInfo(TypeOfField.Grid, ColumnKeyforDocumentName, GridColumn.TypeOfData.Text, null, dvf.es.Source, "BaseName"));
					masterGridColumnInfo.Add(new ColumnInfo(TypeOfField.Grid, ColumnKeyForCatalog, GridColumn.TypeOfData.Text, null, catalog.es.Source, "Name"));
					masterGridColumnInfo.Add(new ColumnInfo(TypeOfField.Grid, ColumnKeyForDocumentType, GridColumn.TypeOfData.Text, null, docType.es.Source, "Name"));
					// In both signature grids the received date is the signature session's
					// CreatedUtc, under the shared "DateReceived" key.
					masterGridColumnInfo.Add(new ColumnInfo(TypeOfField.Grid, keySqDateReceived, GridColumn.TypeOfData.Date, null, ss.es.Source, "CreatedUtc"));
					break;
				case TypeOfGrid.BrowseCatalog:
					masterGridColumnInfo.Add(new ColumnInfo(TypeOfField.Grid, ColumnKeyForThumbnails, GridColumn.TypeOfData.Text, null, null, null));
					masterGridColumnInfo.Add(new ColumnInfo(TypeOfField.Grid, ColumnKeyforDocumentName, GridColumn.TypeOfData.Text, null, dvfCB.es.Source, "BaseName"));
					masterGridColumnInfo.Add(new ColumnInfo(TypeOfField.Grid, ColumnKeyForCatalog, GridColumn.TypeOfData.Text, null, dvfCB.es.Source, "CatalogName"));
					masterGridColumnInfo.Add(new ColumnInfo(TypeOfField.Grid, ColumnKeyForDocumentType, GridColumn.TypeOfData.Text, null, dvfCB.es.Source, "DocTypeName"));
                    break;
				case TypeOfGrid.CodingQueue:
					masterGridColumnInfo.Add(new ColumnInfo(TypeOfField.Grid, ColumnKeyForThumbnails, GridColumn.TypeOfData.Text, null, null, null));
					// Coding-queue rows are post-scan documents, so the name column holds the
					// stored DocumentPath. The filter code searches it through
					// GetSqlFilterWhereClauseForFilenameInFilePathTextColumn.
					masterGridColumnInfo.Add(new ColumnInfo(TypeOfField.Grid, ColumnKeyforDocumentName, GridColumn.TypeOfData.Text, null, postScanDocument.es.Source, "DocumentPath"));
					masterGridColumnInfo.Add(new ColumnInfo(TypeOfField.Grid, ColumnKeyForCatalog, GridColumn.TypeOfData.Text, null, catalog.es.Source, "Name"));
					masterGridColumnInfo.Add(new ColumnInfo(TypeOfField.Grid, ColumnKeyForDocumentType, GridColumn.TypeOfData.Text, null, docType.es.Source, "Name"));
					masterGridColumnInfo.Add(new ColumnInfo(TypeOfField.Grid, keyPsdDateCaptured, GridColumn.TypeOfData.Date, null, postScanDocument.es.Source, "CreatedUtc"));
					masterGridColumnInfo.Add(new ColumnInfo(TypeOfField.Grid, keyPsdPagesCaptured, GridColumn.TypeOfData.Numeric, null, postScanDocument.es.Source, "PagesCaptured"));
					break;
				case TypeOfGrid.AdminCodingQueue:
					masterGridColumnInfo.Add(new ColumnInfo(TypeOfField.Grid, ColumnKeyForThumbnails, GridColumn.TypeOfData.Text, null, null, null));
					masterGridColumnInfo.Add(new ColumnInfo(TypeOfField.Grid, ColumnKeyforDocumentName, GridColumn.TypeOfData.Text, null, postScanDocument.es.Source, "DocumentPath"));
					masterGridColumnInfo.Add(new ColumnInfo(TypeOfField.Grid, ColumnKeyForCatalog, GridColumn.TypeOfData.Text, null, catalog.es.Source, "Name"));
					masterGridColumnInfo.Add(new ColumnInfo(TypeOfField.Grid, ColumnKeyForDocumentType, GridColumn.TypeOfData.Text, null, docType.es.Source, "Name"));
					// Only the admin coding queue shows the capturing user, taken from the User
					// source's DomainUserName.
					masterGridColumnInfo.Add(new ColumnInfo(TypeOfField.Grid, keyApsdUser, GridColumn.TypeOfData.Text, null, u.es.Source, "DomainUserName"));
					masterGridColumnInfo.Add(new ColumnInfo(TypeOfField.Grid, keyApsdDateCaptured, GridColumn.TypeOfData.Date, null, postScanDocument.es.Source, "CreatedUtc"));
					masterGridColumnInfo.Add(new ColumnInfo(TypeOfField.Grid, keyApsdPagesCaptured, GridColumn.TypeOfData.Numeric, null, postScanDocument.es.Source, "PagesCaptured"));
					break;
				case TypeOfGrid.CheckedOut:
					masterGridColumnInfo.Add(new ColumnInfo(TypeOfField.Grid, ColumnKeyForThumbnails, GridColumn.TypeOfData.Text, null, null, null));
					masterGridColumnInfo.Add(new ColumnInfo(TypeOfField.Grid, ColumnKeyforDocumentName, GridColumn.TypeOfData.Text, null, dvf.es.Source, "BaseName"));
					masterGridColumnInfo.Add(new ColumnInfo(TypeOfField.Grid, ColumnKeyForCatalog, GridColumn.TypeOfData.Text, null, catalog.es.Source, "Name"));
					masterGridColumnInfo.Add(new ColumnInfo(TypeOfField.Grid, ColumnKeyForDocumentType, GridColumn.TypeOfData.Text, null, docType.es.Source, "Name"));
					masterGridColumnInfo.Add(new ColumnInfo(TypeOfField.Grid, keyCodDateCheckedOut, GridColumn.TypeOfData.Date, null, dco.es.Source, "CheckedOutUtc"));
					break;
                case TypeOfGrid.AllVersions:
					masterGridColumnInfo.Add(new ColumnInfo(TypeOfField.Grid, ColumnKeyForThumbnails, GridColumn.TypeOfData.Text, null, null, null));
					// The version column is keyed "V" but reads VersionMajor. It is typed Text, so
					// a grid-type filter on it goes through the text helper.
					masterGridColumnInfo.Add(new ColumnInfo(TypeOfField.Grid, keyVerVersion, GridColumn.TypeOfData.Text, null, document_version.es.Source, "VersionMajor"));
					masterGridColumnInfo.Add(new ColumnInfo(TypeOfField.Grid, keyVerFileName, GridColumn.TypeOfData.Text, null, dvf.es.Source, "DocName"));
					masterGridColumnInfo.Add(new ColumnInfo(TypeOfField.Grid, keyVerUserName, GridColumn.TypeOfData.Text, null, document_version.es.Source, "DomainUserName"));
					masterGridColumnInfo.Add(new ColumnInfo(TypeOfField.Grid, keyVerAction, GridColumn.TypeOfData.Text, null, document_version.es.Source, "ActionType"));
					// The details column has no source and so cannot be sorted or filtered in SQL.
					masterGridColumnInfo.Add(new ColumnInfo(TypeOfField.Grid, keyVerDescription, GridColumn.TypeOfData.Text, null, null, null));
					masterGridColumnInfo.Add(new ColumnInfo(TypeOfField.Grid, keyVerDateCreated, GridColumn.TypeOfData.Date, null, document_version.es.Source, "CreatedUtc"));
					break;
				case TypeOfGrid.Retention:
                    masterGridColumnInfo.Add(new ColumnInfo(TypeOfField.Grid, ColumnKeyForThumbnails, GridColumn.TypeOfData.Text, null, null, null));
                    masterGridColumnInfo.Add(new ColumnInfo(TypeOfField.Grid, ColumnKeyforDocumentName, GridColumn.TypeOfData.Text, null, dvf.es.Source, "BaseName"));
					// Policy and time-remaining read "OrderBy..." columns of the retention source
					// and are typed Text, so they are filtered with text rules.
					masterGridColumnInfo.Add(new ColumnInfo(TypeOfField.Grid, keyDrpCustomPolicy, GridColumn.TypeOfData.Text, null, drp.es.Source, "OrderByPeriod"));
					masterGridColumnInfo.Add(new ColumnInfo(TypeOfField.Grid, keyDrpTimeRemaining, GridColumn.TypeOfData.Text, null, drp.es.Source, "OrderByExpiration"));
					masterGridColumnInfo.Add(new ColumnInfo(TypeOfField.Grid, ColumnKeyForCatalog, GridColumn.TypeOfData.Text, null, catalog.es.Source, "Name"));
					masterGridColumnInfo.Add(new ColumnInfo(TypeOfField.Grid, ColumnKeyForDocumentType, GridColumn.TypeOfData.Text, null, docType.es.Source, "Name"));
					masterGridColumnInfo.Add(new ColumnInfo(TypeOfField.Grid, keyDrpUserName, GridColumn.TypeOfData.Text, null, drp.es.Source, "DomainUserName"));
					masterGridColumnInfo.Add(new ColumnInfo(TypeOfField.Grid, keyDrpDateCreated, GridColumn.TypeOfData.Date, null, document.es.Source, "CreatedUtc"));
					break;
                case TypeOfGrid.ApprovalQueue:
					masterGridColumnInfo.Add(new ColumnInfo(TypeOfField.Grid, ColumnKeyForThumbnails, GridColumn.TypeOfData.Text, null, null, null));
					// Approval grids key the document column "Name", not "Document".
					// GetDefaultColumnInfoKeyByGridType returns "Name" for these grids to match.
					masterGridColumnInfo.Add(new ColumnInfo(TypeOfField.Grid, ColumnKeyForName, GridColumn.TypeOfData.Text, null, dvf.es.Source, "BaseName"));
					masterGridColumnInfo.Add(new ColumnInfo(TypeOfField.Grid, ColumnKeyForApprovalProcessName, GridColumn.TypeOfData.Text, null, ap.es.Source, "Name"));
					masterGridColumnInfo.Add(new ColumnInfo(TypeOfField.Grid, keyApqPriority, GridColumn.TypeOfData.Numeric, null, aps.es.Source, "Priority"));
					masterGridColumnInfo.Add(new ColumnInfo(TypeOfField.Grid, keyApqMemberDeadline, GridColumn.TypeOfData.Text, null, aps.es.Source, "OrderByMemberDeadline"));
					masterGridColumnInfo.Add(new ColumnInfo(TypeOfField.Grid, ColumnKeyForDateReceived, GridColumn.TypeOfData.Date, null, aps.es.Source, "CreatedUtc"));
					masterGridColumnInfo.Add(new ColumnInfo(TypeOfField.Grid, keyApqReceivedFrom, GridColumn.TypeOfData.Text, null, aps.es.Source, "ActingUserName"));
					masterGridColumnInfo.Add(new ColumnInfo(TypeOfField.Grid, ColumnKeyForApprovalProcessCurrentMember, GridColumn.TypeOfData.Text, null, apm.es.Source, "MemberName"));
					// Next and previous member use the literal strings "OrderByNextMember" and
					// "OrderByPrevMember" as DataTable instead of an es.Source value. Both strings
					// are non-empty, so IsSQLSortable is true for these columns.
					masterGridColumnInfo.Add(new ColumnInfo(TypeOfField.Grid, keyApqNextMember, GridColumn.TypeOfData.Text, null, "OrderByNextMember", "MemberName"));
					masterGridColumnInfo.Add(new ColumnInfo(TypeOfField.Grid, keyApqPrevMember, GridColumn.TypeOfData.Text, null, "OrderByPrevMember", "MemberName"));
					masterGridColumnInfo.Add(new ColumnInfo(TypeOfField.Grid, ColumnKeyForCatalog, GridColumn.TypeOfData.Text, null, catalog.es.Source, "Name"));
					masterGridColumnInfo.Add(new ColumnInfo(TypeOfField.Grid, ColumnKeyForDocumentType, GridColumn.TypeOfData.Text, null, docType.es.Source, "Name"));
					masterGridColumnInfo.Add(new ColumnInfo(TypeOfField.Grid, keyApqNote, GridColumn.TypeOfData.Text, null, aps.es.Source, "Note"));
					masterGridColumnInfo.Add(new ColumnInfo(TypeOfField.Grid, ColumnKeyForApprovalProcessDirection, GridColumn.TypeOfData.Text, null, aps.es.Source, "Direction"));
					break;
				case TypeOfGrid.AdminApprovalQueue:
				case TypeOfGrid.ReviewApprovalQueue:
					masterGridColumnInfo.Add(new ColumnInfo(TypeOfField.Grid, ColumnKeyForThumbnails, GridColumn.TypeOfData.Text, null, null, null));
					masterGridColumnInfo.Add(new ColumnInfo(TypeOfField.Grid, ColumnKeyForName, GridColumn.TypeOfData.Text, null, dvf.es.Source, "BaseName"));
					masterGridColumnInfo.Add(new ColumnInfo(TypeOfField.Grid, ColumnKeyForApprovalProcessName, GridColumn.TypeOfData.Text, null, ap.es.Source, "Name"));
					masterGridColumnInfo.Add(new ColumnInfo(TypeOfField.Grid, keyAapqPriority, GridColumn.TypeOfData.Numeric, null, aps.es.Source, "Priority"));
					masterGridColumnInfo.Add(new ColumnInfo(TypeOfField.Grid, keyAapqMemberDeadline, GridColumn.TypeOfData.Text, null, aps.es.Source, "OrderByMemberDeadline"));
					masterGridColumnInfo.Add(new ColumnInfo(TypeOfField.Grid, keyAapqProcessDeadline, GridColumn.TypeOfData.Text, null, "OrderByProcessDeadline", "CreatedUtc"));
					masterGridColumnInfo.Add(new ColumnInfo(TypeOfField.Grid, ColumnKeyForDateReceived, GridColumn.TypeOfData.Date, null, aps.es.Source, "CreatedUtc"));
					masterGridColumnInfo.Add(new ColumnInfo(TypeOfField.Grid, keyAapqReceivedFrom, GridColumn.TypeOfData.Text, null, aps.es.Source, "ActingUserName"));
					masterGridColumnInfo.Add(new ColumnInfo(TypeOfField.Grid, keyAapqAssigner, GridColumn.TypeOfData.Text, null, aps.es.Source, "AssigningUserName"));
					// Admin and review approval grids share this branch. Only the admin grid adds
					// the current member and stage position columns, so the review grid's column
					// list is two shorter and its later columns sit two places earlier.
					if (gridType == TypeOfGrid.AdminApprovalQueue)
					{
						masterGridColumnInfo.Add(new ColumnInfo(TypeOfField.Grid, ColumnKeyForApprovalProcessCurrentMember, GridColumn.TypeOfData.Text, null, apm.es.Source, "MemberName"));
						masterGridColumnInfo.Add(new ColumnInfo(TypeOfField.Grid, ColumnKeyForApprovalProcessStagePosition, GridColumn.TypeOfData.Numeric, null, apm.es.Source, "Position"));
					}
					masterGridColumnInfo.Add(new ColumnInfo(TypeOfField.Grid, keyAapqPrevMember, GridColumn.TypeOfData.Text, null, "OrderByPrevMember", "MemberName"));
					masterGridColumnInfo.Add(new ColumnInfo(TypeOfField.Grid, keyAapqNextMember, GridColumn.TypeOfData.Text, null, "OrderByNextMember", "MemberName"));
					// Vote counts have no source and so are not SQL-sortable. The required-vote
					// columns next to them read the process's requirement fields.
					masterGridColumnInfo.Add(new ColumnInfo(TypeOfField.Grid, keyAapqVotes, GridColumn.TypeOfData.Text, null, null, null));
					masterGridColumnInfo.Add(new ColumnInfo(TypeOfField.Grid, keyAapqVotesRequired, GridColumn.TypeOfData.Text, null, ap.es.Source, "ApprovalRequirement"));
					masterGridColumnInfo.Add(new ColumnInfo(TypeOfField.Grid, keyAapqRejVotes, GridColumn.TypeOfData.Text, null, null, null));
					masterGridColumnInfo.Add(new ColumnInfo(TypeOfField.Grid, keyAapqRejVotesRequired, GridColumn.TypeOfData.Text, null, ap.es.Source, "RejectionRequirement"));
					masterGridColumnInfo.Add(new ColumnInfo(TypeOfField.Grid, ColumnKeyForCatalog, GridColumn.TypeOfData.Text, null, catalog.es.Source, "Name"));
					masterGridColumnInfo.Add(new ColumnInfo(TypeOfField.Grid, ColumnKeyForDocumentType, GridColumn.TypeOfData.Text, null, docType.es.Source, "Name"));
					masterGridColumnInfo.Add(new ColumnInfo(TypeOfField.Grid, keyAapqNote, GridColumn.TypeOfData.Text, null, aps.es.Source, "Note"));
					masterGridColumnInfo.Add(new ColumnInfo(TypeOfField.Grid, ColumnKeyForApprovalProcessDirection, GridColumn.TypeOfData.Text, null, aps.es.Source, "Direction"));
					break;
				case TypeOfGrid.HistoryApprovalQueue:
					masterGridColumnInfo.Add(new ColumnInfo(TypeOfField.Grid, ColumnKeyForThumbnails, GridColumn.TypeOfData.Text, null, null, null));
					masterGridColumnInfo.Add(new ColumnInfo(TypeOfField.Grid, ColumnKeyForName, GridColumn.TypeOfData.Text, null, dvf.es.Source, "BaseName"));
					// The history grid reads process name, action, user, duration and dates from
					// the completion record instead of from the live process tables.
					masterGridColumnInfo.Add(new ColumnInfo(TypeOfField.Grid, ColumnKeyForApprovalProcessName, GridColumn.TypeOfData.Text, null, apc.es.Source, "ApprovalProcessName"));
					masterGridColumnInfo.Add(new ColumnInfo(TypeOfField.Grid, keyHapqCompletionType, GridColumn.TypeOfData.Text, null, apc.es.Source, "CompletionType"));
					masterGridColumnInfo.Add(new ColumnInfo(TypeOfField.Grid, keyHapqCompletionUser, GridColumn.TypeOfData.Text, null, apc.es.Source, "CompletionDomainUserName"));
					masterGridColumnInfo.Add(new ColumnInfo(TypeOfField.Grid, keyHapqDuration, GridColumn.TypeOfData.Text, null, apc.es.Source, "OrderByDuration"));
					masterGridColumnInfo.Add(new ColumnInfo(TypeOfField.Grid, keyHapqDateStarted, GridColumn.TypeOfData.Date, null, apc.es.Source, "StartDateUtc"));
					masterGridColumnInfo.Add(new ColumnInfo(TypeOfField.Grid, keyHapqDateEnded, GridColumn.TypeOfData.Date, null, apc.es.Source, "EndDateUtc"));
					masterGridColumnInfo.Add(new ColumnInfo(TypeOfField.Grid, ColumnKeyForCatalog, GridColumn.TypeOfData.Text, null, catalog.es.Source, "Name"));
					masterGridColumnInfo.Add(new ColumnInfo(TypeOfField.Grid, ColumnKeyForDocumentType, GridColumn.TypeOfData.Text, null, docType.es.Source, "Name"));
					break;
                case TypeOfGrid.WorkQueue:
                    masterGridColumnInfo.Add(new ColumnInfo(TypeOfField.Grid, ColumnKeyForThumbnails, GridColumn.TypeOfData.Text, null, null, null));
                    masterGridColumnInfo.Add(new ColumnInfo(TypeOfField.Grid, ColumnKeyforDocumentName, GridColumn.TypeOfData.Text, null, dvf.es.Source, "BaseName"));
					masterGridColumnInfo.Add(new ColumnInfo(TypeOfField.Grid, ColumnKeyForCatalog, GridColumn.TypeOfData.Text, null, catalog.es.Source, "Name"));
					masterGridColumnInfo.Add(new ColumnInfo(TypeOfField.Grid, ColumnKeyForDocumentType, GridColumn.TypeOfData.Text, null, docType.es.Source, "Name"));
					masterGridColumnInfo.Add(new ColumnInfo(TypeOfField.Grid, keyWqdExpiration, GridColumn.TypeOfData.Text, null, wqd.es.Source, "OrderByExpiration"));
					masterGridColumnInfo.Add(new ColumnInfo(TypeOfField.Grid, ColumnKeyForDateReceived, GridColumn.TypeOfData.Date, null, wqd.es.Source, "CreatedUtc"));
					break;
				case TypeOfGrid.AdminWorkQueue:
					masterGridColumnInfo.Add(new ColumnInfo(TypeOfField.Grid, ColumnKeyForThumbnails, GridColumn.TypeOfData.Text, null, null, null));
					masterGridColumnInfo.Add(new ColumnInfo(TypeOfField.Grid, ColumnKeyforDocumentName, GridColumn.TypeOfData.Text, null, dvf.es.Source, "BaseName"));
					masterGridColumnInfo.Add(new ColumnInfo(TypeOfField.Grid, ColumnKeyForCatalog, GridColumn.TypeOfData.Text, null, catalog.es.Source, "Name"));
					masterGridColumnInfo.Add(new ColumnInfo(TypeOfField.Grid, ColumnKeyForDocumentType, GridColumn.TypeOfData.Text, null, docType.es.Source, "Name"));
					// The admin work-queue type column passes keyAwqdType ("Type") as both its key
					// and its data column name.
					masterGridColumnInfo.Add(new ColumnInfo(TypeOfField.Grid, keyAwqdType, GridColumn.TypeOfData.Text, null, wqd.es.Source, keyAwqdType));
					masterGridColumnInfo.Add(new ColumnInfo(TypeOfField.Grid, keyAwqdAssignee, GridColumn.TypeOfData.Text, null, wqd.es.Source, "AssigneeName"));
					masterGridColumnInfo.Add(new ColumnInfo(TypeOfField.Grid, keyAwqdExpiration, GridColumn.TypeOfData.Text, null, wqd.es.Source, "OrderByExpiration"));
					masterGridColumnInfo.Add(new ColumnInfo(TypeOfField.Grid, ColumnKeyForDateReceived, GridColumn.TypeOfData.Date, null, wqd.es.Source, "CreatedUtc"));
                    break;
            }

			// The caller gets a new collection on every call, so changing it never affects later
			// calls.
			return masterGridColumnInfo;
		}

		#endregion

		/// <summary>
		/// Lists exactly six grid types. ReviewApprovalQueue, HistoryApprovalQueue and the
		/// signature queues are not counted as queues here.
		/// </summary>
		public static bool IsQueueGridType(TypeOfGrid gridType)
		{
			return gridType == TypeOfGrid.WorkQueue
                || gridType == TypeOfGrid.AdminWorkQueue
                || gridType == TypeOfGrid.ApprovalQueue
                || gridType == TypeOfGrid.AdminApprovalQueue
                || gridType == TypeOfGrid.CodingQueue
                || gridType == TypeOfGrid.AdminCodingQueue;
		}

		/// <summary>
		/// Returns true when the saved rows should decide which queue columns appear. Any row keyed
		/// x_Hidden gives true at once. Otherwise the result is true only when at least one
		/// Grid-type row has no filter, no sort order and a sort index of zero or less. For
		/// example, rows that only store sorts and filters give false. An empty set also gives
		/// false, and so do rows that hold only DocType or System fields.
		/// </summary>
		public static bool SavedRowsChooseQueueColumns(
			TypeOfGrid gridType,
            IEnumerable<IGridResultsField> savedRows)
		{
			// A null sequence is rejected before iteration.
			// GetQueueColumnsShownWithoutColumnChoice reaches this check only for queue grid
			// types.
			if (savedRows == null) { throw new ArgumentNullException(nameof(savedRows)); }

			bool savedRowsAreNonQueueConfigRows = true;
			foreach (IGridResultsField savedRow in savedRows)
			{
				// The hidden-column marker wins over everything else, including the coding-queue
				// override below.
				if (string.Equals(savedRow.GridColumnKey, ColumnKeyForHiddenColumn, StringComparison.InvariantCultureIgnoreCase))
				{
					return true;
				}
                if (savedRow.FieldTypeEnum == GridColumn.TypeOfField.Grid)
                {
                    // A Grid row that is filtered or has a sort order or a positive sort index
                    // counts as queue configuration. One plain Grid row is enough to flip the
                    // flag.
                    if ((savedRow.IsFiltered ?? false) == false &&
                        string.IsNullOrEmpty(savedRow.SortOrder) &&
                        (savedRow.SortIndex ?? 0) <= 0)
                    {
                        savedRowsAreNonQueueConfigRows = false;
                    }
                }
			}

			// Coding queues return false unless the hidden marker was found. Note that false makes
			// GetQueueColumnsShownWithoutColumnChoice add the missing master columns.
			if (gridType == GridColumn.TypeOfGrid.CodingQueue || gridType == GridColumn.TypeOfGrid.AdminCodingQueue)
			{
				// Manual Coding Queues should always use the saved columns
				return false;
			}

			// The flag starts true and becomes false when a plain Grid row is seen, so the
			// negation is true only when such a row exists.
			return !savedRowsAreNonQueueConfigRows;
		}

		/// <summary>
		/// Gives the master columns a queue grid must add because the user has not chosen columns:
		/// each master column whose Key is not in shownColumnKeys, in master order. Non-queue
		/// grids, or saved rows that make a column choice, give an empty list.
		/// </summary>
		public static List<ColumnInfo> GetQueueColumnsShownWithoutColumnChoice(
			TypeOfGrid gridType,
            IEnumerable<IGridResultsField> savedRows,
			ColumnInfoCollection masterColumns,
			ICollection<string> shownColumnKeys)
		{
			List<ColumnInfo> addedColumns = new List<ColumnInfo>();
			// The short circuit means savedRows is not examined, and need not be non-null, for
			// non-queue grid types.
			if (!IsQueueGridType(gridType) || SavedRowsChooseQueueColumns(gridType, savedRows))
			{
				return addedColumns;
			}
			foreach (ColumnInfo column in masterColumns.Items)
			{
				// Matching uses the collection's Contains on the exact Key, so the comparison
				// depends on the type of collection the caller passes in.
				if (!shownColumnKeys.Contains(column.Key))
				{
					addedColumns.Add(column);
				}
			}

			return addedColumns;
		}

		/// <summary>
		/// Returns the column key a grid uses when no other key applies. Approval grids use "Name",
		/// all-versions uses "File" and the rest use "Document". Search, Searchv7, Favorites,
		/// Messages, EventViewer, Capture and DocumentHistory fall through and cause an
		/// ApplicationException.
		/// </summary>
		public static string GetDefaultColumnInfoKeyByGridType(
			TypeOfGrid gridType)
		{
			// Starting from an empty string lets one check after the switch catch every grid type
			// left unlisted.
			string defaultKey = "";
			switch (gridType)
			{
                case TypeOfGrid.ApprovalQueue:
					defaultKey = ColumnKeyForName;
					break;
				case TypeOfGrid.AdminApprovalQueue:
				case TypeOfGrid.ReviewApprovalQueue:
					defaultKey = ColumnKeyForName;
					break;
				case TypeOfGrid.HistoryApprovalQueue:
					defaultKey = ColumnKeyForName;
					break;
                case TypeOfGrid.AllVersions:
					defaultKey = keyVerFileName;
					break;
                case TypeOfGrid.BrowseCatalog:
					defaultKey = ColumnKeyforDocumentName;
					break;
                case TypeOfGrid.CheckedOut:
					defaultKey = ColumnKeyforDocumentName;
					break;
                case TypeOfGrid.CodingQueue:
					defaultKey = ColumnKeyforDocumentName;
					break;
				case TypeOfGrid.AdminCodingQueue:
					defaultKey = ColumnKeyforDocumentName;
					break;
				case TypeOfGrid.PacketSearch:
					defaultKey = ColumnKeyforDocumentName;
					break;
                case TypeOfGrid.Retention:
					defaultKey = ColumnKeyforDocumentName;
					break;
                case TypeOfGrid.WorkQueue:
					defaultKey = ColumnKeyforDocumentName;
					break;
				case TypeOfGrid.AdminWorkQueue:
					defaultKey = ColumnKeyforDocumentName;
					break;
				case TypeOfGrid.FieldOnlySearch:
					defaultKey = ColumnKeyforDocumentName;
					break;
				case TypeOfGrid.SignatureQueue:
				case TypeOfGrid.SignatureQueueDocsAwaitingSignatures:
					defaultKey = ColumnKeyforDocumentName;
					break;
			}

			if (string.IsNullOrEmpty(defaultKey))
			{
				throw new ApplicationException("A default key must be defined for GridType " + gridType.ToString());
			}

			return defaultKey;
		}

		/// <summary>
		/// Translates each filter into SQL and appends it to the caller's builders. JOIN text goes
		/// to sbSqlJoins, and conditions go to sbSqlWhere, which starts with " WHERE" if it is
		/// empty and with " AND" otherwise. Parameter values go into parms. Catalog, type,
		/// date-received, name, process, stage and current-member keys are handled by name. Any
		/// other key is resolved through columnInfoItems as a doc-type, system or grid column, and
		/// keys found in neither place are ignored.
		/// </summary>
		public static void CreateFilterClauses(
			TypeOfGrid gridType,
			ColumnFilters2 columnFilters,
			bool isPostScan,
			ref StringBuilder sbSqlJoins,
			ref StringBuilder sbSqlWhere,
			ref esParameters parms,
			ColumnInfoCollection columnInfoItems)
		{
			// As in the master-column builder, these entity instances exist only to supply
			// es.Source names for table references.
			Catalog                catalog = new Catalog();
			DocType                docType = new DocType();
			Document               document = new Document();
			DocumentVersionFile    dvf = new DocumentVersionFile();
			DocumentVersionFileCB  dvfCB = new DocumentVersionFileCB();
			DocumentS			   docS = new DocumentS();
			ApprovalProcess        ap = new ApprovalProcess();
			ApprovalProcessMember  apm = new ApprovalProcessMember();
			ApprovalProcessStep    aps = new ApprovalProcessStep();
			ApprovalProcessCompletion apc = new ApprovalProcessCompletion();
			PostScanDocument       postScanDocument = new PostScanDocument();
			User                   u = new User();

			// With no filters, nothing is appended to the builders or the parameters.
			if (columnFilters != null)
			{
				int index = 0;
				// Records the aliases joined during this call, so later filters that need the same
				// version, file or DocumentS join get an empty string instead of a second copy.
				List<string> joinClauseObjectsJoined = new List<string>();
				foreach (ColumnFilter2 filter in columnFilters)
				{
					// The index starts at 1 and makes each filter's parameter names, and its
					// doc-type join aliases, unique even when two filters share a column key.
					index++;

					string sJoin = "", sWhere = "";
					// For key "Catalog" on the first filter this gives "fil_Catalog1". For
					// "dtf_*Catalog" it gives "fil_dtf_*Catalog1", and the Replace below turns
					// that into "fil_dtf_Catalog1", because "*" cannot appear in a SQL parameter
					// name.
					string sParmName = FilterPrefix + filter.ColumnKey + index.ToString();
					sParmName = sParmName.Replace("*", "");
					object parmValue = null;
					// Only date rules fill the second value; it is bound under the parameter name
					// plus "_2".
					object parmValue2 = null;	// For Datetime components
					// Set by the named-key cases. Their WHERE text and parameters are appended
					// after the switch, while the default case appends its own text inside the
					// switch.
					bool appendWhereClause = false;

					switch (filter.ColumnKey)
					{
						// Filter by Catalog Name
						case "dtf_*" + ColumnKeyForCatalog:
						// The catalog filter reads the flattened CatalogName of the browse or
						// DocumentS source when the grid has one, and the Catalog table's Name
						// otherwise. The query must therefore join the source chosen here.
						case ColumnKeyForCatalog:
							if (gridType == TypeOfGrid.BrowseCatalog)
							{
								sWhere = GridColumn.GetSqlFilterWhereClauseForTextColumn(filter.Condition as RuleTextNode2, dvfCB.es.Source, "CatalogName", sParmName, ref parmValue);
							}
							else if (gridType == TypeOfGrid.FieldOnlySearch)
							{
								sWhere = GridColumn.GetSqlFilterWhereClauseForTextColumn(filter.Condition as RuleTextNode2, docS.es.Source, "CatalogName", sParmName, ref parmValue);
							}
							else
							{
								sWhere = GridColumn.GetSqlFilterWhereClauseForTextColumn(filter.Condition as RuleTextNode2, catalog.es.Source, "Name", sParmName, ref parmValue);
							}

							if (!string.IsNullOrEmpty(sWhere))
							{
								appendWhereClause = true;
							}

							break;

						// Filter by DocType Name
						case "dtf_*DocType":
						// Same choice of source as for catalog, with DocTypeName or the DocType
						// table's Name.
						case ColumnKeyForDocumentType:
							if (gridType == TypeOfGrid.BrowseCatalog)
							{
								sWhere = GridColumn.GetSqlFilterWhereClauseForTextColumn(filter.Condition as RuleTextNode2, dvfCB.es.Source, "DocTypeName", sParmName, ref parmValue);
							}
							else if (gridType == TypeOfGrid.FieldOnlySearch)
							{
								sWhere = GridColumn.GetSqlFilterWhereClauseForTextColumn(filter.Condition as RuleTextNode2, docS.es.Source, "DocTypeName", sParmName, ref parmValue);
							}
							else
							{
								sWhere = GridColumn.GetSqlFilterWhereClauseForTextColumn(filter.Condition as RuleTextNode2, docType.es.Source, "Name", sParmName, ref parmValue);
							}

							if (!string.IsNullOrEmpty(sWhere))
							{
								appendWhereClause = true;
							}

							break;

						// Filter by DateReceived
						case ColumnKeyForDateReceived:
							// Only approval and work queues have a received-date source. For other
							// grid types sWhere stays empty and the filter is silently dropped.
							switch (gridType)
							{
								case TypeOfGrid.ApprovalQueue:
								case TypeOfGrid.AdminApprovalQueue:
								case TypeOfGrid.ReviewApprovalQueue:
									sWhere = GetSqlFilterWhereClauseForDateColumn(filter.Condition as RuleDateNode2, aps.es.Source, "CreatedUtc", sParmName, ref parmValue, ref parmValue2, false, false);
									break;

								case TypeOfGrid.WorkQueue:
								case TypeOfGrid.AdminWorkQueue:
									// Work queues refer to the literal alias "t1", so this depends
									// on the caller's query giving the work-queue source that
									// alias.
									sWhere = GetSqlFilterWhereClauseForDateColumn(filter.Condition as RuleDateNode2, "t1", "CreatedUtc", sParmName, ref parmValue, ref parmValue2, false, false);
									break;
							}
							if (!string.IsNullOrEmpty(sWhere))
							{
								appendWhereClause = true;
							}

							break;

						// Filter by File or Document Name
						case ColumnKeyForName:
						// "Document" and "Name" share this branch, and the grid type picks the
						// name source: the file name inside the post-scan path, the browse or
						// DocumentS base name, or the version file's BaseName by default.
						case "Document":
							switch (gridType)
							{
								case TypeOfGrid.CodingQueue:
								case TypeOfGrid.AdminCodingQueue:
									sWhere = GridColumn2.GetSqlFilterWhereClauseForFilenameInFilePathTextColumn(filter.Condition as RuleTextNode2, postScanDocument.es.Source, "DocumentPath", sParmName, ref parmValue);
									break;

								case TypeOfGrid.BrowseCatalog:
									sWhere = GridColumn2.GetSqlFilterWhereClauseForTextColumn(filter.Condition as RuleTextNode2, dvfCB.es.Source, "BaseName", sParmName, ref parmValue);
									break;
								
								case TypeOfGrid.FieldOnlySearch:
									sWhere = GridColumn2.GetSqlFilterWhereClauseForTextColumn(filter.Condition as RuleTextNode2, docS.es.Source, "CurrentBaseName", sParmName, ref parmValue);
									break;
									
								case TypeOfGrid.ApprovalQueue:
								case TypeOfGrid.AdminApprovalQueue:
								case TypeOfGrid.ReviewApprovalQueue:
								case TypeOfGrid.HistoryApprovalQueue:
									// Approval grids filter on DocumentS.CurrentBaseName, so they
									// first add the DocumentS join, at most once per call.
									sJoin = GetDocumentSToDocumentJoinClause(joinClauseObjectsJoined);
									sWhere = GridColumn2.GetSqlFilterWhereClauseForTextColumn(filter.Condition as RuleTextNode2, docS.es.Source, "CurrentBaseName", sParmName, ref parmValue);
									break;

								default:
									sWhere = GridColumn2.GetSqlFilterWhereClauseForTextColumn(filter.Condition as RuleTextNode2, dvf.es.Source, "BaseName", sParmName, ref parmValue);
									break;
							}

							// The join is appended here, before the WHERE decision, so a returned
							// join is kept even if the condition produced no text.
							if (!string.IsNullOrEmpty(sJoin))
							{
								sbSqlJoins.Append(sJoin);
							}

							if (!string.IsNullOrEmpty(sWhere))
							{
								appendWhereClause = true;
							}

							break;

						// Filter by ApprovalProcess
						case ColumnKeyForApprovalProcessName:
							// Live approval grids filter on the process Name. The history grid
							// filters on the completion record's copied process name, and other
							// grids add no condition.
							switch (gridType)
							{
								case TypeOfGrid.ApprovalQueue:
								case TypeOfGrid.AdminApprovalQueue:
								case TypeOfGrid.ReviewApprovalQueue:
									sWhere = GridColumn2.GetSqlFilterWhereClauseForTextColumn(filter.Condition as RuleTextNode2, ap.es.Source, "Name", sParmName, ref parmValue);
									break;

								case TypeOfGrid.HistoryApprovalQueue:
									sWhere = GridColumn2.GetSqlFilterWhereClauseForTextColumn(filter.Condition as RuleTextNode2, apc.es.Source, "ApprovalProcessName", sParmName, ref parmValue);
									break;
							}

							if (!string.IsNullOrEmpty(sWhere))
							{
								appendWhereClause = true;
							}

							break;

						// Stage position is filterable only in the admin and review approval
						// grids, which are the grids that join the member source.
						case ColumnKeyForApprovalProcessStagePosition:
							switch (gridType)
							{
								case TypeOfGrid.AdminApprovalQueue:
								case TypeOfGrid.ReviewApprovalQueue:
									sWhere = GridColumn2.GetSqlFilterWhereClauseForNumericColumn(filter.Condition as RuleNumberNode2, apm.es.Source, "Position", sParmName, ref parmValue);
									break;
							}

							if (!string.IsNullOrEmpty(sWhere))
							{
								appendWhereClause = true;
							}

							break;

						// Filter by CurrentMember
						case ColumnKeyForApprovalProcessCurrentMember:
							// The current member is not a stored column, so the filter runs
							// against the CASE expression that the grid would display.
							string column = GetApprovalProcessCurrentMemberExpression(document, ap, apm, aps, u);

							// Uses the overload that takes a ready-made column expression instead
							// of a table and column pair, so the CASE text is placed unbracketed
							// into the condition.
							sWhere = GridColumn2.GetSqlFilterWhereClauseForTextColumn(filter.Condition as RuleTextNode2, column, sParmName, ref parmValue);
							if (!string.IsNullOrEmpty(sWhere))
							{
								appendWhereClause = true;
							}

							break;

						default:
							// Unknown keys, or a null columnInfoItems, produce no SQL at all
							// rather than an error.
							if (columnInfoItems != null && columnInfoItems.AllKeys.Contains(filter.ColumnKey))
							{
								ColumnInfo columnInfo = columnInfoItems.FromKey(filter.ColumnKey);
								if (columnInfo.FieldTypeEnum == TypeOfField.DocType)
								{
									// The doc-type helper adds its own parameters and returns its
									// join and WHERE text through sJoin and sWhere, which are
									// appended below.
									GetSqlFilterJoinAndWhereClausesForDocTypeFieldColumn(ref sJoin, ref sWhere, isPostScan, columnInfo.isMemoField, filter.Condition, gridType, columnInfo.DataType,
										columnInfo.OriginalKey, parms, index);
								}
								else if (columnInfo.FieldTypeEnum == TypeOfField.System)
								{
									if (gridType == TypeOfGrid.BrowseCatalog)
									{
										// SystemFieldType.Value throws if a System column has no
										// type set, so System columns must always carry one. Types
										// not listed here, such as the status fields, produce no
										// condition.
										switch (columnInfo.SystemFieldType.Value)
										{
											case SystemField.TypeOfField.DateCreated:
												sWhere = GetSqlFilterWhereClauseForDateColumn(filter.Condition as RuleDateNode2, dvfCB.es.Source, "DocCreatedUtc", sParmName, ref parmValue, ref parmValue2, false, false);
												break;

											case SystemField.TypeOfField.DateModified:
												sWhere = GetSqlFilterWhereClauseForDateColumn(filter.Condition as RuleDateNode2, dvfCB.es.Source, "DocVersionCreatedUtc", sParmName, ref parmValue, ref parmValue2, false, false);
												break;

											case SystemField.TypeOfField.FileSize:
												sWhere = GetSqlFilterWhereClauseForNumericColumn(filter.Condition as RuleNumberNode2, false, dvfCB.es.Source, "FileSize", sParmName, ref parmValue, false);
												break;

											case SystemField.TypeOfField.PagesCaptured:
												sWhere = GetSqlFilterWhereClauseForNumericColumn(filter.Condition as RuleNumberNode2, false, dvfCB.es.Source, "PagesCaptured", sParmName, ref parmValue, false);
												break;

											case SystemField.TypeOfField.VersionMajor:
												sWhere = GetSqlFilterWhereClauseForNumericColumn(filter.Condition as RuleNumberNode2, false, dvfCB.es.Source, "VersionMajor", sParmName, ref parmValue, false);
												break;
										}
									}
									else if (gridType == TypeOfGrid.FieldOnlySearch)
									{
										switch (columnInfo.SystemFieldType.Value)
										{
											case SystemField.TypeOfField.DateCreated:
												sWhere = GetSqlFilterWhereClauseForDateColumn(filter.Condition as RuleDateNode2, docS.es.Source, "DocCreatedUtc", sParmName, ref parmValue, ref parmValue2, false, false);
												break;

											case SystemField.TypeOfField.DateModified:
												sWhere = GetSqlFilterWhereClauseForDateColumn(filter.Condition as RuleDateNode2, docS.es.Source, "CurrentDocVersionCreatedUtc", sParmName, ref parmValue, ref parmValue2, false, false);
												break;

											case SystemField.TypeOfField.FileSize:
												sWhere = GetSqlFilterWhereClauseForNumericColumn(filter.Condition as RuleNumberNode2, false, docS.es.Source, "CurrentFileSize", sParmName, ref parmValue, false);
												break;

											case SystemField.TypeOfField.PagesCaptured:
												sWhere = GetSqlFilterWhereClauseForNumericColumn(filter.Condition as RuleNumberNode2, false, docS.es.Source, "CurrentPagesCaptured", sParmName, ref parmValue, false);
												break;

											case SystemField.TypeOfField.VersionMajor:
												sWhere = GetSqlFilterWhereClauseForNumericColumn(filter.Condition as RuleNumberNode2, false, docS.es.Source, "CurrentVersionMajor", sParmName, ref parmValue, false);
												break;
										}
									}
									else
									{
										switch (columnInfo.SystemFieldType.Value)
										{
											case SystemField.TypeOfField.DateCreated:
												// In the coding queue, creation date comes from the
												// post-scan record. Elsewhere it comes from
												// Document.CreatedUtc.
												if (gridType == TypeOfGrid.CodingQueue)
												{
													sWhere = GetSqlFilterWhereClauseForDateColumn(filter.Condition as RuleDateNode2, postScanDocument.es.Source, "CreatedUtc", sParmName, ref parmValue, ref parmValue2, false, false);
												}
												else
												{
													sWhere = GetSqlFilterWhereClauseForDateColumn(filter.Condition as RuleDateNode2, document.es.Source, "CreatedUtc", sParmName, ref parmValue, ref parmValue2, false, false);
												}
												break;

											case SystemField.TypeOfField.DateModified:
												// Date modified needs the version row, so the fil_dv
												// join is requested first and the condition refers
												// to that alias.
												sJoin = GetDocumentVersionToDocumentJoinClause(joinClauseObjectsJoined);

												sWhere = GetSqlFilterWhereClauseForDateColumn(filter.Condition as RuleDateNode2, "fil_dv", "CreatedUtc", sParmName, ref parmValue, ref parmValue2, false, false);
												break;

											case SystemField.TypeOfField.FileSize:
												// File size comes from the version's file row, and
												// that helper adds the fil_dv join as well because
												// the fil_dvf join refers to it.
												sJoin = GetDocumentVersionFileToDocumentVersionJoinClause(joinClauseObjectsJoined);

												sWhere = GetSqlFilterWhereClauseForNumericColumn(filter.Condition as RuleNumberNode2, false, "fil_dvf", "FileSize", sParmName, ref parmValue, false);
												break;

											case SystemField.TypeOfField.PagesCaptured:
												if (gridType == TypeOfGrid.CodingQueue)
												{
													sWhere = GetSqlFilterWhereClauseForNumericColumn(filter.Condition as RuleNumberNode2, false, postScanDocument.es.Source, "PagesCaptured", sParmName, ref parmValue, false);
												}
												else
												{
													sJoin = GetDocumentVersionToDocumentJoinClause(joinClauseObjectsJoined);

													sWhere = GetSqlFilterWhereClauseForNumericColumn(filter.Condition as RuleNumberNode2, false, "fil_dv", "PagesCaptured", sParmName, ref parmValue, false);
												}
												break;

											case SystemField.TypeOfField.VersionMajor:
												sJoin = GetDocumentVersionToDocumentJoinClause(joinClauseObjectsJoined);

												sWhere = GetSqlFilterWhereClauseForNumericColumn(filter.Condition as RuleNumberNode2, false, "fil_dv", "VersionMajor", sParmName, ref parmValue, false);
												break;
										}
									}

									// System-field parameters are added here because this branch
									// never sets appendWhereClause.
									if (parmValue != null)
									{
										parms.Add(sParmName, parmValue);
									}

									if (parmValue2 != null)
									{
										parms.Add(sParmName + "_2", parmValue2);
									}
								}
								else if (columnInfo.FieldTypeEnum == TypeOfField.Grid)
								{
                                    // Grid columns are filtered straight from their DataTable and
                                    // DataColumn. DataType only selects the helper, and anything
                                    // not Numeric or Date is treated as text.
                                    if (columnInfo.IsSQLSortable)
                                    {
                                        switch (columnInfo.DataType)
                                        {
                                            case TypeOfData.Numeric:
                                                sWhere = GetSqlFilterWhereClauseForNumericColumn(filter.Condition as RuleNumberNode2, false, columnInfo.DataTable, columnInfo.DataColumn, sParmName, ref parmValue, false);
                                                break;

                                            case TypeOfData.Date:
                                                sWhere = GetSqlFilterWhereClauseForDateColumn(filter.Condition as RuleDateNode2, columnInfo.DataTable, columnInfo.DataColumn, sParmName, ref parmValue, ref parmValue2, false, false);
                                                break;

                                            default:
                                                sWhere = GetSqlFilterWhereClauseForTextColumn(filter.Condition as RuleTextNode2, columnInfo.DataTable, columnInfo.DataColumn, sParmName, ref parmValue);
                                                break;
                                        }

                                        if (parmValue != null)
                                        {
                                            parms.Add(sParmName, parmValue);
                                        }

                                        if (parmValue2 != null)
                                        {
                                            parms.Add(sParmName + "_2", parmValue2);
                                        }
                                    }
                                    else
                                    {
                                        // A grid column without both a table and a column cannot
                                        // be filtered and fails loudly rather than being skipped.
                                        throw new ApplicationException(string.Format("The grid column '{0}' does not support filtering.", filter.ColumnKey));
                                    }
                                }

                                // Shared by the DocType, System and Grid branches, which build
                                // sJoin and sWhere but never set appendWhereClause.
                                if (!string.IsNullOrEmpty(sJoin))
								{
									sbSqlJoins.Append(sJoin);
								}

								if (!string.IsNullOrEmpty(sWhere))
								{
									// The first condition opens the clause and later ones are
									// joined with AND. There is no OR between filters.
									if (sbSqlWhere.Length == 0)
									{
										sbSqlWhere.Append(" WHERE");
									}
									else
									{
										sbSqlWhere.Append(" AND");
									}

									sbSqlWhere.Append(sWhere);
								}
							}
							break;
					}

					// The named-key cases end here. Their condition and parameters are appended
					// only when a rule produced text.
					if (appendWhereClause)
					{
						if (sbSqlWhere.Length == 0)
						{
							sbSqlWhere.Append(" WHERE");
						}
						else
						{
							sbSqlWhere.Append(" AND");
						}

						sbSqlWhere.Append(sWhere);

						// IsNull and IsNotNull text rules leave parmValue null, so no parameter is
						// bound for them.
						if (parmValue != null)
						{
							parms.Add(sParmName, parmValue);
						}

						if (parmValue2 != null)
						{
							parms.Add(sParmName + "_2", parmValue2);
						}
					}
				}
			}
		}

		/// <summary>
		/// Builds a SQL CASE that yields the current member's display name. A "Creator" member
		/// resolves to the document creator's DomainUserName. A single-routed "Group" member gives
		/// the step user's UserName followed by the member name in parentheses. Any other case
		/// gives the member name. Wherever a member name appears, a non-empty MemberNameOverride
		/// replaces it when the process allows overrides.
		/// </summary>
		private static string GetApprovalProcessCurrentMemberExpression(Document d, ApprovalProcess ap, ApprovalProcessMember apm, ApprovalProcessStep aps, User u)
		{
			// Placeholders: {0} member source, {1}-{4} member columns, {5}-{6} document source and
			// creator id, {7}-{8} process source and override flag, {9}-{11} user source and its
			// two name columns, {12}-{13} step source and step user id.
			const string caseStatement =
			@"CASE 
WHEN (
		([{0}].[{1}] = 'Creator')
		AND ([{5}].[{6}] IS NOT NULL)
		)
	THEN CASE 
			WHEN (
					([{7}].[{8}] = 1)
					AND (LEN([{0}].[{2}]) > 0)
					)
				THEN [{0}].[{2}]
			ELSE (
					SELECT [{10}]
					FROM [{9}]
					WHERE [Id] = [{5}].[{6}]
					)
			END
WHEN (
		([{0}].[{1}] = 'Group')
		AND ([{0}].[{3}] = 'Single')
		AND ([{12}].[{13}] IS NOT NULL)
		)
	THEN (
			SELECT [{11}]
			FROM [{9}]
			WHERE [Id] = [{12}].[{13}]
			) + ' (' + CASE 
			WHEN (
					([{7}].[{8}] = 1)
					AND (LEN([{0}].[{2}]) > 0)
					)
				THEN [{0}].[{2}]
			ELSE [{0}].[{4}]
			END + ')'
ELSE CASE 
		WHEN (
				([{7}].[{8}] = 1)
				AND (LEN([{0}].[{2}]) > 0)
				)
			THEN [{0}].[{2}]
		ELSE [{0}].[{4}]
		END
END";

			// Argument order must match the placeholder numbers above, and adding an argument
			// means renumbering the template.
			return string.Format(caseStatement, apm.es.Source, keyAwqdType, "MemberNameOverride", "GroupMemberRoutingType", "MemberName", d.es.Source, "CreatedByUserId", ap.es.Source, "AllowMemberNameOverride", u.es.Source, "DomainUserName", "UserName", aps.es.Source, "UserId");
		}

		/// <summary>
		/// Turns a text rule into a condition on an already formatted source expression. The
		/// parameter value carries the LIKE wildcards. A null condition, or a rule not listed,
		/// returns "".
		/// </summary>
		private static string GetSqlFilterWhereClauseForTextColumn(
			RuleTextNode2 condition,
			string source,
			string parmName,
			ref object parmValue)
		{
			if (condition == null) { return ""; }

			string sWhere = "";

			switch (condition.Rule)
			{
				case TextFilterRules2.BeginsWith:	// Begins with
					// The value is bound as a parameter, not inlined. For Value "abc", BeginsWith
					// binds "abc%", EndsWith binds "%abc" and Contains binds "%abc%".
					sWhere = " {0} LIKE @{1}";
					parmValue = condition.Value + "%";
					break;

				case TextFilterRules2.EndsWith:
					sWhere = " {0} LIKE @{1}";
					parmValue = "%" + condition.Value;
					break;

				case TextFilterRules2.Contains:	// Contains
					sWhere = " {0} LIKE @{1}";
					parmValue = "%" + condition.Value + "%";
					break;

				case TextFilterRules2.DoesNotContain:	// Does not contain
					sWhere = " {0} NOT LIKE @{1}";
					parmValue = "%" + condition.Value + "%";
					break;

				case TextFilterRules2.Equals:	// Equals
					sWhere = " {0} = @{1}";
					parmValue = condition.Value;
					break;

				case TextFilterRules2.DoesNotEqual:	// Does not equal
					sWhere = " {0} != @{1}";
					parmValue = condition.Value;
					break;

				// Empty strings count as null for text, and these two rules bind no parameter.
				case TextFilterRules2.IsNull:	// Is null
					sWhere = " ({0} IS NULL OR {0}  = '')";
					break;

				case TextFilterRules2.IsNotNull:	// Is not null
					sWhere = " ({0} IS NOT NULL AND {0} != '')";
					break;
			}

			// An unmatched rule leaves sWhere empty, and formatting "" gives "", which callers
			// read as "no condition".
			return string.Format(sWhere, source, parmName);
		}

		public static string GetSqlFilterWhereClauseForTextColumn(
			RuleTextNode2 condition,
			string tableName,
			string columnName,
			string parmName,
			ref object parmValue)
		{
			// Brackets the table and column, so for example ("Catalog", "Name") becomes
			// [Catalog].[Name] before the shared rule logic runs.
			string source = string.Format("[{0}].[{1}]", tableName, columnName);
			return GridColumn.GetSqlFilterWhereClauseForTextColumn(
				condition,
				source,
				parmName,
				ref parmValue);
		}

		public static string GetSqlFilterWhereClauseForFilenameInFilePathTextColumn(
			RuleTextNode2 condition,
			string tableName,
			string columnName,
			string parmName,
			ref object parmValue)
		{
			// The column is wrapped in a RIGHT/CHARINDEX/REVERSE expression, and that expression
			// is used as the text source, so the usual text rules apply to the part it extracts
			// from the stored path.
			string source = string.Format("RIGHT([{0}].[{1}], CHARINDEX('', REVERSE([{0}].[{1}])) - 1)", tableName, columnName);
			return GridColumn.GetSqlFilterWhereClauseForTextColumn(
				condition,
				source,
				parmName,
				ref parmValue);
		}

		/// <summary>
		/// Numeric rules bind condition.Value unchanged. isDocTypeField widens IsNull and IsNotNull
		/// to also test the text column of the same field row, which is FieldText for post-scan and
		/// IndexFieldText otherwise.
		/// </summary>
		public static string GetSqlFilterWhereClauseForNumericColumn(
			RuleNumberNode2 condition,
			bool isDocTypeField,
			string tableName,
			string columnName,
			string parmName,
			ref object parmValue,
			bool isPostScan = false)
		{
			// A null condition, for example a filter whose condition is not a number rule, gives
			// no clause.
			if (condition == null) { return ""; }

			string sWhere = "";
			switch (condition.Rule)
			{
				case NumericFilterRules2.GreaterThan:
					sWhere = " [{0}].[{1}] > @{2}";
					parmValue = condition.Value;
					break;

				case NumericFilterRules2.GreaterThanOrEqualTo:
					sWhere = " [{0}].[{1}] >= @{2}";
					parmValue = condition.Value;
					break;

				case NumericFilterRules2.LessThan:
					sWhere = " [{0}].[{1}] < @{2}";
					parmValue = condition.Value;
					break;

				case NumericFilterRules2.LessThanOrEqualTo:
					sWhere = " [{0}].[{1}] <= @{2}";
					parmValue = condition.Value;
					break;

				case NumericFilterRules2.Equals:
					sWhere = " [{0}].[{1}] = @{2}";
					parmValue = condition.Value;
					break;

				case NumericFilterRules2.DoesNotEqual:
					sWhere = " [{0}].[{1}] != @{2}";
					parmValue = condition.Value;
					break;

				case NumericFilterRules2.IsNull:
					// The opening parenthesis is closed after the optional OR, so the two tests
					// stay grouped when the condition is ANDed with others.
					sWhere = " ([{0}].[{1}] IS NULL";
					if (isDocTypeField)
					{
						sWhere += ((isPostScan) ? " OR [{0}].[FieldText] = ''" : " OR [{0}].[IndexFieldText] = ''");
					}
					sWhere += ")";
					break;

				case NumericFilterRules2.IsNotNull:
					sWhere = " ([{0}].[{1}] IS NOT NULL";
					if (isDocTypeField)
					{
						sWhere += ((isPostScan) ? " AND [{0}].[FieldText] != ''" : " AND [{0}].[IndexFieldText] != ''");
					}
					sWhere += ")";
					break;
			}

			// {0} is the table or alias, {1} the column and {2} the parameter name. The doc-type
			// extra test reuses {0}, so it names the same aliased row.
			return string.Format(sWhere, tableName, columnName, parmName);
		}

		/// <summary>
		/// Turns a date rule into a condition. Before, After and Equals expand the chosen day to
		/// whole-day bounds. Yesterday, Today and Tomorrow compare server day starts and bind
		/// nothing. The upper bound is bound under parmName plus "_2", which is the name callers
		/// use for parmValue2.
		/// </summary>
		public static string GetSqlFilterWhereClauseForDateColumn(
			RuleDateNode2 condition,
			string tableName,
			string columnName,
			string parmName,
			ref object parmValue,
			ref object parmValue2,
			bool isDocTypeField,
			bool isPostScan)
		{
			if (condition == null) { return ""; }

			string where = "";

			switch (condition.Rule)
			{
				case DateTimeFilterRules2.Before:	// Before
					// A default DateTime value counts as "no date", and the rule gives no
					// condition.
					if (condition.Value == new DateTime().Date) { return ""; } // Date is null
					where = " [{0}].[{1}] < @{2}";
					// Before is tested against midnight at the start of the day, so any time on
					// the chosen day itself is excluded.
					parmValue = new DateTime(condition.Value.Year, condition.Value.Month, condition.Value.Day);
					break;

				case DateTimeFilterRules2.After:	// After
					if (condition.Value == new DateTime().Date) { return ""; } // Date is null
					where = " [{0}].[{1}] > @{2}";
					// After is tested against 23:59:59 of the chosen day, so only later days
					// match.
					parmValue = new DateTime(condition.Value.Year, condition.Value.Month, condition.Value.Day, 23, 59, 59);
					break;

				case DateTimeFilterRules2.Equals:	// Equals
					if (condition.Value == new DateTime().Date) { return ""; } // Date is null
					where = " ([{0}].[{1}] >= @{2} AND [{0}].[{1}] <= @{3})";
					parmValue = new DateTime(condition.Value.Year, condition.Value.Month, condition.Value.Day);
					parmValue2 = condition.Value.AddHours(23).AddMinutes(59).AddSeconds(59);
					break;

				case DateTimeFilterRules2.DoesNotEqual:	// Does not equal
					if (condition.Value == new DateTime().Date) { return ""; } // Date is null
					where = " [{0}].[{1}] != @{2}";
					// Does-not-equal compares the exact stored value, time included.
					parmValue = condition.Value;
					break;

				case DateTimeFilterRules2.IsNull:	// Is null
					where = " ([{0}].[{1}] IS NULL";
					if (isDocTypeField)
					{
						if (isPostScan)
						{
							where += " OR [{0}].[FieldText] = ''";
						}
						else
						{
							where += " OR [{0}].[IndexFieldText] = ''";
						}
					}

					where += ")";
					break;

				case DateTimeFilterRules2.IsNotNull:	// Is not null
					where = " ([{0}].[{1}] IS NOT NULL";
					if (isDocTypeField)
					{
						if (isPostScan)
						{
							where += " AND [{0}].[FieldText] != ''";
						}
						else
						{
							where += " AND [{0}].[IndexFieldText] != ''";
						}
					}

					where += ")";
					break;

				case DateTimeFilterRules2.Yesterday:	// Yesterday
					where = " DATEADD(dd, DATEDIFF(dd,0,[{0}].[{1}]), 0) = DATEADD(dd, DATEDIFF(dd,0,GETDATE()), 0) - 1";
					break;

				case DateTimeFilterRules2.Today:	// Today
					where = " DATEADD(dd, DATEDIFF(dd,0,[{0}].[{1}]), 0) = DATEADD(dd, DATEDIFF(dd,0,GETDATE()), 0)";
					break;

				case DateTimeFilterRules2.Tomorrow:	// Tomorrow
					where = " DATEADD(dd, DATEDIFF(dd,0,[{0}].[{1}]), 0) = DATEADD(dd, DATEDIFF(dd,0,GETDATE()), 0) + 1";
					break;
			}

			// Rules without a second value never use {3}, so passing the "_2" name as well is
			// harmless for them.
			return string.Format(where, tableName, columnName, parmName, parmName + "_2");
		}

		public static void GetSqlFilterJoinAndWhereClausesForDocTypeFieldColumn(
			ref string sbSqlJoins,
			ref string sbSqlWhere,
			bool isPostScan,
			bool isMemoField,
			IFilteringNode2 condition,
			TypeOfGrid gridType,
			TypeOfData dataType,
			string docTypeFieldName,
			esParameters parms,
			int index)
		{
			Document               document = new Document();
			PostScanDocument       postScanDocument = new PostScanDocument();
			DocType                docType = new DocType();
			DocTypeField           docTypeFieldType = new DocTypeField();
			DocumentField          docField = new DocumentField();
			PostScanDocumentField  postScanDocField = new PostScanDocumentField();
			DocumentVersionFileCB  dvfCB = new DocumentVersionFileCB();
			DocumentS			   docS = new DocumentS();

			// By default the field definition is matched through DocType.Id and the value row
			// through Document.Id. Browse and field-only grids use their flattened source's
			// DocTypeId and DocumentId columns instead.
			string biasedTable = docType.es.Source;
			string biasedKey = "Id";
			string tableName = document.es.Source;
			string key = "Id";
			if (gridType == TypeOfGrid.BrowseCatalog)
			{
				biasedTable = dvfCB.es.Source;
				biasedKey = "DocTypeId";
				tableName = dvfCB.es.Source;
				key = "DocumentId";
			}
			else if (gridType == TypeOfGrid.FieldOnlySearch)
			{
				biasedTable = docS.es.Source;
				biasedKey = "DocTypeId";
				tableName = docS.es.Source;
				key = "DocumentId";
			}

			StringBuilder sbSqlJoinsTemp = new StringBuilder();

			// The index suffix keeps two doc-type filters in one query from sharing aliases or
			// parameter names.
			string sAliasDocTypeFieldType = "fil_dtf" + index.ToString();
			string sAliasDocField = "fil_df" + index.ToString();
			string sParmDocTypeFieldName = "fil_dtfn" + index.ToString();
			string sParmValueName = "fil_dtfv" + index.ToString();

			// The field name is bound as a parameter, so the join matches a definition by Name
			// under the document's doc type.
			sbSqlJoinsTemp.AppendFormat(" INNER JOIN [{0}] AS [{1}] ON [{2}].[{3}] = [{1}].[{4}] AND [{1}].[{5}] = @{6}", docTypeFieldType.es.Source, sAliasDocTypeFieldType, biasedTable, biasedKey, "DocTypeId", "Name", sParmDocTypeFieldName);
			// Post-scan values live in the post-scan field table and are keyed by
			// PostScanDocumentId. Indexed documents use the document field table keyed by
			// DocumentId.
			if (isPostScan)
			{
				sbSqlJoinsTemp.AppendFormat(" LEFT JOIN [{0}] AS [{1}] ON [{2}].[{3}] = [{1}].[{4}] AND [{5}].[{6}] = [{1}].[{7}]",
					postScanDocField.es.Source, sAliasDocField,
					sAliasDocTypeFieldType, "Id", "DocTypeFieldId",
					postScanDocument.es.Source, "Id", "PostScanDocumentId");
			}
			else
			{
				sbSqlJoinsTemp.AppendFormat(" LEFT JOIN [{0}] AS [{1}] ON [{2}].[{3}] = [{1}].[{4}] AND [{5}].[{6}] = [{1}].[{7}]",
					docField.es.Source, sAliasDocField,
					sAliasDocTypeFieldType, "Id", "DocTypeFieldId",
					tableName, key, "DocumentId");
			}

			// sbSqlWhere is cleared first, so the caller never sees text left over from an earlier
			// value.
			sbSqlWhere = "";
			object parmValue = null;
			object parmValue2 = null;	// For datetime components
			switch (dataType)
			{
				case TypeOfData.Numeric:
					if (isPostScan)
					{
						sbSqlWhere = GridColumn.GetSqlFilterWhereClauseForNumericColumn(condition as RuleNumberNode2, true, sAliasDocField, "FieldNumeric", sParmValueName, ref parmValue, true);
					}
					else
					{
						sbSqlWhere = GridColumn.GetSqlFilterWhereClauseForNumericColumn(condition as RuleNumberNode2, true, sAliasDocField, "IndexFieldNumeric", sParmValueName, ref parmValue, false);
					}
					break;

				case TypeOfData.Date:
					if (isPostScan)
					{
						sbSqlWhere = GridColumn.GetSqlFilterWhereClauseForDateColumn(condition as RuleDateNode2, sAliasDocField, "FieldDate", sParmValueName, ref parmValue, ref parmValue2, true, true);
					}
					else
					{
						sbSqlWhere = GridColumn.GetSqlFilterWhereClauseForDateColumn(condition as RuleDateNode2, sAliasDocField, "IndexFieldDate", sParmValueName, ref parmValue, ref parmValue2, true, false);
					}
					break;

				default:
					if (isPostScan)
					{
						sbSqlWhere = GridColumn.GetSqlFilterWhereClauseForTextColumn(condition as RuleTextNode2, sAliasDocField, "FieldText", sParmValueName, ref parmValue);
					}
					else
					{
						// Memo fields keep their text in MemoFieldText, and all other indexed text
						// fields keep it in IndexFieldText.
						string fieldName = isMemoField ? "MemoFieldText" : "IndexFieldText";

						sbSqlWhere = GridColumn.GetSqlFilterWhereClauseForTextColumn(condition as RuleTextNode2, sAliasDocField, fieldName, sParmValueName, ref parmValue);
					}

					break;
			}

			// With no condition, nothing is added, so the caller's join string is left as it was
			// and no unused parameters are bound.
			if (string.IsNullOrEmpty(sbSqlWhere))
			{
				return;	// No need to modify the joins or parm collection
			}

			// The field-name parameter is always needed by the INNER JOIN. The value parameters
			// are absent for null and relative-date rules.
			parms.Add(sParmDocTypeFieldName, docTypeFieldName);
			if (parmValue != null)
			{
				parms.Add(sParmValueName, parmValue);
			}

			if (parmValue2 != null)
			{
				parms.Add(sParmValueName + "_2", parmValue2);
			}

			// The join text is handed back only on success, so a dropped filter cannot leave a
			// join that filters rows on its own.
			sbSqlJoins = sbSqlJoinsTemp.ToString();
		}

		/// <summary>
		/// Returns the fil_dv join once per call. The join links each document to the version row
		/// with VersionMinor 0 whose VersionMajor equals the highest VersionMajor of that
		/// document's versions. Later calls in the same filter pass get "".
		/// </summary>
		public static string GetDocumentVersionToDocumentJoinClause(List<string> joinClauseObjectsJoined)
		{
			Document                    document = new Document();
			DocumentVersion             dv = new DocumentVersion();

			// The shared list is the only guard against adding the same alias twice, which would
			// make the SQL invalid.
			if (joinClauseObjectsJoined.Contains("fil_dv"))
			{
				return "";
			}
			else
			{
				joinClauseObjectsJoined.Add("fil_dv");
			}

			// The subquery alias fil_dv_2 lets it scan the same table again for the maximum major
			// version of the same DocumentId.
			return string.Format(" INNER JOIN [{0}] AS [{1}] ON [{2}].[{3}] = [{1}].[{4}] AND [{1}].[{5}] = (SELECT MAX([{5}]) FROM [{0}] AS [{6}] WHERE [{1}].[{7}] = [{6}].[{7}] AND [{1}].[{8}] = 0)",
				dv.es.Source,
				"fil_dv",
				document.es.Source,
				"Id",
				"DocumentId",
				"VersionMajor",
				"fil_dv_2",
				"DocumentId",
				"VersionMinor");
		}

		/// <summary>
		/// Joins the version file table as fil_dvf onto fil_dv. The version join is requested first
		/// because the file join's ON clause refers to the fil_dv alias.
		/// </summary>
		public static string GetDocumentVersionFileToDocumentVersionJoinClause(List<string> joinClauseObjectsJoined)
		{
			string sbSqlJoins = GetDocumentVersionToDocumentJoinClause(joinClauseObjectsJoined);
			DocumentVersionFile dvf = new DocumentVersionFile();

			if (joinClauseObjectsJoined.Contains("fil_dvf"))
			{
				return "";
			}
			else
			{
				joinClauseObjectsJoined.Add("fil_dvf");
			}

			// The file join is appended after any version join text returned above, so fil_dv is
			// declared before it is used.
			sbSqlJoins += string.Format(" INNER JOIN [{0}] AS [{1}] ON [{2}].[{3}] = [{1}].[{4}]",
				dvf.es.Source,
				"fil_dvf",
				"fil_dv",
				"Id",
				"DocumentVersionId");

			return sbSqlJoins;
		}

		/// <summary>
		/// Joins DocumentS, without an alias, on Document.Id, and does so at most once per call,
		/// using the "fil_ds" marker in the shared list.
		/// </summary>
		public static string GetDocumentSToDocumentJoinClause(List<string> joinClauseObjectsJoined)
		{
			Document				document = new Document();
			DocumentS				docS = new DocumentS();

			if (joinClauseObjectsJoined.Contains("fil_ds"))
			{
				return "";
			}
			else
			{
				joinClauseObjectsJoined.Add("fil_ds");
			}

			return string.Format(" INNER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]",
				docS.es.Source,
				document.es.Source,
				"Id",
				"DocumentId");
		}

		#region ColumnInfo Classes

		/// <summary>
		/// Keeps columns in display order in Items, with AllKeys holding the matching keys at the
		/// same positions for fast Contains checks. Add and Insert keep the two lists in step, and
		/// the fields are public, so direct edits can make them disagree.
		/// </summary>
		[Serializable]
		public class ColumnInfoCollection
		{
			/// <summary>
			/// Holds each column's prefixed Key, not OriginalKey, so lookups such as the one in
			/// CreateFilterClauses must use prefixed keys for doc-type and system fields.
			/// </summary>
			public List<string> AllKeys;
			public List<ColumnInfo> Items;

			public ColumnInfoCollection()
			{
				this.Items = new List<ColumnInfo>();
				this.AllKeys = new List<string>();
			}

			public void Add(ColumnInfo columnInfo)
			{
				this.Items.Add(columnInfo);
				this.AllKeys.Add(columnInfo.Key);
			}

			/// <summary>
			/// Inserts at the same index in both lists, so the positions stay paired.
			/// </summary>
			public void Insert(int index, ColumnInfo columnInfo)
			{
				this.Items.Insert(index, columnInfo);
				this.AllKeys.Insert(index, columnInfo.Key);
			}

			/// <summary>
			/// Looks the column up by its prefixed Key, and does nothing if no column matches.
			/// </summary>
			public void Remove(string key)
			{
				ColumnInfo itemToRemove = this.FromKey(key);
				if (itemToRemove != null)
				{
					Remove(itemToRemove);
				}
			}

			/// <summary>
			/// Removes the item and then the first equal key string. A null column is ignored.
			/// </summary>
			public void Remove(ColumnInfo columnInfo)
			{
				if (columnInfo != null)
				{
					this.Items.Remove(columnInfo);
				}

				if (columnInfo != null && this.AllKeys.Contains(columnInfo.Key))
				{
					this.AllKeys.Remove(columnInfo.Key);
				}
			}

			/// <summary>
			/// List.Find returns the first column whose Key matches exactly, or null if none does.
			/// Matching is case-sensitive.
			/// </summary>
			public ColumnInfo FromKey(string key)
			{
				return this.Items.Find(FindByKeyPredicate(key));
			}

			/// <summary>
			/// Looks up by the unprefixed OriginalKey, for example a doc-type field name as stored
			/// in the database.
			/// </summary>
			public ColumnInfo FromOriginalKey(string originalKey)
			{
				return this.Items.Find(FindByOriginalKeyPredicate(originalKey));
			}

			/// <summary>
			/// The delegates capture the key and use ordinal string equality.
			/// </summary>
			protected Predicate<ColumnInfo> FindByKeyPredicate(string key)
			{
				return delegate (ColumnInfo columnInfo) { return columnInfo.Key == key; };
			}

			protected Predicate<ColumnInfo> FindByOriginalKeyPredicate(string originalKey)
			{
				return delegate (ColumnInfo columnInfo) { return columnInfo.OriginalKey == originalKey; };
			}
		}

		/// <summary>
		/// Describes one grid column: its kind, key, data type and SQL source, and its number
		/// formatting. It also reads cell values and makes filter controls. The UI control and
		/// Width are left out of serialization and come back null after a round trip.
		/// </summary>
		[Serializable]
		public class ColumnInfo
		{
			/// <summary>
			/// Cached by GetControlForUI, so each ColumnInfo hands out the same control instance
			/// until the object is rebuilt.
			/// </summary>
			[NonSerialized]
			private System.Web.UI.Control _ControlForUI;
			public TypeOfField FieldTypeEnum;
			private string _Header;
			public bool IsAdminOnly;
			public TypeOfData DataType;

			/// <summary>
			/// OriginalKey is the key as given before prefixing. The Key setter overwrites it, and
			/// the CustomGuid setter restores it.
			/// </summary>
			public string OriginalKey = "";
			private string _Key = "";
			public bool AllowUserAccess = true;
			public string DocTypeFieldName = "";
			public string DataTable = "";
			public string DataColumn = "";
			public string DataFormatString = "";
			public bool GroupThousands = false;
			public bool ZeroFillDecimal = false;
			public int? DecimalLength = null;
			public bool isMemoField = false;
            public SystemField.TypeOfField? SystemFieldType = null;
            public Guid? SystemFieldId = null;
			private Guid? _CustomGuid = null;

			[NonSerialized]
			public int? Width = null;

			/// <summary>
			/// FieldTypeEnum must be set before Key, because the Key setter reads it to decide the
			/// prefix. Reordering these lines would leave doc-type keys without "dtf_".
			/// </summary>
			public ColumnInfo(TypeOfField fieldType, string key, TypeOfData dataType, string dataFormatString, string dataTable, string dataColumn)
			{
				this.FieldTypeEnum = fieldType;
				// An empty or null key is rejected, since every lookup and every filter parameter
				// name depends on it.
				if (string.IsNullOrEmpty(key))
				{
					throw new ApplicationException("Each ColumnInfo must have a key.");
				}
				// Keys, tables and columns are trimmed, but the format string is stored as given.
				this.Key = key.Trim();

				if (!string.IsNullOrEmpty(dataFormatString))
				{
					this.DataFormatString = dataFormatString;
				}
				if (!string.IsNullOrEmpty(dataTable))
				{
					this.DataTable = dataTable.Trim();
				}
				if (!string.IsNullOrEmpty(dataColumn))
				{
					this.DataColumn = dataColumn.Trim();
				}
				this.DataType = dataType;
			}

			/// <summary>
			/// The same as the first constructor plus the numeric formatting options. It follows
			/// the same order: type first, then key.
			/// </summary>
			public ColumnInfo(TypeOfField fieldType, string key, TypeOfData dataType, string dataFormatString, bool groupThousands, bool zeroFillDecimal, int? decimalLength, string dataTable, string dataColumn)
			{
				this.FieldTypeEnum = fieldType;

				if (string.IsNullOrEmpty(key))
				{
					throw new ApplicationException("Each ColumnInfo must have a key.");
				}
				this.Key = key.Trim();

				if (!string.IsNullOrEmpty(dataFormatString))
				{
					this.DataFormatString = dataFormatString;
				}
				this.GroupThousands = groupThousands;
				this.ZeroFillDecimal = zeroFillDecimal;
				this.DecimalLength = decimalLength;

				if (!string.IsNullOrEmpty(dataTable))
				{
					this.DataTable = dataTable.Trim();
				}
				if (!string.IsNullOrEmpty(dataColumn))
				{
					this.DataColumn = dataColumn.Trim();
				}

				this.DataType = dataType;
			}

			/// <summary>
			/// Builds a system column whose key is the enum name, so for example FileSize becomes
			/// Key "sys_FileSize" with OriginalKey "FileSize".
			/// </summary>
			public ColumnInfo(TypeOfField fieldType, SystemField.TypeOfField systemFieldType, TypeOfData dataType, string dataTable, string dataColumn, bool allowUserAccess)
			{
				this.FieldTypeEnum = fieldType;
				this.SystemFieldType = systemFieldType;
				this.Key = systemFieldType.ToString();

				if (!string.IsNullOrEmpty(dataTable))
				{
					this.DataTable = dataTable.Trim();
				}

				if (!string.IsNullOrEmpty(dataColumn))
				{
					this.DataColumn = dataColumn.Trim();
				}

				this.AllowUserAccess = allowUserAccess;

				this.DataType = dataType;
			}

			#region Helper Get methods to assist with populating DataGrid

			/// <summary>
			/// Loads the current major version of the document and reads this column's value from
			/// it. A null document gives null.
			/// </summary>
			public object GetValueByDocument(
				Document document,
				bool useNonLocalizedValueForSystemType,
				bool returnText,
				bool returnFullMemoFieldValues,
				bool returnDatesInYMDForSorting = false,
				bool returnDatesWithTimeComponent = false)
			{
				if (document == null)
				{
					return null;
				}

				DocumentVersion documentVersion = new DocumentVersion();
				// Requires document.Id to have a value. The call's result is not checked.
				documentVersion.LoadCurrentMajor(document.Id.Value);

				return GetValueByDocumentAndDocumentVersion(
					document,
					documentVersion,
					useNonLocalizedValueForSystemType,
					returnText,
					returnFullMemoFieldValues,
					returnDatesInYMDForSorting,
					returnDatesWithTimeComponent);
			}

			/// <summary>
			/// The same as the uncached path, but doc-type values come only from the supplied
			/// per-document dictionary, and system fields reuse doc and the preloaded path instead
			/// of reloading them.
			/// </summary>
			public object GetValueByDocumentAndDocumentVersionCached(
				Dictionary<Guid, Dictionary<string, DocumentField>> docFieldsByNameCache, // Perf for Coding Queue Grid
				Document doc,
				DocumentVersion documentVersion,
				bool useNonLocalizedValueForSystemType,
				bool returnText,
				bool returnFullMemoFieldValues,
				bool returnDatesInYMDForSorting = false,
				bool returnDatesWithTimeComponent = false,
				string preloadedDocPathForSystemField = null)
			{
				return GetValueByDocumentAndDocumentVersionInternal(
					docFieldsByNameCache,
					doc,
					documentVersion,
					useNonLocalizedValueForSystemType,
					returnText,
					returnFullMemoFieldValues,
					returnDatesInYMDForSorting,
					returnDatesWithTimeComponent,
					doc, // Passes in the Document to be used for system fields
					preloadedDocPathForSystemField
				);
			}

			/// <summary>
			/// The uncached form: field rows are loaded from the database for each call, and
			/// nothing is preloaded for system fields.
			/// </summary>
			public object GetValueByDocumentAndDocumentVersion(
				Document doc,
				DocumentVersion documentVersion,
				bool useNonLocalizedValueForSystemType,
				bool returnText,
				bool returnFullMemoFieldValues,
				bool returnDatesInYMDForSorting = false,
				bool returnDatesWithTimeComponent = false)
			{
				return GetValueByDocumentAndDocumentVersionInternal(
					null,
					doc,
					documentVersion,
					useNonLocalizedValueForSystemType,
					returnText,
					returnFullMemoFieldValues,
					returnDatesInYMDForSorting,
					returnDatesWithTimeComponent,
					null,
					null
				);
			}

			/// <summary>
			/// Shared reader. DocType columns return either display text or a typed value, and
			/// System columns return formatted text. A null version, or any other field kind, gives
			/// null.
			/// </summary>
			private object GetValueByDocumentAndDocumentVersionInternal(
				Dictionary<Guid, Dictionary<string, DocumentField>> docFieldsByNameCache, // Perf for Coding Queue Grid
				Document doc,
				DocumentVersion documentVersion,
				bool useNonLocalizedValueForSystemType,
				bool returnText,
				bool returnFullMemoFieldValues,
				bool returnDatesInYMDForSorting = false,
				bool returnDatesWithTimeComponent = false,
				Document preloadedDocumentForSystemField = null, // Documents are typically already loaded, avoid needlessly loading again
				string preloadedDocPathForSystemField = null) // Document paths are typically already loaded, avoid needlessly loading again
			{
				if (documentVersion == null)
				{
					return null;
				}

				switch (this.FieldTypeEnum)
				{
					case TypeOfField.DocType:
						DocumentField docTypeField = null;

						// The document id comes from the version, and the field is looked up by
						// OriginalKey, the unprefixed field name.
						Guid docId = documentVersion.DocumentId.Value;
						string keyValue = this.OriginalKey;

						// Optimization for Coding Queue Grid
						if (docFieldsByNameCache != null)
						{
							// With a cache present, a miss does not fall back to the database, so
							// a field missing from the cache yields null.
							Dictionary<string, DocumentField> docLevelCache;
							DocumentField docTypeFieldValue;
							if (docFieldsByNameCache.TryGetValue(docId, out docLevelCache)
									&& docLevelCache.TryGetValue(keyValue, out docTypeFieldValue))
							{
								docTypeField = docTypeFieldValue;
							}
						}
						else
						{
							// No caching
							DocumentField docField = new DocumentField();
							// The uncached load also needs doc.DocTypeId.
							if (docField.LoadByDocumentAndFieldName(docId, doc.DocTypeId.Value, keyValue))
							{
								docTypeField = docField;
							}
						}

						if (docTypeField != null)
						{
							DocumentField docField = docTypeField;

							string result = "";
							// MultiLineText on the field definition decides whether the value is
							// read from the memo column or the index text column.
							bool isMemoField = docField.UpToDocTypeFieldByDocTypeFieldId.MultiLineText.Value;
							if (isMemoField)
							{
								if (returnFullMemoFieldValues)
								{
									result = docField.MemoFieldText;
								}
								else
								{
									// Unless full values are requested, memo text longer than 100
									// characters is cut to 100 characters plus "...". For example,
									// 150 characters becomes 103 characters.
									result = docField.MemoFieldText.Length > 100 ? docField.MemoFieldText.Substring(0, 100) + "..." : docField.MemoFieldText;
								}
							}
							else
							{
								result = docField.IndexFieldText;
							}

							if (returnText)
							{
                                bool isDate = docField.UpToDocTypeFieldByDocTypeFieldId.DataTypeEnum == DocTypeFieldDataType.Date;
                                // Date fields in text mode can return a sortable "yyyyMMddHHmmss"
                                // string, or the field's own format followed by the culture's long
                                // time pattern. Otherwise the stored text is returned.
                                if (isDate && returnDatesInYMDForSorting)
                                {
                                    return docField.IndexFieldDate.Value.ToString("yyyyMMddHHmmss");
                                }
                                else if (isDate && returnDatesWithTimeComponent)
                                {
                                    // format the date with the date and time patterns
                                    string sdft = docField.UpToDocTypeFieldByDocTypeFieldId.Format + " " + System.Globalization.DateTimeFormatInfo.CurrentInfo.LongTimePattern;
                                    return docField.IndexFieldDate.Value.ToString(sdft);
                                }
                                else
                                {
                                    return result;
                                }
							}
							else
							{
								// In typed mode an empty stored text means "no value", even for
								// numeric and date fields.
								if ((!isMemoField && string.IsNullOrEmpty(docField.IndexFieldText))
									|| (isMemoField && string.IsNullOrEmpty(docField.MemoFieldText)))
								{
									return null;
								}
								else
								{
									switch (docField.UpToDocTypeFieldByDocTypeFieldId.DataTypeEnum)
									{
										case DocTypeFieldDataType.Numeric:
											return docField.IndexFieldNumeric;

										case DocTypeFieldDataType.Date:
											return docField.IndexFieldDate;

										default:
											return result;	// Text
									}
								}
							}
						}
						break;

					// System values are always returned as formatted strings from
					// GetSystemFieldValue, with index 0.
					case TypeOfField.System:
						return GetSystemFieldValue(
							documentVersion,
							doc.Id.Value,
							doc.DocTypeId.Value,
							useNonLocalizedValueForSystemType,
							returnDatesInYMDForSorting,
							0,
							preloadedDocumentForSystemField,
							preloadedDocPathForSystemField);
				}

				return null;
			}

			/// <summary>
			/// Shapes a search-result cell from its already rendered value. For date doc-type
			/// fields it adds a hidden span whose id sorts by date and then by row, for example
			/// "schD" plus the date as yyyyMMdd plus "00007" for index 7. System fields are rebuilt
			/// from the current major version.
			/// </summary>
			public string GetValueByDocumentAndDtSearch(
				Guid docId, 
				Guid docTypeId, 
				string dtSearchValue, 
				bool returnDatesInYMDForSorting, 
				int index, 
				ref Dictionary<Guid, DocTypeField> dtfCache)
			{
				switch (this.FieldTypeEnum)
				{
					case TypeOfField.DocType:
						DocumentField df = new DocumentField();
						if (df.LoadByDocumentAndFieldName(docId, docTypeId, this.OriginalKey))
						{
							DocTypeField dtf;
							// dtfCache is shared across calls and keyed by field definition id, so
							// each definition is loaded from its parent at most once per cache.
							if (dtfCache.ContainsKey(df.DocTypeFieldId.Value))
							{
								dtf = dtfCache[df.DocTypeFieldId.Value];
							}
							else
							{
								dtf = df.UpToDocTypeFieldByDocTypeFieldId;
								dtfCache.Add(df.DocTypeFieldId.Value, dtf);
							}

							if (dtf.DataTypeEnum == DocTypeFieldDataType.Date)
							{
								return "<span id=\"schD" + df.IndexFieldDate.Value.ToString("yyyyMMdd") + index.ToString("N0").PadLeft(5, '0') + "\" />" + dtSearchValue;
							}
							else
							{
								return dtSearchValue;
							}
						}
						else
						{
							return dtSearchValue;
						}

					case TypeOfField.System:
						DocumentVersion dv = new DocumentVersion();
						// If the document has no current major version, the system cell is empty.
						if (dv.LoadCurrentMajor(docId))
						{
							return this.GetSystemFieldValue(dv, docId, docTypeId, false, returnDatesInYMDForSorting, index);
						}
						else
						{
							return "";
						}
					default:
						return "";
				}
			}

			/// <summary>
			/// Formats the value from GetSystemFieldValueAsObject according to SystemFieldType. A
			/// null value, or a type not listed, gives the empty string.
			/// </summary>
			public string GetSystemFieldValue(
				DocumentVersion dv,
				Guid docId,
				Guid docTypeId,
				bool useNonLocalizedValue,
				bool returnDatesInYMDForSorting,
				int index,
				Document preloadedDocument = null,
                string preloadedDocPath = null)
			{
				object objValue = this.GetSystemFieldValueAsObject(dv, docId, docTypeId, useNonLocalizedValue, preloadedDocument, preloadedDocPath);
				if (objValue == null)
				{
					return string.Empty;
				}

				if (SystemFieldType == SystemField.TypeOfField.ApprovalProcessStatus)
				{
					return (string)objValue;
				}
                if (SystemFieldType == SystemField.TypeOfField.FileSize)
				{
					// "N0" uses the current culture's group separator and no decimals; for example
					// 1234567 becomes "1,234,567" in a culture that groups with commas.
					return ((long)objValue).ToString("N0");
				}
                if (SystemFieldType == SystemField.TypeOfField.VersionMajor)
				{
					return ((int)objValue).ToString("N0");
				}
				if (SystemFieldType == SystemField.TypeOfField.DateModified)
				{
					DateTime value = (DateTime)objValue;
					// Both date types can return a sortable "yyyyMMddHHmmss" string, or the short
					// date and long time joined by a space.
					if (returnDatesInYMDForSorting)
					{
						return value.ToString("yyyyMMddHHmmss");
					}
					else
					{
						return value.ToShortDateString() + " " + value.ToLongTimeString();
					}
				}
				if (SystemFieldType == SystemField.TypeOfField.DateCreated)
				{
					DateTime value = (DateTime)objValue;
					if (returnDatesInYMDForSorting)
					{
						return value.ToString("yyyyMMddHHmmss");
					}
					else
					{
						return value.ToShortDateString() + " " + value.ToLongTimeString();
					}
				}
				if (SystemFieldType == SystemField.TypeOfField.LastModifiedByUser)
				{
					return (string)objValue;
				}
				if (SystemFieldType == SystemField.TypeOfField.PacketCompletionStatus)
				{
					return (string)objValue;
				}
                if (SystemFieldType == SystemField.TypeOfField.FilePath)
				{
					return (string)objValue;
				}
                if (SystemFieldType == SystemField.TypeOfField.PagesCaptured)
                {
                    return ((int)objValue).ToString("N0");
                }

				return string.Empty;
			}

			/// <summary>
			/// Returns the raw system value. Status fields use CustomGuid as the process or packet
			/// template id and give "" when the document does not belong to it. Dates are converted
			/// from UTC to local time, and FileSize, VersionMajor and PagesCaptured come from the
			/// version.
			/// </summary>
			public object GetSystemFieldValueAsObject(
				DocumentVersion dv,
				Guid docId,
				Guid docTypeId,
				bool useNonLocalizedValue,
				Document preloadedDocument = null,
                string preloadedDocPath = null)
			{
				// For ApprovalProcessStatus and PacketCompletionStatus, the custom Guid is the Id of the appropriate
				//	ApprovalProcess or PacketTemplate

				if (SystemFieldType == SystemField.TypeOfField.ApprovalProcessStatus)
				{
					if (this.CustomGuid != null)
					{
						ApprovalProcessStatus result = new ApprovalProcessStatus();

						// A document with no status row still gets the New status, but only if the
						// process exists and targets the document's doc type.
						if (!result.LoadByApprovalProcessAndDocument(this.CustomGuid.Value, docId))
						{
							// Doc is not currently in the ApprovalProcess
							ApprovalProcess ap = new ApprovalProcess();
							if (ap.LoadByPrimaryKey(this.CustomGuid.Value) && ap.DocTypeId.Value == docTypeId)
							{
								result = new ApprovalProcessStatus();
								result.StatusTypeEnum = ApprovalProcessStatus.TypeOfStatus.New;
							}
							else
							{
								// Doc's DocType isn't part of the ApprovalProcess
								//	This could happen when a document's DocType is changed
								return "";
							}
						}

						// The non-localized value is for matching against filter values, and the
						// localized one is for display.
						if (useNonLocalizedValue)
						{
							return result.StatusType;
						}
						else
						{
							return result.Status;
						}
					}
				}
				else if (SystemFieldType == SystemField.TypeOfField.PacketCompletionStatus)
				{
					// The custom Guid is the Id of the appropriate PacketTemplate

					if (this.CustomGuid != null)
					{
						PacketCompletion.TypeOfCompletion? completionStatus = null;

						// The packet is found through the value of the packet template's key field
						// on this document, and an empty value means the document is in no packet.
						string packetId = DocumentField.GetPacketTemplateKeyFieldValueByPacketTemplateAndDocument(
							this.CustomGuid.Value,
							docId);

						if (!string.IsNullOrEmpty(packetId))
						{
							Packet p = new Packet(this.CustomGuid.Value, packetId);
							// The document counts only if the packet contains its doc type, and
							// then it is Complete or Incomplete according to the packet.
							if (p.HasDocType(docTypeId))
							{
								completionStatus = p.IsComplete ? PacketCompletion.TypeOfCompletion.Complete : PacketCompletion.TypeOfCompletion.Incomplete;
							}
						}

						if (completionStatus == null)
						{
							// Doc is not a part of the Packet or the Packet given
							//	by GetPacketTemplateKeyFieldValueByPacketTemplateAndDocument
							//	doesn't come from the selected PacketTemplate
							//	This could happen when a document's DocType is changed
							return "";
						}

						if (useNonLocalizedValue)
						{
							return completionStatus.ToString();
						}
						else
						{
							if (completionStatus == PacketCompletion.TypeOfCompletion.Complete)
							{
								return LocalizedResources.SR_PacketCompletion_Complete;
							}
							else if (completionStatus == PacketCompletion.TypeOfCompletion.Incomplete)
							{
								return LocalizedResources.SR_PacketCompletion_Incomplete;
							}
						}
					}
				}
                else if (SystemFieldType == SystemField.TypeOfField.FilePath)
				{
					// A preloaded path skips the lookup by document id.
					return preloadedDocPath ?? Document.GetDocPathByDocId(docId);
				}
				else if (SystemFieldType == SystemField.TypeOfField.FileSize)
				{
					return dv.DocumentVersionFile.FileSize.Value;
				}
				else if (SystemFieldType == SystemField.TypeOfField.VersionMajor)
				{
					return dv.VersionMajor.Value;
				}
				else if (SystemFieldType == SystemField.TypeOfField.LastModifiedByUser)
				{
					return dv.DomainUserName;
				}
				else if (SystemFieldType == SystemField.TypeOfField.DateModified)
				{
					// Versions store their creation time in UTC, and the grid shows it in server
					// local time.
					return dv.CreatedUtc.Value.ToLocalTime();
				}
                else if (SystemFieldType == SystemField.TypeOfField.DateCreated)
                {
                    // Use the preloaded document if the id's match
                    if (preloadedDocument != null && preloadedDocument.Id.HasValue && preloadedDocument.Id == docId
                        && preloadedDocument.CreatedUtc.HasValue)
                    {
                        // The preloaded document is used only when its id matches docId and it has
                        // a creation time. Otherwise the document is loaded, and a failed load
                        // gives null.
                        return preloadedDocument.CreatedUtc.Value.ToLocalTime();
                    }

                    Document doc = new Document();
                    if (doc.LoadByPrimaryKey(docId))
                    {
                        return doc.CreatedUtc.Value.ToLocalTime();
                    }
                    else
                    {
                        return null;
                    }
                }
                else if (SystemFieldType == SystemField.TypeOfField.PagesCaptured)
				{
					return dv.PagesCaptured.Value;
				}

				return null;
			}

			/// <summary>
			/// Returns the detail text for status system columns: the approval status details,
			/// using the same New fallback as the value reader, or the packet's completion status.
			/// Every other column gives "".
			/// </summary>
			public string GetDetailsByDocument(Document document)
			{
				if (FieldTypeEnum == TypeOfField.System)
				{
					SystemField sysField = new SystemField();
					if (SystemFieldType.HasValue)
					{
						if (SystemFieldType == SystemField.TypeOfField.ApprovalProcessStatus)
						{
							if (this.CustomGuid != null)
							{
								ApprovalProcessStatus result = new ApprovalProcessStatus();

								if (!result.LoadByApprovalProcessAndDocument(this.CustomGuid.Value, document.Id.Value))
								{
									ApprovalProcess ap = new ApprovalProcess();
									if (ap.LoadByPrimaryKey(this.CustomGuid.Value) && ap.DocTypeId.Value == document.DocTypeId.Value)
									{
										result = new ApprovalProcessStatus();
										result.StatusTypeEnum = ApprovalProcessStatus.TypeOfStatus.New;
									}
									else
									{
										return "";
									}
								}

								return result.Details;
							}
						}
						else if (SystemFieldType == SystemField.TypeOfField.PacketCompletionStatus)
						{
							if (this.CustomGuid != null)
							{
								string packetId = DocumentField.GetPacketTemplateKeyFieldValueByPacketTemplateAndDocument(this.CustomGuid.Value, document.Id.Value);

								if (!string.IsNullOrEmpty(packetId))
								{
									Packet p = new Packet(this.CustomGuid.Value, packetId);
									return p.CompletionStatus;
								}
								else
								{
									return "";
								}
							}
						}
					}
				}

				return "";
			}

			/// <summary>
			/// Reads a doc-type field value from a post-scan document. Empty FieldText gives null
			/// even for numeric and date fields. Non-DocType columns and fields not found give
			/// null.
			/// </summary>
			public object GetValueByPostScanDocument(PostScanDocument psDoc, bool returnText = false)
			{
				if (this.FieldTypeEnum == TypeOfField.DocType)
				{
					PostScanDocumentField docField = new PostScanDocumentField();
					if (docField.LoadByDocumentAndFieldName(psDoc.Id.Value, psDoc.DocTypeId.Value, this.OriginalKey))
					{
						string sResult = docField.FieldText;
						if (string.IsNullOrEmpty(docField.FieldText))
						{
							return null;
						}

						if (returnText)
						{
							return sResult;
						}
						else
						{
							switch (docField.UpToDocTypeFieldByDocTypeFieldId.DataTypeEnum)
							{
								case DocTypeFieldDataType.Numeric:
									return docField.FieldNumeric;

								case DocTypeFieldDataType.Date:
									return docField.FieldDate;

								default:
									return sResult;	// Text
							}
						}
					}
				}

				return null;
			}
			//-------------------------------------------------------------------------------------
			#endregion Helper Get methods to assist with populating DataGrid
			//-------------------------------------------------------------------------------------

			public System.Web.UI.Control GetControlForUI(bool useNonLocalizedValueForSystemType)
			{
				// A cached control is returned before the access check. Types that create no
				// control leave the cache null, so they are re-evaluated on every call.
				if (this._ControlForUI != null)
				{
					return this._ControlForUI;
				}
				else if (this.AllowUserAccess == false)
				{
					return null;
				}
				switch (this.FieldTypeEnum)
				{
					case TypeOfField.System:
						if (!SystemFieldType.HasValue)
						{
							return null;
						}
						switch (this.SystemFieldType.Value)
						{
							case SystemField.TypeOfField.LastModifiedByUser:
								// Each dropdown uses the column Key as its control ID and starts
								// with a blank item, which ClearControlForUI selects to clear the
								// filter.
								DropDownList dd = new DropDownList
								{
									Width = Unit.Percentage(100),
									CssClass = "dropDown",
									ID = this.Key
								};
								dd.Items.Add(new ListItem(""));
								UserCollection uc = new UserCollection();
								// Loads every user so that the list offers every DomainUserName as
								// a choice.
								uc.LoadAll();
								foreach (User u in uc)
								{
									dd.Items.Add(new ListItem(u.DomainUserName));
								}
								this._ControlForUI = dd;
								break;

							case SystemField.TypeOfField.ApprovalProcessStatus:
								DropDownList dd2 = new DropDownList
								{
									Width = Unit.Percentage(100),
									CssClass = "dropDown",
									ID = this.Key
								};
								dd2.Items.Add(new ListItem(""));

								string[] names = Enum.GetNames(typeof(ApprovalProcessStatus.TypeOfStatus));
								foreach (string name in names)
								{
									// In non-localized mode each item's value is the enum name,
									// and in localized mode the value equals the localized text.
									// Filter values must therefore be compared in the same mode.
									if (useNonLocalizedValueForSystemType)
									{
										dd2.Items.Add(new ListItem(LocalizedResources.ResourceManager.GetString("SR_ApprovalStatusType_" + name), name));
									}
									else
									{
										dd2.Items.Add(new ListItem(LocalizedResources.ResourceManager.GetString("SR_ApprovalStatusType_" + name)));
									}
								}
								this._ControlForUI = dd2;
								break;

							case SystemField.TypeOfField.PacketCompletionStatus:

								DropDownList dd3 = new DropDownList
								{
									Width = Unit.Percentage(100),
									CssClass = "dropDown",
									ID = this.Key
								};
								dd3.Items.Add(new ListItem(""));
								string[] names2 = Enum.GetNames(typeof(PacketCompletion.TypeOfCompletion));
								foreach (string name in names2)
								{
									if (useNonLocalizedValueForSystemType)
									{
										// Packet completion items follow the same rule, with texts
										// taken from the "SR_PacketCompletion_" resources.
										dd3.Items.Add(new ListItem(LocalizedResources.ResourceManager.GetString("SR_PacketCompletion_" + name), name));
									}
									else
									{
										dd3.Items.Add(new ListItem(LocalizedResources.ResourceManager.GetString("SR_PacketCompletion_" + name)));
									}
								}
								this._ControlForUI = dd3;
								break;
						}
						break;
				}

				return this._ControlForUI;
			}

			/// <summary>
			/// Resets only the approval status dropdown to its blank first item. Other cached
			/// controls keep their selection.
			/// </summary>
			public void ClearControlForUI()
			{
				if (this._ControlForUI != null)
				{
					switch (this.FieldTypeEnum)
					{
						case TypeOfField.System:
							if (!SystemFieldType.HasValue)
							{
								return;
							}
							switch (this.SystemFieldType.Value)
							{
								case SystemField.TypeOfField.ApprovalProcessStatus:
									DropDownList dd = ((DropDownList)this._ControlForUI);
									dd.SelectedIndex = 0;
									break;
							}
							break;
					}
				}
			}

			/// <summary>
			/// Setting Key also sets OriginalKey to the raw value, and then adds "dtf_" or "sys_"
			/// unless the value already starts with it. For example, DocType "Amount" becomes Key
			/// "dtf_Amount" with OriginalKey "Amount".
			/// </summary>
			public string Key
			{
				get
				{
					return this._Key;
				}
				set
				{
					this.OriginalKey = value;
					switch (this.FieldTypeEnum)
					{
						case TypeOfField.DocType:
							// Don't need any unique keys for DocType fields, they should all have unique
							//	names in the DB
							if (value.StartsWith(ColumnKeyDocTypeFieldPrefix))
							{
								// A value that already has the prefix keeps it in both Key and
								// OriginalKey, so OriginalKey is unprefixed only when the caller
								// passes an unprefixed key.
								this._Key = value;
							}
							else
							{
								this._Key = ColumnKeyDocTypeFieldPrefix + value;
							}
							break;

						case TypeOfField.Grid:
							this._Key = value;
							break;

						case TypeOfField.System:
							if (value.StartsWith(ColumnKeySystemFieldPrefix))
							{
								this._Key = value;
							}
							else
							{
								this._Key = ColumnKeySystemFieldPrefix + value;
							}
							break;

						default:
							this._Key = value;
							break;
					}
				}
			}

			/// <summary>
			/// An explicit header wins. Otherwise grid columns read "SR_ColumnHeader_" plus
			/// OriginalKey from resources. Status system columns use the named system field for
			/// their CustomGuid, other system columns read "SR_SystemFieldType_" plus OriginalKey,
			/// and doc-type columns show their field name.
			/// </summary>
			public string LocalizedHeader
			{
				get
				{
					if (!string.IsNullOrEmpty(this._Header))
					{
						return this._Header;
					}

					switch (this.FieldTypeEnum)
					{
						case TypeOfField.Grid:
							return LocalizedResources.ResourceManager.GetString(ColumnHeaderResourcePrefix + this.OriginalKey);

						case TypeOfField.System:
							if (SystemFieldType.HasValue)
							{
								switch (SystemFieldType.Value)
								{
									case SystemField.TypeOfField.ApprovalProcessStatus:
										if (this.CustomGuid != null)
										{
											SystemField sysField = new SystemField();
											if (sysField.LoadByApprovalProcess(this.CustomGuid.Value))
											{
												return sysField.Name;
											}
										}
										break;

									case SystemField.TypeOfField.PacketCompletionStatus:
										if (this.CustomGuid != null)
										{
											SystemField sysField = new SystemField();
											if (sysField.LoadByPacketTemplate(this.CustomGuid.Value))
											{
												return sysField.Name;
											}
										}
										break;
								}
							}

							// Because CustomGuid keeps OriginalKey as the base name, status
							// columns whose system field lookup fails still find their generic
							// resource.
							return LocalizedResources.ResourceManager.GetString("SR_SystemFieldType_" + this.OriginalKey);

						case TypeOfField.DocType:
							return this.OriginalKey;

						default:	// Should never hit this
							return "";
					}
				}
				set
				{
					// Trims the assigned header, so a header made only of whitespace becomes empty
					// and the getter falls back to the derived header.
					this._Header = value.Trim();
				}
			}

            /// <summary>
            /// Sorting or filtering in SQL needs both parts of a [table].[column] reference, so
            /// columns without a source, such as thumbnails, vote counts and details, are excluded.
            /// </summary>
            public bool IsSQLSortable
            {
                get
                {
                    return !string.IsNullOrEmpty(DataTable) && !string.IsNullOrEmpty(DataColumn);
                }
            }

            /// <summary>
            /// Lists which columns offer a filter. The shared catalog, type and received-date keys
            /// qualify, as do all doc-type fields, five system types and a set of grid name and
            /// approval keys. It reads SystemFieldType.Value, so a System column must have a type
            /// set.
            /// </summary>
            public bool IsFilterable
			{
				get
				{
					switch (this.Key)
					{
						case ColumnKeyForCatalog:
						case ColumnKeyForDocumentType:
						case ColumnKeyForDateReceived:
							return true;
					}

					if (FieldTypeEnum == TypeOfField.DocType)
					{
						return true;
					}

					if (FieldTypeEnum == TypeOfField.System)
					{
						switch (SystemFieldType.Value)
						{
							case SystemField.TypeOfField.DateModified:
							case SystemField.TypeOfField.FileSize:
							case SystemField.TypeOfField.VersionMajor:
							case SystemField.TypeOfField.DateCreated:
							case SystemField.TypeOfField.PagesCaptured:
								return true;
						}
					}

					if (FieldTypeEnum == TypeOfField.Grid)
					{
						switch (this.Key)
						{
							case ColumnKeyforDocumentName:
							case ColumnKeyForName:
							case ColumnKeyForApprovalProcessName:
							case ColumnKeyForApprovalProcessCurrentMember:
							case ColumnKeyForApprovalProcessStagePosition:
								return true;
						}
					}

					return false;
				}
			}

			public Guid? CustomGuid
			{
				get
				{
					return this._CustomGuid;
				}
				set
				{
					// The value is stored unwrapped from the nullable, so the assigned value must
					// not be null.
					this._CustomGuid = (Guid)value;

					if (FieldTypeEnum == TypeOfField.System
							&& SystemFieldType.HasValue
							&& (
							SystemFieldType.Value == SystemField.TypeOfField.ApprovalProcessStatus
							|| SystemFieldType.Value == SystemField.TypeOfField.PacketCompletionStatus
							))
					{
						string newKey = this.OriginalKey;
						// Status columns append the id in "N" form, 32 hex digits without hyphens,
						// to keep two columns for different processes or templates apart. For
						// example, "ApprovalProcessStatus" becomes "sys_ApprovalProcessStatus"
						// followed by the 32 digits.
						this.Key = newKey + value.Value.ToString("N");
						// The Key setter has just overwritten OriginalKey with the id-suffixed
						// value, so the base name is put back. Setting the id again then replaces
						// the suffix instead of stacking a second one.
						this.OriginalKey = newKey;
					}
				}
			}
		}

		#endregion
    }
}
