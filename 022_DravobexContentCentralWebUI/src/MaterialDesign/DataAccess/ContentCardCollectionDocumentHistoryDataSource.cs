/*
 * Builds paged content cards for one document's version history, with rows filtered by the current
 * user's id and the primary grid type taken from session. The constructor reads that grid type,
 * GetTotalFiles counts matching versions once, and GetContentCardsByPage loads one page of
 * DocumentVersion rows and turns each into a ContentCard. For each card it picks a details text by
 * action type, shares thumbnail ids through a caller-owned dictionary, fills one metadata entry
 * per configured field, and adds actions only to major versions. ConvertXmlFieldsToString uses ref
 * arguments so the field-info map is built once per page, not once per row. Table view is switched
 * off for this grid.
 */
using Dravobex.ASPNET.Controls.MaterialDesign.Base;
using Dravobex.ASPNET.Controls.MaterialDesign.Components;
using Dravobex.ContentCentral.BusinessObjects;
using static Dravobex.ContentCentral.BusinessObjects.GridColumn;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;
using Dravobex.ContentCentral.WebUI.Action;
using Dravobex.ContentCentral.WebUI.Base;
using Dravobex.ContentCentral.WebUI.DocumentHistory;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Base;
using Dravobex.ContentCentral.WebUI.MaterialDesign.DataAccess.Base;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Utility;
using Dravobex.ContentCentral.WebUI.Model.Utility;
using EntitySpaces.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using Dravobex.ContentCentral.BusinessObjects.Utility;

namespace Dravobex.ContentCentral.WebUI.MaterialDesign.DataAccess
{
	using Dravobex.ContentCentral.WebUI.Properties;
	public class ContentCardCollectionDocumentHistoryDataSource : ContentCardCollectionDocumentDataSource, IDontFilterOverride
	{
		/// <summary>
		/// Grid type read from session and passed to the paged load; it keeps the enum's default
		/// value when the session has no entry.
		/// </summary>
		private TypeOfGrid _contentLocation;

		/// <summary>
		/// The base is always set up as a DocumentHistory grid, with null for the arguments this
		/// class does not use.
		/// </summary>
		public ContentCardCollectionDocumentHistoryDataSource(Page page, User currentUser, Guid? documentId, HttpSessionState sessionState) : base(page, currentUser, documentId, null, sessionState, TypeOfGrid.DocumentHistory, null, null)
		{
			// Checked for null first because unboxing a null session value to the enum would
			// throw.
			if (sessionState[WebSessionKeys.WebSession_TypeOfGrid_PrimaryGridType] != null)
			{
				this._contentLocation = (TypeOfGrid)sessionState[WebSessionKeys.WebSession_TypeOfGrid_PrimaryGridType];
			}
		}

		/// <summary>
		/// Returns an empty collection whatever the filters are, so the history grid offers no
		/// doc-type list.
		/// </summary>
		public override DocTypeCollection GetDocTypesInDataset(ColumnFilters2 filters)
		{
			return new DocTypeCollection();
		}

		public override int GetTotalFiles()
		{
			// The count is queried on the first call and then reused for as long as
			// TotalFilesCached stays non-null; _documentId must have a value or .Value throws.
			if (TotalFilesCached == null)
			{
				TotalFilesCached = new int?(DocumentVersionCollection.GetCountByUser(this._documentId.Value, ((esUser)this._currentUser).Id.Value, this._filters, this.Fields));
			}
			return TotalFilesCached.Value;
		}

