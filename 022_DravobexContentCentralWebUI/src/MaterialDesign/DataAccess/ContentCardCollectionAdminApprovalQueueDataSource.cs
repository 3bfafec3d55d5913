/*
 * Builds the admin approval queue as a paged list of ContentCard components, one card per approval
 * process step assigned to the current user. The inherited document data source supplies the page,
 * user, filters, sort order and column set. GetTotalFiles and GetContentCardsByPage query steps by
 * the current user's id with those same filters. Each loaded step goes through the public static
 * GetContentCardForApprovalProcessStep, which fills the card's text, thumbnail, per-column values
 * and actions. GetApprovalProcessCurrentMemberExpression turns a process member into display text
 * for the member columns. The thumbnail dictionary passed by ref is shared by every card built for
 * a page.
 */
using Dravobex.ASPNET.Controls.MaterialDesign.Base;
using Dravobex.ASPNET.Controls.MaterialDesign.Components;
using Dravobex.ContentCentral.BusinessObjects;
using static Dravobex.ContentCentral.BusinessObjects.GridColumn;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;
using Dravobex.ContentCentral.WebUI.Action;
using Dravobex.ContentCentral.WebUI.ApprovalQueue;
using Dravobex.ContentCentral.WebUI.Favorites;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Base;
using Dravobex.ContentCentral.WebUI.MaterialDesign.DataAccess.Base;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Utility;
using Dravobex.ContentCentral.WebUI.PacketList;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using static Dravobex.ContentCentral.BusinessObjects.ApprovalProcessStepCompletion;

namespace Dravobex.ContentCentral.WebUI.MaterialDesign.DataAccess
{
    /// <summary>
    /// Grid data source fixed to TypeOfGrid.AdminApprovalQueue, so the base class knows this
    /// listing is an approval queue rather than a document list.
    /// </summary>
    public class ContentCardCollectionAdminApprovalQueueDataSource : ContentCardCollectionDocumentDataSource
    {
        /// <summary>
        /// Forwards the arguments to the base constructor with the grid type fixed to
        /// AdminApprovalQueue and null for the three remaining arguments.
        /// </summary>
        public ContentCardCollectionAdminApprovalQueueDataSource(Page page, User currentUser, Guid? documentId, HttpSessionState sessionState)
            : base(page, currentUser, documentId, null, sessionState, TypeOfGrid.AdminApprovalQueue, null, null)
        {
        }

        /// <summary>
        /// Builds the doc type set from approval steps assigned to the current user, narrowed by
        /// the given filters, rather than from plain documents.
        /// </summary>
        public override DocTypeCollection GetDocTypesInDataset(ColumnFilters2 filters)
        {
            //
            // Retrieve doc types for all documents that would appear in the list of approval processes for this admin
            //

            DocTypeCollection dtc = new DocTypeCollection();
            // _currentUser.Id.Value throws if the user has no id, so a data source built for an
            // anonymous user fails here.
            dtc.LoadByAdminApprovalProcessSteps(_currentUser.Id.Value, filters);

            return dtc;
        }

        /// <summary>
        /// Returns the number of approval steps for the admin. The value is computed on the first
        /// call and reused after that.
        /// </summary>
        public override int GetTotalFiles()
        {
            //
            // Get total number of approval processes for this admin
            //
            if (!TotalFilesCached.HasValue)
            {
                // The count uses the same user, document, filters and Fields as LoadByAdminPaged
                // so the pager total matches the rows that are returned. Once TotalFilesCached
                // holds a value, later filter changes do not change the count unless the cache is
                // cleared elsewhere.
                TotalFilesCached = ApprovalProcessStepCollection.GetCountByAdmin(
                    _currentUser.Id.Value,
                    _documentId,
                    _filters,
                    Fields
                );
            }

            return TotalFilesCached.Value;
        }

