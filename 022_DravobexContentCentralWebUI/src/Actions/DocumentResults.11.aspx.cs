/*
 * Builds one page of the current user's approval queue into the dtResults table. It first counts
 * the matching open steps to set the grid's total pages and results label, then loads the paged
 * steps using the same user, quick link, permission-limiting values, filters and columns. Each
 * step becomes a DataRow: it loads the document's current major version, can skip documents
 * checked out by someone else, tracks whether any listed document lets the user assign, and fills
 * every configured column from step, process or member data or through the column's generic
 * lookup. After the loop the assign menu item is hidden when no row granted assignment.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Xml.Serialization;
using EntitySpaces.Interfaces;
using EntitySpaces.DynamicQuery;

using Dravobex.ASPNET.Controls;
using Dravobex.ContentCentral.BusinessObjects;
using static Dravobex.ContentCentral.BusinessObjects.GridColumn;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;
using Dravobex.ContentCentral.BusinessObjects.ResourceFiles;
using Dravobex.ContentCentral.SearchEngine;
using Dravobex.ContentCentral.WebUI;

using Infragistics.Web.UI.GridControls;
using Anthem;

namespace Dravobex.ContentCentral.WebUI.Actions
{
    public partial class DocumentResults : SecurityBasePage
    {
        #region Queue Full
        
        /// <summary>
        /// Reads the shared fields recordTotal, dataOrder, ColumnInfoItems and dtResults, and
        /// appends rows to dtResults without clearing it first.
        /// </summary>
        public void GetDataSet_ApprovalQueue(int sqlPageNumber, int pageSize, ColumnFilters2 columnFilters,
            bool addHiddenData)
        {
            // get all open approval steps for this user and build the fields
            ApprovalProcessStepCollection stepCole = new ApprovalProcessStepCollection();

            // When wgResults1 is null, only the rows are built; the count query, the page total
            // and the label are all skipped.
            if (wgResults1 != null)
            {
                // The count takes the same user, quick link, limiting field, limiting values,
                // filters and columns as the paged load below, so the total describes the same set
                // being paged; the limiting field id is null when that setting is off.
                this.recordTotal = ApprovalProcessStepCollection.GetCountByUser(this.currentUserId,
                    this.quickLinkId,
                    docPropsSettings.EnableFieldForLimitingPermissions ?
                        docPropsSettings.GlobalDocTypeFieldIdForLimitingPermissions : null,
                    currentUser.UserDocTypePermissionLimitingFieldValueCollectionByUserId
                        .Select(fv => ((Dravobex.ContentCentral.BusinessObjects.esUserDocTypePermissionLimitingFieldValue) fv).FieldValue).ToArray(),
                    columnFilters,
                    this.ColumnInfoItems);

                // Runs only after recordTotal holds the new count.
                SetGridTotalPages();
                // "N0" gives group separators and no decimals, so 12345 shows as "12,345" under an
                // en-US culture.
                labelResults.Text = string.Format(
                    this.GetLocalResourceObject("SR_DocumentsCount").ToString(),
                    this.recordTotal.ToString("N0"));
            }

            // Loads only page sqlPageNumber of pageSize rows, sorted by the current dataOrder's
            // data type, table, column, custom flag and direction.
            stepCole.LoadByUserPaged(this.currentUserId,
                this.quickLinkId,
                sqlPageNumber,
                pageSize,
                this.dataOrder.FieldDataType,
                this.dataOrder.DataTable,
                this.dataOrder.DataColumn,
                this.dataOrder.Custom,
                this.dataOrder.Descending,
                    docPropsSettings.EnableFieldForLimitingPermissions ?
                    docPropsSettings.GlobalDocTypeFieldIdForLimitingPermissions : null,
                    currentUser.UserDocTypePermissionLimitingFieldValueCollectionByUserId
                        .Select(fv => ((Dravobex.ContentCentral.BusinessObjects.esUserDocTypePermissionLimitingFieldValue) fv).FieldValue).ToArray(),
                    columnFilters,
                    this.ColumnInfoItems);

            // Turns true once any listed document allows assignment; after that the permission
            // checks are skipped for the remaining steps.
            bool hasAssignPermission = false;
            // Both dictionaries are keyed by doc type id, so each doc type's permissions are
            // fetched at most once per call.
            Dictionary<Guid, bool> US_AssignPermissions = new Dictionary<Guid, bool>();
            Dictionary<Guid, bool> is_SelfAssignableDocTypes = new Dictionary<Guid, bool>();
            // Stays null until a creator-based check first needs the list, so it is loaded at most
            // once and only when required.
            HashSet<Guid> substituteForUserIds = null;
            // A single business-hours calculator is reused for every step's deadline.
            var bhc = new BusinessHoursCalculation("AdmCCWebsite");
            foreach (ApprovalProcessStep step in stepCole)
            {
                Document document = step.UpToDocumentByDocumentId;
                DocumentVersion currentVersion = new DocumentVersion();
                // Each row shows the document's current major version, and the file, name and
                // thumbnail come from that version.
                currentVersion.LoadCurrentMajor((Guid) document.Id);
                DocumentVersionFile file = currentVersion.DocumentVersionFile;
                ApprovalProcess process = step.UpToApprovalProcessByApprovalProcessId;
                ApprovalProcessMember member = step.UpToApprovalProcessMemberByApprovalProcessMemberId;

                // With both settings on, a document checked out by another user gets no row and
                // does not count toward assign permission; only the first checkout entry is
                // compared.
                if (apSettings.AllowCheckOut && apSettings.HideWhenCheckedOut)
                {
                    var checkouts = document.DocumentCheckedOutCollectionByDocumentId;
                    if (checkouts.Count > 0)
                    {
                        if (checkouts[0].UserId != currentUserId)
                            continue;
                    }
                }

                if (!hasAssignPermission)
                {
                    var docTypeId = document.DocTypeId.Value;
                    bool isSelfAssignableDocType;
                    if (!is_SelfAssignableDocTypes.TryGetValue(docTypeId, out isSelfAssignableDocType))
                    {
                        // The user's unified permissions for the doc type; an allow flag here
                        // grants assignment outright.
                        var dtp = DocTypePermission.GetUnifiedPermissions(docTypeId, currentUserId, null, null, null, null);
                        isSelfAssignableDocType = dtp.AllowApprovalProcessAssign.Value;
                        is_SelfAssignableDocTypes[docTypeId] = isSelfAssignableDocType;
                    }
                    if (isSelfAssignableDocType)
                    {
                        hasAssignPermission = true;
                    }
                    else
                    {
                        // Otherwise the creator-level permission for the doc type counts only when
                        // the document's creator is someone the current user substitutes for.
                        bool usAssignPermission;
                        if (!US_AssignPermissions.TryGetValue(docTypeId, out usAssignPermission))
                        {
                            var dtp = new DocTypePermission();
                            // False when no creator permission loads or when its flag is null.
                            usAssignPermission = dtp.LoadForCreatorByDocType(docTypeId) && dtp.AllowApprovalProcessAssign.GetValueOrDefault();
                            US_AssignPermissions[docTypeId] = usAssignPermission;
                        }
                        if (usAssignPermission)
                        {
                            if (document.CreatedByUserId != null)
                            {
                                if (substituteForUserIds == null)
                                {
                                    substituteForUserIds = new HashSet<Guid>(UserSubstitute.GetUserIdsForWhichUserIsSubstitute(currentUserId));
                                }

                                if (substituteForUserIds.Contains(document.CreatedByUserId.Value))
                                {
                                    hasAssignPermission = true;
                                }
                            }
                        }
                    }
                }

                // The row takes dtResults' schema and is added only after all of its columns are
                // filled.
                DataRow dr = dtResults.NewRow();
                
                // Hidden identifiers are written as 32 hex digits without hyphens ("N" format);
                // the custom id is the step id and the queue type is the step's direction.
                if (addHiddenData)
                {
                    dr[this.fldDocTypeId] = ((Guid)document.DocTypeId).ToString("N");
                    dr[this.fldDocId] = ((Guid)document.Id).ToString("N");
                    dr[this.fldDocVersionId] = ((Guid)currentVersion.Id).ToString("N");
                    dr[this.fldCustomId] = ((Guid)step.Id).ToString("N");
                    dr[this.fldSearchResultEncoded] = "";
                    dr[this.fldQueueType] = step.Direction;
                }

                // Each configured column is matched by key; keys not listed below fall through to
                // the generic document lookup.
                foreach (ColumnInfo colInfo in ColumnInfoItems.Items)
                {
                    Object value = null;

                    switch (colInfo.Key)
                    {
                        case "Name":
                            {
                                // The grid renders HTML, so it gets a line break; otherwise a
                                // plain dash separates the parts.
                                string break_char = (this.wgResults1 != null) ? "<br />" : " - ";
                                if (step.IsPacket)
                                {
                                    var packetTemplate = step.UpToPacketTemplateByPacketTemplateId;
                                    // For example, template "Loan", key field "Account", value
                                    // "42" and base name "form.pdf" give "Loan - Account 42<br
                                    // />form.pdf" in the grid.
                                    value = string.Format("{0} - {1} {2}{3}{4}",
                                        packetTemplate.Name, 
                                        packetTemplate.UpToDocTypeFieldByKeyDocTypeFieldId.Name,
                                        step.PacketTemplateKeyFieldValue,
                                        break_char, file.BaseName);
                                }
                                else
                                {
                                    value = file.BaseName;
                                }
                            }
                            break;
                        // Stays empty unless the process enables member deadlines and the member
                        // has both a multiplier and an interval.
                        case "Deadline":
                            value = "";
                            if (process.MemberDeadlinesEnabled)
                            {
                                var deadlineInterval = member.DeadlineIntervalAsEnum;
                                var deadlineMultiplier = member.DeadlineMultiplier;
                                if (deadlineMultiplier != null
                                    && deadlineInterval != null)
                                {
                                    // CreatedUtc is marked as UTC before wrapping, so the offset
                                    // is zero rather than the server's local offset.
                                    var start = new DateTimeOffset(DateTime.SpecifyKind(step.CreatedUtc.Value, DateTimeKind.Utc));
                                    // The due date is the step's creation time moved forward by
                                    // the multiplier times the interval type, as counted by the
                                    // business-hours calculator.
                                    var dueDate = bhc.GetResultingDateFromIntervalInFuture(
                                        start,
                                        interval: deadlineMultiplier.Value,
                                        intervalType: deadlineInterval.Value
                                        );

                                    // At or after the due moment the cell shows the expired text
                                    // instead of a date.
                                    if (DateTime.UtcNow >= dueDate)
                                    {
                                        value = LocalizedResources.SR_DocumentResults_Expired;
                                    }
                                    else
                                    {
                                        value = GetDeadlineTextDate(dueDate);
                                    }
                                }
                            }
                         
                            break;
                        case "Priority":
                            value = step.Priority.Value.ToString();
                            break;
                        case "NoteFromSender":
                            value = step.Note;
                            break;
                        case "ReceivedFrom":
                            // An empty name leaves value null, so the cell is not written.
                            if (!String.IsNullOrEmpty(step.ActingUserName))
                            {
                                value = step.ActingUserName;
                            }
                            break;
                        case "DateReceived":
                            // Stored UTC, shown in the server's local time.
                            value = step.CreatedUtc.Value.ToLocalTime();
                            break;
                        case "NextMember":
                            var nextMember = new ApprovalProcessMember();
                            // Looks up the member after the current member's position; an allowed,
                            // non-empty override name wins, and group members get a localized
                            // group suffix.
                            if (nextMember.LoadNextMember(step.ApprovalProcessId.Value, member.Position.Value))
                            {
                                if (process.AllowMemberNameOverride.Value
                                    && !string.IsNullOrEmpty(nextMember.MemberNameOverride)
                                    )
                                {
                                    value = nextMember.MemberNameOverride;
                                    if (nextMember.TypeEnum == ApprovalProcessMember.MemberType.Group)
                                    {
                                        value =
                                            value + " (" + LocalizedResources.SR_Group + ")";
                                    }
                                }
                                else
                                {
                                    // For a user member, the document creator's domain name is
                                    // shown rather than the member's own name.
                                    if (nextMember.TypeEnum == ApprovalProcessMember.MemberType.User
                                        && document.CreatedByUserId != null)
                                    {
                                        User u = document.UpToUserByCreatedByUserId;
                                        if (u != null)
                                        {
                                            value = u.DomainUserName;
                                        }
                                    }
                                    else
                                    {
                                        value = nextMember.MemberName;
                                    }
                                }
                            }
                            else if (member.TypeEnum == ApprovalProcessMember.MemberType.Group)
                            {
                                // With no next member the text depends on whether the current
                                // member is a group or a user.
                                value = LocalizedResources.SR_DocumentResults_GroupIsLast;
                            }
                            else
                            {
                                value = LocalizedResources.SR_DocumentResults_YouAreLast;
                            }
                            break;
                        case "PrevMember":
                            var prevMember = new ApprovalProcessMember();
                            // Mirrors the next-member logic for the member before the current
                            // position.
                            if (prevMember.LoadPreviousMember(step.ApprovalProcessId.Value, member.Position.Value, null))
                            {
                                if ((Boolean)process.AllowMemberNameOverride
                                    && !string.IsNullOrEmpty(prevMember.MemberNameOverride)
                                    )
                                {
                                    value = prevMember.MemberNameOverride;
                                    if (prevMember.TypeEnum == ApprovalProcessMember.MemberType.Group)
                                    {
                                        value =
                                            value + " (" + LocalizedResources.SR_Group + ")";
                                    }
                                }
                                else
                                {
                                    if (prevMember.TypeEnum == ApprovalProcessMember.MemberType.User
                                        && step.UpToDocumentByDocumentId.CreatedByUserId != null)
                                    {
                                        User u = document.UpToUserByCreatedByUserId;
                                        if (u != null)
                                        {
                                            value = u.DomainUserName;
                                        }
                                    }
                                    else
                                    {
                                        value = prevMember.MemberName;
                                    }
                                }
                            }
                            else if (member.TypeEnum == ApprovalProcessMember.MemberType.Group)
                            {
                                // With no previous member the text depends on whether the current
                                // member is a group or a user.
                                value = LocalizedResources.SR_DocumentResults_YourGroupFirst;
                            }
                            else
                            {
                                value = LocalizedResources.SR_DocumentResults_YouFirst;
                            }
                            break;
                        case "DocumentType":
                            // Doc type and catalog names come from the process's doc type, not
                            // from the document's own doc type.
                            value = process.UpToDocTypeByDocTypeId.Name;
                            break;

                        case "ApprovalProcess":
                            value = process.Name;
                            break;

                        case "Catalog":
                            value = process.UpToDocTypeByDocTypeId.UpToCatalogByCatalogId.Name;

                            break;

                        case "Thumbnail":
                            // Files without a thumbnail leave the cell unwritten; when the
                            // document's doc type disables thumbnails, the disabled placeholder
                            // URL replaces the real path.
                            if ((file.DocumentVersionThumbnail != null))
                            {
                                string url = file.DocumentVersionThumbnail.ThumbnailPath;
                                if (!document.UpToDocTypeByDocTypeId.EnableThumbnails.Value)
                                {
                                    url = disabledThumbnail;
                                }
                                value = url;
                            }
                            break;
                        default:
                            // The generic lookup gets the document and its current version, with
                            // ThisIsForSaveAllResults passed for both flag positions.
                            value = colInfo.GetValueByDocumentAndDocumentVersion(
                                document, 
                                currentVersion, 
                                false,
                                this.ThisIsForSaveAllResults,
                                this.ThisIsForSaveAllResults, false, false);
                            break;
                    }
                    // Null values skip the assignment, leaving the cell at its default.
                    if (value != null)
                    {
                        dr[colInfo.Key] = value;
                    }
                }

                dtResults.Rows.Add(dr);
            }

            // hide the button if they
            // have no docs with assignment permission
            if (this.wgResults1 != null && !hasAssignPermission)
            {
                // The menu item name is the queue menu type's name followed by "AssignDocument".
                HideMenuItem(typeof(UserMenuApprovalQueueType).Name + "AssignDocument");
            }
        }

        #endregion Queue Full
    }
}