		public override List<ContentCard> GetContentCardsByPage(int pageNumber, int pageSize, ref Dictionary<Guid, string> distinctThumbnailPathsFromDataset)
		{
			List<ContentCard> cards = new List<ContentCard>();
			DocumentVersionCollection historyItems = new DocumentVersionCollection();
			// pageNumber is zero-based here and one-based in the load call, so pageNumber 0 asks
			// for page 1.
			historyItems.LoadAllVersionsByUserPaged(_documentId.Value, ((esUser)_currentUser).Id.Value, _contentLocation, 1 + pageNumber, pageSize, this._dataOrder.DataTable, this._dataOrder.DataColumn, this._dataOrder.Custom, this._dataOrder.Descending, this._filters, this.Fields, new esQueryItem[0]);

			// These locals are page-wide caches shared by every row in the loop below: the current
			// major version, workflow settings and the field-info map with its resolved flag.
			DocumentVersion CurrentVersionDocumentInstance = null;
			WorkflowSettings _WorkflowSettings = new WorkflowSettings();
			Dictionary<string, DocumentFieldFormatter.FieldInfo> _fieldInfoMap = null;
			Boolean _fieldInfoMapResolved = false;
			foreach (DocumentVersion historyItem in historyItems)
			{
				ContentCard currentDisplay = MaterialDesignUserControlWrapper.GetMaterialDesignUserControlByPageAndWrapperVirtualPath<ContentCard>(this._page, "~/MaterialDesign/UserControlWrappers/ContentCardWrapper.ascx");
				currentDisplay.ID = ComponentHelper.GetContentCardIdForGuid(historyItem.Id.Value);

				var doc = historyItem.UpToDocumentByDocumentId;
				var docType = doc.UpToDocTypeByDocTypeId;
				var catalog = docType.UpToCatalogByCatalogId;

				DocumentVersionFile docVersionFile = null;
				// Only major versions (minor number 0) get a file, which later drives the item
				// name, the thumbnail and the file-type overlay.
				if (historyItem.VersionMinor.Value == 0)
				{
					docVersionFile = historyItem.DocumentVersionFile;
				}

				//For optimization purposes (reduce # of DB calls), we'll retrieve doc current version 
				//	major instance only once (when it hasn't yet been loaded)
				if (CurrentVersionDocumentInstance == null)
				{
					// Loaded only for the first row, using that row's document; if there is no
					// current major version id, the instance is left unloaded.
					CurrentVersionDocumentInstance = new DocumentVersion();
					Guid? currentVersionDocId = Document.GetDocCurrentVersionMajorId(doc.Id.Value);
					if (currentVersionDocId.HasValue)
					{
						CurrentVersionDocumentInstance.LoadByPrimaryKey(currentVersionDocId.Value);
					}
				}

				ContentItemHelper.AddDocumentIdToContentCardByContentItemId(ref currentDisplay, historyItem.Id.Value, doc.Id.Value, false);

				// The stored action name is parsed case-insensitively; a name that is not an
				// ActionEnum member makes Enum.Parse throw.
				DocumentVersion.ActionEnum actionType = (DocumentVersion.ActionEnum)Enum.Parse(typeof(DocumentVersion.ActionEnum), historyItem.ActionType, true);
				string actionType_Text = actionType.GetLocalizedDescription();
				// Action types with no case in the switch below keep this empty details text.
				string actionType_Details = "";

				switch (actionType)
				{
					// Field-change actions are formatted through ConvertXmlFieldsToString, which
					// needs the shared map and flag by ref so the map is built once.
					case DocumentVersion.ActionEnum.Creation:
						actionType_Details = ConvertXmlFieldsToString(historyItem, ref _fieldInfoMap,
							ref _fieldInfoMapResolved);
						break;
					case DocumentVersion.ActionEnum.Properties:
						actionType_Details = ConvertXmlFieldsToString(historyItem, ref _fieldInfoMap,
							ref _fieldInfoMapResolved);
						break;
					case DocumentVersion.ActionEnum.DocumentCreatedFromTemplate:
						//Changing this to display a set of Key-Value Pair Fields like the others,
						//	versus most recently (just a filename still stored in XML)
						actionType_Details = ConvertXmlFieldsToString(historyItem, ref _fieldInfoMap,
							ref _fieldInfoMapResolved);
						break;
					case DocumentVersion.ActionEnum.Copy:
						actionType_Details = ConvertXmlFieldsToString(historyItem, ref _fieldInfoMap,
							ref _fieldInfoMapResolved);
						break;
					case DocumentVersion.ActionEnum.Move:
						actionType_Details = ConvertXmlFieldsToString(historyItem, ref _fieldInfoMap,
							ref _fieldInfoMapResolved);
						break;
					case DocumentVersion.ActionEnum.ApprovalProcessStepAssigned:
						// Approval, work-queue and indexing actions each turn their XML key-value
						// pairs into text through their own XmlToDetails helper.
						actionType_Details = ApprovalProcessStep.XmlToDetails(historyItem.XmlKeyValuePairs);
						break;
					case DocumentVersion.ActionEnum.ApprovalProcessStepCanceled:
						actionType_Details = ApprovalProcessStep.XmlToDetails(historyItem.XmlKeyValuePairs);
						break;
					case DocumentVersion.ActionEnum.ApprovalProcessStepReassigned:
						actionType_Details = ApprovalProcessStep.XmlToDetails(historyItem.XmlKeyValuePairs);
						break;
					case DocumentVersion.ActionEnum.ApprovalRequestExpired:
						actionType_Details = DocumentRetentionPolicy.XmlToDetails(historyItem.XmlKeyValuePairs);
						break;
					case DocumentVersion.ActionEnum.ApprovalStepCompleted:
						actionType_Details = ApprovalProcessStep.XmlToDetails(historyItem.XmlKeyValuePairs);
						break;
					case DocumentVersion.ActionEnum.ApprovalStepDelegated:
						actionType_Details = ApprovalProcessStep.XmlToDetails(historyItem.XmlKeyValuePairs);
						break;
					case DocumentVersion.ActionEnum.ApprovalStepError:
						actionType_Details = ApprovalProcessStep.XmlToDetails(historyItem.XmlKeyValuePairs);
						break;
					case DocumentVersion.ActionEnum.WorkQueueItemCanceled:
						actionType_Details = WorkQueueDocument.XmlToDetails(historyItem.XmlKeyValuePairs);
						break;
					case DocumentVersion.ActionEnum.WorkQueueItemCompleted:
						actionType_Details = WorkQueueDocument.XmlToDetails(historyItem.XmlKeyValuePairs);
						break;
					case DocumentVersion.ActionEnum.WorkQueueItemForceUnassigned:
						actionType_Details = WorkQueueDocument.XmlToDetails(historyItem.XmlKeyValuePairs);
						break;
					case DocumentVersion.ActionEnum.WorkQueueItemUnassigned:
						actionType_Details = WorkQueueDocument.XmlToDetails(historyItem.XmlKeyValuePairs);
						break;
					case DocumentVersion.ActionEnum.IndexingError:
						actionType_Details = Document.XmlToDetails(historyItem.XmlKeyValuePairs);
						break;
					case DocumentVersion.ActionEnum.DocumentIndexed:
						actionType_Details = Document.XmlToDetails(historyItem.XmlKeyValuePairs);
						break;
					case DocumentVersion.ActionEnum.IndexingInProgress:
						actionType_Details = Document.XmlToDetails(historyItem.XmlKeyValuePairs);
						break;
					case DocumentVersion.ActionEnum.WorkflowWired:
						actionType_Details = Document.XmlToDetails(historyItem.XmlKeyValuePairs);
						break;
				}

				currentDisplay.Info0_PrimaryText = DocumentHistoryHelper.GetItemName(historyItem, docVersionFile);
				// Thumbnail paths get one Guid each for the whole dataset. For example, if two
				// versions share path P, the first adds a new Guid G for P and the second finds P
				// and reuses G, so both cards point to ThumbnailHandler?id=G. A new Guid is made
				// even when it is then thrown away.
				if (docVersionFile != null && docVersionFile.DocumentVersionThumbnail != null)
				{
					string thumbPath = docVersionFile.DocumentVersionThumbnail.ThumbnailPath;
					Guid thumbPathGuid = Guid.NewGuid();
					if (distinctThumbnailPathsFromDataset.ContainsValue(thumbPath))
					{
						thumbPathGuid = distinctThumbnailPathsFromDataset.Where(t => t.Value == thumbPath).First().Key;
					}
					else
					{
						distinctThumbnailPathsFromDataset.Add(thumbPathGuid, thumbPath);
					}
					currentDisplay.ThumbnailLocation = VirtualPathUtility.ToAbsolute(String.Format("~/ThumbnailHandler?id={0}", thumbPathGuid));
					currentDisplay.EnableThumbnailOverlay = true;
					currentDisplay.SetOverlayFileTypeByFilename(docVersionFile.BaseName);
				}
				// Only major versions can be selected; a null minor number is not equal to 0, so
				// it also blocks selection.
				currentDisplay.AllowSelect = historyItem.VersionMinor == 0;
				// The secondary text is HTML, with the catalog and doc type on separate lines, and
				// both names are also stored as server-side metadata.
				currentDisplay.Info0_SecondaryText = catalog.Name + "<br />" + docType.Name;
				currentDisplay.AddServerSideMetadataToCard(new ContentCardMetadata(ServerSideMetadataName_Catalog, catalog.Name));
				currentDisplay.AddServerSideMetadataToCard(new ContentCardMetadata(ServerSideMetadataName_DocType, docType.Name));

				//Retrieving the XML Section of DocProps to use its DisplayTimeComponentOfDateInDocumentLists property value
				DocPropsSettings docPropsSettings = new DocPropsSettings();
				// Adds one metadata entry per configured field, in field order, using the special
				// keys below and falling back to the column's own lookup.
				foreach (ColumnInfo col in Fields.Items)
				{
					string colValue = string.Empty;
					switch (col.Key)
					{
						case "DateCreated":
							colValue = LocalContentCardCollectionDataSource.GetDateAsString((DateTimeOffset)(historyItem.CreatedUtc.Value.ToLocalTime()));
							break;

						case "V":
							// Built from the stored numbers, so major 2 and minor 1 show as "2.1".
							colValue = String.Format("{0}.{1}", historyItem.VersionMajor.Value, historyItem.VersionMinor.Value);
							break;

						case "User":
							if (_WorkflowSettings.HideUserOnWorkflowGeneratedDocumentHistoryEntries)
							{
								if (historyItem.CreatedByWorkflow.HasValue)
								{
									if (historyItem.CreatedByWorkflow.Value)
									{
										// continue skips AddMetadataToCard, so the card has no
										// User entry at all rather than an empty one.
										continue;
									}
								}
							}
							colValue = historyItem.DomainUserName;
							break;

						case "Action":
							colValue = actionType_Text;
							break;

						case "Details":
							//Adding additional context about the current history entry if created by workflow
							if (historyItem.CreatedByWorkflow.Value)
							{
								colValue = Resources.dochistory_VersionHistoryWorkflowIdentifier + " " + actionType_Details;
							}
							else
							{
								colValue = actionType_Details;
							}
							break;

						default:
							// Any other field is read from the document and the version, and the
							// DocProps setting decides whether dates show their time part; a null
							// result leaves the value empty.
							object objColumnValue = col.GetValueByDocumentAndDocumentVersion(doc, historyItem, false, true, true, false, docPropsSettings.DisplayTimeComponentOfDateInDocumentLists);
							if (objColumnValue != null)
							{
								colValue = objColumnValue.ToString();
							}
							break;
					}
					this.AddMetadataToCard(col, colValue, currentDisplay);
				}

				// Major versions always get a download action; email and edit are added only when
				// the major number matches the current one. With a current 3.0, row 3.0 gets all
				// three, 2.0 gets download only, and 2.1 has its action bar hidden.
				if (historyItem.VersionMinor.Value == 0)
				{
					DownloadHelper.AddDownloadDynamicActionToCard(currentDisplay, historyItem.Id.Value);

					if (CurrentVersionDocumentInstance != null)
					{
						if (historyItem.VersionMajor == CurrentVersionDocumentInstance.VersionMajor.Value)
						{
							EmailHelper.AddEmailDynamicActionToCard(currentDisplay, historyItem.Id.Value);
							Dravobex.ContentCentral.WebUI.Action.EditHelper.AddEditDynamicActionToCard(currentDisplay, historyItem.Id.Value);
						}
					}
				}
				else
				{
					currentDisplay.HideActionBar = true;
				}

				cards.Add(currentDisplay);
			}
			return cards;
		}