        /// <summary>
        /// Loads one page of approval steps and turns each into a card. Cards keep the order of the
        /// query, which follows the sort in _dataOrder.
        /// </summary>
        public override List<ContentCard> GetContentCardsByPage(int pageNumber, int pageSize, ref Dictionary<Guid, string> distinctThumbnailPathsFromDataset)
        {
            List<ContentCard> contentCards = new List<ContentCard>();

            //
            // Query for approval process steps
            //
            ApprovalProcessStepCollection apsc = new ApprovalProcessStepCollection();
            // pageNumber is zero-based here while the query is one-based: pageNumber 0 asks for
            // page 1, and pageNumber 2 asks for page 3.
            apsc.LoadByAdminPaged(
                _currentUser.Id.Value,
                _documentId,
                1 + pageNumber,
                pageSize,
                _dataOrder.FieldDataType,
                _dataOrder.DataTable,
                _dataOrder.DataColumn,
                _dataOrder.Custom,
                _dataOrder.Descending,
                _filters,
                Fields
            );

            // The settings and the business hours calculator are created once per page and passed
            // to every card, so they are not rebuilt for each step.
            ApprovalProcessSettings approvalProcessSettings = new ApprovalProcessSettings();
            DocPropsSettings docPropSettings = new DocPropsSettings();
            // Used only by the ProcessDeadline and MemberDeadline columns to add working-time
            // intervals to a start date.
            var bhc = new BusinessHoursCalculation("AdmCCWebsite");

            foreach (ApprovalProcessStep aps in apsc)
            {
                // includeApproveRejectActions is true because this grid is the admin's own queue;
                // other callers of the static builder can leave the buttons out.
                contentCards.Add(
                    GetContentCardForApprovalProcessStep(
                        _page,
                        aps,
                        ref distinctThumbnailPathsFromDataset,
                        Fields,
                        approvalProcessSettings,
                        docPropSettings,
                        bhc,
                        _currentUser,
                        _contentLocation,
                        includeApproveRejectActions: true
                    )
                );
            }

            return contentCards;
        }

