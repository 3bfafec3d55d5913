/*
 * Turns the current user's approval queue into Material Design content cards. Each page of
 * approval process steps is loaded for the user and optional document, using the current sort
 * order, the filters and the user's doc-type limiting field values. Each step becomes a
 * ContentCard with thumbnail, status border, field metadata and approve, reject and other actions.
 * GetTotalFiles and GetDocTypesInDataset query the same step set with the same limiting arguments,
 * so counts and doc-type lists match the pages. The thumbnail dictionary passed by reference is
 * shared across calls, so each thumbnail path maps to one Guid in the handler URL.
 */
using System;
using System.Linq;
using System.Web;
using System.Data;
using System.Web.UI;
using System.Web.SessionState;
using System.Collections.Generic;
using EntitySpaces.Interfaces;
using Dravobex.ASPNET.Controls.MaterialDesign.Base;
using Dravobex.ASPNET.Controls.MaterialDesign.Components;
using Dravobex.ContentCentral.BusinessObjects;
using static Dravobex.ContentCentral.BusinessObjects.GridColumn;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;
using Dravobex.ContentCentral.WebUI.PacketList;
using Dravobex.ContentCentral.WebUI.ApprovalQueue;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Utility;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Base;
using Dravobex.ContentCentral.WebUI.MaterialDesign.DataAccess.Base;
using Dravobex.ContentCentral.WebUI.Action;
using Dravobex.ContentCentral.WebUI.Favorites;

namespace Dravobex.ContentCentral.WebUI.MaterialDesign.DataAccess
{
    using Dravobex.ContentCentral.WebUI.Properties;
    /// <summary>
    /// Approval-queue variant of the document card data source: it reports itself as a queue and
    /// replaces loading, counting and column layout with queries over approval process steps.
    /// </summary>
    public class ContentCardCollectionApprovalQueueDataSource : ContentCardCollectionDocumentDataSource
    {
        public override bool IsAnApprovalQueue
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Read by every query below: when EnableFieldForLimitingPermissions is off, null is passed
        /// in place of the global doc-type field id, while the user's limiting field values are
        /// still passed.
        /// </summary>
        private DocPropsSettings _docPropSettings = new DocPropsSettings();

        #region Constructors

        /// <summary>
        /// Passes TypeOfGrid.ApprovalQueue to the base and null for the three other arguments this
        /// queue does not supply.
        /// </summary>
        public ContentCardCollectionApprovalQueueDataSource(
            Page page,
            User currentUser,
            Guid? documentId,
            HttpSessionState sessionState
        )
        : base(page, currentUser, documentId, null, sessionState, TypeOfGrid.ApprovalQueue, null, null)
        {
        }
        #endregion


        #region Static Functions

        #endregion

        #region Abstract Override

        /// <summary>
        /// Retrieves a list of unique DocTypes in the dataset. 
        /// </summary>
        /// <returns></returns>
        public override DocTypeCollection GetDocTypesInDataset(ColumnFilters2 filters)
        {
            // Doc types come from the current user's approval process steps rather than from
            // documents, filtered by the same limiting field and values as the card pages; the
            // last argument is passed as null.
            DocTypeCollection dtc = new DocTypeCollection();
            dtc.LoadByApprovalProcessSteps(
                _currentUser.Id.Value,
                _docPropSettings.EnableFieldForLimitingPermissions ? _docPropSettings.GlobalDocTypeFieldIdForLimitingPermissions : null,
                _currentUser.UserDocTypePermissionLimitingFieldValueCollectionByUserId.Select(fv => fv.FieldValue).ToArray(),
                filters,
                null);

            return dtc;
        }

        public override int GetTotalFiles()
        {
            // The count is computed once and stored in TotalFilesCached, so later calls reuse it
            // until that value is cleared; the query uses the same user, document, limiting and
            // filter arguments as LoadByUserPaged.
            if (!TotalFilesCached.HasValue)
            {
                TotalFilesCached = ApprovalProcessStepCollection.GetCountByUser(_currentUser.Id.Value, _documentId, 
                    _docPropSettings.EnableFieldForLimitingPermissions ? _docPropSettings.GlobalDocTypeFieldIdForLimitingPermissions : null, 
                    _currentUser.UserDocTypePermissionLimitingFieldValueCollectionByUserId.Select(fv => fv.FieldValue).ToArray(), 
                    _filters, Fields);
            }
            return TotalFilesCached.Value;
        }


