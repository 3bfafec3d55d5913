/*
 * Holds a set of member field permission entities and answers one permission question in a single
 * SQL round trip. The static check builds SQL text whose table and column names come from entity
 * metadata and each collection's es.Source, passes field, document and user as parameters, and
 * runs it through ExecuteScalar. The other members wrap loaded rows or create blank entities,
 * share one lazily built query between Query, GetDynamicQuery and Load, and offer typed
 * enumeration and conversion to a List.
 */
using System;
using System.ComponentModel;
using System.Data;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Dravobex.ContentCentral.BusinessObjects {
    [Serializable]
    [XmlTypeAttribute("ApprovalProcessMemberFieldPermissionCollection")]
    public class ApprovalProcessMemberFieldPermissionCollection : esApprovalProcessMemberFieldPermissionCollection, IEnumerable<ApprovalProcessMemberFieldPermission> {
        private ApprovalProcessMemberFieldPermissionQuery query;
        /// <summary>
        /// Returns true when the user belongs to the latest step of an approval process on the
        /// document, that process has AllowFieldEditLimiter set, and the member's permission for
        /// the field has AllowEdit set to 0. The collections made here only supply table names
        /// through es.Source and are never loaded.
        /// </summary>
        public static Boolean DocTypeFieldOnDocumentIsInQueueOfUserWithFieldEditLimitation(Guid docTypeFieldId, Guid documentId, Guid userId) {
            ApprovalProcessMemberFieldPermissionCollection apmfpC = new ApprovalProcessMemberFieldPermissionCollection();
            ApprovalProcessMemberCollection apmC = new ApprovalProcessMemberCollection();
            ApprovalProcessCollection apC = new ApprovalProcessCollection();
            ApprovalProcessStepCollection apsC = new ApprovalProcessStepCollection();
            GroupMembershipCollection gmC = new GroupMembershipCollection();
            DocumentCollection dC = new DocumentCollection();
            // Check docTypeField permissions
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            // The count of matching permission rows is wrapped in CASE, so the scalar is 1 or 0
            // rather than the count: three matching rows give 1, none gives 0.
            sb.Append(@"SELECT CASE WHEN (");
            sb.AppendFormat(@" SELECT COUNT([{0}].[{1}]) FROM [{0}]", apmfpC.es.Source, ApprovalProcessMemberFieldPermissionMetadata.ColumnNames.Id);
            sb.AppendFormat(@" INNER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]", apmC.es.Source, apmfpC.es.Source, ApprovalProcessMemberFieldPermissionMetadata.ColumnNames.ApprovalProcessMemberId, ApprovalProcessMemberMetadata.ColumnNames.Id);
            sb.AppendFormat(@" INNER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]", apC.es.Source, apmC.es.Source, ApprovalProcessMemberMetadata.ColumnNames.ApprovalProcessId, ApprovalProcessMemberMetadata.ColumnNames.Id);
            sb.AppendFormat(@" INNER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]", apsC.es.Source, apC.es.Source, ApprovalProcessMetadata.ColumnNames.Id, ApprovalProcessStepMetadata.ColumnNames.ApprovalProcessId);
            sb.AppendFormat(@"  AND [{0}].[{1}] = [{2}].[{3}]", apmC.es.Source, ApprovalProcessMemberMetadata.ColumnNames.Id, apsC.es.Source, ApprovalProcessStepMetadata.ColumnNames.ApprovalProcessMemberId);
            sb.AppendFormat(@"  AND [{0}].[{1}] = @documentId", apsC.es.Source, ApprovalProcessStepMetadata.ColumnNames.DocumentId);
            // Keeps only the step with the latest CreatedUtc for the same document and approval
            // process, so members of earlier steps do not match. Two steps sharing that latest
            // time both pass.
            sb.AppendFormat(@"  AND [{0}].[{1}] = (SELECT MAX([aps2].[{1}]) FROM [{0}] AS [aps2] WHERE [{0}].[{2}] = [aps2].[{2}] AND [{0}].[{3}] = [aps2].[{3}])", apsC.es.Source, ApprovalProcessStepMetadata.ColumnNames.CreatedUtc, ApprovalProcessStepMetadata.ColumnNames.DocumentId, ApprovalProcessStepMetadata.ColumnNames.ApprovalProcessId);
            sb.AppendFormat(@" INNER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]", dC.es.Source, apsC.es.Source, ApprovalProcessStepMetadata.ColumnNames.DocumentId, DocumentMetadata.ColumnNames.Id);
            // LEFT JOIN keeps members that have no group membership rows, so User and Creator
            // members can still match.
            sb.AppendFormat(@" LEFT JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]", gmC.es.Source, apmC.es.Source, ApprovalProcessMemberMetadata.ColumnNames.GroupId, GroupMembershipMetadata.ColumnNames.GroupId);
            sb.AppendFormat(@" WHERE [{0}].[{1}] = 1", apC.es.Source, ApprovalProcessMetadata.ColumnNames.AllowFieldEditLimiter);
            sb.AppendFormat(@" AND [{0}].[{1}] = @docTypeFieldId", apmfpC.es.Source, ApprovalProcessMemberFieldPermissionMetadata.ColumnNames.DocTypeFieldId);
            sb.AppendFormat(@" AND [{0}].[{1}] = 0", apmfpC.es.Source, ApprovalProcessMemberFieldPermissionMetadata.ColumnNames.AllowEdit);
            sb.AppendFormat(@" AND (");
            // A member matches the user in three ways: as the named user, through a membership of
            // the member's group, or as a Creator member when the user created the document.
            sb.AppendFormat(@" ([{0}].[{1}] = 'User' AND [{0}].[{2}] = @userId)", apmC.es.Source, ApprovalProcessMemberMetadata.ColumnNames.Type, ApprovalProcessMemberMetadata.ColumnNames.UserId);
            sb.AppendFormat(@" OR ([{0}].[{1}] = 'Group' AND [{2}].[{3}] = @userId)", apmC.es.Source, ApprovalProcessMemberMetadata.ColumnNames.Type, gmC.es.Source, GroupMembershipMetadata.ColumnNames.UserId);
            sb.AppendFormat(@" OR ([{0}].[{1}] = 'Creator' AND [{2}].[{3}] = @userId)", apmC.es.Source, ApprovalProcessMemberMetadata.ColumnNames.Type, dC.es.Source, DocumentMetadata.ColumnNames.CreatedByUserId);
            sb.AppendFormat(@")");
            sb.Append(@") > 0 THEN 1 ELSE 0 END");
            esParameters esParams = new esParameters();
            esParams.Add("docTypeFieldId", docTypeFieldId);
            esParams.Add("documentId", documentId);
            esParams.Add("userId", userId);
            Boolean docTypeFieldPermissionsExist = false;
            // The CASE yields 1 or 0, unboxed as Int32; a scalar of any other boxed type would
            // throw InvalidCastException.
            if((Int32)apmfpC.ExecuteScalar(esQueryType.Text, sb.ToString(), esParams) > 0) docTypeFieldPermissionsExist = true;
            return docTypeFieldPermissionsExist;
        }

        public ApprovalProcessMemberFieldPermissionCollection() {
        }

        /// <summary>
        /// Copies the items into a new List on each conversion, so adding or removing items later
        /// affects only one side; a null collection makes the foreach throw NullReferenceException.
        /// </summary>
        public static implicit operator List<ApprovalProcessMemberFieldPermission>(ApprovalProcessMemberFieldPermissionCollection coll) {
            List<ApprovalProcessMemberFieldPermission> list = new List<ApprovalProcessMemberFieldPermission>();
            foreach(ApprovalProcessMemberFieldPermission emp in coll) {
                list.Add(emp);
            }
            return list;
        }

        protected override IMetadata Meta {
            get { return ApprovalProcessMemberFieldPermissionMetadata.Meta(); }
        }

        protected override esDynamicQuery GetDynamicQuery() {
            if(this.query == null) {
                this.query = new ApprovalProcessMemberFieldPermissionQuery();
                this.InitQuery(this.query);
            }
            return this.query;
        }

        /// <summary>
        /// Wraps each loaded DataRow in this entity type; CreateEntity below supplies a blank one.
        /// </summary>
        protected override esEntity CreateEntityForCollection(DataRow row) {
            return new ApprovalProcessMemberFieldPermission(row);
        }

        protected override esEntity CreateEntity() {
            return new ApprovalProcessMemberFieldPermission();
        }

        #region Query Logic
        /// <summary>
        /// Shares the query field with GetDynamicQuery, building and initialising it on first use.
        /// </summary>
        [BrowsableAttribute(false)]
        public ApprovalProcessMemberFieldPermissionQuery Query {
            get {
                if(this.query == null) {
                    this.query = new ApprovalProcessMemberFieldPermissionQuery();
                    this.InitQuery(this.query);
                }
                return this.query;
            }
        }

        /// <summary>
        /// The next Query access builds a fresh query.
        /// </summary>
        public void QueryReset() {
            this.query = null;
        }

        /// <summary>
        /// Swaps in the caller's query, initialises it and returns the load result.
        /// </summary>
        public bool Load(ApprovalProcessMemberFieldPermissionQuery query) {
            this.query = query;
            this.InitQuery(this.query);
            return this.Query.Load();
        }
        #endregion

        #region Fetch by Primary Key
        /// <summary>
        /// The base entity is cast with as, so a result of another type comes back as null;
        /// FindByPrimaryKey below does the same.
        /// </summary>
        public ApprovalProcessMemberFieldPermission AddNew() {
            ApprovalProcessMemberFieldPermission entity = base.AddNewEntity() as ApprovalProcessMemberFieldPermission;
            return entity;
        }

        public ApprovalProcessMemberFieldPermission FindByPrimaryKey(Guid id) {
            return base.FindByPrimaryKey(id) as ApprovalProcessMemberFieldPermission;
        }
        #endregion

        /// <summary>
        /// Walks the non-generic enumerator and casts each item with as, so an item of another type
        /// is yielded as null rather than skipped.
        /// </summary>
        IEnumerator<ApprovalProcessMemberFieldPermission> IEnumerable<ApprovalProcessMemberFieldPermission>.GetEnumerator() {
            System.Collections.IEnumerable enumerable = (System.Collections.IEnumerable)this;
            System.Collections.IEnumerator iterator = enumerable.GetEnumerator();

            while(iterator.MoveNext()) yield return iterator.Current as ApprovalProcessMemberFieldPermission;
        }
    }
}
