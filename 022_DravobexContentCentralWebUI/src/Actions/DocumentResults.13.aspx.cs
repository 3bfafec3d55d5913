/*
 * Fills the page's shared results table dtResults one page at a time for five views: approval
 * history, the user coding queue, the admin coding queue, catalog folder browsing and packet
 * search. Each method runs the same way, apart from an early exit in packet search when no packet
 * is set. If the grid wgResults1 exists, it first asks the business layer for a filtered total,
 * stores it in recordTotal, calls SetGridTotalPages and writes a localized count label. It then
 * loads one SQL page sorted by dataOrder and builds one DataRow per entity, with columns following
 * ColumnInfoItems. Known column keys are filled straight from related entities, other keys go
 * through ColumnInfo helpers, and null values leave the cell unset.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using Infragistics.Web.UI.GridControls;
 
using Dravobex.ContentCentral.BusinessObjects;
using static Dravobex.ContentCentral.BusinessObjects.GridColumn;
using Dravobex.ContentCentral.BusinessObjects.ResourceFiles;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;
using Dravobex.NetExt;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.WebUI.Actions
{
	public partial class DocumentResults : SecurityBasePage
	{
		#region CREATING THE DATA FUNCTIONS
		/// <summary>
		/// Lists approval process completions for the current user through the admin queries,
		/// narrowed by docTypeId when one is given. The count and the paged load take the same
		/// user, doc type, filters and column set, so the total agrees with the rows returned.
		/// </summary>
		public void GetDataSet_HistoryApprovalQueue(int sqlPageNumber, int pageSize, ColumnFilters2 columnFilters, bool addHiddenData, Guid? docTypeId)
		{
			// The total, page count and label are only computed when the grid control is present;
			// without it, only the rows are loaded.
			if (wgResults1 != null)
			{
				this.recordTotal = ApprovalProcessCompletionCollection.GetCountByAdmin(
					this.currentUserId,
					docTypeId,
					columnFilters, this.ColumnInfoItems);

				SetGridTotalPages();

				// "N0" groups thousands with no decimals, so a total of 12345 shows as "12,345"
				// under an en-US culture.
				this.labelResults.Text = string.Format(GetLocalResourceObject("SR_CompletionCount").ToString(),
					this.recordTotal.ToString("N0"));
			}

			ApprovalProcessCompletionCollection obj = new ApprovalProcessCompletionCollection();
			// The page slice comes from sqlPageNumber and pageSize, and the sort field, table,
			// column, custom flag and direction all come from dataOrder.
			obj.LoadByAdminPaged(
				this.currentUserId,
				docTypeId,
				sqlPageNumber,
				pageSize,
				this.dataOrder.FieldDataType,
				this.dataOrder.DataTable,
				this.dataOrder.DataColumn,
				this.dataOrder.Custom,
				this.dataOrder.Descending,
				columnFilters, this.ColumnInfoItems);

			foreach (ApprovalProcessCompletion completion in obj)
			{
				// Each completion is resolved to its document, and then to that document's current
				// major version, which costs extra loads for every row on the page.
				Document document = completion.UpToDocumentByDocumentId;

				DocumentVersion documentCurrent = new DocumentVersion();
				documentCurrent.LoadCurrentMajor(document.Id.Value);
				DocumentVersionFile file = documentCurrent.DocumentVersionFile;

				DataRow dataRowNewItem = this.dtResults.NewRow();

				if (addHiddenData)
				{
					// ToString("N") writes a Guid as 32 hex digits without hyphens, which is the
					// form stored in every hidden id field.
					dataRowNewItem[this.fldDocTypeId] = document.DocTypeId.Value.ToString("N");
					dataRowNewItem[this.fldDocId] = document.Id.Value.ToString("N");
					dataRowNewItem[this.fldDocVersionId] = documentCurrent.Id.Value.ToString("N");
					// Here the custom id carries the completion's own id, not a document id, so a
					// row action can find the completion itself.
					dataRowNewItem[this.fldCustomId] = completion.Id.Value.ToString("N");
					dataRowNewItem[this.fldSearchResultEncoded] = "";
					dataRowNewItem[this.fldQueueType] = "";
				}

				foreach (ColumnInfo columnInfo in this.ColumnInfoItems.Items)
				{
					object value = null;

					switch (columnInfo.Key)
					{
						// When the file has no thumbnail record, value stays null and the cell is
						// left unset.
						case "Thumbnail":
							// the thumbnail is a special case; we need to obtain it differently here

							if (file.DocumentVersionThumbnail != null)
							{
								string thumbnail = file.DocumentVersionThumbnail.ThumbnailPath;

								// this checks to see if the thumbnail display has been turned off for this doc type. If so, returns the hard coded string to display no thumbnail.
								if (!document.UpToDocTypeByDocTypeId.EnableThumbnails.Value)
									thumbnail = DocumentResults.disabledThumbnail;

								value = thumbnail;
                            }
                            break;

                        case "Name":
                            value = file.BaseName;
                            break;

                        case "ApprovalProcess":
                            value = completion.ApprovalProcessName;
                            break;

                        case "Action":
                            value = completion.CompletionType;
                            break;

                        case "CompletedBy":
                            value = completion.CompletionDomainUserName;
                            break;

                        case "Duration":
                            // Subtracting the two UTC times gives a TimeSpan, so a start of 09:00
                            // and an end of 10:30 pass 1:30 to GetTextDuration; .Value throws if
                            // either date is null.
                            value = this.GetTextDuration(completion.EndDateUtc.Value - completion.StartDateUtc.Value);
                            break;

                        case "StartDate":
                            // ToLocalTime converts with the web server's time zone, not the
                            // browser's.
                            value = completion.StartDateUtc.Value.ToLocalTime();
                            break;

                        case "EndDate":
                            value = completion.EndDateUtc.Value.ToLocalTime();
                            break;

                        case "Catalog":
                            value = document.UpToDocTypeByDocTypeId.UpToCatalogByCatalogId.Name;
                            break;

                        case "DocumentType":
                            value = document.UpToDocTypeByDocTypeId.Name;
                            break;

                        // Any other key, such as a custom index field, is resolved by ColumnInfo
                        // from the document and its current version.
                        default:
                            value = columnInfo.GetValueByDocumentAndDocumentVersion(
                                document,
                                documentCurrent, false, this.ThisIsForSaveAllResults, this.ThisIsForSaveAllResults,
                                false,false);
                            break;
                    }

					// A null value leaves the cell as DBNull instead of writing null into it.
					if (value != null)
					{
						dataRowNewItem[columnInfo.Key] = value;
					}
				}

				this.dtResults.Rows.Add(dataRowNewItem);
			}
		}

		/// <summary>
		/// Lists captured (post-scan) items for the current user within quickLinkId, using the
		/// per-user count and load queries.
		/// </summary>
		public void GetDataSet_CodingQueue(int sqlPageNumber, int pageSize, ColumnFilters2 columnFilters, bool addHiddenData)
		{
			if (wgResults1 != null)
			{
				this.recordTotal = PostScanDocumentCollection.GetCountByUser(
					this.currentUserId,
					this.quickLinkId,
					columnFilters, this.ColumnInfoItems);

				SetGridTotalPages();

				this.labelResults.Text = string.Format(GetLocalResourceObject("SR_DocumentsCount").ToString(),
					this.recordTotal.ToString("N0"));
			}

			PostScanDocumentCollection obj = new PostScanDocumentCollection();

            // Following 3 lines for deleted capture queue doc scenario
            if (this.wgResults1 != null && sqlPageNumber > this.GridTotalPages) 
            {
                // This clamp reads GridTotalPages after SetGridTotalPages has run for the new
                // total. If there are 2 pages and page 3 is requested, page 2 is loaded; a value
                // of 0 requests page 0.
                sqlPageNumber = this.GridTotalPages;
            }

			obj.LoadByUserPaged(
				this.currentUserId,
				this.quickLinkId,
				sqlPageNumber,
				pageSize,
				this.dataOrder.FieldDataType,
				this.dataOrder.DataTable,
				this.dataOrder.DataColumn,
				this.dataOrder.Custom,
				this.dataOrder.Descending,
				columnFilters, this.ColumnInfoItems);

			foreach (PostScanDocument postScanDocument in obj)
			{
				DataRow dataRowNewItem = this.dtResults.NewRow();

				if (addHiddenData)
				{
					dataRowNewItem[this.fldDocTypeId] = postScanDocument.DocTypeId.Value.ToString("N");
					// Captured items carry no document or version id here, so the post-scan id
					// goes into the custom id and the queue type is kept for row actions.
					dataRowNewItem[this.fldDocId] = "";
					dataRowNewItem[this.fldDocVersionId] = "";
					dataRowNewItem[this.fldCustomId] = postScanDocument.Id.Value.ToString("N");
					dataRowNewItem[this.fldSearchResultEncoded] = "";
					dataRowNewItem[this.fldQueueType] = postScanDocument.QueueType;
				}

				foreach (ColumnInfo columnInfo in this.ColumnInfoItems.Items)
				{
					object value = null;

					switch (columnInfo.Key)
					{
						case "Thumbnail":
							// The thumbnail comes from the post-scan item's own thumbnail
							// relation, not from a document version file.
							if (postScanDocument.PostScanDocumentThumbnail != null)
							{
								string thumbnail = postScanDocument.PostScanDocumentThumbnail.
									ThumbnailPath;

								// this checks to see if the thumbnail display has been turned off for this doc type. If so, returns the hard coded string to display no thumbnail.
								if (!postScanDocument.UpToDocTypeByDocTypeId.EnableThumbnails.Value)
									thumbnail = DocumentResults.disabledThumbnail;

								value = thumbnail;
							}
							break;

						case "DateCaptured":
							value = postScanDocument.CreatedUtc.Value.ToLocalTime();
							break;

						case "PagesCaptured":
							// The page count is stored as formatted text, so 1200 becomes "1,200"
							// and the cell holds a string.
							value = postScanDocument.PagesCaptured.Value.ToString("N0");
							break;

						case "Catalog":
							// A Guid.Empty doc type means the item has not been assigned a type
							// yet. In that case the literal "&lt;undefined&gt;" is shown instead
							// of following the relation.
							if (postScanDocument.DocTypeId == Guid.Empty)
							{
								// The text is HTML-escaped so the grid shows the angle brackets
								// literally.
								value = "&lt;undefined&gt;";
							}
							else
							{
								value = postScanDocument.UpToDocTypeByDocTypeId.UpToCatalogByCatalogId.Name;
							}
							break;

						case "DocumentType":
							// The same empty-type check keeps DocumentType from following a
							// relation that has no doc type behind it.
							if (postScanDocument.DocTypeId == Guid.Empty)
							{
								value = "&lt;undefined&gt;";
							}
							else
							{
								value = postScanDocument.UpToDocTypeByDocTypeId.Name;
							}
							break;

						case "Document":
							// Only the file name is shown, so "C:\scan\batch1\page.tif" becomes
							// "page.tif".
							value = Path.GetFileName(postScanDocument.DocumentPath);
							break;

						default:
							value = columnInfo.GetValueByPostScanDocument(postScanDocument, false);
							break;
					}

					if (value != null)
					{
						dataRowNewItem[columnInfo.Key] = value;
					}
				}

				this.dtResults.Rows.Add(dataRowNewItem);
			}
		}

		/// <summary>
		/// Same flow as GetDataSet_CodingQueue, but it uses the admin count and load queries and
		/// adds a User column for the item's owner.
		/// </summary>
		public void GetDataSet_AdminCodingQueue(int sqlPageNumber, int pageSize, ColumnFilters2 columnFilters, bool addHiddenData)
		{
			if (wgResults1 != null)
			{
				this.recordTotal = PostScanDocumentCollection.GetCountByAdmin(
					  this.currentUserId,
					  this.quickLinkId,
					  columnFilters, this.ColumnInfoItems);

				SetGridTotalPages();

				this.labelResults.Text = string.Format(GetLocalResourceObject("SR_DocumentsCount").ToString(),
					this.recordTotal.ToString("N0"));
			}

			PostScanDocumentCollection obj = new PostScanDocumentCollection();

            // Following 3 lines for deleted capture queue doc scenario
            if (this.wgResults1 != null && sqlPageNumber > this.GridTotalPages)
            {
                // This clamp works as in the user queue, so a page that is gone after a deletion
                // falls back to the last page that remains.
                sqlPageNumber = this.GridTotalPages;
            }

			obj.LoadByAdminPaged(
				this.currentUserId,
				this.quickLinkId,
				sqlPageNumber,
				pageSize,
				this.dataOrder.FieldDataType,
				this.dataOrder.DataTable,
				this.dataOrder.DataColumn,
				this.dataOrder.Custom,
				this.dataOrder.Descending,
				columnFilters, this.ColumnInfoItems);

			foreach (PostScanDocument postScanDocument in obj)
			{
				DataRow dataRowNewItem = this.dtResults.NewRow();

				if (addHiddenData)
				{
					dataRowNewItem[this.fldDocTypeId] = postScanDocument.DocTypeId.Value.ToString("N");
					dataRowNewItem[this.fldDocId] = "";
					dataRowNewItem[this.fldDocVersionId] = "";
					dataRowNewItem[this.fldCustomId] = postScanDocument.Id.Value.ToString("N");
					dataRowNewItem[this.fldSearchResultEncoded] = "";
					dataRowNewItem[this.fldQueueType] = postScanDocument.QueueType;
				}

				foreach (ColumnInfo columnInfo in this.ColumnInfoItems.Items)
				{
					object value = null;

					switch (columnInfo.Key)
					{
						case "Thumbnail":
							if (postScanDocument.PostScanDocumentThumbnail != null)
							{
								string thumbnail = postScanDocument.PostScanDocumentThumbnail.
									ThumbnailPath;

								// this checks to see if the thumbnail display has been turned off for this doc type. If so, returns the hard coded string to display no thumbnail.
								if (!postScanDocument.UpToDocTypeByDocTypeId.EnableThumbnails.Value)
									thumbnail = DocumentResults.disabledThumbnail;

								value = thumbnail;
							}
							break;

						case "DateCaptured":
							value = postScanDocument.CreatedUtc.Value.ToLocalTime();
							break;

						case "PagesCaptured":
							value = postScanDocument.PagesCaptured.Value.ToString("N0");
							break;

						case "User":
							// The owner's user name is read through the item's UserId relation.
							value = postScanDocument.UpToUserByUserId.UserName;
							break;

						case "Catalog":
							if (postScanDocument.DocTypeId == Guid.Empty)
							{
								value = "&lt;undefined&gt;";
							}
							else
							{
								value = postScanDocument.UpToDocTypeByDocTypeId.UpToCatalogByCatalogId.Name;
							}
							break;

						case "DocumentType":
							if (postScanDocument.DocTypeId == Guid.Empty)
							{
								value = "&lt;undefined&gt;";
							}
							else
							{
								value = postScanDocument.UpToDocTypeByDocTypeId.Name;
							}
							break;

						case "Document":
							value = Path.GetFileName(postScanDocument.DocumentPath);
							break;

						default:
							value = columnInfo.GetValueByPostScanDocument(postScanDocument, false);
							break;
					}

					if (value != null)
					{
						dataRowNewItem[columnInfo.Key] = value;
					}
				}

				this.dtResults.Rows.Add(dataRowNewItem);
			}
		}

		/// <summary>
		/// Lists document version files under browsePath, filtered by the work-queue and
		/// approval-process hide settings, the created-by check and the permission-limiting doc
		/// type field.
		/// </summary>
		public void GetDataSet_BrowseCatalog(int sqlPageNumber, int pageSize, ColumnFilters2 columnFilters, bool addHiddenData)
		{
			if (this.wgResults1 != null)
			{
				// The count must receive the same filter arguments as LoadByFolderPaged below, or
				// the page count would not match the rows returned.
				this.recordTotal = DocumentVersionFileCBCollection.GetCountByFolder(
					  this.currentUserId,
					  this.quickLinkId,
					  this.browsePath,
					  this.wqSettings.HideFromSystem,
					  this.apSettings.HideFromSystem,
					  this.folderSettings.CheckCreatedByWhenLoadingCatalogList ,
					  docPropsSettings.EnableFieldForLimitingPermissions ? docPropsSettings.GlobalDocTypeFieldIdForLimitingPermissions : (Guid?) null,
					  currentUser.UserDocTypePermissionLimitingFieldValueCollectionByUserId.Select(fv => fv.FieldValue).ToArray(), 
					  columnFilters, this.ColumnInfoItems);

				SetGridTotalPages();

				this.labelResults.Text = string.Format(GetLocalResourceObject("SR_DocumentsCount").ToString(),
					this.recordTotal.ToString("N0"));
			}

			DocumentVersionFileCBCollection obj = new DocumentVersionFileCBCollection();
			// Besides the shared filters, the load also passes the collection's own query columns
			// for name, version id, base name, catalog, doc type and file size.
			obj.LoadByFolderPaged(
				this.currentUserId,
				this.quickLinkId,
				this.browsePath,
				sqlPageNumber,
				pageSize,
				this.dataOrder.FieldDataType,
				this.dataOrder.DataTable,
				this.dataOrder.DataColumn,
				this.dataOrder.Custom,
				this.dataOrder.Descending,
				this.wqSettings.HideFromSystem,
				this.apSettings.HideFromSystem,
				this.folderSettings.CheckCreatedByWhenLoadingCatalogList ,
				docPropsSettings.EnableFieldForLimitingPermissions ? docPropsSettings.GlobalDocTypeFieldIdForLimitingPermissions : (Guid?)null,
				currentUser.UserDocTypePermissionLimitingFieldValueCollectionByUserId.Select(fv => fv.FieldValue).ToArray(),
				columnFilters, this.ColumnInfoItems,
				obj.Query.DocName,
				obj.Query.DocumentVersionId,
				obj.Query.BaseName,
				obj.Query.CatalogName,
				obj.Query.DocTypeName,
				obj.Query.FileSize);

			foreach (DocumentVersionFileCB thisItem in obj)
			{
				// The version and document are reached through relations on the loaded item, so
				// the row shows the version that item points to, not a fresh current-major lookup.
				DocumentVersion documentCurrent = thisItem.UpToDocumentVersion;
				Document document = documentCurrent.UpToDocumentByDocumentId;
				DocumentVersionThumbnail thumbnail = new DocumentVersionThumbnail();
				// The thumbnail is loaded with the version id as its key; when success is false,
				// the Thumbnail cell is left unset.
				var success = thumbnail.LoadByPrimaryKey(documentCurrent.Id.Value);

				DataRow dataRowNewItem = this.dtResults.NewRow();

				if (addHiddenData)
				{
					dataRowNewItem[this.fldDocTypeId] = document.DocTypeId.Value.ToString("N");
					dataRowNewItem[this.fldDocId] = document.Id.Value.ToString("N");
					dataRowNewItem[this.fldDocVersionId] = documentCurrent.Id.Value.ToString("N");
					// Browse rows have no queue or completion record, so the custom id is empty.
					dataRowNewItem[this.fldCustomId] = "";
					dataRowNewItem[this.fldSearchResultEncoded] = "";
					dataRowNewItem[this.fldQueueType] = "";
				}

				foreach (ColumnInfo columnInfo in this.ColumnInfoItems.Items)
				{
					object value = null;

					switch (columnInfo.Key)
					{
						case "Thumbnail":
							// the thumbnail is a special case; we need to obtain it differently here

							if (success)
							{
								string thumbnailPath = thumbnail.ThumbnailPath;

								// this checks to see if the thumbnail display has been turned off for this doc type. If so, returns the hard coded string to display no thumbnail.
								if (!document.UpToDocTypeByDocTypeId.EnableThumbnails.Value)
									thumbnailPath = DocumentResults.disabledThumbnail;

								value = thumbnailPath;
							}
							break;

						
						case "Document":
							// Name, catalog and doc type come from columns already on the loaded
							// item, with no further relation loads.
							value = thisItem.BaseName;
							break;

						case "Catalog":
							value = thisItem.CatalogName;
							break;

						case "DocumentType":
							value = thisItem.DocTypeName;
							break;

						default:
							value = columnInfo.GetValueByDocumentAndDocumentVersion(
								document,
								documentCurrent,false, this.ThisIsForSaveAllResults, this.ThisIsForSaveAllResults,
								false,false);
							break;
					}

					if (value != null)
					{
						dataRowNewItem[columnInfo.Key] = value;
					}
				}

				this.dtResults.Rows.Add(dataRowNewItem);
			}
		}

		/// <summary>
		/// Lists the packet's documents that the user may search ("AllowDocSearch"), then adds
		/// placeholder rows for doc types the packet still lacks.
		/// </summary>
		public void GetDataSet_PacketSearch(int sqlPageNumber, int pageSize, ColumnFilters2 columnFilters, bool addHiddenData)
		{
			if (this.packet == null)
			{
				// Without a packet, the method returns before any rows, totals or labels are
				// touched.
				return;
			}

			// This stays false unless the grid branch runs, finds records, and the template
			// requires at least one doc type.
			bool packetIsComplete = false;

			if (this.wgResults1 != null)
			{
				this.recordTotal = DocumentCollection.GetCountByPacketAndUserAndPermission(
					  this.packet,
					  this.currentUserId,
					  "AllowDocSearch",
					  this.wqSettings.HideFromSystem,
					  this.apSettings.HideFromSystem,
					  columnFilters,
					  this.ColumnInfoItems);

				SetGridTotalPages();

				// The count label and completion status are only shown when there are results and
				// the packet template requires doc types; otherwise labelResults is not set here.
				if (this.recordTotal > 0 && PacketTemplate.GetRequiredDocTypesCount(this.packet.PacketTemplateId) > 0)
				{
					this.labelResults.Text = string.Format(GetLocalResourceObject("SR_DocumentsCount").ToString(),
					  this.recordTotal.ToString("N0"));
					
					this.lblPacketCompletion.Visible = true;

					packetIsComplete = this.packet.IsComplete;

					this.lblPacketCompletion.Text = packetIsComplete ?
						GetLocalResourceObject("SR_PacketComplete").ToString() :
						GetLocalResourceObject("SR_PacketIncomplete").ToString();
				}
			}
			
			DocumentCollection documentCollection = new DocumentCollection();
			documentCollection.LoadByPacketAndUserAndPermissionPaged(
				this.packet,
				this.currentUserId,
				"AllowDocSearch",
				sqlPageNumber,
				pageSize,
				this.dataOrder.FieldDataType,
				this.dataOrder.DataTable,
				this.dataOrder.DataColumn,
				this.dataOrder.Custom,
				this.dataOrder.Descending,
				this.wqSettings.HideFromSystem,
				this.apSettings.HideFromSystem,
				columnFilters, this.ColumnInfoItems);

			foreach (Document document in documentCollection)
			{
				DocumentVersion documentCurrent = new DocumentVersion();
				documentCurrent.LoadCurrentMajor(document.Id.Value);
				DocumentVersionFile file = documentCurrent.DocumentVersionFile;

				DocumentVersion documentOld = new DocumentVersion();

				DataRow dataRowNewItem = this.dtResults.NewRow();

				if (addHiddenData)
				{
					dataRowNewItem[this.fldDocId] = document.Id.Value.ToString("N");
					dataRowNewItem[this.fldDocVersionId] = documentCurrent.Id.Value.ToString("N");
					dataRowNewItem[this.fldDocTypeId] = document.DocTypeId.Value.ToString("N");
					// Document rows carry the packet template id in the custom id.
					dataRowNewItem[this.fldCustomId] = this.packet.PacketTemplateId.ToString("N");
					dataRowNewItem[this.fldSearchResultEncoded] = "";
					dataRowNewItem[this.fldQueueType] = "";
				}

				foreach (ColumnInfo columnInfo in this.ColumnInfoItems.Items)
				{
					object value = null;

					switch (columnInfo.Key)
					{
						case "Thumbnail":
							// the thumbnail is a special case; we need to obtain it differently here

							if (file.DocumentVersionThumbnail != null)
							{
								string thumbnail = file.DocumentVersionThumbnail.ThumbnailPath;

								// this checks to see if the thumbnail display has been turned off for this doc type. If so, returns the hard coded string to display no thumbnail.
								if (!document.UpToDocTypeByDocTypeId.EnableThumbnails.Value)
									thumbnail = DocumentResults.disabledThumbnail;

								value = thumbnail;
                            }
							break;

						
						case "Document":
							value = file.BaseName;
							break;

						case "Catalog":
							value = document.UpToDocTypeByDocTypeId.UpToCatalogByCatalogId.Name;
							break;

						case "DocumentType":
							value = document.UpToDocTypeByDocTypeId.Name;
							break;

						default:
							value = columnInfo.GetValueByDocumentAndDocumentVersion(
								document,
								documentCurrent, false, this.ThisIsForSaveAllResults, this.ThisIsForSaveAllResults,
								false,false);
							break;
					}

					if (value != null)
					{
						dataRowNewItem[columnInfo.Key] = value;
					}
				}

				this.dtResults.Rows.Add(dataRowNewItem);
			}

			// Missing-type rows are added after the documents on this page, but only when the page
			// has documents and the packet was not marked complete. Because packetIsComplete stays
			// false when the grid is absent, this also runs in that case, and
			// LoadMissingDocTypesByPacket decides which types are listed.
			if (!packetIsComplete && documentCollection.Count > 0)
			{
				DocTypeCollection missingTypes = new DocTypeCollection();
				missingTypes.LoadMissingDocTypesByPacket(this.packet);
				foreach (DocType missingType in missingTypes)
				{
					DataRow missingRow = dtResults.NewRow();

					if (addHiddenData)
					{
						missingRow[this.fldDocId] = "";
						missingRow[this.fldDocVersionId] = "";
						missingRow[this.fldDocTypeId] = missingType.Id.Value.ToString("N");
						// The "DisableSelect" marker in the custom id sets placeholder rows apart
						// from real documents.
						missingRow[this.fldCustomId] = "DisableSelect";
						missingRow[this.fldSearchResultEncoded] = "";
						missingRow[this.fldQueueType] = "";
					}

					foreach (ColumnInfo columnInfo in this.ColumnInfoItems.Items)
					{
						object value = null;

						switch (columnInfo.Key)
						{
							case "Thumbnail":
								// An empty string, not null, is written so the placeholder's
								// thumbnail cell is set to blank instead of DBNull.
								value = "";
								break;

							case "Document":
								// The localized pattern is filled with the missing type's name to
								// form the document cell text.
								value = string.Format(LocalizedResources.SR_DocumentResults_PacketSearch_MissingDocument, missingType.Name);
								break;

							case "Catalog":
								value = missingType.UpToCatalogByCatalogId.Name;
								break;

							case "DocumentType":
								value = missingType.Name;
								break;

							default:
								// Only doc-type field columns get the "missing" text; all other
								// columns on a placeholder row stay unset.
								if (columnInfo.FieldTypeEnum == TypeOfField.DocType)
								{
									value = LocalizedResources.SR_DocumentResults_PacketSearch_Missing;
								}
								break;
						}

						if (value != null)
						{
							missingRow[columnInfo.Key] = value;
						}
					}

					this.dtResults.Rows.Add(missingRow);
				}
			}
		}
		#endregion
	}
}
