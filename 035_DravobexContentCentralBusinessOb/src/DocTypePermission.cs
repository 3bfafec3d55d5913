/*
 * Wraps one DocTypePermission row, which grants a user, a group or the creator of a document a set
 * of nullable Allow flags on one document type, and adds edition- and viewer-dependent rules on
 * top of the generated base entity. Save runs the service-identity check first, then EnforceRules,
 * then the base save. After that it brings each affected user's default doc type, default search
 * fields and default result fields into line with the saved or deleted row. GetUnifiedPermissions
 * and GetUnifiedCreatorPermissionsByFolderId build an unsaved object that ORs the flags of several
 * rows together. The UserId and GroupId setters keep the Type column matching whichever identifier
 * was last set, and the UpTo properties lazily load related rows whose keys ApplyPreSaveKeys
 * copies back before saving.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Integration.CapturePoint;
using Dravobex.ContentCentral.BusinessObjects.Licensing;
using MetadataStructs = Dravobex.ContentCentral.BusinessObjects.DocTypePermissionMetadata.ColumnNames;
using QueryLiterals = Dravobex.ContentCentral.BusinessObjects.DocTypePermissionMetadata.PropertyNames;

namespace Dravobex.ContentCentral.BusinessObjects
{
    /// <summary>
    /// A business/data object representing a row in the 'DocTypePermission' table.
    /// </summary>
    [Serializable]
    public class DocTypePermission : esDocTypePermission
    {
        private bool isNew;
        /// <summary>
        /// These IDs are copied by MarkAsDeleted so that Save's delete branch still knows which doc
        /// type, user and group the removed row referred to.
        /// </summary>
        private Guid? deletedDocTypeId;
        private Guid? deletedUserId;
        private Guid? deletedGroupId;
        /// <summary>
        /// Holds the last result of CheckRules. It starts false and is left unchanged by any
        /// edition CheckRules has no case for.
        /// </summary>
        private bool isValid;
        /// <summary>
        /// Caches the edition. It stays null until Edition is first read or assigned.
        /// </summary>
        private ContentCentralEdition? _edition;

        /// <summary>
        /// Gets the names of the permission types for LIQUiD CONTENT's UI.
        /// </summary>
        public static List<string> PermissionTypesForUI
        {
            get
            {
                // Starts from every PermissionType name (21 of them), then strips the ones the
                // licensed edition does not offer. List.Remove just returns false for a name
                // already gone, so overlapping removals are harmless.
                List<string> result = new List<string>(Enum.GetNames(typeof(PermissionType)));

                UserLicense license = new UserLicense();
                // Professional, and any edition not listed, falls through with nothing removed
                // here; Professional is handled after the switch. Worked count: Workgroup removes
                // 14 names here and AllowAQDocDownload below, leaving 6: DocSearch, DocView,
                // DocAdd, DocEdit, DocMetaEdit and DocDelete.
                switch (license.Edition)
                {
                    // Corporate keeps RetentionOverride, DocTypeAdmin and DocShare, which
                    // Workgroup drops, so 9 names remain once AllowAQDocDownload is also removed.
                    case ContentCentralEdition.Corporate:
                        result.Remove(PermissionType.DocViewInApprovalQueue.ToString());
                        result.Remove(PermissionType.DocEditInApprovalQueue.ToString());
                        result.Remove(PermissionType.FieldEditInApprovalQueue.ToString());
                        result.Remove(PermissionType.ApprovalProcessAdmin.ToString());
                        result.Remove(PermissionType.ApprovalProcessAssign.ToString());
                        result.Remove(PermissionType.ApprovalProcessReview.ToString());
                        result.Remove(PermissionType.WorkQueueAdmin.ToString());
                        result.Remove(PermissionType.WorkQueueAssign.ToString());
                        result.Remove(PermissionType.AnnotationWrite.ToString());
                        result.Remove(PermissionType.AnnotationPrint.ToString());
                        result.Remove(PermissionType.DocDownload.ToString());
                        break;
                    case ContentCentralEdition.Workgroup:
                        result.Remove(PermissionType.RetentionOverride.ToString());
                        result.Remove(PermissionType.DocTypeAdmin.ToString());
                        result.Remove(PermissionType.DocViewInApprovalQueue.ToString());
                        result.Remove(PermissionType.DocEditInApprovalQueue.ToString());
                        result.Remove(PermissionType.FieldEditInApprovalQueue.ToString());
                        result.Remove(PermissionType.ApprovalProcessAdmin.ToString());
                        result.Remove(PermissionType.ApprovalProcessAssign.ToString());
                        result.Remove(PermissionType.ApprovalProcessReview.ToString());
                        result.Remove(PermissionType.WorkQueueAdmin.ToString());
                        result.Remove(PermissionType.WorkQueueAssign.ToString());
                        result.Remove(PermissionType.DocShare.ToString());
                        result.Remove(PermissionType.AnnotationWrite.ToString());
                        result.Remove(PermissionType.AnnotationPrint.ToString());
                        result.Remove(PermissionType.DocDownload.ToString());
                        break;
                    // Hosting loses only the two annotation entries and DocDownload, so 17 names
                    // remain after AllowAQDocDownload goes too.
                    case ContentCentralEdition.Hosting:
                        result.Remove(PermissionType.AnnotationWrite.ToString());
                        result.Remove(PermissionType.AnnotationPrint.ToString());
                        result.Remove(PermissionType.DocDownload.ToString());
                        break;
                }

                // There may be no "Download Original" permission, since one synthesizes
                // this permission using "View {AQ}" (view operations include the download
                // permission, which is shown when appropriate in the Search by ID UI).
                result.Remove(PermissionType.AllowAQDocDownload.ToString());

                // The content viewer setting is read afresh on every call. For Professional with
                // the viewer on, all 20 names other than AllowAQDocDownload are listed; with it
                // off, the annotation and download entries go as well, leaving 17.
                XmlKeyedSection.ContentViewerSettings contentViewerSettings = new XmlKeyedSection.ContentViewerSettings();
                if (license.Edition == ContentCentralEdition.Professional
                    && !contentViewerSettings.UseContentViewer)
                {
                    result.Remove(PermissionType.AnnotationWrite.ToString());
                    result.Remove(PermissionType.AnnotationPrint.ToString());
                    result.Remove(PermissionType.DocDownload.ToString());
                }

                // A new list is built on each read, so a caller may change the returned list
                // without affecting later reads.
                return result;
            }
        }

        /// <summary>
        /// Gets or sets the license edition used when checking the permission rules.
        /// </summary>
        public ContentCentralEdition Edition
        {
            get
            {
                // Once resolved, the license edition is cached for the life of this object.
                // Assigning Edition replaces the license value entirely, so CheckRules can be
                // evaluated under any chosen edition.
                if (this._edition.HasValue)
                    return this._edition.Value;

                UserLicense license = new UserLicense();
                this._edition = license.Edition;
                return this._edition.Value;
            }
            set { this._edition = value; }
        }

        /// <summary>
        /// Property exposed from esDocTypePermissionQuery on UI.
        /// </summary>
        public bool IsValid
        {
            get
            {
                // Validity is recomputed on every read rather than cached, so it always reflects
                // the flags as they stand. The read itself may raise PropertyChanged for IsValid.
                this.CheckRules();
                return this.isValid;
            }
        }

        /// <summary>
        /// Sets isValid from the current flags for the Professional, Corporate and Workgroup
        /// editions; for any other edition isValid keeps its previous value. A null flag never
        /// counts as granted, because every test compares with true. Listeners are notified only
        /// when the outcome flips.
        /// </summary>
        private void CheckRules()
        {
            bool previouslyValid = this.isValid;

            // Because the edition comes from the cache or the license, the same flags can be valid
            // under one edition and invalid under another.
            switch (this.Edition)
            {
                case ContentCentralEdition.Professional:
                    // Only return true if the add (download) and edit perms are false
                    // AND the appropriate "view" permission is true.
                    XmlKeyedSection.ContentViewerSettings contentViewerSettings = 
                        new XmlKeyedSection.ContentViewerSettings();
                    // View granted with the content viewer enabled makes a row valid outright when
                    // AllowDocDownload reads true; otherwise edit and share must both be not true.
                    // Example: view true, download not true, edit true gives invalid.
                    if (this.AllowDocView == true && contentViewerSettings.UseContentViewer == true)
                    {
                        if (this.AllowDocDownload == true) this.isValid = true;
                        else this.isValid = this.AllowDocEdit != true
                            && this.AllowDocShare != true;
                    }
                    else if (this.AllowDocViewInApprovalQueue == true)
                    {
                        // When plain view does not qualify, approval queue view takes its place,
                        // and the approval queue edit flag replaces the ordinary edit flag in the
                        // check.
                        if (this.AllowDocDownload == true) this.isValid = true;
                        else this.isValid = this.AllowDocEditInApprovalQueue != true
                            && this.AllowDocShare != true;
                    }
                    else
                    {
                        // With neither view path available, the row is valid only when none of
                        // download, edit, share, annotation print or annotation write reads true.
                        this.isValid = this.AllowDocDownload != true
                            && this.AllowDocEdit != true
                            && this.AllowDocShare != true
                            && this.AllowAnnotationPrint != true
                            && this.AllowAnnotationWrite != true;
                    }
                   break;

                // Corporate and Workgroup ignore the content viewer and download. A row with view
                // granted is valid; without view it is valid only if edit and share are not true.
                // Example: view null, edit false, share null gives valid.
                case ContentCentralEdition.Corporate:
                case ContentCentralEdition.Workgroup:
                    // Only return true if the edit permission is false AND the 
                    // appropriate "view" permission is true.
                    if (this.AllowDocView == true) this.isValid = true;
                    else this.isValid = this.AllowDocEdit != true && this.AllowDocShare != true;
                    break;
            }

            // PropertyChanged fires only on an actual change, so repeated reads of IsValid with
            // the same flags raise no events.
            if (previouslyValid != this.isValid)
                this.OnPropertyChanged("IsValid");
        }

        /// <summary>
        /// Force a permission object to comply with the "business rules"; e.g. don't
        /// allow inappropriate settings to persist to the database.
        /// </summary>
        public void EnforceRules()
        {
            // Changes flags in two steps whose order matters. Example: view false, AQ view false,
            // edit true, viewer on: download and both annotation flags are set false, and since
            // download then does not read true, edit, AQ edit and share are set false too. Any
            // exception raised inside is swallowed, so Save goes on with whatever was changed
            // before it.
            try
            {
                // Disable all other permission settings if the viewing setting is not true.
                if (!(this.AllowDocView.GetValueOrDefault() || this.AllowDocViewInApprovalQueue.GetValueOrDefault()))
                {
                    this.AllowDocDownload = false;
                    this.AllowAnnotationPrint = false;
                    this.AllowAnnotationWrite = false;
                }

                XmlKeyedSection.ContentViewerSettings contentViewerSettings =
                    new XmlKeyedSection.ContentViewerSettings();
                // With the content viewer off this step is skipped, so edit, AQ edit and share can
                // stay granted while download is off.
                if (!this.AllowDocDownload.GetValueOrDefault() && contentViewerSettings.UseContentViewer)
                {
                    this.AllowDocEdit = false;
                    this.AllowDocEditInApprovalQueue = false;
                    this.AllowDocShare = false;
                }
            }
            catch { }
        }

        /// <summary>
        /// Each override here only forwards to the base column property. The attribute supplies the
        /// display label and, where given, the PermissionType the property maps to.
        /// </summary>
        [Permission("Annotation Print", PermissionTypeMap = PermissionType.AnnotationPrint)]
        public override bool? AllowAnnotationPrint
        {
            get { return base.AllowAnnotationPrint; }
            set { base.AllowAnnotationPrint = value; }
        }

        [Permission("Annotation Write", PermissionTypeMap = PermissionType.AnnotationWrite)]
        public override bool? AllowAnnotationWrite
        {
            get { return base.AllowAnnotationWrite; }
            set { base.AllowAnnotationWrite = value; }
        }

        [Permission("AP Admin", PermissionTypeMap = PermissionType.ApprovalProcessAdmin)]
        public override bool? AllowApprovalProcessAdmin
        {
            get { return base.AllowApprovalProcessAdmin; }
            set { base.AllowApprovalProcessAdmin = value; }
        }

        [Permission("AP Assign", PermissionTypeMap = PermissionType.ApprovalProcessAssign)]
        public override bool? AllowApprovalProcessAssign
        {
            get { return base.AllowApprovalProcessAssign; }
            set { base.AllowApprovalProcessAssign = value; }
        }

        [Permission("AP Review", PermissionTypeMap = PermissionType.ApprovalProcessReview)]
        public override bool? AllowApprovalProcessReview
        {
            get { return base.AllowApprovalProcessReview; }
            set { base.AllowApprovalProcessReview = value; }
        }

        [Permission("Add", PermissionTypeMap = PermissionType.DocAdd)]
        public override bool? AllowDocAdd
        {
            get { return base.AllowDocAdd; }
            set { base.AllowDocAdd = value; }
        }

        /// <summary>
        /// Browse and Share carry only a display label and no PermissionTypeMap. PermissionType has
        /// no browse member at all.
        /// </summary>
        [Permission("Browse")]
        public override bool? AllowDocBrowse
        {
            get { return base.AllowDocBrowse; }
            set { base.AllowDocBrowse = value; }
        }

        [Permission("Delete", PermissionTypeMap = PermissionType.DocDelete)]
        public override bool? AllowDocDelete
        {
            get { return base.AllowDocDelete; }
            set { base.AllowDocDelete = value; }
        }

        [Permission("Download", IsMaster = true, PermissionTypeMap = PermissionType.DocDownload)]
        public override bool? AllowDocDownload
        {
            get { return base.AllowDocView; }
            set { base.AllowDocDownload = value; }
        }

        [Permission("Edit", PermissionTypeMap = PermissionType.DocEdit)]
        public override bool? AllowDocEdit
        {
            get { return base.AllowDocEdit; }
            set { base.AllowDocEdit = value; }
        }

        [Permission("Field Edit", PermissionTypeMap = PermissionType.DocMetaEdit)]
        public override bool? AllowDocMetaEdit
        {
            get { return base.AllowDocMetaEdit; }
            set { base.AllowDocMetaEdit = value; }
        }

        [Permission("Search", PermissionTypeMap = PermissionType.DocSearch)]
        public override bool? AllowDocSearch
        {
            get { return base.AllowDocSearch; }
            set { base.AllowDocSearch = value; }
        }

        [Permission("Share")]
        public override bool? AllowDocShare
        {
            get { return base.AllowDocShare; }
            set { base.AllowDocShare = value; }
        }

        [Permission("DocType Admin", PermissionTypeMap = PermissionType.DocTypeAdmin)]
        public override bool? AllowDocTypeAdmin
        {
            get { return base.AllowDocTypeAdmin; }
            set { base.AllowDocTypeAdmin = value; }
        }

        /// <summary>
        /// View, Download and the three approval queue flags are the properties marked IsMaster.
        /// </summary>
        [Permission("View", IsMaster = true, PermissionTypeMap = PermissionType.DocView)]
        public override bool? AllowDocView
        {
            get { return base.AllowDocView; }
            set { base.AllowDocView = value; }
        }

        [Permission("Retention Override", PermissionTypeMap = PermissionType.RetentionOverride)]
        public override bool? AllowRetentionOverride
        {
            get { return base.AllowRetentionOverride; }
            set { base.AllowRetentionOverride = value; }
        }

        [Permission("WQ Admin", PermissionTypeMap = PermissionType.WorkQueueAdmin)]
        public override bool? AllowWorkQueueAdmin
        {
            get { return base.AllowWorkQueueAdmin; }
            set { base.AllowWorkQueueAdmin = value; }
        }

        [Permission("WQ Assign", PermissionTypeMap = PermissionType.WorkQueueAssign)]
        public override bool? AllowWorkQueueAssign
        {
            get { return base.AllowWorkQueueAssign; }
            set { base.AllowWorkQueueAssign = value; }
        }

        [Permission("Allow AQ View", PermissionTypeMap = PermissionType.DocViewInApprovalQueue, IsMaster = true)]
        public override bool? AllowDocViewInApprovalQueue
        {
            get { return base.AllowDocViewInApprovalQueue; }
            set { base.AllowDocViewInApprovalQueue = value; }
        }

        [Permission("Allow AQ Edit", PermissionTypeMap = PermissionType.DocEditInApprovalQueue, IsMaster = true)]
        public override bool? AllowDocEditInApprovalQueue
        {
            get { return base.AllowDocEditInApprovalQueue; }
            set { base.AllowDocEditInApprovalQueue = value; }
        }

        [Permission("Allow AQ Field Edit", PermissionTypeMap = PermissionType.FieldEditInApprovalQueue, IsMaster = true)]
        public override bool? AllowFieldEditInApprovalQueue
        {
            get { return base.AllowFieldEditInApprovalQueue; }
            set { base.AllowFieldEditInApprovalQueue = value; }
        }

        /// <summary>
        /// Exists only in order to associate the AQDocDownload operation.
        /// </summary>
        [Permission("Allow AQ Download", PermissionTypeMap = PermissionType.AllowAQDocDownload)]
        public bool? AllowAQDocDownload
        {
            // This value is computed and never stored: there is no setter and no column. Example:
            // view null with AQ view true gives true; both false or null gives false. It never
            // returns null.
            get { return this.AllowDocView == true || this.AllowDocViewInApprovalQueue == true; }
        }

        /// <summary>
        /// Overloads "LoadByPrimaryKey()" with an extra param.  If type is User, it searches for the suplied ID \
        /// in UserId; if it's for Group, it searches GroupID. Returns true if a record is found in the database.
        /// </summary>
        /// <returns>True if a record is found in the database.</returns>
        public bool LoadByDocTypeAndGuid(Guid docTypeId, Guid guid, GuidType guidType)
        {
            // Based on GuidType enum.
            if (guidType == GuidType.Group)
            {
                // The Type column holds the GuidType name as text, so filtering on it together
                // with GroupId matches only group rows for this doc type. A guidType of Creator or
                // any other value throws ArgumentException before any query runs.
                this.Query.Where(
                    this.Query.And(
                        this.Query.DocTypeId.Equal(docTypeId),
                        this.Query.Type.Equal(GuidType.Group.ToString()),
                        this.Query.GroupId.Equal(guid)));
            }
            else if (guidType == GuidType.User)
            {
                // Filters on the user name text and UserId, so a group row that happens to share
                // the ID cannot match.
                this.Query.Where(
                    this.Query.And(
                        this.Query.DocTypeId.Equal(docTypeId),
                        this.Query.Type.Equal(GuidType.User.ToString()),
                        this.Query.UserId.Equal(guid)));
            }
            else
                throw new ArgumentException("Unrecognized value.", "guidType");

            // The conditions are added to this object's cached Query, and Load's result tells
            // whether any row matched.
            return this.Query.Load();
        }

        /// <summary>
        /// Loads the DocTypePermission record for the Creator of the supplied DocType.
        /// </summary>
        /// <param name="docTypeId"></param>
        /// <returns></returns>
        public bool LoadForCreatorByDocType(Guid docTypeId)
        {
            // Creator rows carry no user or group, so the doc type and the Type text alone select
            // them.
            this.Query.Where(
                this.Query.And(
                    this.Query.DocTypeId.Equal(docTypeId),
                    this.Query.Type.Equal(GuidType.Creator.ToString())));

            return this.Query.Load();
        }

        /// <summary>
        /// Leaves a fresh row typed Creator, with DocTypeId set to Guid.Empty and every permission
        /// false rather than null. Code that later reads .Value on these flags, such as Save,
        /// therefore does not hit a null for new rows.
        /// </summary>
        public override void AddNew()
        {
            base.AddNew();

            this.isNew = true;

            // TypeEnum is set before any identity, so the row stays Creator until UserId or
            // GroupId is given a non-null value.
            this.TypeEnum = GuidType.Creator;
            this.DocTypeId = Guid.Empty;
            this.AllowDocView = false;
            this.AllowDocSearch = false;
            this.AllowDocBrowse = false;
            this.AllowDocAdd = false;
            this.AllowDocDownload = false;
            this.AllowDocEdit = false;
            this.AllowDocMetaEdit = false;
            this.AllowDocDelete = false;
            this.AllowDocViewInApprovalQueue = false;
			this.AllowDocEditInApprovalQueue = false;
			this.AllowFieldEditInApprovalQueue = false;
            this.AllowApprovalProcessAssign = false;
            this.AllowWorkQueueAssign = false;
            this.AllowDocShare = false;
            this.AllowApprovalProcessAdmin = false;
            this.AllowApprovalProcessReview = false;
            this.AllowWorkQueueAdmin = false;
            this.AllowRetentionOverride = false;
            this.AllowDocTypeAdmin = false;
            this.AllowAnnotationWrite = false;
            this.AllowAnnotationPrint = false;
        }

        public override void MarkAsDeleted()
        {
            // These values are captured before base.MarkAsDeleted so that Save's cleanup can still
            // name the doc type, user and group of the removed row.
            this.deletedDocTypeId = this.DocTypeId;
            this.deletedUserId = this.UserId;
            this.deletedGroupId = this.GroupId;
            base.MarkAsDeleted();
        }

        public override void Save()
        {
            // This check runs first, so a row tied to an API connection's service identity throws
            // before any rule is applied or anything is written.
            this.EnsureServiceIdentityRelationshipMutationAllowed();

            // Rules are enforced on every save, deletes included, so disallowed flag combinations
            // are rewritten before the row is stored.
            this.EnforceRules();

            bool isDelete = false;
            // The row state is read before base.Save, so the choice between delete cleanup and
            // update handling below rests on the state the row had when Save was called.
            if (this.es.RowState == DataRowState.Deleted)
                isDelete = true;

            // base.Save writes the insert, update or delete. Everything after it changes other
            // tables and runs only once this row has been written.
            base.Save();

            if (!isDelete)
            {
                // If we've given add permission, the user should be allowed to set their default doc
                // type (if group, set all the users in the group).
                if (this.AllowDocAdd.Value == true)
                {
                    if (this.UserId != null && this.UserId.Value != Guid.Empty)
                    {
                        this.SetUserDefaultDocType(this.UserId.Value);
                    }
                    else if (this.GroupId != null && this.GroupId.Value != Guid.Empty)
                    {
                        // Reading UpToGroupByGroupId loads the Group on first use, and its
                        // membership collection supplies the members.
                        foreach (GroupMembership membership in
                            this.UpToGroupByGroupId.GroupMembershipCollectionByGroupId)
                        {
                            // membership.UserId.Value throws if a membership has no user.
                            // SetUserDefaultDocType only adds a default where none exists for the
                            // catalog.
                            this.SetUserDefaultDocType(membership.UserId.Value);
                        }
                    }
                }
            }

            if (isDelete)
            {
                // Cleanup targets the deleted row's user only when it had a non-empty user ID;
                // otherwise group cleanup is tried, and a Creator row gets neither.
                if (this.deletedUserId != null && this.deletedUserId.Value != Guid.Empty)
                {
                    // Remove the default search fields for the DocType.
                    if (!DocTypePermissionCollection.UserIsMemberOfDocType(
                        this.deletedUserId.Value, this.deletedDocTypeId.Value, null, true))
                    {
                        // UserIsMemberOfDocType is asked after the delete has been written. Only
                        // when it answers false are the user's default search and result fields
                        // for this doc type removed.
                        DocTypeDefaultUserSearchFieldCollection.RemoveByDocTypeAndUser(
                            this.deletedDocTypeId.Value, this.deletedUserId.Value);
                        DocTypeDefaultUserSearchResultFieldCollection.RemoveByDocTypeAndUser(
                            this.deletedDocTypeId.Value, this.deletedUserId.Value);
                    }

                    // Remove the user's work queue assignments; none can exist without the DocType
                    // permission.
                    WorkQueueDocumentCollection.DeleteByUser(this.deletedUserId.Value);
                    WorkQueueDocumentCompletionCollection.DeleteByUser(this.deletedUserId.Value);
                }
                else if (this.deletedGroupId != null && this.deletedGroupId.Value != Guid.Empty)
                {
                    // Memberships are loaded afresh by the deleted group ID. When LoadByGroup
                    // returns false, no member cleanup runs.
                    GroupMembershipCollection groupMemberships = new GroupMembershipCollection();
                    if (groupMemberships.LoadByGroup(this.deletedGroupId.Value))
                    {
                        foreach (GroupMembership groupMembership in groupMemberships)
                        {
                            // Remove the default search fields for the DocType.
                            if (!DocTypePermissionCollection.UserIsMemberOfDocType(
                                groupMembership.UserId.Value, this.deletedDocTypeId.Value, null, true))
                            {
                                // Each member is checked on its own, because another user or group
                                // row may still keep that member in the doc type.
                                DocTypeDefaultUserSearchFieldCollection.RemoveByDocTypeAndUser(
                                    this.deletedDocTypeId.Value, groupMembership.UserId.Value);
                                DocTypeDefaultUserSearchResultFieldCollection.RemoveByDocTypeAndUser(
                                    this.deletedDocTypeId.Value, groupMembership.UserId.Value);
                            }

                            // Remove the user's work queue assignments; none can exist without the DocType
                            // permission.
                            WorkQueueDocumentCollection.DeleteByGroup(this.deletedGroupId.Value);
                        }
                    }
                }
            }
            else
            {
                // For a saved user row, UserIsMemberOfDocType is asked with the AllowDocSearch
                // column. A true answer refreshes the user's default search fields from the admin
                // defaults; false removes them.
                if (this.TypeEnum == GuidType.User)
                {
                    // Update the default search fields for the DocType if they exist (they
                    // would not exist if this is a new belongs-to record.
                    if (DocTypePermissionCollection.UserIsMemberOfDocType(
                        this.UserId.Value, this.DocTypeId.Value, 
                        MetadataStructs.AllowDocSearch, true))
                    {
                        DocTypeDefaultUserSearchFieldCollection.UpdateFieldsUsingAdminDefaults(
                            this.DocTypeId.Value, this.UserId.Value);
                    }
                    else
                    {
                        DocTypeDefaultUserSearchFieldCollection.RemoveByDocTypeAndUser(
                            this.DocTypeId.Value, this.UserId.Value);
                    }
                }
                else if (this.TypeEnum == GuidType.Group)
                {
                    // A group row applies the same check to each member in turn, so members who
                    // still qualify get refreshed fields while the rest lose theirs.
                    foreach (GroupMembership groupMembership in
                        this.UpToGroupByGroupId.GroupMembershipCollectionByGroupId)
                    {
                        if (DocTypePermissionCollection.UserIsMemberOfDocType(
                            groupMembership.UserId.Value, this.DocTypeId.Value,
                            MetadataStructs.AllowDocSearch, true))
                        {
                            DocTypeDefaultUserSearchFieldCollection.UpdateFieldsUsingAdminDefaults(
                                this.DocTypeId.Value, groupMembership.UserId.Value);
                        }
                        else
                        {
                            DocTypeDefaultUserSearchFieldCollection.RemoveByDocTypeAndUser(
                                this.DocTypeId.Value, groupMembership.UserId.Value);
                        }
                    }
                }

                // Update the default ResultFields for the DocType, if they exist.
                if (this.TypeEnum == GuidType.User)
                {
                    // Result fields follow the same pattern but are keyed on the AllowDocView
                    // column instead of AllowDocSearch. A Creator row falls through both type
                    // checks and changes no per-user fields.
                    if (DocTypePermissionCollection.UserIsMemberOfDocType(
                        this.UserId.Value, this.DocTypeId.Value,
                        MetadataStructs.AllowDocView, true))
                    {
                        DocTypeDefaultUserSearchResultFieldCollection.UpdateFieldsUsingAdminDefaults(
                            this.DocTypeId.Value, this.UserId.Value);
                    }
                    else
                    {
                        DocTypeDefaultUserSearchResultFieldCollection.RemoveByDocTypeAndUser(
                            this.DocTypeId.Value, this.UserId.Value);
                    }
                }
                else if (this.TypeEnum == GuidType.Group)
                {
                    foreach (GroupMembership groupMembership in
                        this.UpToGroupByGroupId.GroupMembershipCollectionByGroupId)
                    {
                        if (DocTypePermissionCollection.UserIsMemberOfDocType(
                            groupMembership.UserId.Value, this.DocTypeId.Value,
                            MetadataStructs.AllowDocView, true))
                        {
                            DocTypeDefaultUserSearchResultFieldCollection.UpdateFieldsUsingAdminDefaults(
                                this.DocTypeId.Value, groupMembership.UserId.Value);
                        }
                        else
                        {
                            DocTypeDefaultUserSearchResultFieldCollection.RemoveByDocTypeAndUser(
                                this.DocTypeId.Value, groupMembership.UserId.Value);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gathers every user and group ID the pending change touches. It throws
        /// InvalidOperationException if any user is a backing service user or any group contains
        /// one.
        /// </summary>
        internal void EnsureServiceIdentityRelationshipMutationAllowed()
        {
            var candidateUserIds = new HashSet<Guid>();
            var candidateGroupIds = new HashSet<Guid>();
            this.CollectServiceIdentityRelationshipCandidates(candidateUserIds, candidateGroupIds);

            var manager = new IntegrationClientManager();
            // The single | evaluates both operands, so GroupContainsBackingServiceUser still runs
            // for each group after a user has already matched. With an empty group set the group
            // test is false.
            bool isBackingPrincipalRow = manager.GetBackingServiceUserIds(candidateUserIds).Count > 0 |
                System.Linq.Enumerable.Any(candidateGroupIds, manager.GroupContainsBackingServiceUser);
            if (isBackingPrincipalRow)
                throw new InvalidOperationException(
                    "This account belongs to an API connection and cannot be edited. " +
                    "Manage or revoke the connection from Administration > API Connections.");
        }

        /// <summary>
        /// Adds IDs only for rows with pending changes. Unchanged rows, and any write made while
        /// IntegrationClientManager.IsServicePermissionWriteAllowed is true, contribute nothing.
        /// </summary>
        internal void CollectServiceIdentityRelationshipCandidates(
            ISet<Guid> candidateUserIds, ISet<Guid> candidateGroupIds)
        {
            if (this.es.RowState == DataRowState.Unchanged ||
                IntegrationClientManager.IsServicePermissionWriteAllowed)
                return;

            // Current IDs are taken for added and modified rows. For a deleted row the current
            // values are skipped and only the original values below are used.
            if (this.es.RowState != DataRowState.Deleted && this.UserId.HasValue)
                candidateUserIds.Add(this.UserId.Value);

            if (this.es.RowState != DataRowState.Deleted && this.GroupId.HasValue)
                candidateGroupIds.Add(this.GroupId.Value);

            // Original values catch a reassignment. Example: a row moved from user A to group G
            // adds G from the current values and A from the original UserId, so both are checked.
            // The original GroupId is read only for modified rows.
            if (this.es.RowState == DataRowState.Modified ||
                this.es.RowState == DataRowState.Deleted)
            {
                object originalUserId = this.GetOriginalColumnValue(
                    MetadataStructs.UserId, DataRowVersion.Original);
                // Only real Guids are added; a column that had no value comes back as null or
                // DBNull and is skipped.
                if (originalUserId != null && originalUserId != DBNull.Value)
                    candidateUserIds.Add((Guid)originalUserId);

                if (this.es.RowState != DataRowState.Deleted)
                {
                    object originalGroupId = this.GetOriginalColumnValue(
                        MetadataStructs.GroupId, DataRowVersion.Original);
                    if (originalGroupId != null && originalGroupId != DBNull.Value)
                        candidateGroupIds.Add((Guid)originalGroupId);
                }
            }
        }

        /// <summary>
        /// Adds GroupName and DomainUserName to the bindable properties, so data-bound views can
        /// show them beside the column values.
        /// </summary>
        protected override List<esPropertyDescriptor> GetLocalBindingProperties()
        {
            return new List<esPropertyDescriptor>
            {
                new esPropertyDescriptor(this, "GroupName", typeof (System.String)),
                new esPropertyDescriptor(this, "DomainUserName", typeof (System.String))
            };
        }

        /// <summary>
        /// Plain in-memory values, empty by default and not tied to any column. This class never
        /// sets them itself.
        /// </summary>
        public string GroupName
        {
            get { return this.groupName; }
            set { this.groupName = value; }
        }
        private string groupName = "";

        public string DomainUserName
        {
            get { return this.domainUserName; }
            set { this.domainUserName = value; }
        }
        private string domainUserName = "";

        /// <summary>
        /// Maintains "Type" automagically.
        /// </summary>
        public override Guid? GroupId
        {
            get
            {
                return base.GroupId;
            }
            set
            {
                // A non-null group switches Type to Group and clears UserId, so these setters
                // never leave both IDs set. Assigning null clears only GroupId and leaves Type as
                // it was.
                if (value != null)
                {
                    base.Type = GuidType.Group.ToString();
                    base.UserId = null;
                }
                base.GroupId = value;
            }
        }

        public override Guid? UserId
        {
            get
            {
                return base.UserId;
            }
            set
            {
                // A non-null user switches Type to User and clears GroupId; a null assignment
                // changes only UserId.
                if (value != null)
                {
                    base.Type = GuidType.User.ToString();
                    base.GroupId = null;
                }

                base.UserId = value;
            }
        }

        /// <summary>
        /// Provides strongly-typed enum support for the 'Type' column.
        /// </summary>
        public GuidType TypeEnum
        {
            // Enum.Parse turns the stored text back into a GuidType; a null Type throws
            // ArgumentNullException and unknown text throws ArgumentException. The setter writes
            // Type directly, without touching UserId or GroupId.
            get { return (GuidType)Enum.Parse(typeof(GuidType), this.Type); }
            set { this.Type = value.ToString(); }
        }

        public void SetUserDefaultDocType(Guid userId)
        {
            // The docType must be within the user's current catalog (catalog selection), so
            // this method is based on catalog.
            UserDefaultDocType doc = new UserDefaultDocType();
            // Only a missing default is filled. If the user already has a default for this doc
            // type's catalog, it is left as is, even when it points at another doc type.
            // CatalogId.Value and DocTypeId.Value throw if either is null.
            if (!doc.LoadByCatalog(userId, this.UpToDocTypeByDocTypeId.CatalogId.Value))
            {
                doc.AddNew();
                doc.UserId = userId;
                doc.CatalogId = this.UpToDocTypeByDocTypeId.CatalogId.Value;
                doc.DocTypeId = this.DocTypeId.Value;
                doc.Save();
            }
        }

        /// <summary>
        /// Gets unified DocTypePermission values for a user on a given DocType. Takes into
        /// account substitute users for the supplied user.
        /// 
        /// Optionally, if the relevant document ID is supplied, permissions for the creator
        /// will also be considered.
        /// </summary>
        /// <param name="docTypeId"></param>
        /// <param name="userId"></param>
        /// <param name="docId">The ID of a Document object, if available, in order to check
        /// for creator permissions.  Either docId or postScanDocId (or neither) should be
        /// specified.</param>
        /// <param name="postScanDocId">The ID of a PostScanDocument object, if available, in order to check
        /// for creator permissions (e.g. in the Scan Station application).  Either docId or
        /// postScanDocId (or neither) should be specified.</param>
        /// <param name="preloadedCreatorPermission">Optional: A pre-loaded Creator-type
        /// permission result (or null); avoids repeated reads for batches and search results.</param>
        /// <param name="preloadedDocCreatedByUserId">Optional: The ContentCentral user ID of
        /// the document's creator, pre-loaded by the caller; avoids a per-result Document load.</param>
        /// <returns>A synthesized DocTypePermission object (the virtual fields set are
        /// groupId, userId, type and id only).</returns>
        public static DocTypePermission GetUnifiedPermissions(
            Guid docTypeId, Guid userId, Guid? docId = null, Guid? postScanDocId = null,
            DocTypePermission preloadedCreatorPermission = null,
            Guid? preloadedDocCreatedByUserId = null)
        {
            // Determine if we're a substitute for other users; overridden user will take
            // precedence over substitute user.
            Guid[] userIds = UserSubstitute.GetUserIdsForWhichUserIsSubstitute(userId);

            // You could replace this call with a LoadByDocTypeAndGuid(), but then you would have
            // to iterate and find the final "base" object; returning a new object is more 
            // straightforward.
            DocTypePermissionCollection userPerms = new DocTypePermissionCollection();
            // Loads this user's rows for the doc type, with the substitute IDs passed in as well.
            // The result is then built on a fresh unsaved object rather than on any loaded row.
            userPerms.LoadByDocTypeAndGuid(docTypeId, userId, GuidType.User, userIds);

            // AddNew followed by ClearAllPermissions leaves every flag false, not null, which the
            // merge below relies on. Id is nulled so the object matches no stored row, and setting
            // UserId also makes Type User.
            DocTypePermission result = new DocTypePermission();
            result.AddNew();
            result.ClearAllPermissions();
            result.Id = null;
            result.DocTypeId = docTypeId;
            result.UserId = userId;

            // Build the resultant permissions by examining them all simultaneously and looking
            // for any true values; if that value exists in userPerms, set it.
            foreach (DocTypePermission userPerm in userPerms)
            {
                // Each flag is ORed across rows: a true in result stays true; otherwise result
                // takes the row's value, except that a null result stays null when the row is not
                // true. Example over rows (null, false, true): false becomes null, stays null,
                // then becomes true. Rows (false, null) end at null, which an == true check treats
                // as not granted.
                result.AllowDocAdd = result.AllowDocAdd == true || userPerm.AllowDocAdd != true && result.AllowDocAdd == null
                    ? result.AllowDocAdd : userPerm.AllowDocAdd;
                result.AllowDocBrowse = result.AllowDocBrowse == true || userPerm.AllowDocBrowse != true && result.AllowDocBrowse == null
                    ? result.AllowDocBrowse : userPerm.AllowDocBrowse;
                result.AllowDocDelete = result.AllowDocDelete == true || userPerm.AllowDocDelete != true && result.AllowDocDelete == null
                    ? result.AllowDocDelete : userPerm.AllowDocDelete;
                result.AllowDocEdit = result.AllowDocEdit == true || userPerm.AllowDocEdit != true && result.AllowDocEdit == null
                    ? result.AllowDocEdit : userPerm.AllowDocEdit;
                result.AllowDocMetaEdit = result.AllowDocMetaEdit == true || userPerm.AllowDocMetaEdit != true && result.AllowDocMetaEdit == null
                    ? result.AllowDocMetaEdit : userPerm.AllowDocMetaEdit;
                result.AllowDocSearch = result.AllowDocSearch == true || userPerm.AllowDocSearch != true && result.AllowDocSearch == null
                    ? result.AllowDocSearch : userPerm.AllowDocSearch;
                result.AllowDocView = result.AllowDocView == true || userPerm.AllowDocView != true && result.AllowDocView == null
                    ? result.AllowDocView : userPerm.AllowDocView;
                result.AllowDocViewInApprovalQueue = result.AllowDocViewInApprovalQueue == true || userPerm.AllowDocViewInApprovalQueue != true && result.AllowDocViewInApprovalQueue == null
                    ? result.AllowDocViewInApprovalQueue : userPerm.AllowDocViewInApprovalQueue;
                result.AllowDocEditInApprovalQueue = result.AllowDocEditInApprovalQueue == true || userPerm.AllowDocEditInApprovalQueue != true && result.AllowDocEditInApprovalQueue == null
                    ? result.AllowDocEditInApprovalQueue : userPerm.AllowDocEditInApprovalQueue;
                result.AllowFieldEditInApprovalQueue = result.AllowFieldEditInApprovalQueue == true || userPerm.AllowFieldEditInApprovalQueue != true && result.AllowFieldEditInApprovalQueue == null
                    ? result.AllowFieldEditInApprovalQueue : userPerm.AllowFieldEditInApprovalQueue;
                result.AllowApprovalProcessAssign = result.AllowApprovalProcessAssign == true || userPerm.AllowApprovalProcessAssign != true && result.AllowApprovalProcessAssign == null
                    ? result.AllowApprovalProcessAssign : userPerm.AllowApprovalProcessAssign;
                result.AllowWorkQueueAssign = result.AllowWorkQueueAssign == true || userPerm.AllowWorkQueueAssign != true && result.AllowWorkQueueAssign == null
                    ? result.AllowWorkQueueAssign : userPerm.AllowWorkQueueAssign;
                result.AllowDocShare = result.AllowDocShare == true || userPerm.AllowDocShare != true && result.AllowDocShare == null
                    ? result.AllowDocShare : userPerm.AllowDocShare;
                result.AllowApprovalProcessAdmin = result.AllowApprovalProcessAdmin == true || userPerm.AllowApprovalProcessAdmin != true && result.AllowApprovalProcessAdmin == null
                    ? result.AllowApprovalProcessAdmin : userPerm.AllowApprovalProcessAdmin;
                result.AllowApprovalProcessReview = result.AllowApprovalProcessReview == true || userPerm.AllowApprovalProcessReview != true && result.AllowApprovalProcessReview == null
                    ? result.AllowApprovalProcessReview : userPerm.AllowApprovalProcessReview;
                result.AllowWorkQueueAdmin = result.AllowWorkQueueAdmin == true || userPerm.AllowWorkQueueAdmin != true && result.AllowWorkQueueAdmin == null
                    ? result.AllowWorkQueueAdmin : userPerm.AllowWorkQueueAdmin;
                result.AllowRetentionOverride = result.AllowRetentionOverride == true || userPerm.AllowRetentionOverride != true && result.AllowRetentionOverride == null
                    ? result.AllowRetentionOverride : userPerm.AllowRetentionOverride;
                result.AllowDocTypeAdmin = result.AllowDocTypeAdmin == true || userPerm.AllowDocTypeAdmin != true && result.AllowDocTypeAdmin == null
                    ? result.AllowDocTypeAdmin : userPerm.AllowDocTypeAdmin;
                result.AllowAnnotationWrite = result.AllowAnnotationWrite == true || userPerm.AllowAnnotationWrite != true && result.AllowAnnotationWrite == null
                    ? result.AllowAnnotationWrite : userPerm.AllowAnnotationWrite;
                result.AllowAnnotationPrint = result.AllowAnnotationPrint == true || userPerm.AllowAnnotationPrint != true && result.AllowAnnotationPrint == null
                    ? result.AllowAnnotationPrint : userPerm.AllowAnnotationPrint;
                result.AllowDocDownload = result.AllowDocDownload == true || userPerm.AllowDocDownload != true && result.AllowDocDownload == null
                    ? result.AllowDocDownload : userPerm.AllowDocDownload;
            }

            // Creator permissions are considered when a document ID, a post-scan document ID or a
            // preloaded creator user ID is given. The preloaded values take precedence over both
            // IDs.
            bool preloadedCreator = preloadedDocCreatedByUserId.HasValue;

            // See if we should factor in possible creator permissions... 
            if ((docId != null || postScanDocId != null) || preloadedCreator)
            {
                // Get the Document object so we can look for possible creator permissions.
                DocTypePermission creatorPerm;
                bool permLoaded;
                if (preloadedCreator)
                {
                    // With a preloaded creator user ID, no database read happens here. A null
                    // preloadedCreatorPermission means there is no Creator row, and creator
                    // handling stops.
                    creatorPerm = preloadedCreatorPermission;
                    permLoaded = preloadedCreatorPermission != null;
                }
                else
                {
                    creatorPerm = new DocTypePermission();
                    // Otherwise the doc type's Creator row is loaded. If none exists, creatorPerm
                    // is not used.
                    permLoaded = creatorPerm.LoadForCreatorByDocType(docTypeId);
                }

                if (permLoaded)
                {
                    // Check the userId and any "acting as user" owner IDs to see if any of them
                    // created the Document in question.
                    bool userIsCreator = false;
                    // Creatorship is matched against the IDs returned by
                    // GetUserIdsForWhichUserIsSubstitute. docId is preferred over postScanDocId
                    // when both are set, and a document that fails to load counts as created by
                    // none of them.
                    if (preloadedCreator)
                    {
                        userIsCreator = Array.Exists(userIds,
                            delegate(Guid uid) { return preloadedDocCreatedByUserId.Value == uid; });
                    }
                    else if (docId != null)
                    {
                        Document doc = new Document();
                        userIsCreator = doc.LoadByPrimaryKey(docId.Value)
                            && Array.Exists(userIds,
                                delegate(Guid uid) { return doc.CreatedByUserId == uid; });
                    }
                    else if (postScanDocId != null)
                    {
                        PostScanDocument psDoc = new PostScanDocument();
                        userIsCreator = psDoc.LoadByPrimaryKey(postScanDocId.Value)
                            && Array.Exists(userIds,
                                delegate(Guid uid) { return psDoc.CreatedByUserId == uid; });
                    }

                    if (userIsCreator)
                    {
                        // The Creator row is merged with the same rule as the user rows, so it can
                        // add grants but never remove a true already found.
                        result.AllowDocAdd = result.AllowDocAdd == true || creatorPerm.AllowDocAdd != true && result.AllowDocAdd == null
                            ? result.AllowDocAdd : creatorPerm.AllowDocAdd;
                        result.AllowDocBrowse = result.AllowDocBrowse == true || creatorPerm.AllowDocBrowse != true && result.AllowDocBrowse == null
                            ? result.AllowDocBrowse : creatorPerm.AllowDocBrowse;
                        result.AllowDocDelete = result.AllowDocDelete == true || creatorPerm.AllowDocDelete != true && result.AllowDocDelete == null
                            ? result.AllowDocDelete : creatorPerm.AllowDocDelete;
                        result.AllowDocEdit = result.AllowDocEdit == true || creatorPerm.AllowDocEdit != true && result.AllowDocEdit == null
                            ? result.AllowDocEdit : creatorPerm.AllowDocEdit;
                        result.AllowDocMetaEdit = result.AllowDocMetaEdit == true || creatorPerm.AllowDocMetaEdit != true && result.AllowDocMetaEdit == null
                            ? result.AllowDocMetaEdit : creatorPerm.AllowDocMetaEdit;
                        result.AllowDocSearch = result.AllowDocSearch == true || creatorPerm.AllowDocSearch != true && result.AllowDocSearch == null
                            ? result.AllowDocSearch : creatorPerm.AllowDocSearch;
                        result.AllowDocView = result.AllowDocView == true || creatorPerm.AllowDocView != true && result.AllowDocView == null
                            ? result.AllowDocView : creatorPerm.AllowDocView;
                        result.AllowDocViewInApprovalQueue = result.AllowDocViewInApprovalQueue == true || creatorPerm.AllowDocViewInApprovalQueue != true && result.AllowDocViewInApprovalQueue == null
                            ? result.AllowDocViewInApprovalQueue : creatorPerm.AllowDocViewInApprovalQueue;
                        result.AllowDocEditInApprovalQueue = result.AllowDocEditInApprovalQueue == true || creatorPerm.AllowDocEditInApprovalQueue != true && result.AllowDocEditInApprovalQueue == null
                            ? result.AllowDocEditInApprovalQueue : creatorPerm.AllowDocEditInApprovalQueue;
                        result.AllowFieldEditInApprovalQueue = result.AllowFieldEditInApprovalQueue == true || creatorPerm.AllowFieldEditInApprovalQueue != true && result.AllowFieldEditInApprovalQueue == null
                            ? result.AllowFieldEditInApprovalQueue : creatorPerm.AllowFieldEditInApprovalQueue;
                        result.AllowApprovalProcessAssign = result.AllowApprovalProcessAssign == true || creatorPerm.AllowApprovalProcessAssign != true && result.AllowApprovalProcessAssign == null
                            ? result.AllowApprovalProcessAssign : creatorPerm.AllowApprovalProcessAssign;
                        result.AllowWorkQueueAssign = result.AllowWorkQueueAssign == true || creatorPerm.AllowWorkQueueAssign != true && result.AllowWorkQueueAssign == null
                            ? result.AllowWorkQueueAssign : creatorPerm.AllowWorkQueueAssign;
                        result.AllowDocShare = result.AllowDocShare == true || creatorPerm.AllowDocShare != true && result.AllowDocShare == null
                            ? result.AllowDocShare : creatorPerm.AllowDocShare;
                        result.AllowApprovalProcessAdmin = result.AllowApprovalProcessAdmin == true || creatorPerm.AllowApprovalProcessAdmin != true && result.AllowApprovalProcessAdmin == null
                            ? result.AllowApprovalProcessAdmin : creatorPerm.AllowApprovalProcessAdmin;
                        result.AllowApprovalProcessReview = result.AllowApprovalProcessReview == true || creatorPerm.AllowApprovalProcessReview != true && result.AllowApprovalProcessReview == null
                            ? result.AllowApprovalProcessReview : creatorPerm.AllowApprovalProcessReview;
                        result.AllowWorkQueueAdmin = result.AllowWorkQueueAdmin == true || creatorPerm.AllowWorkQueueAdmin != true && result.AllowWorkQueueAdmin == null
                            ? result.AllowWorkQueueAdmin : creatorPerm.AllowWorkQueueAdmin;
                        result.AllowRetentionOverride = result.AllowRetentionOverride == true || creatorPerm.AllowRetentionOverride != true && result.AllowRetentionOverride == null
                            ? result.AllowRetentionOverride : creatorPerm.AllowRetentionOverride;
                        result.AllowDocTypeAdmin = result.AllowDocTypeAdmin == true || creatorPerm.AllowDocTypeAdmin != true && result.AllowDocTypeAdmin == null
                            ? result.AllowDocTypeAdmin : creatorPerm.AllowDocTypeAdmin;
                        result.AllowAnnotationWrite = result.AllowAnnotationWrite == true || creatorPerm.AllowAnnotationWrite != true && result.AllowAnnotationWrite == null
                            ? result.AllowAnnotationWrite : creatorPerm.AllowAnnotationWrite;
                        result.AllowAnnotationPrint = result.AllowAnnotationPrint == true || creatorPerm.AllowAnnotationPrint != true && result.AllowAnnotationPrint == null
                            ? result.AllowAnnotationPrint : creatorPerm.AllowAnnotationPrint;
                        result.AllowDocDownload = result.AllowDocDownload == true || creatorPerm.AllowDocDownload != true && result.AllowDocDownload == null
                            ? result.AllowDocDownload : creatorPerm.AllowDocDownload;
                    }
                }
            }

            // There shouldn't be a "View {AQ}" or "Edit {AQ}" permission anymore, but just in case...
            result.AllowDocDownload = result.AllowDocView;

            // The returned object was created with AddNew and has no Id; this method never saves
            // it.
            return result;
        }

        /// <summary>
        /// Obtain all permissions for Documents within a given DocumentFolder, by whether or not
        /// the hypothetical user is the Creator of the documents.  This method is meant to
        /// construct a synthesized permission object which will not require further checking for
        /// whether the user is actually a creator of any specific document within the instance.
        /// </summary>
        /// <remarks>This currently only accomodates users; not groups.</remarks>
        /// <param name="documentFolderId"></param>
        /// <param name="userId"></param>
        /// <returns></returns>
        public static DocTypePermission GetUnifiedCreatorPermissionsByFolderId(
            Guid documentFolderId, Guid userId)
        {
            // Four aliased queries are joined from file to version to document to the Creator
            // permission rows. Only doc types of documents this user created that have a file in
            // the folder are reached.
            DocumentVersionFileQuery dvfQ = new DocumentVersionFileQuery("[dvf]");
            DocumentVersionQuery dvQ = new DocumentVersionQuery("[dv]");
            DocumentQuery dQ = new DocumentQuery("[d]");
            DocTypePermissionQuery dtpQ = new DocTypePermissionQuery("[dtp]");

            // Load all the DocTypes for which the user is the Creator for Documents within
            // the specified folder.
            dvfQ.Select(dtpQ);
            dvfQ.InnerJoin(dvQ).On(dvQ.Id == dvfQ.DocumentVersionId);
            dvfQ.InnerJoin(dQ).On(dQ.Id == dvQ.DocumentId);
            dvfQ.InnerJoin(dtpQ).On(
                dtpQ.DocTypeId == dQ.DocTypeId
                & dtpQ.Type == GuidType.Creator.ToString());
            // Both filters must hold: the file sits in the given folder and the document's creator
            // is exactly userId, with no substitute lookup as in GetUnifiedPermissions.
            dvfQ.Where(
                dvfQ.DocumentFolderId == documentFolderId
                & dQ.CreatedByUserId == userId);
            // Distinct collapses the repeated permission rows produced when many files or versions
            // share a doc type.
            dvfQ.es.Distinct = true;

            // Get unified permissions from the result.
            DocTypePermissionCollection docTypePermColl = new DocTypePermissionCollection();
            docTypePermColl.Load(dtpQ);

            DocTypePermission result = new DocTypePermission();
            result.AddNew();
            result.ClearAllPermissions();
            result.Id = null;
            // DocTypeId is null because the result can span several doc types. If no Creator row
            // matched, every flag stays false from ClearAllPermissions.
            result.DocTypeId = null;
            result.UserId = userId; 

            foreach (DocTypePermission dtp in docTypePermColl)
            {
                // Uses the same OR-style merge as GetUnifiedPermissions. Example: creator rows
                // with edit true and edit false give edit true, so a flag is granted if any one
                // matching doc type grants it to creators.
                result.AllowDocAdd = result.AllowDocAdd == true || dtp.AllowDocAdd != true && result.AllowDocAdd == null
                    ? result.AllowDocAdd : dtp.AllowDocAdd;
                result.AllowDocBrowse = result.AllowDocBrowse == true || dtp.AllowDocBrowse != true && result.AllowDocBrowse == null
                    ? result.AllowDocBrowse : dtp.AllowDocBrowse;
                result.AllowDocDelete = result.AllowDocDelete == true || dtp.AllowDocDelete != true && result.AllowDocDelete == null
                    ? result.AllowDocDelete : dtp.AllowDocDelete;
                result.AllowDocEdit = result.AllowDocEdit == true || dtp.AllowDocEdit != true && result.AllowDocEdit == null
                    ? result.AllowDocEdit : dtp.AllowDocEdit;
                result.AllowDocMetaEdit = result.AllowDocMetaEdit == true || dtp.AllowDocMetaEdit != true && result.AllowDocMetaEdit == null
                    ? result.AllowDocMetaEdit : dtp.AllowDocMetaEdit;
                result.AllowDocSearch = result.AllowDocSearch == true || dtp.AllowDocSearch != true && result.AllowDocSearch == null
                    ? result.AllowDocSearch : dtp.AllowDocSearch;
                result.AllowDocView = result.AllowDocView == true || dtp.AllowDocView != true && result.AllowDocView == null
                    ? result.AllowDocView : dtp.AllowDocView;
                result.AllowDocViewInApprovalQueue = result.AllowDocViewInApprovalQueue == true || dtp.AllowDocViewInApprovalQueue != true && result.AllowDocViewInApprovalQueue == null
                    ? result.AllowDocViewInApprovalQueue : dtp.AllowDocViewInApprovalQueue;
                result.AllowDocEditInApprovalQueue = result.AllowDocEditInApprovalQueue == true || dtp.AllowDocEditInApprovalQueue != true && result.AllowDocEditInApprovalQueue == null
                    ? result.AllowDocEditInApprovalQueue : dtp.AllowDocEditInApprovalQueue;
                result.AllowFieldEditInApprovalQueue = result.AllowFieldEditInApprovalQueue == true || dtp.AllowFieldEditInApprovalQueue != true && result.AllowFieldEditInApprovalQueue == null
                    ? result.AllowFieldEditInApprovalQueue : dtp.AllowFieldEditInApprovalQueue;
                result.AllowApprovalProcessAssign = result.AllowApprovalProcessAssign == true || dtp.AllowApprovalProcessAssign != true && result.AllowApprovalProcessAssign == null
                    ? result.AllowApprovalProcessAssign : dtp.AllowApprovalProcessAssign;
                result.AllowWorkQueueAssign = result.AllowWorkQueueAssign == true || dtp.AllowWorkQueueAssign != true && result.AllowWorkQueueAssign == null
                    ? result.AllowWorkQueueAssign : dtp.AllowWorkQueueAssign;
                result.AllowDocShare = result.AllowDocShare == true || dtp.AllowDocShare != true && result.AllowDocShare == null
                    ? result.AllowDocShare : dtp.AllowDocShare;
                result.AllowApprovalProcessAdmin = result.AllowApprovalProcessAdmin == true || dtp.AllowApprovalProcessAdmin != true && result.AllowApprovalProcessAdmin == null
                    ? result.AllowApprovalProcessAdmin : dtp.AllowApprovalProcessAdmin;
                result.AllowApprovalProcessReview = result.AllowApprovalProcessReview == true || dtp.AllowApprovalProcessReview != true && result.AllowApprovalProcessReview == null
                    ? result.AllowApprovalProcessReview : dtp.AllowApprovalProcessReview;
                result.AllowWorkQueueAdmin = result.AllowWorkQueueAdmin == true || dtp.AllowWorkQueueAdmin != true && result.AllowWorkQueueAdmin == null
                    ? result.AllowWorkQueueAdmin : dtp.AllowWorkQueueAdmin;
                result.AllowRetentionOverride = result.AllowRetentionOverride == true || dtp.AllowRetentionOverride != true && result.AllowRetentionOverride == null
                    ? result.AllowRetentionOverride : dtp.AllowRetentionOverride;
                result.AllowDocTypeAdmin = result.AllowDocTypeAdmin == true || dtp.AllowDocTypeAdmin != true && result.AllowDocTypeAdmin == null
                    ? result.AllowDocTypeAdmin : dtp.AllowDocTypeAdmin;
                result.AllowAnnotationWrite = result.AllowAnnotationWrite == true || dtp.AllowAnnotationWrite != true && result.AllowAnnotationWrite == null
                    ? result.AllowAnnotationWrite : dtp.AllowAnnotationWrite;
                result.AllowAnnotationPrint = result.AllowAnnotationPrint == true || dtp.AllowAnnotationPrint != true && result.AllowAnnotationPrint == null
                    ? result.AllowAnnotationPrint : dtp.AllowAnnotationPrint;
                result.AllowDocDownload = result.AllowDocDownload == true || dtp.AllowDocDownload != true && result.AllowDocDownload == null
                    ? result.AllowDocDownload : dtp.AllowDocDownload;
            }

            // There shouldn't be a "View {AQ}" or "Edit {AQ}" permission anymore, but just in case...
            result.AllowDocDownload = result.AllowDocView;

            return result;
        }

        /// <summary>
        /// Sets all permission except for download, view, approval view, and search all to false.
        /// </summary>
        public void SetAllPermissionsToReadOnly()
        {
            // Grants browse, search, view and download and denies everything else, including
            // approval queue view. Identity, doc type and Type are not touched.
            this.AllowDocBrowse = true;
            this.AllowDocAdd = false;
            this.AllowDocEdit = false;
            this.AllowDocMetaEdit = false;
            this.AllowDocSearch = true;
            this.AllowDocView = true;
            this.AllowDocDelete = false;
            this.AllowDocViewInApprovalQueue = false;
            this.AllowDocEditInApprovalQueue = false;
            this.AllowFieldEditInApprovalQueue = false;
            this.AllowApprovalProcessAssign = false;
            this.AllowWorkQueueAssign = false;
            this.AllowDocShare = false;
            this.AllowApprovalProcessAdmin = false;
            this.AllowApprovalProcessReview = false;
            this.AllowWorkQueueAdmin = false;
            this.AllowRetentionOverride = false;
            this.AllowDocTypeAdmin = false;
            this.AllowAnnotationWrite = false;
            this.AllowAnnotationPrint = false;
            this.AllowDocDownload = true;
        }

        /// <summary>
        /// Useful for unified permission generation when there isn't a specific user context.
        /// </summary>
        public void ClearAllPermissions()
        {
            // Every flag becomes false rather than null, so the unified merges start from explicit
            // denials. Identity and doc type are not touched.
            this.AllowDocBrowse = false;
            this.AllowDocAdd = false;
            this.AllowDocEdit = false;
            this.AllowDocMetaEdit = false;
            this.AllowDocSearch = false;
            this.AllowDocView = false;
            this.AllowDocDelete = false;
            this.AllowDocViewInApprovalQueue = false;
            this.AllowDocEditInApprovalQueue = false;
            this.AllowFieldEditInApprovalQueue = false;
            this.AllowApprovalProcessAssign = false;
            this.AllowWorkQueueAssign = false;
            this.AllowDocShare = false;
            this.AllowApprovalProcessAdmin = false;
            this.AllowApprovalProcessReview = false;
            this.AllowWorkQueueAdmin = false;
            this.AllowRetentionOverride = false;
            this.AllowDocTypeAdmin = false;
            this.AllowAnnotationWrite = false;
            this.AllowAnnotationPrint = false;
            this.AllowDocDownload = false;
        }

        /// <summary>
        /// Easily set all permissions at once.
        /// </summary>
        public void SetPermissionsAtomic(Guid docTypeId, Guid? groupId, Guid? userId,
            bool allowDocAdd, bool allowDocBrowse, bool allowDocDelete, bool allowDocEdit, bool allowDocMetaEdit,
            bool allowDocSearch, bool allowDocView, bool allowDocViewInApprovalQueue, bool allowApprovalProcessAssign,
            bool allowWorkQueueAssign, bool allowDocShare, bool allowApprovalProcessAdmin, bool allowWorkQueueAdmin,
            bool allowRetentionOverride, bool allowDocTypeAdmin, bool allowAnnotationWrite, bool AllowAnnotationPrint,
            bool allowDocDownload, bool allowApprovalProcessReview, bool allowDocEditInApprovalQueue,
			bool allowFieldEditInApprovalQueue)
        {
            this.DocTypeId = docTypeId;
            // GroupId is set before UserId, so when both are given UserId wins: Type becomes User
            // and GroupId is cleared. With userId null, the group and Type Group stay; with both
            // null, Type keeps its old value.
            this.GroupId = groupId;
            this.UserId = userId;
            // Every flag is written, so this replaces the whole permission set rather than merging
            // into it.
            this.AllowDocAdd = allowDocAdd;
            this.AllowDocBrowse = allowDocBrowse;
            this.AllowDocDelete = allowDocDelete;
            this.AllowDocEdit = allowDocEdit;
            this.AllowDocMetaEdit = allowDocMetaEdit;
            this.AllowDocSearch = allowDocSearch;
            this.AllowDocView = allowDocView;
            this.AllowDocViewInApprovalQueue = allowDocViewInApprovalQueue;
            this.AllowApprovalProcessAssign = allowApprovalProcessAssign;
            this.AllowWorkQueueAssign = allowWorkQueueAssign;
            this.AllowDocShare = allowDocShare;
            this.AllowApprovalProcessAdmin = allowApprovalProcessAdmin;
            this.AllowApprovalProcessReview = allowApprovalProcessReview;
            this.AllowWorkQueueAdmin = allowWorkQueueAdmin;
            this.AllowRetentionOverride = allowRetentionOverride;
            this.AllowDocTypeAdmin = allowDocTypeAdmin;
            this.AllowAnnotationWrite = allowAnnotationWrite;
            this.AllowAnnotationPrint = AllowAnnotationPrint;
            this.AllowDocDownload = allowDocDownload;
            this.AllowDocEditInApprovalQueue = allowDocEditInApprovalQueue;
            this.AllowFieldEditInApprovalQueue = allowFieldEditInApprovalQueue;
        }

        /// <summary>
        /// Easily set all permissions for the Creator type of DocTypePermission.
        /// </summary>
        public void SetCreatorPermissionsAtomic(Guid docTypeId,
            bool allowDocAdd, bool allowDocBrowse, bool allowDocDelete, bool allowDocEdit, bool allowDocMetaEdit,
            bool allowDocSearch, bool allowDocView, bool allowDocViewInApprovalQueue, bool allowApprovalProcessAssign,
            bool allowWorkQueueAssign, bool allowDocShare, bool allowRetentionOverride, bool allowAnnotationWrite, 
            bool allowAnnotationPrint, bool allowDocDownload,
            bool allowDocEditInApprovalQueue, bool allowFieldEditInApprovalQueue)
        {
            // Type is written before the IDs are nulled. Null assignments leave Type alone, so the
            // row stays Creator.
            this.Type = GuidType.Creator.ToString();
            this.DocTypeId = docTypeId;
            this.GroupId = null;
            this.UserId = null;
            this.AllowDocAdd = false;
            this.AllowDocBrowse = allowDocBrowse;
            this.AllowDocDelete = allowDocDelete;
            this.AllowDocEdit = allowDocEdit;
            this.AllowDocMetaEdit = allowDocMetaEdit;
            this.AllowDocSearch = allowDocSearch;
            this.AllowDocView = allowDocView;
            this.AllowDocViewInApprovalQueue = allowDocViewInApprovalQueue;
            this.AllowApprovalProcessAssign = allowApprovalProcessAssign;
            this.AllowWorkQueueAssign = allowWorkQueueAssign;
            this.AllowDocShare = allowDocShare;
            this.AllowRetentionOverride = allowRetentionOverride;
            // Approval admin, approval review, work queue admin and DocType admin have no
            // parameter here and are always written false for Creator rows.
            this.AllowApprovalProcessAdmin = false;
            this.AllowApprovalProcessReview = false;
            this.AllowWorkQueueAdmin = false;
            this.AllowDocTypeAdmin = false;
            this.AllowAnnotationWrite = allowAnnotationWrite;
            this.AllowAnnotationPrint = allowAnnotationPrint;
            this.AllowDocDownload = allowDocDownload;
            this.AllowDocEditInApprovalQueue = allowDocEditInApprovalQueue;
            this.AllowFieldEditInApprovalQueue = allowFieldEditInApprovalQueue;
        }

        #region Pre/PostSave Handling
          // Tell the object where it's PreSave instances are...
        #region UpToDocTypeByDocTypeId - ManyToOne
        /// <summary>
        /// The preloaded and maintained singular instance of DocType.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public DocType UpToDocTypeByDocTypeId
        {
            get
            {
                // Loads the DocType on first read only when DocTypeId is set, using this object's
                // connection name. It registers the object as pre-save so ApplyPreSaveKeys can
                // copy its Id back. With DocTypeId null it returns null, and later DocTypeId
                // changes do not reload it.
                if (this._UpToDocTypeByDocTypeId == null)
                {
                    if (this.DocTypeId != null)
                    {
                        this._UpToDocTypeByDocTypeId = new DocType();
                        this._UpToDocTypeByDocTypeId.es.Connection.Name = this.es.Connection.Name;
                        this.SetPreSave("UpToDocTypeByDocTypeId", this._UpToDocTypeByDocTypeId);
                        this._UpToDocTypeByDocTypeId.Query.Where(this._UpToDocTypeByDocTypeId.Query.Id == this.DocTypeId);
                        this._UpToDocTypeByDocTypeId.Query.Load();
                    }
                }
                return _UpToDocTypeByDocTypeId;
            }

            set
            {
                // This is a preloaded instance so removing it from the pre-save stuff just clears the record...
                this.RemovePreSave("UpToDocTypeByDocTypeId");
                // The pre-save entry is removed first and re-added only for a non-null value. The
                // change event fires only when a different instance is assigned.
                bool mustSetModifiedFlag = (this._UpToDocTypeByDocTypeId != value);
                if (value == null)
                {
                    // Clearing the related object also clears the foreign key.
                    this.DocTypeId = default(System.Guid?);
                    this._UpToDocTypeByDocTypeId = null;
                }
                else
                {
                    this.DocTypeId = value.Id;
                    this._UpToDocTypeByDocTypeId = value;
                    this.SetPreSave("UpToDocTypeByDocTypeId", this._UpToDocTypeByDocTypeId);
                }
                if (mustSetModifiedFlag)
                {
                    this.OnPropertyChanged("UpToDocTypeByDocTypeId");
                }
            }
        }
        #endregion
        
        #region UpToGroupByGroupId - ManyToOne
        /// <summary>
        /// The preloaded and maintained singular instance of Group.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public Group UpToGroupByGroupId
        {
            get
            {
                if (this._UpToGroupByGroupId == null)
                {
                    // Uses the same lazy load as the DocType link. Save reaches a group's members
                    // through this object's GroupMembershipCollectionByGroupId.
                    if (this.GroupId != null)
                    {
                        this._UpToGroupByGroupId = new Group();
                        this._UpToGroupByGroupId.es.Connection.Name = this.es.Connection.Name;
                        this.SetPreSave("UpToGroupByGroupId", this._UpToGroupByGroupId);
                        this._UpToGroupByGroupId.Query.Where(this._UpToGroupByGroupId.Query.Id == this.GroupId);
                        this._UpToGroupByGroupId.Query.Load();
                    }
                }
                return _UpToGroupByGroupId;
            }

            set
            {
                // This is a preloaded instance so removing it from the pre-save stuff just clears the record...
                this.RemovePreSave("UpToGroupByGroupId");
                bool mustSetModifiedFlag = (this._UpToGroupByGroupId != value);
                if (value == null)
                {
                    // GroupId set to null leaves Type unchanged, so the row keeps its previous
                    // kind.
                    this.GroupId = default(System.Guid?);
                    this._UpToGroupByGroupId = null;
                }
                else
                {
                    // Setting GroupId through the override switches Type to Group and clears
                    // UserId, so assigning a group object changes the row's identity, not just the
                    // link.
                    this.GroupId = value.Id;
                    this._UpToGroupByGroupId = value;
                    this.SetPreSave("UpToGroupByGroupId", this._UpToGroupByGroupId);
                }
                if (mustSetModifiedFlag)
                {
                    this.OnPropertyChanged("UpToGroupByGroupId");
                }
            }
        }
        #endregion
        
        #region UpToUserByUserId - ManyToOne
        /// <summary>
        /// The preloaded and maintained singular instance of User.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public User UpToUserByUserId
        {
            get
            {
                if (this._UpToUserByUserId == null)
                {
                    if (this.UserId != null)
                    {
                        // Loaded lazily on the same terms as the group, and only when UserId is
                        // set.
                        this._UpToUserByUserId = new User();
                        this._UpToUserByUserId.es.Connection.Name = this.es.Connection.Name;
                        this.SetPreSave("UpToUserByUserId", this._UpToUserByUserId);
                        this._UpToUserByUserId.Query.Where(this._UpToUserByUserId.Query.Id == this.UserId);
                        this._UpToUserByUserId.Query.Load();
                    }
                }
                return _UpToUserByUserId;
            }

            set
            {
                // This is a preloaded instance so removing it from the pre-save stuff just clears the record...
                this.RemovePreSave("UpToUserByUserId");
                bool mustSetModifiedFlag = (this._UpToUserByUserId != value);
                if (value == null)
                {
                    this.UserId = default(System.Guid?);
                    this._UpToUserByUserId = null;
                }
                else
                {
                    // Assigning a user object likewise switches Type to User and clears GroupId.
                    this.UserId = value.Id;
                    this._UpToUserByUserId = value;
                    this.SetPreSave("UpToUserByUserId", this._UpToUserByUserId);
                }
                if (mustSetModifiedFlag)
                {
                    this.OnPropertyChanged("UpToUserByUserId");
                }
            }
        }
        #endregion
        
        #region GetHierarchicalProperties Method
        /// <summary>
        /// No child collections are offered for hierarchical binding.
        /// </summary>
        protected override List<esPropertyDescriptor> GetHierarchicalProperties()
        {
            List<esPropertyDescriptor> props = new List<esPropertyDescriptor>();
            return props;
        }
        #endregion

        #region ApplyPreSaveKeys
        protected override void ApplyPreSaveKeys()
        {
            // Before saving, each loaded related object's Id is copied into its foreign key,
            // except for deleted rows. The GroupId and UserId assignments go through the
            // overrides, so they also reset Type and clear the other ID.
            if (!this.es.IsDeleted && this._UpToDocTypeByDocTypeId != null)
            {
                this.DocTypeId = this._UpToDocTypeByDocTypeId.Id;
            }
            if (!this.es.IsDeleted && this._UpToGroupByGroupId != null)
            {
                this.GroupId = this._UpToGroupByGroupId.Id;
            }
            if (!this.es.IsDeleted && this._UpToUserByUserId != null)
            {
                this.UserId = this._UpToUserByUserId.Id;
            }
        }
        #endregion

        #region ApplyPostSaveKeys
        protected override void ApplyPostSaveKeys()
        {
            
        }
        #endregion

        #region ApplyPostOneSaveKeys
        protected override void ApplyPostOneSaveKeys()
        {
            
        }
        #endregion
        #endregion
        
        #region Properties Generated by MyGeneration Extended Object Property Template
        public DocTypePermission()
        {

        }

        public DocTypePermission(DataRow row) : base(row) { }

        #region Query Logic

        protected override IMetadata Meta
        {
            get { return DocTypePermissionMetadata.Meta(); }
        }

        protected override esDocTypePermissionQuery GetDynamicQuery()
        {
            // GetDynamicQuery and Query share one lazily created query, so conditions added
            // through either stay on it until QueryReset or Load replaces it.
            if (this.query == null)
            {
                this.query = new DocTypePermissionQuery();
                this.InitQuery(this.query);
            }
            return this.query;
        }

        [BrowsableAttribute(false)]
        public DocTypePermissionQuery Query
        {
            get
            {
                if (this.query == null)
                {
                    this.query = new DocTypePermissionQuery();
                    this.InitQuery(this.query);
                }
                return this.query;
            }
        }

        /// <summary>
        /// Dropping the cached query means the next Query access builds a new one without the Where
        /// conditions added earlier, for example before a second LoadByDocTypeAndGuid on the same
        /// object.
        /// </summary>
        public void QueryReset()
        {
            this.query = null;
        }


        /// <summary>
        /// Adopts the caller's query as this object's cached Query and initialises it for this
        /// entity before loading. Later Query reads return that same query.
        /// </summary>
        public bool Load(DocTypePermissionQuery query)
        {
            this.query = query;
            this.InitQuery(this.query);
            return this.Query.Load();
        }

        private DocTypePermissionQuery query;
        #endregion

        #region Enums
        /// <summary>
        /// The numeric values are stored in the database, so members must keep their numbers.
        /// AllowAQDocDownload (18) has no column and exists only as an operation, and there is no
        /// member for browse.
        /// </summary>
        public enum PermissionType
        {
            /// <summary>
            /// Permission to search for documents.
            /// </summary>
            DocSearch = 0, // Don't alter this  numbering without updating the DB.

            /// <summary>
            /// Permission to view search results and documents.  Subsumes DocDownload.
            /// </summary>
            DocView = 1, // Don't alter this  numbering without updating the DB.

            /// <summary>
            /// Permission to download documents.  This is usually synonymous with DocView.
            /// </summary>
            DocDownload = 2, // Don't alter this  numbering without updating the DB.

            /// <summary>
            /// Permission to add new documents.
            /// </summary>
            DocAdd = 3, // Don't alter this  numbering without updating the DB.

            /// <summary>
            /// Permission to edit documents.  Subsumes DocMetaEdit.
            /// </summary>
            DocEdit = 4, // Don't alter this  numbering without updating the DB.

            /// <summary>
            /// Permission to edit fields (document metadata) only, but not document files.
            /// </summary>
            DocMetaEdit = 5, // Don't alter this  numbering without updating the DB.

            /// <summary>
            /// Currently fulfills no role. Should be used to indicate whether a user can share documents 
            /// with others.
            /// </summary>
            DocShare = 6, // Don't alter this  numbering without updating the DB.

            /// <summary>
            /// Permission to delete documents.
            /// </summary>
            DocDelete = 7, // Don't alter this  numbering without updating the DB.

            /// <summary>
            /// Permission to make archive-related decisions involving retention.
            /// </summary>
            RetentionOverride = 8, // Don't alter this  numbering without updating the DB.

            /// <summary>
            /// Permission to search and view documents in the approval queue.  Subsumes
            /// DocEditInApprovalQueue and FieldEditInApprovalQueue.
            /// </summary>
            DocViewInApprovalQueue = 9, // Don't alter this  numbering without updating the DB.

            /// <summary>
            /// Permission to assign a document to the approval process.
            /// </summary>
            ApprovalProcessAssign = 10, // Don't alter this  numbering without updating the DB.

            /// <summary>
            /// Permission to administrate the approval process.
            /// </summary>
            ApprovalProcessAdmin = 11, // Don't alter this  numbering without updating the DB.

            /// <summary>
            /// Permission to review a document for final approval or rejection.
            /// </summary>
            ApprovalProcessReview = 12, // Don't alter this  numbering without updating the DB.

            /// <summary>
            /// Permission to assign documents to a work queue.
            /// </summary>
            WorkQueueAssign = 13, // Don't alter this  numbering without updating the DB.

            /// <summary>
            /// Permission to administrate work queues.
            /// </summary>
            WorkQueueAdmin = 14, // Don't alter this  numbering without updating the DB.

            /// <summary>
            /// Permission to use a DocType admin.
            /// </summary>
            DocTypeAdmin = 15, // Don't alter this  numbering without updating the DB.

            /// <summary>
            /// Permission to annotate a document.
            /// </summary>
            AnnotationWrite = 16, // Don't alter this  numbering without updating the DB.

            /// <summary>
            /// Permission to print annotations on a document.
            /// </summary>
            AnnotationPrint = 17, // Don't alter this  numbering without updating the DB.

            /// <summary>
            /// Permission to download a document while it is within the approval queue.  This can
            /// only exist with AQ View and does not exist within the database; it exists only
            /// as an operation.
            /// </summary>
            AllowAQDocDownload = 18, // Don't alter this  numbering without updating the DB.

            /// <summary>
            /// Permission to edit a document while it is within the approval queue.  Subsumes
            /// FieldEditInApprovalQueue.
            /// </summary>
            DocEditInApprovalQueue = 19, // Don't alter this  numbering without updating the DB.

            /// <summary>
            /// Permission to edit fields (document metadata) only, but not document files,
            /// while a document is within the approval queue.
            /// </summary>
            FieldEditInApprovalQueue = 20, // Don't alter this  numbering without updating the DB.
        }

        /// <summary>
        /// For every member except AllowAQDocDownload, this prefix plus the PermissionType name
        /// spells a property of this class; for example, Allow plus DocView gives AllowDocView.
        /// </summary>
        public static readonly string PermissionObjectPrefix = "Allow"; // Just for ease of code reading.
        public static readonly string CheckBoxPrefix = "docTypePermCB"; // Just for ease of code reading.
        #endregion
        #endregion
    }
}
