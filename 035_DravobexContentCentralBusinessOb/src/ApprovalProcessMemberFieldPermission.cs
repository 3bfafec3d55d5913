/*
 * Wraps one row that ties an approval process member to a document type field through two foreign
 * key IDs, and gives lazily loaded access to both related records. Each related property pairs a
 * cached object with its ID. The getter fills the cache from the ID on first read, and the setter
 * writes the ID from the assigned object. Both register the cached object through SetPreSave, and
 * ApplyPreSaveKeys copies the cached objects' Ids back into the keys before a save. Query,
 * GetDynamicQuery and Load share the single query field.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Xml.Serialization;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects {
    [Serializable]
    public class ApprovalProcessMemberFieldPermission : esApprovalProcessMemberFieldPermission {
        /// <summary>
        /// Related member record resolved from ApprovalProcessMemberId; it is marked XmlIgnore, so
        /// XML serialization carries only the ID.
        /// </summary>
        [XmlIgnore]
        public ApprovalProcessMember UpToApprovalProcessMemberByApprovalProcessMemberId {
            get {
                // Loads only when nothing is cached and the ID is set, so a null ID yields null.
                // The new entity takes this entity's connection name so both read the same
                // database. It is returned whatever Load returns, so an ID with no matching row
                // still yields an empty, non-null entity.
                if(this._UpToApprovalProcessMemberByApprovalProcessMemberId == null && this.ApprovalProcessMemberId.HasValue) {
                    this._UpToApprovalProcessMemberByApprovalProcessMemberId = new ApprovalProcessMember();
                    this._UpToApprovalProcessMemberByApprovalProcessMemberId.es.Connection.Name = this.es.Connection.Name;
                    this.SetPreSave("UpToApprovalProcessMemberByApprovalProcessMemberId", this._UpToApprovalProcessMemberByApprovalProcessMemberId);
                    this._UpToApprovalProcessMemberByApprovalProcessMemberId.Query.Where(this._UpToApprovalProcessMemberByApprovalProcessMemberId.Query.Id == this.ApprovalProcessMemberId);
                    this._UpToApprovalProcessMemberByApprovalProcessMemberId.Query.Load();
                }
                return this._UpToApprovalProcessMemberByApprovalProcessMemberId;
            }
            set {
                // The earlier pre-save registration is dropped first, so only the new object stays
                // registered. Assigning an object with Id G sets ApprovalProcessMemberId to G, and
                // null clears both ID and cache. PropertyChanged fires only for a different
                // reference, so reassigning the same instance re-copies its ID without
                // notification.
                this.RemovePreSave("UpToApprovalProcessMemberByApprovalProcessMemberId");
                bool changed = !Object.ReferenceEquals(this._UpToApprovalProcessMemberByApprovalProcessMemberId, value);
                if(value == null) {
                    this.ApprovalProcessMemberId = null;
                    this._UpToApprovalProcessMemberByApprovalProcessMemberId = null;
                } else {
                    this.ApprovalProcessMemberId = value.Id;
                    this._UpToApprovalProcessMemberByApprovalProcessMemberId = value;
                    this.SetPreSave("UpToApprovalProcessMemberByApprovalProcessMemberId", this._UpToApprovalProcessMemberByApprovalProcessMemberId);
                }
                if(changed) {
                    this.OnPropertyChanged("UpToApprovalProcessMemberByApprovalProcessMemberId");
                }
            }
        }

        [XmlIgnore]
        public DocTypeField UpToDocTypeFieldByDocTypeFieldId {
            get {
                // Same lazy load as the member property, keyed by DocTypeFieldId.
                if(this._UpToDocTypeFieldByDocTypeFieldId == null && this.DocTypeFieldId.HasValue) {
                    this._UpToDocTypeFieldByDocTypeFieldId = new DocTypeField();
                    this._UpToDocTypeFieldByDocTypeFieldId.es.Connection.Name = this.es.Connection.Name;
                    this.SetPreSave("UpToDocTypeFieldByDocTypeFieldId", this._UpToDocTypeFieldByDocTypeFieldId);
                    this._UpToDocTypeFieldByDocTypeFieldId.Query.Where(this._UpToDocTypeFieldByDocTypeFieldId.Query.Id == this.DocTypeFieldId);
                    this._UpToDocTypeFieldByDocTypeFieldId.Query.Load();
                }
                return this._UpToDocTypeFieldByDocTypeFieldId;
            }
            set {
                // Mirrors the member setter: DocTypeFieldId follows the assigned object, null
                // clears it, and notification depends on reference identity.
                this.RemovePreSave("UpToDocTypeFieldByDocTypeFieldId");
                bool changed = !Object.ReferenceEquals(this._UpToDocTypeFieldByDocTypeFieldId, value);
                if(value == null) {
                    this.DocTypeFieldId = null;
                    this._UpToDocTypeFieldByDocTypeFieldId = null;
                } else {
                    this.DocTypeFieldId = value.Id;
                    this._UpToDocTypeFieldByDocTypeFieldId = value;
                    this.SetPreSave("UpToDocTypeFieldByDocTypeFieldId", this._UpToDocTypeFieldByDocTypeFieldId);
                }
                if(changed) {
                    this.OnPropertyChanged("UpToDocTypeFieldByDocTypeFieldId");
                }
            }
        }

        /// <summary>
        /// Returns a new empty list on each call, so no hierarchical properties are reported for
        /// this entity.
        /// </summary>
        protected override List<esPropertyDescriptor> GetHierarchicalProperties() {
            List<esPropertyDescriptor> props = new List<esPropertyDescriptor>();
            return props;
        }

        /// <summary>
        /// Recopies each cached object's Id into its foreign key just before saving, which picks up
        /// an Id that changed after assignment. Deleted entities are skipped, and a relation never
        /// read or assigned leaves its key untouched.
        /// </summary>
        protected override void ApplyPreSaveKeys() {
            if(!this.es.IsDeleted && this._UpToApprovalProcessMemberByApprovalProcessMemberId != null) {
                this.ApprovalProcessMemberId = this._UpToApprovalProcessMemberByApprovalProcessMemberId.Id;
            }
            if(!this.es.IsDeleted && this._UpToDocTypeFieldByDocTypeFieldId != null) {
                this.DocTypeFieldId = this._UpToDocTypeFieldByDocTypeFieldId.Id;
            }
        }

        protected override void ApplyPostSaveKeys() {
        }

        protected override void ApplyPostOneSaveKeys() {
        }

        public ApprovalProcessMemberFieldPermission() {
        }

        /// <summary>
        /// Wraps an existing DataRow; the collection's CreateEntityForCollection uses this for each
        /// loaded row.
        /// </summary>
        public ApprovalProcessMemberFieldPermission(DataRow row)
            : base(row) {
        }

        protected override IMetadata Meta {
            get { return ApprovalProcessMemberFieldPermissionMetadata.Meta(); }
        }

        /// <summary>
        /// Builds and initialises the same instance that Query returns, so both paths share its
        /// conditions.
        /// </summary>
        protected override esApprovalProcessMemberFieldPermissionQuery GetDynamicQuery() {
            if(this.query == null) {
                this.query = new ApprovalProcessMemberFieldPermissionQuery();
                this.InitQuery(this.query);
            }
            return this.query;
        }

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
        /// The next Query access builds a fresh query without earlier conditions.
        /// </summary>
        public void QueryReset() {
            this.query = null;
        }

        /// <summary>
        /// Replaces the cached query with the caller's, initialises it for this entity and returns
        /// the result of loading through it.
        /// </summary>
        public bool Load(ApprovalProcessMemberFieldPermissionQuery query) {
            this.query = query;
            this.InitQuery(this.query);
            return this.Query.Load();
        }

        private ApprovalProcessMemberFieldPermissionQuery query;
    }
}