        /// <summary>
        /// Public and static so other grids can render an approval step the same way.
        /// contentLocation feeds the click action and the metadata layout. The thumbnail dictionary
        /// is read and extended, so callers should reuse one dictionary across all cards of a page.
        /// </summary>
        public static ContentCard GetContentCardForApprovalProcessStep(Page page, ApprovalProcessStep aps, ref Dictionary<Guid, string> distinctThumbnailPathsFromDataset, ColumnInfoCollection fields, ApprovalProcessSettings apSettings, DocPropsSettings docPropSettings, BusinessHoursCalculation bhc, User currentUser, TypeOfGrid contentLocation, bool includeApproveRejectActions)
        {
            //
            // Prepare a ContentCard component to render the approval process step
            //
            ContentCard cc = MaterialDesignUserControlWrapper.GetMaterialDesignUserControlByPageAndWrapperVirtualPath<ContentCard>(
                page,
                "~/MaterialDesign/UserControlWrappers/ContentCardWrapper.ascx"
            );

            // The card id comes from the approval step id, not the document id, so two steps for
            // the same document still get different cards.
            cc.ID = ComponentHelper.GetContentCardIdForGuid(aps.Id.Value);

            Document d = aps.UpToDocumentByDocumentId;
            DocType dt = d.UpToDocTypeByDocTypeId;
            Catalog c = dt.UpToCatalogByCatalogId;
            // The current major version must be loaded into d.CurrentVersionMajor before dv and
            // dvf are read on the next lines, or they would not reflect the document's current
            // major version.
            d.CurrentVersionMajor.LoadCurrentMajor(aps.DocumentId.Value);
            DocumentVersion dv = d.CurrentVersionMajor;
            DocumentVersionFile dvf = dv.DocumentVersionFile;
            // ap and apm supply every rule used by the Required, Votes, Rejection and member
            // columns below.
            ApprovalProcess ap = aps.UpToApprovalProcessByApprovalProcessId;
            ApprovalProcessMember apm = aps.UpToApprovalProcessMemberByApprovalProcessMemberId;

            //
            // Set document name and thumbnail from approval step and document version file
            //
            ContentItemHelper.AddDocumentIdToContentCardByContentItemId(ref cc, aps.Id.Value, d.Id.Value, false);
            // The primary text is built from the step and the version file. The Name column later
            // reuses it, so it must be set before the column loop.
            cc.Info0_PrimaryText = ApprovalQueueHelper.GetApprovalQueueItemName(aps, dvf);

            string thumbPath = aps.UpToDocumentByDocumentId.CurrentVersionMajor.DocumentVersionFile.DocumentVersionThumbnail.ThumbnailPath;
            // The fresh key is kept only if this thumbnail path is not yet in the dictionary.
            Guid relevantDictionaryKey = Guid.NewGuid();

            // Cards with the same thumbnail path share one key. If a second step points at an
            // already listed path, it reuses the first step's Guid instead of adding a new entry.
            if (distinctThumbnailPathsFromDataset.ContainsValue(thumbPath))
            {
                // ContainsValue and this Where scan the whole dictionary, so each lookup grows
                // with the number of distinct thumbnails on the page.
                relevantDictionaryKey = distinctThumbnailPathsFromDataset.Where(t => t.Value == thumbPath).First().Key;
            }
            else
            {
                distinctThumbnailPathsFromDataset.Add(relevantDictionaryKey, thumbPath);
            }

            // Only the dictionary key goes into the URL; the thumbnail path stays on the server
            // side in the dictionary.
            cc.ThumbnailLocation = VirtualPathUtility.ToAbsolute("~/ThumbnailHandler?id=" + relevantDictionaryKey.ToString());
            cc.EnableThumbnailOverlay = true;
            // The overlay file type is taken from the version file's base name.
            cc.SetOverlayFileTypeByFilename(dvf.BaseName);

            //
            // Set default content
            //
            cc.AllowSelect = true;
            // Catalog and doc type names are joined with an HTML line break, so the text is
            // rendered as markup.
            cc.Info0_SecondaryText = c.Name + "<br />" + dt.Name;

            //
            // Set approve/reject indicator
            //
            if (aps.Direction == ApprovalProcessStep.DirectionType.Approved.ToString())
            {
                // Approved steps get a 2-pixel green border. Direction is stored as a string and
                // compared to the enum name.
                cc.ThumbnailBorderColor = "#4caf50";
                cc.ThumbnailBorderWidth = 2;
            }
            else if (aps.Direction == ApprovalProcessStep.DirectionType.Rejected.ToString())
            {
                // Rejected steps get a red border. Any other direction leaves the card's default
                // border.
                cc.ThumbnailBorderColor = "#f44336";
                cc.ThumbnailBorderWidth = 2;
            }

            //
            // Add catalog and doc type as metadata
            //
            cc.AddServerSideMetadataToCard(new ContentCardMetadata(
                ServerSideMetadataName_Catalog,
                c.Name
            ));
            // Catalog and doc type are stored as server-side metadata on the card, apart from the
            // visible columns.
            cc.AddServerSideMetadataToCard(new ContentCardMetadata(
                ServerSideMetadataName_DocType,
                dt.Name
            ));

            // Read once per card; passed to AddMetadataToCard so every column uses the same layout
            // choice.
            bool useTableViewInsteadOfCardView = new GridSettings().UseTableViewInsteadOfCardView;

            // Each column in fields yields one value and an optional secondary string, added to
            // the card at the end of the iteration.
            foreach (ColumnInfo ci in fields.Items)
            {
                //
                // Skip column values of documents checked out by another user when hideWhenCheckedOut is enabled
                //
                if (apSettings.AllowCheckOut && apSettings.HideWhenCheckedOut)
                {
                    // Only the first check-out record is compared with the current user.
                    DocumentCheckedOutCollection dcoc = d.DocumentCheckedOutCollectionByDocumentId;
                    if (dcoc.Count > 0 && dcoc[0].UserId != currentUser.Id.Value)
                    {
                        // If the check applies, it holds for every column, so a document checked
                        // out by someone else gets no column metadata at all.
                        continue;
                    }
                }

                // Both strings start empty, so a column that matches no data still adds an empty
                // entry. secondary is set only by CurrentMember.
                string value = string.Empty;
                string secondary = string.Empty;

                switch (ci.Key)
                {
                    case "DocumentType":
                        value = dt.Name;
                        break;
                    case "ReceivedFrom":
                        // Null and empty acting user names both become "".
                        value = string.IsNullOrEmpty(aps.ActingUserName) ? "" : aps.ActingUserName;
                        break;
                    case "DateReceived":
                        // CreatedUtc is converted to server local time before formatting.
                        value = LocalContentCardCollectionDataSource.GetDateAsString(
                            aps.CreatedUtc.Value.ToLocalTime()
                        );
                        break;
                    case "Priority":
                        value = aps.Priority.Value.ToString();
                        break;
                    case "Assigner":
                        value = string.IsNullOrEmpty(aps.AssigningUserName) ? "" : aps.AssigningUserName;
                        break;
                    case "Required":
                        // Non-group members give None; single-routing groups give AtLeastOne. A
                        // group needing a fixed number with a number set gives that number, for
                        // example 3. A None requirement gives None, and any other requirement,
                        // such as Percent, gives its raw name.
                        value = apm.TypeEnum != ApprovalProcessMember.MemberType.Group
                            ? ApprovalProcess.ApprovalRequirementType.None.ToString()
                            : apm.GroupMemberRoutingTypeEnum == ApprovalProcessMember.GroupRoutingType.Single
                                ? ApprovalProcess.ApprovalRequirementType.AtLeastOne.ToString()
                                : ap.ApprovalRequirement == ApprovalProcess.ApprovalRequirementType.Number.ToString() && apm.ApprovalRequirementNumber.HasValue && apm.GroupMemberRoutingTypeEnum != ApprovalProcessMember.GroupRoutingType.Single
                                    ? apm.ApprovalRequirementNumber.Value.ToString()
                                    : ap.ApprovalRequirement == ApprovalProcess.ApprovalRequirementType.None.ToString() || apm.GroupMemberRoutingTypeEnum == ApprovalProcessMember.GroupRoutingType.Single
                                        ? ApprovalProcess.ApprovalRequirementType.None.ToString()
                                        : ap.ApprovalRequirement;
                        break;
                    case "ApprovalProcess":
                        value = ap.Name;
                        break;
                    case "ProcessDeadline":
                        value = "";
                        // The field stays blank when process deadlines are off, the multiplier or
                        // interval is missing, or no first step is found.
                        if (ap.ProcessDeadlineEnabled)
                        {
                            WorkflowRule.AgeIntervalType? interval = ap.DeadlineIntervalAsEnum;
                            int? mult = ap.DeadlineMultiplier;

                            if (mult.HasValue && interval.HasValue)
                            {
                                // The process deadline runs from the first step created in this
                                // process for this document, not from the step on this card.
                                ApprovalProcessStep apsForm = new ApprovalProcessStep();
                                if (apsForm.LoadFirstStepInProcess(ap.Id.Value, d.Id.Value))
                                {
                                    // SpecifyKind marks the stored value as UTC, so the conversion
                                    // gives a zero-offset DateTimeOffset instead of applying the
                                    // server's local offset.
                                    DateTimeOffset convertedToOffsetStepCreatedUtc = (DateTimeOffset)DateTime.SpecifyKind(apsForm.CreatedUtc.Value, DateTimeKind.Utc);
                                    DateTimeOffset resultingDate = bhc.GetResultingDateFromIntervalInFuture(convertedToOffsetStepCreatedUtc, mult.Value, interval.Value);

                                    // The deadline counts as expired at the exact moment it is
                                    // reached. An expired deadline shows the resource text instead
                                    // of the date.
                                    if (DateTimeOffset.UtcNow >= resultingDate)
                                    {
                                        value = Properties.Resources.apq_Expired;
                                    }
                                    else
                                    {
                                        value = LocalContentCardCollectionDataSource.GetDateAsString(resultingDate);
                                    }
                                }
                            }
                        }
                        break;
                    case "MemberDeadline":
                        value = "";
                        // Gated by the process-level switch, but the interval and multiplier come
                        // from this member. The deadline runs from this step's own creation time.
                        if (ap.MemberDeadlinesEnabled)
                        {
                            WorkflowRule.AgeIntervalType? interval = apm.DeadlineIntervalAsEnum;
                            int? mult = apm.DeadlineMultiplier;

                            if (mult.HasValue && interval.HasValue)
                            {
                                DateTimeOffset convertedToOffsetStepCreatedUtc = (DateTimeOffset)DateTime.SpecifyKind(aps.CreatedUtc.Value, DateTimeKind.Utc);
                                DateTimeOffset resultingDate = bhc.GetResultingDateFromIntervalInFuture(convertedToOffsetStepCreatedUtc, mult.Value, interval.Value);

                                if (DateTimeOffset.UtcNow >= resultingDate)
                                {
                                    value = Properties.Resources.apq_Expired;
                                }
                                else
                                {
                                    value = LocalContentCardCollectionDataSource.GetDateAsString(resultingDate);
                                }
                            }
                        }
                        break;
                    case "Name":
                        // Depends on Info0_PrimaryText having been set above the loop.
                        value = cc.Info0_PrimaryText;
                        break;
                    case "NoteFromSender":
                        value = aps.Note;
                        break;
                    case ServerSideMetadataName_Catalog:
                        value = c.Name;
                        break;
                    case "RejectionVotes":
                        // Blank for non-group members and for processes with no rejection
                        // requirement.
                        if (apm.TypeEnum != ApprovalProcessMember.MemberType.Group || ap.RejectionRequirement == ApprovalProcess.RejectionRequirementType.None.ToString()) { value = ""; }
                        else
                        {
                            // Defaults to Approval, so a step with no completion record shows
                            // nothing here.
                            DirectionType directionType = DirectionType.Approval;
                            ApprovalProcessStepCompletion aspc = new ApprovalProcessStepCompletion();
                            // Only the direction of the first completion decides whether rejection
                            // counts are shown.
                            if (aspc.LoadFirstCompletionByApprovalProcessStep(aps.Id.Value))
                            {
                                directionType = aspc.DirectionEnum;
                            }

                            if (directionType != DirectionType.Rejection)
                            {
                                value = "";
                            }
                            else
                            {
                                // The count is the number returned for this step's completions,
                                // shown as the numerator.
                                decimal voteCount = ApprovalProcessStepCompletionCollection.GetCount(aps.Id.Value);

                                if (apm.GroupMemberRoutingTypeEnum == ApprovalProcessMember.GroupRoutingType.Single)
                                {
                                    // Single-routing groups always show the count over 2, for
                                    // example "1/2".
                                    value = voteCount + "/2";
                                }
                                else if (ap.RejectionRequirement == ApprovalProcess.RejectionRequirementType.Absolute.ToString() && apm.RejectionRequirementNumber.HasValue && apm.GroupMemberRoutingTypeEnum != ApprovalProcessMember.GroupRoutingType.Single)
                                {
                                    // A fixed rejection number set on the member is the
                                    // denominator, for example 2 votes with a requirement of 3
                                    // gives "2/3".
                                    value = voteCount + "/" + apm.RejectionRequirementNumber.Value;
                                }
                                else if (ap.RejectionRequirement == ApprovalProcess.RejectionRequirementType.None.ToString() || apm.GroupMemberRoutingTypeEnum == ApprovalProcessMember.GroupRoutingType.Single)
                                {
                                    value = "";
                                }
                                else
                                {
                                    // Otherwise the denominator is the number of members in the
                                    // group.
                                    decimal totalVotesPossibleInGroup = GroupMembershipCollection.GetCount(apm.GroupId.Value);
                                    value = voteCount + "/" + totalVotesPossibleInGroup;

                                    if (ap.RejectionRequirement == ApprovalProcess.RejectionRequirementType.Percent.ToString())
                                    {
                                        // For a Percent requirement the ratio is appended: 2 votes
                                        // in a group of 8 gives "2/8 (25%)". Math.Round on a
                                        // decimal rounds halves to even.
                                        value += " (" + Convert.ToString(Math.Round((voteCount / totalVotesPossibleInGroup) * 100)) + "%)";
                                    }
                                }
                            }
                        }
                        break;
                    case "PrevMember":
                        // memberIsGroup is declared in this section but is in scope for the whole
                        // switch block, so the later cases reuse it.
                        ApprovalProcessMember apmFormPrev = new ApprovalProcessMember();
                        bool memberIsGroup;
                        // The previous member is found by process id and the current member's
                        // position. A blank value means there is no previous member.
                        if (apmFormPrev.LoadPreviousMember((Guid)aps.ApprovalProcessId, apm.Position.Value, null))
                        {
                            value = GetApprovalProcessCurrentMemberExpression(apmFormPrev, aps, d, ap, out memberIsGroup);
                        }
                        else
                        {
                            value = "";
                        }
                        break;
                    case "NextMember":
                        ApprovalProcessMember apmFormNext = new ApprovalProcessMember();
                        // Same lookup for the following position. The group flag it returns is
                        // ignored; only CurrentMember uses it.
                        if (apmFormNext.LoadNextMember((Guid)aps.ApprovalProcessId, apm.Position.Value))
                        {
                            value = GetApprovalProcessCurrentMemberExpression(apmFormNext, aps, d, ap, out memberIsGroup);
                        }
                        else
                        {
                            value = "";
                        }
                        break;
                    case "CurrentMember":
                        // The current member is passed as-is, so a name override and the acting
                        // user apply as in the helper below.
                        value = GetApprovalProcessCurrentMemberExpression(apm, aps, d, ap, out memberIsGroup);
                        // A group member gets a group icon path as the secondary value shown with
                        // the column.
                        if (memberIsGroup) { secondary = "~/images/md/icons/account_group.svg"; }
                        break;
                    case "ApprovalProcessStagePosition":
                        value = apm.Position.Value.ToString();
                        break;
                    case "Votes":
                        //
                        // If member type isn't a group or the approval process doesn't require votes, leave this column blank
                        //
                        if (apm.TypeEnum != ApprovalProcessMember.MemberType.Group || ap.ApprovalRequirement == ApprovalProcess.ApprovalRequirementType.None.ToString()) { value = ""; }
                        else
                        {
                            //
                            // Let's find out how many approvers have provided their approval
                            //
                            DirectionType directionType = DirectionType.Rejection;
                            // Mirrors RejectionVotes with the default reversed: with no completion
                            // record, the direction stays Rejection and the column stays blank.
                            ApprovalProcessStepCompletion aspc = new ApprovalProcessStepCompletion();
                            if (aspc.LoadFirstCompletionByApprovalProcessStep(aps.Id.Value))
                            {
                                directionType = aspc.DirectionEnum;
                            }

                            if (directionType != DirectionType.Approval)
                            {
                                value = "";
                            }
                            else
                            {
                                // The same count is shown, but only when the first completion was
                                // an approval.
                                decimal voteCount = ApprovalProcessStepCompletionCollection.GetCount(aps.Id.Value);

                                //
                                // Simple format: (approvals)/2 if group handling type is any one
                                //
                                if (apm.GroupMemberRoutingTypeEnum == ApprovalProcessMember.GroupRoutingType.Single)
                                {
                                    // For example, one approval in a single-routing group shows
                                    // "1/2".
                                    value = voteCount + "/2";
                                }
                                //
                                // Format based on approval requirement number: (approvals)/(approvalRequirementNumberForMember)
                                // Valid if we're dealing with groups (because individuals don't have an approval requirement number)
                                // Not valid if the group handling type is anyone
                                //
                                else if (ap.ApprovalRequirement == ApprovalProcess.ApprovalRequirementType.Number.ToString() && apm.ApprovalRequirementNumber.HasValue && apm.GroupMemberRoutingTypeEnum != ApprovalProcessMember.GroupRoutingType.Single)
                                {
                                    // For example, 2 approvals with a member requirement of 4
                                    // shows "2/4".
                                    value = voteCount + "/" + apm.ApprovalRequirementNumber.Value;
                                }
                                //
                                // No vote count when no approvals are required or the group handling type is anyone
                                //
                                else if (ap.ApprovalRequirement == ApprovalProcess.ApprovalRequirementType.None.ToString() || apm.GroupMemberRoutingTypeEnum == ApprovalProcessMember.GroupRoutingType.Single)
                                {
                                    value = "";
                                }
                                else
                                {
                                    // Falls back to the group's member count, for example "3/5",
                                    // with "(60%)" added below for a Percent requirement.
                                    decimal totalVotesPossibleInGroup = GroupMembershipCollection.GetCount(apm.GroupId.Value);
                                    value = voteCount + "/" + totalVotesPossibleInGroup;

                                    if (ap.ApprovalRequirement == ApprovalProcess.ApprovalRequirementType.Percent.ToString())
                                    {
                                        value += " (" + Convert.ToString(Math.Round((voteCount / totalVotesPossibleInGroup) * 100)) + "%)";
                                    }
                                }
                            }
                        }
                        break;
                    case "RejectionsRequired":
                        // Individual members always show None; groups follow the same branch order
                        // as the Required column, using the rejection settings.
                        if (apm.TypeEnum == ApprovalProcessMember.MemberType.Group)
                        {
                            if (apm.GroupMemberRoutingTypeEnum == ApprovalProcessMember.GroupRoutingType.Single)
                            {
                                value = ApprovalProcess.RejectionRequirementType.AtLeastOne.ToString();
                            }
                            else if (ap.RejectionRequirement == ApprovalProcess.RejectionRequirementType.Absolute.ToString() && apm.RejectionRequirementNumber.HasValue && apm.GroupMemberRoutingTypeEnum != ApprovalProcessMember.GroupRoutingType.Single)
                            {
                                // A fixed rejection number on the member is shown as the number
                                // itself, for example "2".
                                value = apm.RejectionRequirementNumber.Value.ToString();
                            }
                            else if (ap.RejectionRequirement == ApprovalProcess.RejectionRequirementType.None.ToString() || apm.GroupMemberRoutingTypeEnum == ApprovalProcessMember.GroupRoutingType.Single)
                            {
                                value = ApprovalProcess.RejectionRequirementType.None.ToString();
                            }
                            else
                            {
                                // Any remaining requirement, such as Percent, is shown by its
                                // stored name.
                                value = ap.RejectionRequirement;
                            }
                        }
                        else
                        {
                            value = ApprovalProcess.RejectionRequirementType.None.ToString();
                        }
                        break;
                    default:
                        //
                        // Handle approval queue custom column (if any)
                        //
                        object customValue = ci.GetValueByDocumentAndDocumentVersion(d, dv, false, true, true, false, docPropSettings.DisplayTimeComponentOfDateInDocumentLists);

                        // A column with no custom value stays empty instead of showing "null".
                        if (customValue != null)
                        {
                            value = customValue.ToString();
                        }
                        break;
                }

                // Called once per column, including columns whose value stayed empty.
                LocalContentCardCollectionDataSource.AddMetadataToCard(ci, value, secondary, cc, contentLocation, useTableViewInsteadOfCardView);
            }

            // Clicking the card opens the document detail for this step and document in the
            // current grid location.
            cc.ClientEvents_OnClick = ActionGenerator.GetDocumentDetailAction(contentLocation, aps.Id.Value, d.Id.Value, false);

            //
            // Add approve/reject buttons when requested
            //
            if (includeApproveRejectActions)
            {
                // A member with a signature definition is treated as restricted approval, which
                // the helper can use to pick a different approve label.
                bool restrictedApproval = apm.ApprovalSignatureDefinitionSignatureId.HasValue;
                string approveLabel = ApprovalLabelHelper.GetApproveLabel(aps, apSettings, restrictedApproval);
                string approveIcon = ApprovalLabelHelper.GetApproveIcon(apSettings);
                string rejectLabel = ApprovalLabelHelper.GetRejectLabel(aps, apSettings);
                string rejectIcon = ApprovalLabelHelper.GetRejectIcon(apSettings);

                // The approve and reject actions carry only the step id, so the action handlers
                // work from the step rather than the document.
                cc.AddDynamicAction(
                    new ContentCardAction(approveIcon,
                        approveLabel,
                        ActionGenerator.GetFastApproveItemAction(
                            aps.Id.Value)
                    )
                );

                cc.AddDynamicAction(
                    new ContentCardAction(rejectIcon,
                        rejectLabel,
                        ActionGenerator.GetFastRejectItemAction(
                            aps.Id.Value)
                    )
                );
            }

            //
            // Add dynamic actions
            //

            // Add history button
            ViewHistoryHelper.AddViewHistoryDynamicActionToCard(cc, aps.Id.Value);

            // Add view packet button
            PacketHelper.AddViewPacketDynamicActionToCard(cc, d);

            // Download document button
            DownloadHelper.AddDownloadDynamicActionToCard(cc, aps.Id.Value);

            // Email button
            EmailHelper.AddEmailDynamicActionToCard(cc, aps.Id.Value);

            // Add edit button
            EditHelper.AddEditDynamicActionToCard(cc, aps.Id.Value);

            // Add toggle document favorite button
            FavoritesHelper.AddToggleUserDocumentFavoriteStaticActionToCard(cc, aps.Id.Value, currentUser, aps.DocumentId.Value);

            // The card is returned with column metadata, actions, thumbnail and click handler set.
            // The caller adds it to the page list.
            return cc;
        }