		/// <summary>
		/// Parses the version's XML fields by name and formats them as plain text. On the first
		/// call it builds the map from the doc type of this version's document, or from Guid.Empty
		/// when that is missing, and then sets the flag. From then on, rows on the same page reuse
		/// that map even if it came back null.
		/// </summary>
		private static string ConvertXmlFieldsToString(DocumentVersion docVersion,
						ref Dictionary<string, DocumentFieldFormatter.FieldInfo> fieldInfoMap,
						ref Boolean fieldInfoMapResolved)
		{
			var historyItemFields = Document.XmlToFieldsByName(docVersion.XmlKeyValuePairs);
			if (!fieldInfoMapResolved)
			{
				Guid currentDocTypeId = docVersion.UpToDocumentByDocumentId != null
						&& docVersion.UpToDocumentByDocumentId.DocTypeId != null
							? docVersion.UpToDocumentByDocumentId.DocTypeId.Value
							: Guid.Empty;
				fieldInfoMap = DocumentFieldFormatter.BuildFieldInfoMap(currentDocTypeId);
				//This boolean ref param. ensure we don't make another unnecesarily call here in the for loop
				fieldInfoMapResolved = true;
			}
			return DocumentFieldFormatter.FormatFieldsAsPlainText(historyItemFields, fieldInfoMap);
		}

        /// <summary>
        /// Always false, so this grid never offers table view.
        /// </summary>
        public override bool TableViewAllowed
        {
			get
			{
				//We need to hide table view button because it's not supported for doc Details > History
				return false;
			}
        }
	}
}
