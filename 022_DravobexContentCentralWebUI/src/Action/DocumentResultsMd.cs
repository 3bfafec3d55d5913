/*
 * Builds an export DataSet of grid results for the user signed in to the session. GenerateResults
 * resolves that user with GetCurrentUser and picks the content card data source for the grid type.
 * It then takes one of three paths. A large export with async support is deferred: details go into
 * context.Items and null is returned. Otherwise, with async support, it collects document and line
 * item IDs and hands them to ExportDataSetGenerator. Without async support, it builds a flat text
 * DataTable from the data source's cards, using CreateNewTextDataColumn for every column.
 */
namespace Dravobex.ContentCentral.WebUI.Action
{
    using System;
    using System.Linq;
    using System.Collections.Generic;
    using System.Text;
    using System.Web;
    using System.Web.UI;
    using System.Collections.Specialized;
    using System.Data;
    using Dravobex.ASPNET.Controls.MaterialDesign;
    using Dravobex.ContentCentral.BusinessObjects;
    using static Dravobex.ContentCentral.BusinessObjects.GridColumn;
    using Dravobex.ASPNET.Controls.MaterialDesign.Components;
    using Dravobex.ASPNET.Controls.MaterialDesign.DataAccess;
    using Dravobex.ContentCentral.BusinessObjects.ResourceFiles;
    using Dravobex.ContentCentral.BusinessObjects.Web;
    using Dravobex.ContentCentral.WebUI.Base;
    using Dravobex.ContentCentral.WebUI.MaterialDesign.DataAccess;
    using Dravobex.ContentCentral.WebUI.MaterialDesign.DataAccess.Base;
    using Dravobex.ContentCentral.WebUI.PacketList;
    using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;
    using System.Web.SessionState;

    public static class DocumentResultsMd
    {
        /// <summary>
        /// Returns null both when the session holds no user ID and when LoadByPrimaryKey finds no
        /// matching record, so a caller sees the same result for a signed-out session and a stale
        /// ID.
        /// </summary>
        public static User GetCurrentUser(HttpContext context)
        {
            // Unboxing a missing session entry to Guid? gives null rather than throwing, which
            // lets the HasValue check below handle the signed-out case.
            var userId = (Guid?)context.Session[WebSessionKeys.WebSession_AuthenticatedUser_Id_Guid_nullable];
            if (!userId.HasValue)
            {
                return null;
            }

            var user = new User();
            if (!user.LoadByPrimaryKey(userId.Value))
            {
                return null;
            }

            return user;
        }

        // =====

		// Version 7.6.8791
		// Added ability to filter by doc type field-based permission limitations
		//		Not implemented for
		//			- DocHistory (badDocType of history table)
		//			- CodingQueue (bad docType in view)
		//			- AdminCodingQueue (bad docType in view)
		//			- Folder Browser (bad docType in view)
		//			- Packets (bad docType in view)

