/*
 * Records one action on an approval process step for a document, with a typed view of the stored
 * Action text and lazily loaded access to the related approval process and document. Each related
 * property pairs a cached object with its foreign key ID. The getter loads from the ID on first
 * read, and the setter copies the object's Id. Both register the object through SetPreSave, so
 * ApplyPreSaveKeys can recopy its Id before a save. Query, GetDynamicQuery and Load share one
 * query field.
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
    public class ApprovalProcessStepHistory : esApprovalProcessStepHistory {
        /// <summary>
        /// Action names stored as text in Action. ActionEnum parses by member name, so renaming a
        /// member stops stored rows that hold the old name from parsing. Each member carries a
        /// resource key for its localised label.
        /// </summary>
        public enum ActionType {
            [EnumLocalization("SR_ApprovalProcessStepHistory_ActionType_New")]
            New,
            [EnumLocalization("SR_ApprovalProcessStepHistory_ActionType_Approved")]
            Approved,
            [EnumLocalization("SR_ApprovalProcessStepHistory_ActionType_Rejected")]
            Rejected,
            [EnumLocalization("SR_ApprovalProcessStepHistory_ActionType_Completed")]
            Completed,
            [EnumLocalization("SR_ApprovalProcessStepHistory_ActionType_RemovedByAdmin")]
            RemovedByAdmin,
            [EnumLocalization("SR_ApprovalProcessStepHistory_ActionType_RemovedByFirstRejection")]
            RemovedByFirstRejection,
            [EnumLocalization("SR_ApprovalProcessStepHistory_ActionType_RemovedByOtherAssignment")]
            RemovedByOtherAssignment,
        }

        /// <summary>
        /// Null or empty Action gives null. Otherwise Enum.Parse maps the name case-sensitively:
        /// "Approved" gives ActionType.Approved, while "approved" or an unknown name throws
        /// ArgumentException. A numeric string also parses, so "2" gives Rejected.
        /// </summary>
        public ActionType? ActionEnum {
            get {
                if(String.IsNullOrEmpty(Action)) return null;
                return (ActionType)Enum.Parse(typeof(ActionType), Action);
            }
        }

        [XmlIgnore]
        public ApprovalProcess UpToApprovalProcessByApprovalProcessId {
            get {
                // Loads only when nothing is cached and ApprovalProcessId is set, reading on this
                // entity's connection name. The new object is returned whatever Load returns, so
                // an ID with no row yields an empty entity.
                if(this._UpToApprovalProcessByApprovalProcessId == null && this.ApprovalProcessId.HasValue) {
                    this._UpToApprovalProcessByApprovalProcessId = new ApprovalProcess();
                    this._UpToApprovalProcessByApprovalProcessId.es.Connection.Name = this.es.Connection.Name;
                    this.SetPreSave("UpToApprovalProcessByApprovalProcessId", this._UpToApprovalProcessByApprovalProcessId);
                    this._UpToApprovalProcessByApprovalProcessId.Query.Where(this._UpToApprovalProcessByApprovalProcessId.Query.Id == this.ApprovalProcessId);
                    this._UpToApprovalProcessByApprovalProcessId.Query.Load();
                }
                return this._UpToApprovalProcessByApprovalProcessId;
            }
            set {
                // Drops the earlier pre-save registration, then sets ApprovalProcessId from the
                // assigned object's Id, or to null. PropertyChanged is raised only for a different
                // reference.
                this.RemovePreSave("UpToApprovalProcessByApprovalProcessId");
                bool changed = !Object.ReferenceEquals(this._UpToApprovalProcessByApprovalProcessId, value);
                if(value == null) {
                    this.ApprovalProcessId = null;
                    this._UpToApprovalProcessByApprovalProcessId = null;
                } else {
                    this.ApprovalProcessId = value.Id;
                    this._UpToApprovalProcessByApprovalProcessId = value;
                    this.SetPreSave("UpToApprovalProcessByApprovalProcessId", this._UpToApprovalProcessByApprovalProcessId);
                }
                if(changed) {
                    this.OnPropertyChanged("UpToApprovalProcessByApprovalProcessId");
                }
            }
        }

        [XmlIgnore]
        public Document UpToDocumentByDocumentId {
            get {
                // Same lazy load, keyed by DocumentId.
                if(this._UpToDocumentByDocumentId == null && this.DocumentId.HasValue) {
                    this._UpToDocumentByDocumentId = new Document();
                    this._UpToDocumentByDocumentId.es.Connection.Name = this.es.Connection.Name;
                    this.SetPreSave("UpToDocumentByDocumentId", this._UpToDocumentByDocumentId);
                    this._UpToDocumentByDocumentId.Query.Where(this._UpToDocumentByDocumentId.Query.Id == this.DocumentId);
                    this._UpToDocumentByDocumentId.Query.Load();
                }
                return this._UpToDocumentByDocumentId;
            }
            set {
                // Same setter pattern: DocumentId follows the assigned document, and null clears
                // both ID and cache.
                this.RemovePreSave("UpToDocumentByDocumentId");
                bool changed = !Object.ReferenceEquals(this._UpToDocumentByDocumentId, value);
                if(value == null) {
                    this.DocumentId = null;
                    this._UpToDocumentByDocumentId = null;
                } else {
                    this.DocumentId = value.Id;
                    this._UpToDocumentByDocumentId = value;
                    this.SetPreSave("UpToDocumentByDocumentId", this._UpToDocumentByDocumentId);
                }
                if(changed) {
                    this.OnPropertyChanged("UpToDocumentByDocumentId");
                }
            }
        }

        /// <summary>
        /// Returns a new empty list, so no hierarchical properties are reported.
        /// </summary>
        protected override List<esPropertyDescriptor> GetHierarchicalProperties() {
            List<esPropertyDescriptor> props = new List<esPropertyDescriptor>();
            return props;
        }

        /// <summary>
        /// Before a save, recopies the cached process and document Ids into their keys, catching
        /// Ids set after assignment. This is skipped for deleted entities and for relations never
        /// touched.
        /// </summary>
        protected override void ApplyPreSaveKeys() {
            if(!this.es.IsDeleted && this._UpToApprovalProcessByApprovalProcessId != null) {
                this.ApprovalProcessId = this._UpToApprovalProcessByApprovalProcessId.Id;
            }
            if(!this.es.IsDeleted && this._UpToDocumentByDocumentId != null) {
                this.DocumentId = this._UpToDocumentByDocumentId.Id;
            }
        }

        protected override void ApplyPostSaveKeys() {
        }

        protected override void ApplyPostOneSaveKeys() {
        }

        public ApprovalProcessStepHistory() {
        }

        /// <summary>
        /// Wraps an existing DataRow in this entity.
        /// </summary>
        public ApprovalProcessStepHistory(DataRow row)
            : base(row) {
        }

        protected override IMetadata Meta {
            get { return ApprovalProcessStepHistoryMetadata.Meta(); }
        }

        /// <summary>
        /// Shares the query field with Query, so both return the same initialised instance.
        /// </summary>
        protected override esApprovalProcessStepHistoryQuery GetDynamicQuery() {
            if(this.query == null) {
                this.query = new ApprovalProcessStepHistoryQuery();
                this.InitQuery(this.query);
            }
            return this.query;
        }

        [BrowsableAttribute(false)]
        public ApprovalProcessStepHistoryQuery Query {
            get {
                if(this.query == null) {
                    this.query = new ApprovalProcessStepHistoryQuery();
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
        public bool Load(ApprovalProcessStepHistoryQuery query) {
            this.query = query;
            this.InitQuery(this.query);
            return this.Query.Load();
        }

        private ApprovalProcessStepHistoryQuery query;
    }
}