        /// <summary>
        /// Returns display text for an approval process member. Creator members resolve to the
        /// document creator. A single-routing group with an assigned user gives "UserName
        /// (MemberName)". Every other member gives its member name. preResolvedUser lets a caller
        /// skip the user lookup when it already holds the step's user.
        /// </summary>
        public static string GetApprovalProcessCurrentMemberExpression(ApprovalProcessMember apm, ApprovalProcessStep aps, Document d, ApprovalProcess ap, out bool memberIsGroup, User preResolvedUser = null)
        {
            // Set before anything else, so callers get the flag whichever branch produces the
            // text.
            memberIsGroup = apm.TypeEnum == ApprovalProcessMember.MemberType.Group;

            // Takes a Lazy so the default name is computed only when no override applies. For a
            // creator with an override, the creator's user record is never read.
            string GetDefinedMemberName(System.Lazy<string> defaultValue)
            {
                // An override is used only when the process allows it and the member's override is
                // non-empty. AllowMemberNameOverride.Value throws if that flag is null.
                if (ap.AllowMemberNameOverride.Value && !string.IsNullOrEmpty(apm.MemberNameOverride))
                {
                    return apm.MemberNameOverride;
                }
                return defaultValue.Value;
            }

            // Loads a user by id just to read the user name. It is called only when
            // preResolvedUser cannot be used.
            string GetUserName(Guid userId)
            {
                User user = new User();
                user.LoadByPrimaryKey(userId);
                return user.UserName;
            }

            // The first branch needs CreatedByUserId, and the second needs a step with an assigned
            // user. preResolvedUser is used only when its id matches the step's user id; otherwise
            // the name is loaded by id.
            return apm.TypeEnum == ApprovalProcessMember.MemberType.Creator && d.CreatedByUserId.HasValue
                ? GetDefinedMemberName(new System.Lazy<string>(() => d.UpToUserByCreatedByUserId?.DomainUserName))
                : memberIsGroup && apm.GroupMemberRoutingTypeEnum == ApprovalProcessMember.GroupRoutingType.Single && aps.UserId.HasValue
                    ? $"{ (preResolvedUser == null || preResolvedUser.Id == null || preResolvedUser.Id.Value != aps.UserId.Value ? GetUserName(aps.UserId.Value) : preResolvedUser.UserName) } ({GetDefinedMemberName(new System.Lazy<string>(() => apm.MemberName))})"
                : GetDefinedMemberName(new System.Lazy<string>(() => apm.MemberName));
        }

        /// <summary>
        /// Always true, marking this source as an approval queue for code that asks.
        /// </summary>
        public override bool IsAnApprovalQueue { get { return true; } }

    }
}