        public static DataSet GenerateResults(TypeOfGrid gridType, HttpContext context, bool supportsAsync = false, bool includeLineItems = true)
        {
            // Only the non-async path fills this table; both async branches return before it is
            // used.
            var resultsTable = new System.Data.DataTable();

            ContentCardCollectionDocumentDataSource cardCollection;

            // Without a user the method returns null. A deferred async export also returns null,
            // so only the AsyncExportInfo entry in context.Items tells those two outcomes apart.
            User currentUser = GetCurrentUser(context);
            if (currentUser == null)
            {
                return null;
            }

            // The Page only hosts the data source constructors and is disposed when this block
            // ends, after the switch has assigned cardCollection.
            using (var dummyPage = new System.Web.UI.Page())
            {
                // Each grid type maps to exactly one data source. Most receive the page, the user,
                // a null third argument and the session; only history, folder browsing and packets
                // read extra input from the query string.
                switch (gridType)
                {
                    case TypeOfGrid.DocumentHistory:
                        NameValueCollection nvc = context.Request.QueryString;
                        // The document GUID comes from the query string and may be null; it goes
                        // to the history data source unchanged.
                        Guid? docGuid = KeyValueUtility.GetDocumentHistoryDocGuidFromCollection(nvc);
                        cardCollection = new ContentCardCollectionDocumentHistoryDataSource(dummyPage, currentUser, docGuid, context.Session);
                        break;

                    case TypeOfGrid.BrowseCatalog:
                        // The encrypted parent folder string is passed through as is; nothing here
                        // decrypts or checks it.
                        string encryptedParentFolderInfo = KeyValueUtility.GetEncryptedParentFolderInfoFromCollection(context.Request.QueryString);
                        cardCollection = new ContentCardCollectionFolderBrowserDataSource(dummyPage, currentUser, null, encryptedParentFolderInfo, context.Session);
                        break;

                    case TypeOfGrid.PacketSearch:
                        int nPacketRevision = 0;
                        bool bRevisionSpecified = true;
                        // Only the revision-specified flag filled by PacketHelper goes on to the
                        // packet data source, together with the packet it returns.
                        Packet packet = PacketHelper.GetPacketFromFormData(context.Request.QueryString, out nPacketRevision, out bRevisionSpecified);

                        cardCollection = new ContentCardCollectionPacketDataSource(dummyPage, currentUser, packet, context.Session, bRevisionSpecified);
                        break;

                    case TypeOfGrid.FieldOnlySearch:
                        cardCollection = new ContentCardCollectionFieldOnlySearchDataSource(dummyPage, currentUser, null, context.Session);
                        break;

                    case TypeOfGrid.CheckedOut:
                        cardCollection = new ContentCardCollectionCheckedOutDataSource(dummyPage, currentUser, null, context.Session);
                        break;

                    case TypeOfGrid.ApprovalQueue:
                        cardCollection = new ContentCardCollectionApprovalQueueDataSource(dummyPage, currentUser, null, context.Session);
                        break;

                    case TypeOfGrid.AdminApprovalQueue:
                        cardCollection = new ContentCardCollectionAdminApprovalQueueDataSource(dummyPage, currentUser, null, context.Session);
                        break;

                    case TypeOfGrid.ReviewApprovalQueue:
                        cardCollection = new ContentCardCollectionReviewApprovalQueueDataSource(dummyPage, currentUser, null, context.Session);
                        break;

                    case TypeOfGrid.HistoryApprovalQueue:
                        cardCollection = new ContentCardCollectionHistoryApprovalQueueDataSource(dummyPage, currentUser, null, context.Session);
                        break;

                    case TypeOfGrid.WorkQueue:
                        cardCollection = new ContentCardCollectionWorkQueueDataSource(dummyPage, currentUser, null, context.Session);
                        break;

                    case TypeOfGrid.AdminWorkQueue:
                        cardCollection = new ContentCardCollectionAdminWorkQueueDataSource(dummyPage, currentUser, null, context.Session);
                        break;

                    case TypeOfGrid.Retention:
                        cardCollection = new ContentCardCollectionRetentionPoliciesDataSource(dummyPage, currentUser, null, context.Session);
                        break;

                    case TypeOfGrid.AdminCodingQueue:
                        cardCollection = new ContentCardCollectionAdminCodingQueueDataSource(dummyPage, currentUser, null, context.Session);
                        break;

                    case TypeOfGrid.CodingQueue:
                        cardCollection = new ContentCardCollectionCodingQueueDataSource(dummyPage, currentUser, null, context.Session);
                        break;

                    case TypeOfGrid.Search:
                        cardCollection = new ContentCardCollectionSearchDataSource(dummyPage, currentUser, null, context.Session, null);
                        break;

                    case TypeOfGrid.Favorites:
                        cardCollection = new ContentCardCollectionFavoritesDataSource(dummyPage, currentUser, null, context.Session);
                        break;

                    case TypeOfGrid.SignatureQueue:
                        cardCollection = new ContentCardCollectionSignatureQueueDataSource(dummyPage, currentUser, null, context.Session);
                        break;

                    case TypeOfGrid.SignatureQueueDocsAwaitingSignatures:
                        cardCollection = new ContentCardCollectionSignatureQueueDocsAwaitingSignaturesDataSource(dummyPage, currentUser, null, context.Session);
                        break;

                    default:
                        // Every other grid type throws, so past this switch cardCollection is
                        // always assigned.
                        throw new NotImplementedException("Unexpected export type.");
                }
            }

            if (supportsAsync)
            {
                // Counting comes first so large exports can be deferred without loading cards. For
                // example, 500 files meets the threshold and defers, while 499 falls through to
                // the synchronous ID path.
                int numFiles = cardCollection.GetTotalFiles();
                if (numFiles >= 500)
                {
                    // The caller finds the grid type, file count and user under the
                    // "AsyncExportInfo" key of the current request's Items and can tell this
                    // deferral apart from the null returned for a missing user.
                    context.Items["AsyncExportInfo"] = new
                    {
                        GridType = gridType,
                        NumFiles = numFiles,
                        User = currentUser
                    };
                    return null;
                }
            }

            // Reached only with fewer than 500 files. Both branches below return, so the DataTable
            // code after this block runs only when supportsAsync is false.
            if (supportsAsync)
            {
				List<Guid> resultDocIds = new List<Guid>();

				// Version 7.5.8140
				// Now load document IDs for approval steps rather than calling metaLib
				// to get the documents, which fails due to using DocumentV

				List<Guid> resultDocLineItemIds = null;

				// These grids list workflow records such as steps, completions, work items,
				// checkouts and signature sessions. Their IDs come from dedicated collections
				// rather than from the card data source.
				bool includesWorkflowStepData = (
						gridType == TypeOfGrid.ApprovalQueue ||
						gridType == TypeOfGrid.AdminApprovalQueue ||
						gridType == TypeOfGrid.ReviewApprovalQueue ||
						gridType == TypeOfGrid.HistoryApprovalQueue ||
						gridType == TypeOfGrid.WorkQueue ||
						gridType == TypeOfGrid.AdminWorkQueue ||
						gridType == TypeOfGrid.CheckedOut ||
						gridType == TypeOfGrid.SignatureQueue ||
						gridType == TypeOfGrid.SignatureQueueDocsAwaitingSignatures);

				if (includesWorkflowStepData)
				{
					// For the other grid types this list stays null and is passed to
					// GenerateFromDocumentIds as null.
					resultDocLineItemIds = new List<Guid>();

					var docPropsSettings = new DocPropsSettings();
					// The limiting field GUID is null when the setting is off. Only the user-level
					// loaders (CheckedOut, ApprovalQueue, WorkQueue) receive it and the user's
					// assigned field values; the admin, review, history and signature loaders do
					// not.
					var fieldGuidForDynamicLimitationValues = (docPropsSettings.EnableFieldForLimitingPermissions ? docPropsSettings.GlobalDocTypeFieldIdForLimitingPermissions : null);
					var userAssignedFieldValues = currentUser.UserDocTypePermissionLimitingFieldValueCollectionByUserId
												.Select(fv => fv.FieldValue)
												.ToArray();
					// The card data source's filters and field definitions go to each loader, so
					// the exported rows follow the grid's column filters.
					var columnFilters = cardCollection.Filters;
					var columnInfoCollection = cardCollection.Fields;
					switch (gridType)
					{
						case TypeOfGrid.CheckedOut:
							var docs = new DocumentCheckedOutCollection();
							// Page 1 with a page size of int.MaxValue loads every matching row at
							// once. For checked-out documents the line item ID is the document ID
							// itself.
							docs.LoadByUserPaged(currentUser.Id.Value, null, 1, int.MaxValue, DocTypeFieldDataType.Date, new DocumentVersionFile().es.Source, DocumentVersionFile.ColumnNames.BaseName, null, false, fieldGuidForDynamicLimitationValues, userAssignedFieldValues, columnFilters, columnInfoCollection);
							foreach (DocumentCheckedOut doc in docs)
							{
								if (doc.DocumentId.HasValue)
								{
									resultDocIds.Add(doc.DocumentId.Value);
									resultDocLineItemIds.Add(doc.DocumentId.Value);
								}
							}
							break;

						case TypeOfGrid.ApprovalQueue:
							var steps = new ApprovalProcessStepCollection();
							steps.LoadByUserPaged(currentUser.Id.Value, null, 1, int.MaxValue, DocTypeFieldDataType.Date, new ApprovalProcessStep().es.Source, ApprovalProcessStep.ColumnNames.CreatedUtc, null, false, fieldGuidForDynamicLimitationValues, userAssignedFieldValues, columnFilters, columnInfoCollection);
							foreach (ApprovalProcessStep step in steps)
							{
								if (step.DocumentId.HasValue)
								{
									resultDocIds.Add(step.DocumentId.Value);
									// Each step adds its document ID with no de-duplication. A
									// document with two pending steps therefore appears twice in
									// resultDocIds, paired with two different step IDs.
									resultDocLineItemIds.Add(step.Id.Value);
								}
							}
							break;

						case TypeOfGrid.AdminApprovalQueue:
							var adminSteps = new ApprovalProcessStepCollection();
							// ROWACCESS_NOTE: Under ApprovalProcessStepQuery's QueryAsAdminPaged, rows will filter by user's approval queues and not row access.
							adminSteps.LoadByAdminPaged(currentUser.Id.Value, null, 1, int.MaxValue, DocTypeFieldDataType.Date, new ApprovalProcessStep().es.Source, ApprovalProcessStep.ColumnNames.CreatedUtc, null, false, columnFilters, columnInfoCollection);
							foreach (ApprovalProcessStep adminStep in adminSteps)
							{
								if (adminStep.DocumentId.HasValue)
								{
									resultDocIds.Add(adminStep.DocumentId.Value);
									resultDocLineItemIds.Add(adminStep.Id.Value);
								}
							}
							break;

						case TypeOfGrid.ReviewApprovalQueue:
							var reviewSteps = new ApprovalProcessStepCollection();
							// ROWACCESS_NOTE: Under ApprovalProcessStepQuery's QueryAsReviewPaged, rows will filter by user's approval queues and not row access.
							reviewSteps.LoadByReviewPaged(currentUser.Id.Value, null, null, null, 1, int.MaxValue, DocTypeFieldDataType.Date, new ApprovalProcessStep().es.Source, ApprovalProcessStep.ColumnNames.CreatedUtc, null, false, columnFilters, columnInfoCollection);
							foreach (ApprovalProcessStep reviewStep in reviewSteps)
							{
								if (reviewStep.DocumentId.HasValue)
								{
									resultDocIds.Add(reviewStep.DocumentId.Value);
									resultDocLineItemIds.Add(reviewStep.Id.Value);
								}
							}
							break;

						case TypeOfGrid.HistoryApprovalQueue:
							var completions = new ApprovalProcessCompletionCollection();
							// ROWACCESS_NOTE: Under ApprovalProcessCompletionQuery's QueryAsAdminPaged, rows will filter by user's approval queues and not row access.
							completions.LoadByAdminPaged(currentUser.Id.Value, null, 1, int.MaxValue, DocTypeFieldDataType.Date, new ApprovalProcessCompletion().es.Source, ApprovalProcessCompletion.ColumnNames.EndDateUtc, null, false, columnFilters, columnInfoCollection);
							foreach (ApprovalProcessCompletion completion in completions)
							{
								if (completion.DocumentId.HasValue)
								{
									resultDocIds.Add(completion.DocumentId.Value);
									resultDocLineItemIds.Add(completion.Id.Value);
								}
							}
							break;

						case TypeOfGrid.WorkQueue:
							var work = new WorkQueueDocumentCollection();
							// The user's work queue items carry their own IDs, which become the
							// line item IDs, while DocumentId gives the exported document.
							work.LoadByUserPaged(currentUser.Id.Value, null, null, null, 1, int.MaxValue, DocTypeFieldDataType.Date, new DocumentVersionFile().es.Source, DocumentVersionFile.ColumnNames.BaseName, null, false, fieldGuidForDynamicLimitationValues, userAssignedFieldValues, columnFilters, columnInfoCollection);
							foreach (WorkQueueDocument doc in work)
							{
								if (doc.DocumentId.HasValue)
								{
									resultDocIds.Add(doc.DocumentId.Value);
									resultDocLineItemIds.Add(doc.Id.Value);
								}
							}
							break;

						case TypeOfGrid.AdminWorkQueue:
							var adminWork = new WorkQueueDocumentCollection();
							// ROWACCESS_NOTE: Under WorkQueueDocumentQuery's QueryAsAdminPaged, rows will filter by user's approval queues and not row access.
							adminWork.LoadByAdminPaged(currentUser.Id.Value, null, null, 1, int.MaxValue, DocTypeFieldDataType.Date, new DocumentVersionFile().es.Source, DocumentVersionFile.ColumnNames.BaseName, null, false, columnFilters, columnInfoCollection);
							foreach (WorkQueueDocument doc in adminWork)
							{
								if (doc.DocumentId.HasValue)
								{
									resultDocIds.Add(doc.DocumentId.Value);
									resultDocLineItemIds.Add(doc.Id.Value);
								}
							}
							break;

						case TypeOfGrid.SignatureQueue:
							SignatureSessionSignatoryCollection signatures = new SignatureSessionSignatoryCollection();
							// A session can have several signatories, so this collection may
							// repeat a session ID. The loop below keeps each session ID once,
							// using a linear Contains check.
							signatures.LoadForUnsubmittedSessionsByUserPaged(currentUser.Id.Value, null, 1, int.MaxValue, DocTypeFieldDataType.Date, new SignatureSessionSignatory().es.Source, SignatureSessionSignatory.ColumnNames.Id, null, false, columnFilters, columnInfoCollection);
							List<Guid> stepIds = new List<Guid>();
							foreach (var ss in signatures)
							{
								if (ss.SignatureSessionId.HasValue)
								{
									if (!stepIds.Contains(ss.SignatureSessionId.Value))
									{
										stepIds.Add(ss.SignatureSessionId.Value);
									}
								}
							}
							// Above, stepIds is really a list of session IDs.
							// Here, get ALL sessions where the id in the list of session IDs (Id field) in case the signatory gets separated from the session
							// Also note that Id is used for sorting. Not for any other purpose. Could have used CreatedUtc
							for (int i = 0; i < stepIds.Count; i += 250)
							{
								var subset250 = stepIds.Skip(i).Take(250).ToList();
								StringBuilder sb = new StringBuilder();
								sb.Append("SELECT [Id], [DocumentId] FROM [SignatureSession] WHERE [Id] IN (");
								var commandParams = new EntitySpaces.Interfaces.esParameters();
								for (int n = 0; n < subset250.Count; n++)
								{
									if (n > 0)
									{
										sb.Append(",");
									}
									sb.AppendFormat("@p{0}", n);
									commandParams.Add("p" + n.ToString(), subset250[n]);
								}
								sb.Append(")");
								// Only DocumentId is read from each returned row. resultDocIds
								// follows the query rows while the line item list is the session
								// list, so the two lists are built independently.
								var stprocola = DocumentSCollection.LoadFromSql(sb.ToString(), commandParams);
								foreach (var docSproc in stprocola)
								{
									if (docSproc.DocumentId.HasValue)
									{
										resultDocIds.Add(docSproc.DocumentId.Value);
									}
								}
							}
							// Above, have all sessions by document ID
							// Below, the session IDs serve as the line item IDs
							resultDocLineItemIds = stepIds;
							break;

						case TypeOfGrid.SignatureQueueDocsAwaitingSignatures:
							var queueSessions = new SignatureSessionCollection();
							// The whole user object goes to this loader, which applies the doc
							// type permission check itself. Session IDs serve as line item IDs.
							queueSessions.LoadIncompleteSessionsForWhichUserHasDocTypePermissionPaged(currentUser, null, 1, int.MaxValue, DocTypeFieldDataType.Date, new SignatureSession().es.Source, SignatureSession.ColumnNames.Id, null, false, columnFilters, columnInfoCollection);
							foreach (SignatureSession ss in queueSessions)
							{
								if (ss.DocumentId.HasValue)
								{
									resultDocIds.Add(ss.DocumentId.Value);
									resultDocLineItemIds.Add(ss.Id.Value);
								}
							}
							break;
					}
				}
				else
				{
					// In the below section, the DocumentIds come from the DocumentVersionFile cards which were collected from each DocumentV
					var folderCards = cardCollection.GetContentCardsByPage(0, int.MaxValue, out ContentCardCollectionDataSource.CountInfo count);
					foreach (ContentCard card in folderCards)
					{
						// Folder cards are skipped, and an ObjectValue that does not parse as a
						// Guid is dropped without error.
						if (!card.IsFolder)
						{
							if (card.ObjectValue != null)
							{
								string documentVersionId = card.ObjectValue.ToString();
								if (!string.IsNullOrEmpty(documentVersionId))
								{
									if (Guid.TryParse(documentVersionId, out Guid nDocumentId))
									{
										resultDocIds.Add(nDocumentId);
									}
								}
							}
						}
					}
				}
				// Coding queues use the post-scan generator, which receives neither the line item
				// IDs nor the includeLineItems flag.
				if (gridType == TypeOfGrid.CodingQueue || gridType == TypeOfGrid.AdminCodingQueue)
				{
					return ExportDataSetGenerator.GenerateFromPostScanDocumentIds(resultDocIds, gridType, currentUser);
				}
				else
				{
					return ExportDataSetGenerator.GenerateFromDocumentIds(resultDocIds, gridType, currentUser, includeLineItems, resultDocLineItemIds);
				}
			}

            // The first three columns sit at indexes 0, 1 and 2 (name, catalog, document type),
            // and the row fill below writes them by position.
            DataColumnCollection cols = resultsTable.Columns;
            cols.Add(CreateNewTextDataColumn(LocalizedResources.SR_ColumnHeader_Name));
            cols.Add(CreateNewTextDataColumn(LocalizedResources.SR_ColumnHeader_Catalog));
            cols.Add(CreateNewTextDataColumn(LocalizedResources.SR_ColumnHeader_DocumentType));

            // Field columns are added in Grid, System, then DocType order, keyed by field Key so
            // that card metadata can be matched by key. A key already present is not added again.
            var typeOfFields = new TypeOfField[] { TypeOfField.Grid, TypeOfField.System, TypeOfField.DocType };
            foreach (var typeOfField in typeOfFields)
            {
                foreach (var columnInfo in cardCollection.Fields.Items.Where(x => x.FieldTypeEnum == typeOfField))
                {
                    if (!cols.Contains(columnInfo.Key))
                    {
                        cols.Add(CreateNewTextDataColumn(columnInfo.Key));
                    }
                }
            }

            ContentCardCollectionDataSource.CountInfo totalRows;
            // All cards load in one page; folder cards are skipped when rows are filled.
            var cards = cardCollection.GetContentCardsByPage(0, int.MaxValue, out totalRows);

            foreach (var card in cards)
            {
                if (!card.IsFolder)
                {
                    // Rows.Add() with no values starts every cell at the column default of an
                    // empty string, so metadata a card lacks leaves that cell as "".
                    var dataRow = resultsTable.Rows.Add();
                    IEnumerable<ContentCardMetadata> allMetadata = card.GetAllClientMetadata();

                    dataRow[0] = card.Info0_PrimaryText;
                    // Catalog and document type are looked up by name in the server-side metadata,
                    // not the client metadata.
                    dataRow[1] = card.GetServerSideMetadata("Catalog").Value;
                    dataRow[2] = card.GetServerSideMetadata("DocType").Value;

                    foreach (var md in allMetadata)
                    {
                        // In theory, allMetadata could have a column that is not in the list of cols.
                        // But won't be the case so long as ALL metadata for a call gets added above in the collection declarations.

                        if (cols.Contains(md.Key))
                        {
                            // Metadata whose key matches no column is ignored.
                            dataRow[md.Key] = md.Value;
                        }
                    }
                }
            }
            // Below, set column names on all system and document type fields.
            // Otherwise, using the DataTable's duplicate column names of "custom data" 
            // and "field data" is confusing to the user.
            // Start with beginning of collection and go through each column
            foreach (var columnInfo in cardCollection.Fields.Items)
            {
                string sColName = "";
                switch (columnInfo.FieldTypeEnum)
                {
                    case TypeOfField.Grid:
                        // Grid fields keep their Key as the column name.
                        break;
                    case TypeOfField.DocType:
                        // A DocType field with header "Amount" becomes the localized field prefix
                        // followed by " Amount".
                        sColName = string.Format(LocalizedResources.SR_FieldColon + " {0}", columnInfo.LocalizedHeader);
                        // If that display name already exists, the rename is skipped and the
                        // column keeps its Key, which avoids a duplicate column name.
                        if (!cols.Contains(sColName))
                        {
                            cols[columnInfo.Key].ColumnName = sColName;
                        }
                        break;
                    case TypeOfField.System:
                        // System fields get the localized system prefix, under the same
                        // skip-if-taken rule as document type fields.
                        sColName = string.Format(LocalizedResources.SR_SystemFieldColon + " {0}", columnInfo.LocalizedHeader);
                        if (!cols.Contains(sColName))
                        {
                            cols[columnInfo.Key].ColumnName = sColName;
                        }
                        break;
                }
            }

            // By giving this datatable a name, the results show using the proper name instead of just 'Table'                
            resultsTable.TableName = gridType + "Item";

            // The DataSet holds exactly one table, under the name "ContentCentral".
            DataSet dataSet = new DataSet("ContentCentral");
            dataSet.Tables.Add(resultsTable);
            return dataSet;
        }

        /// <summary>
        /// Columns are strings that reject DBNull and default to "". A missing value therefore
        /// shows as an empty string, and assigning DBNull.Value throws NoNullAllowedException.
        /// </summary>
        private static DataColumn CreateNewTextDataColumn(string columnName)
        {
            return new DataColumn(columnName, typeof(string))
            {
                AllowDBNull = false,
                DefaultValue = "",
            };
        }
    }
}