        public override List<ContentCard> GetContentCardsByPage(int pageNumber, int pageSize, 
            ref Dictionary<Guid, string> distinctThumbnailPathsFromDataset)
        {
            List<ContentCard> cards = new List<ContentCard>();

            ApprovalProcessStepCollection apsc = new ApprovalProcessStepCollection();
            // pageNumber is zero-based here and the loader takes one-based pages: pageNumber 0
            // requests page 1 and pageNumber 2 requests page 3. Sort column, table, type, custom
            // flag and direction all come from _dataOrder.
            apsc.LoadByUserPaged(
                _currentUser.Id.Value, 
                _documentId, 
                1 + (pageNumber), 
                pageSize, 
                _dataOrder.FieldDataType, 
                _dataOrder.DataTable, 
                _dataOrder.DataColumn, 
                _dataOrder.Custom, 
                _dataOrder.Descending,
                _docPropSettings.EnableFieldForLimitingPermissions ? _docPropSettings.GlobalDocTypeFieldIdForLimitingPermissions : null, 
                _currentUser.UserDocTypePermissionLimitingFieldValueCollectionByUserId.Select(fv => fv.FieldValue).ToArray(), 
                _filters, Fields);

            // Settings and the business-hours calculator are created once per call and shared by
            // every card on the page.
            ApprovalProcessSettings approvalSettings = new ApprovalProcessSettings();
            var checkedOutCount = 0;
            var allowedToCheckInOrCancel = false;
            var bc = new BusinessHoursCalculation("AdmCCWebsite");

            foreach (ApprovalProcessStep item in apsc)
            {
                var card = MaterialDesignUserControlWrapper.GetMaterialDesignUserControlByPageAndWrapperVirtualPath<ContentCard>(
                    _page,
                    "~/MaterialDesign/UserControlWrappers/ContentCardWrapper.ascx");

                // The card ID is derived from the approval step id, not the document id, so two
                // steps for one document get distinct cards.
                card.ID = ComponentHelper.GetContentCardIdForGuid(item.Id.Value);
                

                Document doc = item.UpToDocumentByDocumentId;
                DocType docType = doc.UpToDocTypeByDocTypeId;
                Catalog catalog = docType.UpToCatalogByCatalogId;
                // Loads the current major version into doc.CurrentVersionMajor before its file is
                // read on the next lines.
                doc.CurrentVersionMajor.LoadCurrentMajor(item.DocumentId.Value);
                DocumentVersion documentVersion = doc.CurrentVersionMajor;
                DocumentVersionFile documentVersionFile = documentVersion.DocumentVersionFile;

                var approvalProcess = item.UpToApprovalProcessByApprovalProcessId;
                var approvalProcessMember = item.UpToApprovalProcessMemberByApprovalProcessMemberId;


                // When check-out is allowed and checked-out items are hidden, a step is skipped if
                // its document's first check-out record belongs to another user. Skipped steps are
                // not replaced, so a page can return fewer cards than pageSize.
                if (approvalSettings.AllowCheckOut && approvalSettings.HideWhenCheckedOut)
                {
                    var docCheckOutList = doc.DocumentCheckedOutCollectionByDocumentId;
                    if(docCheckOutList.Count > 0)
                    {
                        if(docCheckOutList[0].UserId != _currentUser.Id.Value)
                        {
                            continue;
                        }
                    }
                }
                // Records the document id on the card keyed by the step id, so actions can resolve
                // the underlying document.
                ContentItemHelper.AddDocumentIdToContentCardByContentItemId(ref card, item.Id.Value, doc.Id.Value);

                card.Info0_PrimaryText =
                    ApprovalQueue.ApprovalQueueHelper.GetApprovalQueueItemName(item, documentVersionFile);

                // The thumbnail is reached through a second navigation from the step to the
                // document's current major version, cast to the esDocumentVersionThumbnail base to
                // read its path.
                var thumbPath = ((esDocumentVersionThumbnail)item.UpToDocumentByDocumentId.CurrentVersionMajor
                    .DocumentVersionFile.DocumentVersionThumbnail).ThumbnailPath;
                var newGuid = Guid.NewGuid();

                // Reuses the Guid already mapped to this path, otherwise registers the new one.
                // For example, two steps on the same document share one Guid and one handler URL.
                // The lookup scans all dictionary values for each card.
                if (distinctThumbnailPathsFromDataset.Where(t => t.Value == thumbPath).Any())
                {
                    newGuid = distinctThumbnailPathsFromDataset.Where(t => t.Value == thumbPath).First().Key;
                }
                else
                {
                    distinctThumbnailPathsFromDataset.Add(newGuid, thumbPath);
                }
                // The handler URL carries only the Guid; ToAbsolute resolves the leading ~ to the
                // application root.
                card.ThumbnailLocation = VirtualPathUtility.ToAbsolute(string.Format("~/ThumbnailHandler?id={0}", newGuid));
                
                card.EnableThumbnailOverlay = true;
                card.SetOverlayFileTypeByFilename(documentVersionFile.BaseName);
                card.AllowSelect = true;
                // Secondary text is HTML: catalog name and doc-type name separated by a line
                // break.
                card.Info0_SecondaryText = catalog.Name + "<br />" + docType.Name;

                
                // Direction is stored as text and compared with the enum member names: Approved
                // gets a green border, Rejected a red one, and any other value leaves the border
                // unchanged.
                if (item.Direction == ApprovalProcessStep.DirectionType.Approved.ToString())
                {
                    card.ThumbnailBorderColor = "#4caf50";
                    card.ThumbnailBorderWidth = 2;
                }
                else if (item.Direction == ApprovalProcessStep.DirectionType.Rejected.ToString())
                {
                    card.ThumbnailBorderColor = "#f44336";
                    card.ThumbnailBorderWidth = 2;
                }

                // Catalog and doc type are always attached as server-side metadata, whether or not
                // they appear in Fields.
                card.AddServerSideMetadataToCard(new ContentCardMetadata(
                    ServerSideMetadataName_Catalog,
                    catalog.Name));

                card.AddServerSideMetadataToCard(new ContentCardMetadata(
                    ServerSideMetadataName_DocType,
                    docType.Name));

                // Every configured field gets a value, empty by default; unmatched keys fall
                // through to the generic document lookup in the default case.
                foreach (var field in Fields.Items)
                {
                    string val = string.Empty;
                    switch (field.Key)
                    {
                        case ServerSideMetadataName_Catalog:
                            val = catalog.Name;
                            break;
                        case "DocumentType":
                            val = docType.Name;
                            break;
                        case "Name":
                            // Reuses the primary text set above, so it has to be assigned before
                            // this loop runs.
                            val = card.Info0_PrimaryText;
                            break;
                        case "ReceivedFrom":
                            if (!string.IsNullOrEmpty(item.ActingUserName))
                                val = item.ActingUserName;
                            break;
                        case "DateReceived":
                            // CreatedUtc is converted to the server's local time before
                            // formatting.
                            val = LocalContentCardCollectionDataSource.GetDateAsString(
                                item.CreatedUtc.Value.ToLocalTime());
                            break;
                        case "Priority":
                            val = item.Priority.Value.ToString();
                            break;
                        case "Deadline":
                            val = "";
                            // Stays empty unless the process enables member deadlines and the
                            // member has both a multiplier and an interval. The due date is the
                            // calculator's result for multiplier intervals after creation; once
                            // that moment has passed the cell shows the expired text instead of a
                            // date.
                            if (approvalProcess.MemberDeadlinesEnabled)
                            {
                                var deadlineInterval = approvalProcessMember.DeadlineIntervalAsEnum;
                                var multiplier = approvalProcessMember.DeadlineMultiplier;
                                if (multiplier != null && deadlineInterval != null)
                                {
                                    // Marking the value as UTC matters: an Unspecified DateTime
                                    // converted to DateTimeOffset takes the local offset, which
                                    // would shift the deadline.
                                    DateTimeOffset dueDate = (DateTimeOffset)DateTime.SpecifyKind(item.CreatedUtc.Value, DateTimeKind.Utc);
                                    var dateWithDeadlineInterval = bc.GetResultingDateFromIntervalInFuture(dueDate, multiplier.Value, deadlineInterval.Value);
                                    if (DateTime.UtcNow >= dateWithDeadlineInterval)
                                    {
                                        val = Resources.apq_Expired;
                                    }
                                    else
                                    {
                                        val = LocalContentCardCollectionDataSource.GetDateAsString(
                                        dateWithDeadlineInterval);
                                    }
                                }
                            }

                            break;
                        case "NoteFromSender":
                            val = item.Note;
                            break;
                        case "CurrentMember":
                            // The current-member text comes from the admin queue's helper; when it
                            // reports a group action, the group suffix is appended.
                            val = ContentCardCollectionAdminApprovalQueueDataSource.GetApprovalProcessCurrentMemberExpression(
                                approvalProcessMember, item, doc, approvalProcess, out bool isGroupAction);
                            if (isGroupAction)
                            {
                                val = val + " (" + Resources.apq_Group + ")";
                            }

                            break;
                        case "NextMember":
                            // Looks up the member after the current position. An override name is
                            // used only when the process allows overrides and the name is
                            // non-empty, and only that path adds the group suffix. Creator members
                            // show the document creator's DomainUserName, and the cell stays empty
                            // if that user cannot be loaded.
                            ApprovalProcessMember nextAPM = new ApprovalProcessMember();
                            bool nextMemberExists =
                                nextAPM.LoadNextMember(item.ApprovalProcessId.Value, approvalProcessMember.Position.Value);
                            if (nextMemberExists)
                            {
                                if (approvalProcess.AllowMemberNameOverride.Value && !string.IsNullOrEmpty(nextAPM.MemberNameOverride))
                                {
                                    val = nextAPM.MemberNameOverride;

                                    if (nextAPM.TypeEnum == ApprovalProcessMember.MemberType.Group)
                                    {
                                        val = val + " (" + Resources.apq_Group + ")";
                                    }
                                }
                                else if (nextAPM.TypeEnum == ApprovalProcessMember.MemberType.Creator &&
                                         doc.CreatedByUserId.HasValue)
                                {
                                    var tmpUser = doc.UpToUserByCreatedByUserId;
                                    val = tmpUser == null ? val : tmpUser.DomainUserName;
                                }
                                else
                                {
                                    val = nextAPM.MemberName;
                                }
                            }
                            else
                            {
                                // With no next member, the message depends on whether the current
                                // member is a group or an individual.
                                if (approvalProcessMember.TypeEnum == ApprovalProcessMember.MemberType.Group)
                                {
                                    val = Resources.apq_GroupIsLast;
                                }
                                else
                                {
                                    val = Resources.apq_YouAreLast;
                                }
                            }

                            break;
                        case "PrevMember":
                            // Mirrors NextMember for the member before the current position,
                            // passing null as the third lookup argument and showing the
                            // first-member messages when none exists.
                            ApprovalProcessMember prevAPM = new ApprovalProcessMember();
                            bool prevMemberExists = prevAPM.LoadPreviousMember(item.ApprovalProcessId.Value,
                                approvalProcessMember.Position.Value, null);
                            if (prevMemberExists)
                            {
                                if (approvalProcess.AllowMemberNameOverride.Value && !string.IsNullOrEmpty(prevAPM.MemberNameOverride))
                                {
                                    val = prevAPM.MemberNameOverride;

                                    if (prevAPM.TypeEnum == ApprovalProcessMember.MemberType.Group)
                                    {
                                        val = val + " (" + Resources.apq_Group + ")";
                                    }
                                }
                                else if (prevAPM.TypeEnum == ApprovalProcessMember.MemberType.Creator &&
                                         item.UpToDocumentByDocumentId.CreatedByUserId.HasValue)
                                {
                                    var tmpUser = doc.UpToUserByCreatedByUserId;
                                    val = tmpUser == null ? val : tmpUser.DomainUserName;
                                }
                                else
                                {
                                    val = prevAPM.MemberName;
                                }
                            }
                            else
                            {
                                if (approvalProcessMember.TypeEnum == ApprovalProcessMember.MemberType.Group)
                                {
                                    val = Resources.apq_GroupIsFirst;
                                }
                                else
                                {
                                    val = Resources.apq_YouAreFirst;
                                }
                            }

                            break;
                        case "ApprovalProcess":
                            val = approvalProcess.Name;
                            break;
                        default:
                            // Other fields are read from the document and its current version; the
                            // last argument decides whether dates show their time part. A null
                            // result leaves the value empty.
                            var fieldValue = field.GetValueByDocumentAndDocumentVersion(doc, documentVersion, false, true, true,
                                false, _docPropSettings.DisplayTimeComponentOfDateInDocumentLists);
                            if (fieldValue != null)
                            {
                                val = fieldValue.ToString();
                            }

                            break;
                    }


                    // Empty values are added too, so each card carries one entry per configured
                    // field.
                    AddMetadataToCard(field, val, card);
                }

                // Clicking the card opens document details for both the step id and the document
                // id.
                card.ClientEvents_OnClick =
                    ActionGenerator.GetDocumentDetailAction(_contentLocation, item.Id.Value, doc.Id.Value);
                    
                // A signature definition on the member means approving requires signing, which
                // changes the approve label.
                var signingRequired = approvalProcessMember.ApprovalSignatureDefinitionSignatureId != null;


                var approveLabel = ApprovalLabelHelper.GetApproveLabel(
                    item,
                    approvalSettings,
                    signingRequired);

                var approveIcon = ApprovalLabelHelper.GetApproveIcon(approvalSettings);

                var rejectLabel = ApprovalLabelHelper.GetRejectLabel(
                    item,
                    approvalSettings);

                var rejectIcon = ApprovalLabelHelper.GetRejectIcon(
                    approvalSettings);

                // Approve and reject are fast actions keyed by the step id; their icons and labels
                // come from the process settings.
                card.AddDynamicAction(new ContentCardAction(approveIcon, approveLabel,
                    ActionGenerator.GetFastApproveItemAction(item.Id.Value), (string)null, false));
                card.AddDynamicAction(new ContentCardAction(rejectIcon, rejectLabel,
                    ActionGenerator.GetFastRejectItemAction(item.Id.Value), (string)null, false));

                // History, packet, download and email actions are added to every card, while edit
                // is added only when check-out is allowed.
                ViewHistoryHelper.AddViewHistoryDynamicActionToCard(card, item.Id.Value);
                PacketHelper.AddViewPacketDynamicActionToCard(card, doc);
                DownloadHelper.AddDownloadDynamicActionToCard(card, item.Id.Value);
                EmailHelper.AddEmailDynamicActionToCard(card, item.Id.Value);

                if (approvalSettings.AllowCheckOut)
                {
                    EditHelper.AddEditDynamicActionToCard(card, item.Id.Value);
                }
                
                // The favorite toggle is a static action, tied to the current user and the
                // document.
                FavoritesHelper.AddToggleUserDocumentFavoriteStaticActionToCard(card, item.Id.Value, _currentUser, doc.Id.Value);

                cards.Add(card);
            }

            return cards;
        }



        #endregion

        #region Helper Functions
        /// <summary>
        /// Builds table column layout from the configured fields: BaseName gets a fixed width of
        /// 200, every other column keeps its configured width, and all columns are left-aligned.
        /// </summary>
        protected override Dravobex.ASPNET.Controls.MaterialDesign.Components.ContentCardTable.TableColumnInfo[] GetColumnMetaDataFromFields(ColumnInfoCollection fields)
        {
            var columns = new List<Dravobex.ASPNET.Controls.MaterialDesign.Components.ContentCardTable.TableColumnInfo>(fields.Items.Count);

            foreach (ColumnInfo field in fields.Items)
            {
                int? fieldWidth;
                var align = System.Web.UI.WebControls.TextAlign.Left;

                switch(field.DataColumn)
                {
                    case "BaseName":
                        fieldWidth = 200;
                        break;
                    default:
                        fieldWidth = field.Width;
                        break;
                }

                columns.Add(new Dravobex.ASPNET.Controls.MaterialDesign.Components.ContentCardTable.TableColumnInfo()
                {
                    Width = fieldWidth,
                    Alignment = align
                });
            }

            return columns.ToArray();
        }
        #endregion
    }
}
